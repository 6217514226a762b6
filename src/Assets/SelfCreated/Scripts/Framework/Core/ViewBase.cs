using System;
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.Framework.Interfaces;

namespace Assets.SelfCreated.Scripts.Framework.Core
{
    /// <summary>
    /// Base of every script that shows something: the tip data shared with TipsPlanelView, the
    /// named messages of the Facade and the manager accessors of Base.
    /// </summary>
    public class ViewBase : Base
    {
        /// <summary>
        /// Filled by the caller before TipsPlanelView.ShowTips, which clears it again.
        /// </summary>
        public static Dictionary<string, string> TipsDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Return handlers that detail pages opened from lists subscribe to.
        /// </summary>
        public static event Action ReturnpanelEvent;

        protected Facade facade
        {
            get { return Facade.Instance; }
        }

        /// <summary>
        /// Called by the owner when the view's data should be (re)built; not called on Start.
        /// </summary>
        public virtual void Begin()
        {
        }

        /// <summary>
        /// Receives the messages the view registered for.
        /// </summary>
        public virtual void OnMessage(IMessage message)
        {
        }

        protected void RegisterMessage(ViewBase view, List<string> messages)
        {
            Facade.Instance.RegisterMessage(view, messages);
        }

        protected void RemoveMessage(ViewBase view, List<string> messages)
        {
            Facade.Instance.RemoveMessage(view, messages);
        }

        public virtual void OnDestroy()
        {
        }
    }
}
