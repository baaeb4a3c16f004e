namespace PowerSnap.Template;

public partial class TeamsFileCardTemplate
{
    /// <summary>
    /// The card itself, the source of its tap binding to ParentBindingContext.FileCardTappedCommand.
    /// </summary>
    private TeamsFileCardTemplate TeamsFileCardTemplateView;

    /// <summary>
    /// The city span of the Android card's address line.
    /// </summary>
    private Span City;

    public TeamsFileCardTemplate()
    {
        InitializeComponent();
    }

    public object ParentContext
    {
        get => GetValue(ParentContextProperty);
        set => SetValue(ParentContextProperty, value);
    }

    public object ParentBindingContext
    {
        get => GetValue(ParentBindingContextProperty);
        set => SetValue(ParentBindingContextProperty, value);
    }

    /// <summary>
    /// The card's bindings follow the property by themselves; nothing else depends on it.
    /// </summary>
    private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }

    private static void OnParentBindingContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
    }
}
