// Stands in for Xamarin.Forms.Behavior and Behavior<T>: what VisualElement.Behaviors holds (the app's own behaviors
// derive from Behavior<T>); attaching calls OnAttachedTo.
namespace Xamarin.Forms
{
    public abstract class Behavior : BindableObject
    {
        internal void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);

        protected virtual void OnAttachedTo(BindableObject bindable)
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            OnAttachedTo((T)bindable);
        }

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }
}
