/*
 * Scene names to pass when loading a level. Several values differ from their field names, so the
 * value, not the identifier, must match the scene asset.
 */
using UnityEngine;

namespace Assets.SelfCreated.Scripts.ConstDefine
{
    public class SceneName
    {
        public const string Main = "MainScene";
        public const string LoadingScence = "LoadingScence";
        public const string VideoScannerImageForiPad = "VideoScannerImageForiPad";
        /// <summary>
        /// "VideoScanner" is also the literal that MovieInfoBehaviours.Sbonclick loads, so renaming
        /// this scene means changing both places.
        /// </summary>
        public const string VideoScannerImageForiPhone = "VideoScanner";
        public const string BookScaneriPhone = "BookScen";
        public const string EnterPriseScanner = "EnterPriseScanner";

        public const string QuickScene = "QuickScene";
        public const string MyShowScan = "MyShowScan";

        public const string ActivityScanScene = "ActivityScanScene";
    }
}
