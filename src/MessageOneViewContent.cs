/*
 * Keeps a shared context for the MessageOneView UI type; Instance makes it on first use.
 */
using UnityEngine;
using QuavaVan;

    public class  MessageOneViewContent:BaseContext
    {
    

        private static MessageOneViewContent _instance;

        /// <summary>
        /// The base constructor gets UIType.MessageOneView, which ties this context to that view.
        /// </summary>
        public MessageOneViewContent():base(UIType.MessageOneView)
        {
        }

        public static MessageOneViewContent Instance
        {
            get
            {
                // Reads after the first get back the stored object instead of a new one.
                if (_instance == null)
                {
                    _instance = new MessageOneViewContent();
                }
                return MessageOneViewContent._instance;
            }
        }
    }
