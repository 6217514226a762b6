/*
 * Keeps a shared context for the MinePagePanel UI type, which Instance creates when first asked.
 */
using UnityEngine;
using QuavaVan;

    public class MinePageContext : BaseContext
    {

        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static MinePageContext _instance = null;

        public static MinePageContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MinePageContext();
                }
                return MinePageContext._instance;
            }
        }
        /// <summary>
        /// Instances made directly with this public constructor are separate from the one held in
        /// _instance.
        /// </summary>
        public MinePageContext()
            : base(UIType.MinePagePanel)
        {
        }
    }
