using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Selvovex.Messaging
{
    /// <summary>
    /// Simple messaging system.
    /// </summary>
    public class MPI : MonoSingleton<MPI>
    {
        /// <summary>
        /// MPI constructor.
        /// </summary>
        public MPI()
            : base()
        {
        }

        /// <summary>
        /// Created in Awake, so subscribing or broadcasting before MPI has awoken throws on a null
        /// dictionary.
        /// </summary>
        private Dictionary<MessageType, MessageEvent> events = null;

        protected override void Awake()
        {
            base.Awake();

            events = new Dictionary<MessageType, MessageEvent>();
        }

        /// <summary>
        /// Call this method to subscribe to a message.
        /// </summary>
        public void StartListening(MessageType type, UnityAction<System.ValueType> listener)
        {
            MessageEvent thisEvent = null;

            // Each message type gets one MessageEvent, which is created on its first subscription.
            if (MonoSingleton<MPI>.Instance.events.TryGetValue(type, out thisEvent))
            {
                // Add a new UnityAction to the event
                thisEvent.AddListener(listener);
            }
            else
            {
                // Initialize event and add a UnityAction to our event
                thisEvent = new MessageEvent();

                // Listeners receive the value boxed as ValueType and must unbox it to the type the
                // broadcaster sent.
                thisEvent.AddListener(listener);

                // add the type/event pair to our events dictionary
                events.Add(type, thisEvent);
            }
        }

        /// <summary>
        /// Call this method to unsubscribe to a message.
        /// </summary>
        public void StopListening(MessageType type, UnityAction<System.ValueType> listener)
        {
            MessageEvent thisEvent = null;

            // Unknown types are ignored, and an event whose listeners are all removed stays in the
            // dictionary.
            if (events.TryGetValue(type, out thisEvent))
            {
                // remove the event listener
                thisEvent.RemoveListener(listener);
            }
        }

        /// <summary>
        /// Call this method to broadcast a message and call assigned listener method.
        /// </summary>
        public void Broadcast(MessageType type, System.ValueType value)
        {
            MessageEvent thisEvent = null;

            // A broadcast with no subscribers is dropped, not queued.
            if (events.TryGetValue(type, out thisEvent))
            {
                // Broadcast by calling all listeners registered in this event
                thisEvent.Invoke(value);
            }
        }
    }
}
