using System.Reflection;
using System.Windows.Input;

namespace Renvetor.ElneLia.Mobile.Shared.Behaviors;

/// <summary>
/// Runs <see cref="Command"/> when the view raises the event named by <see cref="EventName"/>. The command gets
/// <see cref="CommandParameter"/> when one is set, else the event's arguments. The behavior follows the view's
/// BindingContext, so its bindings resolve as the view's do.
/// </summary>
public class EventToCommandBehavior : Behavior<View>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    private View _associatedObject;
    private EventInfo _eventInfo;
    private Delegate _handler;

    public string EventName
    {
        get => (string)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    protected override void OnAttachedTo(View bindable)
    {
        base.OnAttachedTo(bindable);
        _associatedObject = bindable;
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnViewBindingContextChanged;
        _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
        var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
        _handler = method.CreateDelegate(_eventInfo.EventHandlerType, this);
        _eventInfo.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(View bindable)
    {
        _eventInfo?.RemoveEventHandler(bindable, _handler);
        bindable.BindingContextChanged -= OnViewBindingContextChanged;
        _associatedObject = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnViewBindingContextChanged(object sender, EventArgs e)
    {
        BindingContext = _associatedObject?.BindingContext;
    }

    private void OnEvent(object sender, object eventArgs)
    {
        var parameter = CommandParameter ?? eventArgs;
        if (Command != null && Command.CanExecute(parameter))
        {
            Command.Execute(parameter);
        }
    }
}
