// Stand-in for MvvmCross 5's Messenger plugin (MvvmCross.Plugins.Messenger): typed publish/subscribe
// with weak or strong subscriptions, delivered on the publishing thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugins.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        readonly Action disposeMe;

        public MvxSubscriptionToken(Guid id, Action disposeMe)
        {
            Id = id;
            this.disposeMe = disposeMe;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            disposeMe();
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak,
            string tag = null) where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;

        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;

        void Publish(MvxMessage message);
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        class Subscription
        {
            public Guid Id;
            public object StrongAction;
            public WeakReference WeakTarget;
            public System.Reflection.MethodInfo Method;

            public bool IsAlive
            {
                get { return StrongAction != null || WeakTarget == null || WeakTarget.IsAlive; }
            }

            public void Deliver(MvxMessage message)
            {
                if (StrongAction != null)
                {
                    ((Delegate)StrongAction).DynamicInvoke(message);
                    return;
                }
                var target = WeakTarget?.Target;
                if (WeakTarget == null || target != null)
                {
                    try
                    {
                        Method.Invoke(target, new object[] { message });
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }

        readonly object sync = new object();
        readonly Dictionary<Type, List<Subscription>> subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// The tag argument is ignored in this stub, whereas MvvmCross keeps each subscription's
        /// tag for its tag queries.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak,
            string tag = null) where TMessage : MvxMessage
        {
            var subscription = new Subscription { Id = Guid.NewGuid() };
            if (reference == MvxReference.Strong)
            {
                subscription.StrongAction = deliveryAction;
            }
            else
            {
                // Weak: the subscriber's target may be collected, which ends the subscription.
                subscription.WeakTarget = deliveryAction.Target == null ? null : new WeakReference(deliveryAction.Target);
                subscription.Method = deliveryAction.Method;
            }
            lock (sync)
            {
                List<Subscription> list;
                if (!subscriptions.TryGetValue(typeof(TMessage), out list))
                {
                    subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                }
                list.Add(subscription);
            }
            // In MvvmCross a weak subscription lasts only while its token is held. This token
            // holds nothing of the subscriber, so here a weak subscription lasts while the
            // delegate's target is alive, and dropping the token does not end it.
            return new MvxSubscriptionToken(subscription.Id, () => Unsubscribe(typeof(TMessage), subscription.Id));
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
        {
            if (mvxSubscriptionId != null)
            {
                Unsubscribe(typeof(TMessage), mvxSubscriptionId.Id);
            }
        }

        void Unsubscribe(Type messageType, Guid id)
        {
            lock (sync)
            {
                List<Subscription> list;
                if (subscriptions.TryGetValue(messageType, out list))
                {
                    list.RemoveAll(s => s.Id == id);
                }
            }
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            return Live(typeof(TMessage)).Any();
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            Publish(message, typeof(TMessage));
        }

        public void Publish(MvxMessage message)
        {
            Publish(message, message.GetType());
        }

        void Publish(MvxMessage message, Type messageType)
        {
            foreach (var subscription in Live(messageType))
            {
                subscription.Deliver(message);
            }
        }

        List<Subscription> Live(Type messageType)
        {
            lock (sync)
            {
                List<Subscription> list;
                if (!subscriptions.TryGetValue(messageType, out list))
                {
                    return new List<Subscription>();
                }
                list.RemoveAll(s => !s.IsAlive);
                return list.ToList();
            }
        }
    }
}
