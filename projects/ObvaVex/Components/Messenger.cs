using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaVex.Components
{
    /// <summary>
    /// Delivers messages to the handlers registered for their type, synchronously, in the sender's thread.
    /// </summary>
    public class Messenger
    {
        private readonly List<(Type type, Delegate handler)> handlers = new List<(Type, Delegate)>();

        /// <summary>
        /// Gets the program's messenger.
        /// </summary>
        public static Messenger Instance { get; } = new Messenger();

        /// <summary>
        /// Registers a handler of the messages of a type.
        /// </summary>
        public void Register<T>(Action<T> handler)
        {
            lock (handlers)
                handlers.Add((typeof(T), handler));
        }

        /// <summary>
        /// Sends a message to every handler of its type; they have all run when the call returns.
        /// </summary>
        public void Send<T>(T message)
        {
            List<Delegate> receivers;
            lock (handlers)
                receivers = handlers.Where(h => h.type.IsAssignableFrom(typeof(T))).Select(h => h.handler).ToList();
            foreach (var receiver in receivers)
                receiver.DynamicInvoke(message);
        }
    }
}
