using UnityEngine;
using UnityEngine.Events;

namespace Selvovex.Messaging
{
    /// <summary>
    /// MessageEvent class.
    /// </summary>
    public class MessageEvent : UnityEvent<System.ValueType>
    {
    }
}
