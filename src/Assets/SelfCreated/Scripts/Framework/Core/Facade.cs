using System;
using System.Collections.Generic;
using Assets.SelfCreated.Scripts.Framework.Interfaces;

namespace Assets.SelfCreated.Scripts.Framework.Core
{
    /// <summary>
    /// Delivers named messages to the views that registered for them and to the command registered
    /// under that name.
    /// </summary>
    public class Facade
    {
        public static readonly Facade Instance = new Facade();

        private readonly Dictionary<string, List<ViewBase>> views = new Dictionary<string, List<ViewBase>>();
        private readonly Dictionary<string, Type> commands = new Dictionary<string, Type>();

        /// <summary>
        /// commandType is an ICommand; a later registration of the same name replaces it.
        /// </summary>
        public void RegisterCommand(string name, Type commandType)
        {
            commands[name] = commandType;
        }

        public void RegisterMessage(ViewBase view, List<string> messages)
        {
            foreach (string name in messages)
            {
                List<ViewBase> list;
                if (!views.TryGetValue(name, out list))
                {
                    list = new List<ViewBase>();
                    views.Add(name, list);
                }
                if (!list.Contains(view))
                {
                    list.Add(view);
                }
            }
        }

        public void RemoveMessage(ViewBase view, List<string> messages)
        {
            foreach (string name in messages)
            {
                List<ViewBase> list;
                if (views.TryGetValue(name, out list))
                {
                    list.Remove(view);
                }
            }
        }

        /// <summary>
        /// Sends Message(name, body) to each live view registered for name, then to the command.
        /// </summary>
        public void SendMessageCommand(string name, object body = null)
        {
            IMessage message = new Message(name, body);
            List<ViewBase> list;
            if (views.TryGetValue(name, out list))
            {
                // Destroyed views compare equal to null and are dropped.
                list.RemoveAll(view => view == null);
                foreach (ViewBase view in list.ToArray())
                {
                    view.OnMessage(message);
                }
            }
            Type commandType;
            if (commands.TryGetValue(name, out commandType))
            {
                ((ICommand)Activator.CreateInstance(commandType)).Execute(message);
            }
        }
    }
}
