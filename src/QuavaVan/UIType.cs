/*
 * Defines a fixed set of UI entries, each a shared static instance holding a slash-separated path
 * and a short name cut from that path's last segment. Callers pick an entry by its static field
 * rather than constructing one. Equality isn't overridden, so entries compare by reference and
 * only these shared instances match each other. Path and Name are set once in the constructor and
 * are read-only afterwards.
 */
using UnityEngine;

namespace QuavaVan
{
    public class UIType
    {
        /// <summary>
        /// Each entry's Name comes from its path, not from the field identifier, so the two can
        /// differ: TestMainView here yields Name TestMainView, but MinePagePanel below yields
        /// MinePanel.
        /// </summary>
        public static readonly UIType TestMainView = new UIType("View/TestMainView");
        public static readonly UIType TestRightView = new UIType("View/TestRightView");
        public static readonly UIType TestNextView = new UIType("View/TestNextView");
        public static readonly UIType TestEndView = new UIType("View/TestEndView");
        public static readonly UIType TestShowView = new UIType("View/TestShowView");
        public static readonly UIType MinePagePanel = new UIType("View/MinePanel");
        public static readonly UIType MyCollectPanel = new UIType("View/MyCollectPanel");
        public static readonly UIType MainPageView = new UIType("View/MainPageView");
        public static readonly UIType MovieView = new UIType("View/MovieView");
        public static readonly UIType MovieInfoPanel = new UIType("View/MovieInfoPage");
        public static readonly UIType SetViewPanel = new UIType("View/SettingsPanle/SetViewPanel");
        public static readonly UIType AboutMePanel = new UIType("View/SettingsPanle/AboutMePanel");
        /// <summary>
        /// This entry and MyCachePanelView below point to different paths, so their Names are
        /// MyCachePanel and MyCachePanleView.
        /// </summary>
        public static readonly UIType MyCachePanel = new UIType("View/SettingsPanle/MyCachePanel");
        public static readonly UIType FeedBackPanel = new UIType("View/SettingsPanle/FeedBackPanel");
        public static readonly UIType HelpViewPanel = new UIType("View/HelpPanle/HelpPanelView");
        public static readonly UIType CooperationPanelView = new UIType("View/CooperationPanle/CooperationPanelView");
        public static readonly UIType DisclaimerPanelView = new UIType("View/DisclaimerPanelView/DisclaimerPanelView");
		public static readonly UIType IntroducePanelView = new UIType("View/IntroducePanelView/IntroducePanelView");
        public static readonly UIType MessageOneView = new UIType("View/MessageAboutPanle/MessageOnePanleView");
		public static readonly UIType LoginPanelView = new UIType("View/LoginPanel/LoginPage");
		public static readonly UIType SignPanelView = new UIType("View/LoginPanel/SignPage");
		public static readonly UIType FindPasswordView = new UIType("View/LoginPanel/FindPasswordPage");
		public static readonly UIType MainPanleView = new UIType("View/MainPanle/MainPanleView");
		public static readonly UIType SearchPanleView = new UIType("View/SearchPanle/SearchPanleView");
		public static readonly UIType MyCollectionPanleView = new UIType("View/MyCollectionPanle/MyCollectionPanleView");
		public static readonly UIType MyCachePanelView = new UIType("View/MyCollectionPanle/MyCachePanleView");
		public static readonly UIType ViewingHistoryPanleView = new UIType("View/ViewingHistoryPanle/ViewingHistoryPanleView");
		public static readonly UIType MessageAboutPanleView = new UIType("View/MessageAboutPanle/MessageAboutPanleView");
		public static readonly UIType MovieModulePanleView = new UIType("View/MovieModulePanle/MovieModulePanleView");
		public static readonly UIType EnterPriseRevealsPanleView = new UIType("View/EnterPriseRevealsPanle/EnterPriseRevealsPanleView");
		public static readonly UIType ActivityModulePanleView = new UIType("View/ActivityModulePanle/ActivityModulePanleView");
		public static readonly UIType BookModulePanleView = new UIType("View/BookModulePanle/BookModulePanleView");
		public static readonly UIType IShowPanleView = new UIType("View/IShowPanle/IShowPanleView");
		public static readonly UIType MovieItemInfoPanleView = new UIType("View/MovieModulePanle/MovieItemInfoPanleView");
		public static readonly UIType InterestItemInfoPanel = new UIType("View/InterestItemInfoPanleView");
		public static readonly UIType EnterPriseRevealsItemInfoPanleView = new UIType("View/EnterPriseRevealsPanle/EnterPriseRevealsItemInfoPanleView");
		public static readonly UIType ActivityItemInfoPanleView = new UIType("View/ActivityModulePanle/ActivityItemInfoPanleView");
		public static readonly UIType BookItemInfoPanleView = new UIType("View/BookModulePanle/BookItemInfoPanleView");
		public static readonly UIType BottomBarPanleView = new UIType("View/BottomBarPanle/BottomBarPanelView");
		public static readonly UIType MinePanleView = new UIType("View/MinePanle/MinePanleView");
		public static readonly UIType InitViewPanel = new UIType("View/InitViewPanel/InitViewPanel");
		public static readonly UIType Mask = new UIType("View/Mask");
		public static readonly UIType SharePanelView = new UIType("View/SharePanelView");
		public static readonly UIType MyShowPanelView = new UIType("View/MyShowPanel/MyShowPanelView");
		/// <summary>
		/// The field uses an underscore while the path keeps the hyphen, so Name is
		/// MyShowStep1-1PanelView.
		/// </summary>
		public static readonly UIType MyShowStep1_1PanelView = new UIType("View/MyShowPanel/MyShowStep1-1PanelView");
		public static readonly UIType MyShowStep1_2PanelView = new UIType("View/MyShowPanel/MyShowStep1-2PanelView");
		public static readonly UIType MyShowStep2PanelView = new UIType("View/MyShowPanel/MyShowStep2PanelView");
		public static readonly UIType MyShowStep3PanelView = new UIType("View/MyShowPanel/MyShowStep3PanelView");
		/// <summary>
		/// Its last path segment is Finish, so Name is Finish rather than anything matching the
		/// field identifier.
		/// </summary>
		public static readonly UIType MyShowFinishPanelView = new UIType("View/MyShowPanel/Finish");
		public static readonly UIType MyCreatPanelView = new UIType("View/MyCreatPanel/MyCreatPanel");
		public static readonly UIType MyInvitPanelView = new UIType("View/MyCreatPanel/MyInvitePanel");

        /// <summary>
        /// The constructor is public, so further entries can be created elsewhere. Each new
        /// instance is distinct from the static ones even when its path is equal.
        /// </summary>
        public UIType(string path)
        {
            Path = path;
            // Name keeps everything after the last slash, so View/LoginPanel/LoginPage gives
            // LoginPage. A path without a slash makes LastIndexOf return -1, so the start index is
            // 0 and Name is the whole path. A trailing slash gives an empty Name, and a null path
            // throws here.
            Name = path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// The setter is private, so Path cannot change after construction.
        /// </summary>
        public string Path
        {
            get;
            private set;
        }

        /// <summary>
        /// Always the final segment of Path, computed once by the constructor and never recomputed.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        public override string ToString()
        {
            // For the Mask entry this returns path : View/Mask name : Mask.
            return string.Format("path : {0} name : {1}", Path, Name);
        }
    }
}
