// Stand-in for Maui.FixesAndWorkarounds (not served here): only the members the app calls.
using Microsoft.Maui.Controls;

namespace Maui.FixesAndWorkarounds;

/// <summary>
/// Closes the keyboard of an editor when the user taps outside it: the stand-in takes the focus away
/// when a tap on the editor's page lands outside the editor.
/// </summary>
public class TapToCloseBehavior : Behavior<VisualElement>
{
    private VisualElement _element;
    private Page _page;
    private readonly TapGestureRecognizer _tap = new TapGestureRecognizer();

    public TapToCloseBehavior()
    {
        _tap.Tapped += (sender, e) => _element?.Unfocus();
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        _element = bindable;
        bindable.Focused += OnFocused;
        bindable.Unfocused += OnUnfocused;
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        bindable.Focused -= OnFocused;
        bindable.Unfocused -= OnUnfocused;
        OnUnfocused(bindable, null);
        _element = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnFocused(object sender, FocusEventArgs e)
    {
        Element parent = _element;
        while (parent != null && parent is not Page)
            parent = parent.Parent;

        _page = parent as Page;
        if (_page is ContentPage { Content: View content } && !content.GestureRecognizers.Contains(_tap))
            content.GestureRecognizers.Add(_tap);
    }

    private void OnUnfocused(object sender, FocusEventArgs e)
    {
        if (_page is ContentPage { Content: View content })
            content.GestureRecognizers.Remove(_tap);

        _page = null;
    }
}
