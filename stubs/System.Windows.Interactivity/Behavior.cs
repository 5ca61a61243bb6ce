// Stand-in for System.Windows.Interactivity.Behavior / Behavior<T> (Blend SDK): a behavior is
// attached to one element, gets OnAttached, and OnDetaching when it is taken off again.
using System;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Animatable
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject
        {
            get { return associatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == associatedObject)
                return;
            if (associatedObject != null)
                throw new InvalidOperationException("A behavior can be attached to one object only.");
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException(GetType().Name + " cannot be attached to " + dependencyObject.GetType().Name + ".");
            associatedObject = dependencyObject;
            if (dependencyObject != null)
                OnAttached();
        }

        public void Detach()
        {
            if (associatedObject == null)
                return;
            OnDetaching();
            associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
