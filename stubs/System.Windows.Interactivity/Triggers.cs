// Stand-in for System.Windows.Interactivity EventTrigger / InvokeCommandAction / TriggerCollection
// (Blend SDK): an EventTrigger added to Interaction.GetTriggers(element) listens to the named
// event of that element and runs its actions; InvokeCommandAction executes its command.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : Animatable
    {
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }

    public abstract class TriggerBase : Animatable
    {
        private readonly TriggerActionCollection actions = new TriggerActionCollection();

        public TriggerActionCollection Actions
        {
            get { return actions; }
        }

        protected DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in actions)
                action.CallInvoke(parameter);
        }
    }

    public class EventTrigger : TriggerBase
    {
        private Delegate handler;
        private EventInfo eventInfo;

        public string EventName { get; set; }

        protected override void OnAttached()
        {
            eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            if (eventInfo == null)
                throw new ArgumentException("Event '" + EventName + "' not found on " + AssociatedObject.GetType().Name + ".");
            MethodInfo method = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            if (eventInfo != null && handler != null)
                eventInfo.RemoveEventHandler(AssociatedObject, handler);
            eventInfo = null;
            handler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    public sealed class InvokeCommandAction : TriggerAction
    {
        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        protected override void Invoke(object parameter)
        {
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new InvokeCommandAction();
        }
    }

    public sealed class TriggerActionCollection : FreezableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private readonly DependencyObject owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this.owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private TriggerCollection()
        {
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (TriggerBase t in e.OldItems)
                    t.Detach();
            if (e.NewItems != null)
                foreach (TriggerBase t in e.NewItems)
                    t.Attach(owner);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }
}
