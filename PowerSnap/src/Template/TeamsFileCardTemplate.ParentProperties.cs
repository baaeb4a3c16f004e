/*
 * Declares two object-typed bindable properties on the file card template, each defaulting to null
 * and to two-way binding, and each wired to its own static change callback.
 */
using System.Linq.Expressions;

namespace PowerSnap.Template;

public partial class TeamsFileCardTemplate : ContentView
{
    /// <summary>
    /// Two-way by default, so bound sources receive values set here.
    /// </summary>
    public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(TeamsFileCardTemplate), null, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnParentContextPropertyChanged));

    /// <summary>
    /// Same shape as ParentContext, with a separate callback.
    /// </summary>
    public static readonly BindableProperty ParentBindingContextProperty = BindableProperty.Create("ParentBindingContext", typeof(object), typeof(TeamsFileCardTemplate), null, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnParentBindingContextPropertyChanged));
}
