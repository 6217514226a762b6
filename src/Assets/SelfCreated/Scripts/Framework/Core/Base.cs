using UnityEngine;

namespace Assets.SelfCreated.Scripts.Framework.Core
{
    /// <summary>
    /// The one place that hands out the managers Main puts on the GameManager object. ViewBase,
    /// Manager and UnitySingleton derive from it, so every script reaches them by these names.
    /// </summary>
    public class Base : MonoBehaviour
    {
        protected NetworkManager NetworkManagerInstance
        {
            get { return Main.GetManager<NetworkManager>(); }
        }

        protected SqlManager SqlManagerInstance
        {
            get { return Main.GetManager<SqlManager>(); }
        }

        protected XmlManager XmlManagerInstance
        {
            get { return Main.GetManager<XmlManager>(); }
        }

        protected ThreadManager ThreadManagerInstance
        {
            get { return Main.GetManager<ThreadManager>(); }
        }

        protected ResourceManager ResourceManagerInstance
        {
            get { return Main.GetManager<ResourceManager>(); }
        }

        protected SoundManager SoundManagerInstance
        {
            get { return Main.GetManager<SoundManager>(); }
        }

        protected TimerManager TimerManagerInstance
        {
            get { return Main.GetManager<TimerManager>(); }
        }

        /// <summary>
        /// Named like its type, so both PanelManagerInstance.ShowSingleDialoge (instance) and
        /// PanelManagerInstance.ChangeSecondPage (static) work.
        /// </summary>
        protected PanelManagerInstance PanelManagerInstance
        {
            get { return Main.GetManager<PanelManagerInstance>(); }
        }
    }
}
