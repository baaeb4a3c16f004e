/*
 * Provides an address search entry for the chat bot that runs a search command once three or more
 * characters are typed, and shows a dropdown of matching property addresses. Typed text flows into
 * SearchText and the bound commands. Tapping a dropdown item hands the chosen address to
 * PropertyAddressSelectedCommand and writes its display text back into the entry. Messages sent
 * through WeakReferenceMessenger with the tokens "Unfocus" and "PropAddressDropdownVisible" let
 * other code remove focus from the entry and set the result count. The static SelectedFromDropdown
 * flag is raised around a selection so that the text change it causes does not start a new search.
 */
using CommunityToolkit.Mvvm.Messaging;
using Renvetor.ElneLia.Mobile.Shared.Controls;
using System.Windows.Input;

namespace Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ChatBotAutoPopulateTemplate : ContentView
{
    public static readonly BindableProperty SearchTextProperty =
            BindableProperty.Create(nameof(SearchText), typeof(object), typeof(ChatBotAutoPopulateTemplate), defaultValue: default, BindingMode.OneWay, propertyChanged: OnSearchTextPropertyChanged);

    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ChatBotAutoPopulateTemplate), defaultValue: default, BindingMode.OneWay, propertyChanged: null);
    public static readonly BindableProperty ParentContextProperty =
             BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(ChatBotAutoPopulateTemplate), default(object), BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);
    public static readonly BindableProperty PropertyAddressSelectedCommandProperty =
        BindableProperty.Create(nameof(PropertyAddressSelectedCommand), typeof(ICommand), typeof(ChatBotAutoPopulateTemplate),
           defaultValue: default(ICommand), defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty PropAddressEntryFocussedProperty =
        BindableProperty.Create(nameof(PropAddressEntryFocussed), typeof(bool), typeof(ChatBotAutoPopulateTemplate),
           defaultValue: default(bool), defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty PropertyAddressCountProperty =
        BindableProperty.Create(nameof(PropertyAddressCount), typeof(int), typeof(ChatBotAutoPopulateTemplate),
           defaultValue: default(int), defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty ChangeSendBtnColorCommandProperty = BindableProperty.Create(nameof(ChangeSendBtnColorCommand), typeof(ICommand), typeof(ChatBotAutoPopulateTemplate), defaultValue: default, BindingMode.OneWay, propertyChanged: null);
    /// <summary>
    /// Static, so one value is shared by every instance of this control; it is true only while
    /// DropdownListView_ItemSelected runs.
    /// </summary>
    public static bool SelectedFromDropdown { get; set; } = false;



    public object SearchText
    {
        get
        {
            return GetValue(SearchTextProperty);            
        }

        // Stores the value, then mirrors its text into the entry, or clears the entry when the
        // text is empty.
        set
        {
            SetValue(SearchTextProperty, value);
            if (!string.IsNullOrEmpty(value.ToString()))
            {
               SearchTextBox.Text = value.ToString();
            }
            else
            {
                SearchTextBox.Text = string.Empty;
            }
            
        }
    }
    /// <summary>
    /// Runs when the bound value changes and pushes it through the setter so the entry shows it;
    /// null values are ignored, leaving the entry text as it was.
    /// </summary>
    private static void OnSearchTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue != oldValue && newValue != null)
            (bindable as ChatBotAutoPopulateTemplate).SearchText = newValue;
    }
    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    /// <summary>
    /// Runs the command only when CanExecute(null) returns true, and does nothing for a null
    /// command.
    /// </summary>
    public static void Execute(ICommand command)
    {
        if (command == null)
            return;

        if (command.CanExecute(null))
        {
            command.Execute(null);
        }
    }
    public ChatBotAutoPopulateTemplate()
    {
        InitializeComponent();       

        // With CommunityToolkit's messenger, the handler's first argument is the registered
        // recipient, this control, rather than whoever sent the message.
        WeakReferenceMessenger.Default.Register<string, string>(this, "Unfocus", (sender, arg) =>
        {
            ((ChatBotAutoPopulateTemplate)sender).SearchTextBox.Unfocus();
        });
        // Both lists start hidden.
        DropdownListView.IsVisible = false;
        AddressGridView.IsVisible = false;
        // The message text is parsed as an integer, so "5" sets PropertyAddressCount to 5;
        // int.Parse throws on non-numeric text.
        WeakReferenceMessenger.Default.Register<string, string>(this, "PropAddressDropdownVisible", (senders, arg) =>
        {
            ((ChatBotAutoPopulateTemplate)senders).PropertyAddressCount = int.Parse(arg);
        });
    }
    public object ParentContext
    {
        get { return base.GetValue(ParentContextProperty); }
        set { base.SetValue(ParentContextProperty, value); }
    }

    /// <summary>
    /// Stores the new non-null value again through the property setter.
    /// </summary>
    private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue != oldValue && newValue != null)
            (bindable as ChatBotAutoPopulateTemplate).ParentContext = newValue;
    }
    public ICommand PropertyAddressSelectedCommand
    {
        get => (ICommand)GetValue(PropertyAddressSelectedCommandProperty);
        set => SetValue(PropertyAddressSelectedCommandProperty, value);
    }
    public bool PropAddressEntryFocussed
    {
        get => (bool)GetValue(PropAddressEntryFocussedProperty);
        set => SetValue(PropAddressEntryFocussedProperty, value);
    }
    public int PropertyAddressCount
    {
        get => (int)GetValue(PropertyAddressCountProperty);
        set => SetValue(PropertyAddressCountProperty, value);
    }
    public ICommand ChangeSendBtnColorCommand
    {
        get => (ICommand)GetValue(ChangeSendBtnColorCommandProperty);
        set => SetValue(ChangeSendBtnColorCommandProperty, value);
    }
    private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Runs on every change, before the checks below, so the send button colour follows the
            // current text.
            ChangeSendBtnColorCommand.Execute(SearchTextBox.Text);
            // Skips changes where either the old or the new text is null, so a change from a null
            // initial text starts no search.
            if (e.NewTextValue != null && e.OldTextValue != null && e.NewTextValue != e.OldTextValue && e.NewTextValue != null)
            {
                SearchText = e.NewTextValue;
                // Every accepted edit first runs the selection command with null.
                PropertyAddressSelectedCommand.Execute(null);
                // For example, going from "Ma" to "Mai" gives length 3 and runs the search, unless
                // the change came from a dropdown pick; lengths 1 and 2 run no search.
                if (SearchText.ToString().Length >= 3 && !SelectedFromDropdown)
                {
                    Command.Execute(null);
                }
                else if (SearchText.ToString().Length == 0)
                {
                    // When the entry is cleared, an empty selection is broadcast, the count is
                    // reset to zero and both lists are hidden.
                    WeakReferenceMessenger.Default.Send(string.Empty, "PropertyAddressSelected");
                    PropertyAddressCount = 0;
                    DropdownListView.IsVisible = false;
                    AddressGridView.IsVisible = false;
                }
            }            
        }
        catch (Exception)
        {
        }
    }

    private void DropdownListView_ItemSelected(object sender, TappedEventArgs e)
    {
        if (e.Parameter != null)
        {
            Models.Models.PropertyAddress addressSelect = e.Parameter as Models.Models.PropertyAddress;
            // Set before the entry text is written below, so the TextChanged handler that
            // assignment triggers skips the search command.
            SelectedFromDropdown = true;
            WeakReferenceMessenger.Default.Send(string.Empty, "PropertyAddressSelected");
            PropertyAddressCount = 0;
            if (PropertyAddressSelectedCommand != null)
            {
                PropertyAddressSelectedCommand.Execute(addressSelect);

            }
            SearchTextBox.Text = addressSelect.DisplayAddress;
            DropdownListView.IsVisible = false;
            AddressGridView.IsVisible = false;
        }
        // Reset on every tap, including taps that carry no parameter.
        SelectedFromDropdown = false;
    }

    private void SearchTextBox_Focused(object sender, FocusEventArgs e)
    {
        // Lets bindings know the entry has focus; the Unfocused handler clears it again.
        PropAddressEntryFocussed = true;
    }

    private void SearchTextBox_Unfocused(object sender, FocusEventArgs e)
    {
        PropAddressEntryFocussed = false;
    }
}
