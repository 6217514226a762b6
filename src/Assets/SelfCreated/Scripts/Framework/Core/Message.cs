/*
 * An immutable message passed to commands and callbacks. Name, the optional body and the type are
 * set once in the constructor. MessageType holds the Start and Stop type strings.
 */
using Assets.SelfCreated.Scripts.Framework.Interfaces;

namespace Assets.SelfCreated.Scripts.Framework.Core
{
    public class Message : IMessage
    {
        /// <summary>
        /// The names ShowLoadingConstroller understands.
        /// </summary>
        public static class MessageType
        {
            public const string Start = "Start";
            public const string Stop = "Stop";
        }

        public Message(string name, object body = null, string type = null)
        {
            Name = name;
            Body = body;
            Type = type;
        }

        public string Name { get; private set; }

        public object Body { get; private set; }

        public string Type { get; private set; }

        public override string ToString()
        {
            // Missing parts print as empty, so new Message("Load") gives "Load : ".
            return Name + " " + Type + ": " + Body;
        }
    }
}
