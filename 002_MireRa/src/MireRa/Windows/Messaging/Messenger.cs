using System;
using System.Collections.Generic;

namespace MireRa.Windows.Messaging
{
    /// <summary>
    /// Delivers messages by type and token to the recipients registered for them.
    /// </summary>
    public sealed class Messenger
    {
        public static Messenger Default { get; } = new Messenger();

        private readonly List<Tuple<WeakReference, Type, object, Delegate>> registrations = new List<Tuple<WeakReference, Type, object, Delegate>>();

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            lock (registrations)
            {
                registrations.Add(Tuple.Create(new WeakReference(recipient), typeof(TMessage), token, (Delegate)action));
            }
        }

        public void Unregister(object recipient)
        {
            lock (registrations)
            {
                registrations.RemoveAll(item => !item.Item1.IsAlive || ReferenceEquals(item.Item1.Target, recipient));
            }
        }

        public void Send<TMessage>(TMessage message, object token)
        {
            List<Action<TMessage>> actions = new List<Action<TMessage>>();
            lock (registrations)
            {
                registrations.RemoveAll(item => !item.Item1.IsAlive);
                foreach (var item in registrations)
                {
                    if (item.Item2.IsAssignableFrom(typeof(TMessage)) && Equals(item.Item3, token))
                        actions.Add(message2 => item.Item4.DynamicInvoke(message2));
                }
            }
            foreach (var action in actions)
                action(message);
        }
    }
}
