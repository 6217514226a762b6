/*
 * Keeps a shared context for the MessageAboutPanleView UI type, made lazily through Instance and
 * set up by passing that type to BaseContext.
 */
using UnityEngine;
using QuavaVan;

    public class MessageAboutPanleContext:BaseContext
    {
        private static MessageAboutPanleContext _instance;

        public MessageAboutPanleContext():base(UIType.MessageAboutPanleView)
        {
        }

        public static MessageAboutPanleContext Instance
        {
            get
            {
                // The first read of Instance builds the context, and later reads return that same
                // object.
                if (_instance == null)
                {
                    _instance = new MessageAboutPanleContext();
                }
                return MessageAboutPanleContext._instance;
            }
        }
    }
