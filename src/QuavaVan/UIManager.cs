using System.Collections.Generic;
using UnityEngine;

namespace QuavaVan
{
    /// <summary>
    /// Makes each screen once, from its prefab, under the scene's "Canvas" root and named
    /// UIType.Name, so views find themselves at "Canvas/Name/...". UiRoot makes a new one for each
    /// MainScene, whose Canvas is new.
    /// </summary>
    public class UIManager
    {
        private Dictionary<UIType, GameObject> _UIDict = new Dictionary<UIType, GameObject>();

        private UIManager()
        {
            // The bottom bar sits over the home and mine pages; it is made with the first screen
            // so ContextManager's first pushes can set it.
            GetSingleUI(UIType.BottomBarPanleView, false);
        }

        /// <summary>
        /// The screen of uiType, made on first use. isPop is true only for the share panel popping
        /// up; it is made and cached like any other screen.
        /// </summary>
        public GameObject GetSingleUI(UIType uiType, bool isPop)
        {
            GameObject ui;
            if (_UIDict.TryGetValue(uiType, out ui) && ui != null)
            {
                return ui;
            }
            Transform canvas = GameObject.Find("Canvas").transform;
            ui = Object.Instantiate(Resources.Load<GameObject>(uiType.Path), canvas, false);
            ui.name = uiType.Name;
            _UIDict.AddOrReplace(uiType, ui);
            return ui;
        }
    }
}
