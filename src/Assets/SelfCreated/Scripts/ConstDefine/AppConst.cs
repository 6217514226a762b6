/*
 * Application-wide settings: timer and frame-rate values, asset naming and a database path built
 * once, when the class loads, under Unity's persistent data folder.
 */
using UnityEngine;

namespace Assets.SelfCreated.Scripts.ConstDefine {
    public class AppConst {
        public const int TimerInterval = 1;
        public const int GameFrameRate = 30;

        public const string AppName = "GotoSee";
        public const string ExtName = ".unity3d";

        public const string AssetDir = "StreamingAssets";

        public const string Version = "1.0.8";

        public static string AppConstr = string.Concat(Application.persistentDataPath, "/qukanba.db");

       
    }
}
