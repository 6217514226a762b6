/*
 * Manager keys as string constants. Each value is the same text as its field name, so a string
 * lookup by a manager's name matches the constant.
 */
using UnityEngine;

namespace Assets.SelfCreated.Scripts.ConstDefine
{
    public class ManagerName
    {

        public const string GameManager = "GameManager";
        public const string Network = "Network";
        public const string Panel = "Panel";
        public const string Resource = "Resource";
        public const string Sound = "Sound";
        public const string Thread = "Thread";
        public const string Timer = "Timer";

        public const string Xml = "Xml";
        public const string Sql = "Sql";
        public const string View = "View";
        public const string UiRoot = "UiRoot";

    }
}
