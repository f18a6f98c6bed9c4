/*
 * Runs a command when the named event of the view it is attached to is raised. The command gets
 * the event's arguments passed through EventArgsConverter when it is set, else CommandParameter,
 * else the arguments.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorriRo.Behaviors
{
    /// <summary>
    /// The behavior itself is bindable, so Command and CommandParameter can be bound to the view
    /// model through the binding context copied from the view.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        /// <summary>
        /// EventName is read once, when the behavior is attached, so changing it later does not
        /// change which event is handled.
        /// </summary>
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
        /// <summary>
        /// When EventArgsConverter is set, it decides the command's parameter and CommandParameter
        /// is ignored.
        /// </summary>
        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public IValueConverter EventArgsConverter { get => (IValueConverter)GetValue(EventArgsConverterProperty); set => SetValue(EventArgsConverterProperty, value); }

        /// <summary>
        /// The attached view, the event found on it and the delegate added to it are kept so that
        /// detaching removes exactly that delegate.
        /// </summary>
        View _view;
        EventInfo _event;
        Delegate _handler;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            // A behavior does not take the binding context of its view by itself, so the view's
            // context is copied on attach and copied again each time it changes.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;
            // The event is looked up by name at run time, including events the view's type
            // inherits; a name the view lacks throws at attach, not when the event would fire.
            _event = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
            var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
            // OnEvent takes two object parameters, so one method can be bound to any event whose
            // delegate has a sender and reference-type arguments, such as
            // EventHandler<ItemTappedEventArgs>.
            _handler = method.CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Removing the stored delegate undoes the subscription made on attach.
            _event?.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        void OnViewBindingContextChanged(object sender, EventArgs e) => BindingContext = _view.BindingContext;

        void OnEvent(object sender, object eventArgs)
        {
            // The converter wins over CommandParameter: with ItemTappedEventArgsConverter the
            // command gets the tapped item, and with no converter and no parameter it gets the raw
            // event arguments.
            var parameter = EventArgsConverter != null ? EventArgsConverter.Convert(eventArgs, typeof(object), null, null)
                : CommandParameter ?? eventArgs;
            // The command runs only when it is set and CanExecute accepts the same parameter.
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
