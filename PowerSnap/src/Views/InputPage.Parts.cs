using System.ComponentModel;
using PowerSnap.Controls;
using PowerSnap.ViewModels;

namespace PowerSnap.Views
{
    public partial class InputPage
    {
        private InputPage CalcInputPage;
        private ScrollView scrollVw;
        private StackLayout ViewStack;
        private BoxView Separator;
        private StackLayout ViewOptionalStack;
        private Button BtnCalculate;
        private StackLayout LastStack;
        private double _optionalStackHeight;

        public InputPage()
        {
            InitializeComponent();
            Shell.SetTabBarIsVisible(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is InputPageViewModel vm)
            {
                vm.OnScrollToBottom = animated => scrollVw.ScrollToAsync(LastStack, ScrollToPosition.End, animated);
                vm.OnScrollToPropertyAddress = animated => scrollVw.ScrollToAsync(ViewStack, ScrollToPosition.Start, animated);
                vm.OnPageLoad(nameof(InputPage));
            }
        }

        private void ScrollVw_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ((IView)scrollVw)?.InvalidateMeasure();
            }
        }

        /// <summary>
        /// When an optional row is added, the page scrolls down so that it can be seen.
        /// </summary>
        private async void ViewOptionalStack_SizeChanged(object sender, EventArgs e)
        {
            var height = ViewOptionalStack.Height;
            if (height > _optionalStackHeight && _optionalStackHeight > 0)
            {
                await scrollVw.ScrollToAsync(LastStack, ScrollToPosition.End, true);
            }

            _optionalStackHeight = height;
        }

        private View CreateEntryCell(bool isAdditional)
        {
            var entry = new Entry
            {
                FontSize = 16,
                FontFamily = FindAppResource<string>("NunitoBold"),
                Keyboard = Keyboard.Numeric,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            entry.SetBinding(Entry.TextProperty, new Binding("DefaultValue", BindingMode.TwoWay));
            entry.SetBinding(Entry.IsReadOnlyProperty, "IsReadOnly");
            entry.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "InputPageEntryCell{0}"));
            entry.BindingContextChanged += (sender, e) =>
            {
                if (entry.BindingContext is Renvetor.ElneLia.Mobile.Models.Models.CalculatorControl control && control.AllowAlphaNumeric)
                    entry.Keyboard = Keyboard.Text;
            };
            entry.Focused += (sender, e) => RunViewModelCommand(vm => vm.EntryCellFieldFocusedCommand, entry.BindingContext);
            entry.Unfocused += (sender, e) => RunViewModelCommand(vm => vm.EntryCellFieldUnfocusedCommand, entry.BindingContext);
            entry.TextChanged += (sender, e) => RunViewModelCommand(vm => vm.EntryTextChangedCommand, null);

            return CreateCell(entry, isAdditional);
        }

        private View CreateSwitchCell(bool isAdditional)
        {
            var toggle = new Switch { HorizontalOptions = LayoutOptions.End };
            toggle.SetDynamicResource(StyleProperty, "SwitchStyle");
            toggle.SetBinding(Switch.IsToggledProperty, new Binding("IsSwitchEnabled", BindingMode.TwoWay));
            toggle.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "InputPageSwitchCell{0}"));
            toggle.Toggled += (sender, e) => RunViewModelCommand(vm => vm.SwitchToggledCommand, toggle.BindingContext);

            return CreateCell(toggle, isAdditional);
        }

        private View CreatePickerCell(bool isAdditional)
        {
            var picker = new CustomPicker { FontSize = 16, FontFamily = FindAppResource<string>("NunitoBold") };
            picker.SetBinding(Picker.ItemsSourceProperty, "ControlValues");
            picker.SetBinding(Picker.TitleProperty, "DisplayTitle");
            picker.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "InputPagePickerCell{0}"));
            picker.BindingContextChanged += (sender, e) =>
            {
                if (picker.BindingContext is Renvetor.ElneLia.Mobile.Models.Models.CalculatorControl control)
                    picker.SelectedIndex = control.ControlValues?.IndexOf(control.DefaultValue) ?? -1;
            };
            picker.Focused += (sender, e) => App.CurrentPicker = picker;
            picker.SelectedIndexChanged += (sender, e) =>
            {
                if (picker.BindingContext is Renvetor.ElneLia.Mobile.Models.Models.CalculatorControl control && picker.SelectedIndex >= 0
                    && control.SelectedIndex != picker.SelectedIndex)
                {
                    control.SelectedIndex = picker.SelectedIndex;
                    control.DefaultValue = picker.SelectedItem as string;
                    RunViewModelCommand(vm => vm.PickerCellCommand, control);
                }
            };

            return CreateCell(picker, isAdditional);
        }

        private View CreateDateCell()
        {
            var datePicker = new CustomDatePicker { FontSize = 16 };
            datePicker.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "InputPageDateCell{0}"));
            datePicker.DateSelected += (sender, e) =>
            {
                if (datePicker.BindingContext is Renvetor.ElneLia.Mobile.Models.Models.CalculatorControl control)
                    control.DefaultValue = string.Format("{0:d}", datePicker.Date);
                RunViewModelCommand(vm => vm.EntryTextChangedCommand, null);
            };

            return CreateCell(datePicker, false);
        }

        /// <summary>
        /// A calculator field: its title above its input. An optional (additional) field also gets a cross that
        /// takes it off again, and a tap on its title lets the user rename it where that is allowed.
        /// </summary>
        private View CreateCell(View input, bool isAdditional)
        {
            var title = new Label { FontSize = 14, FontFamily = FindAppResource<string>("NunitoBold"), TextColor = FindAppResource<Color>("TextDefaultColor") };
            title.SetBinding(Label.TextProperty, "DisplayTitle");

            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
            };
            grid.SetBinding(IsVisibleProperty, "IsVisible");
            grid.Add(title, 0, 0);
            grid.Add(input, 0, 1);

            if (isAdditional)
            {
                var editTap = new TapGestureRecognizer();
                editTap.Tapped += (sender, e) =>
                {
                    if (title.BindingContext is Renvetor.ElneLia.Mobile.Models.Models.CalculatorControl { IsLabelEditableField: true } control)
                        RunViewModelCommand(vm => vm.EditAdditionalEntryCellPlaceholderCommand, control);
                };
                title.GestureRecognizers.Add(editTap);

                var remove = new Label { Text = "\uf00d", FontSize = 18, VerticalOptions = LayoutOptions.Center, Padding = new Thickness(10, 0, 0, 0) };
                remove.FontFamily = FindAppResource<string>("FontAwesomeSolid");
                remove.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "InputPageRemoveCell{0}"));
                var removeTap = new TapGestureRecognizer();
                removeTap.Tapped += (sender, e) => RunViewModelCommand(vm => vm.RemoveAdditionalEntryCellCommand, remove.BindingContext);
                remove.GestureRecognizers.Add(removeTap);
                grid.Add(remove, 1, 1);
            }

            return grid;
        }

        private void RunViewModelCommand(Func<InputPageViewModel, System.Windows.Input.ICommand> command, object parameter)
        {
            if (BindingContext is InputPageViewModel vm && command(vm) is { } viewModelCommand && viewModelCommand.CanExecute(parameter))
                viewModelCommand.Execute(parameter);
        }

        private sealed class EntryCellLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.CreateEntryCell(false);
        }

        private sealed class AdditionalEntryCellLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.CreateEntryCell(true);
        }

        private sealed class SwitchCellLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.CreateSwitchCell(false);
        }

        private sealed class AdditionalSwitchCellLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.CreateSwitchCell(true);
        }

        private sealed class PickerCellLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.CreatePickerCell(false);
        }

        private sealed class AdditionalPickerCellLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.CreatePickerCell(true);
        }

        private sealed class DateCellLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.CreateDateCell();
        }

        private sealed class AutoPopulateTemplateLoader
        {
            internal InputPage root;

            internal object LoadDataTemplate() => root.LoadAutoPopulateTemplate();
        }
    }
}
