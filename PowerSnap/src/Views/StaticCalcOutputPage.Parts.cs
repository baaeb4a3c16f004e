using System.ComponentModel;

namespace PowerSnap.Views
{
    public partial class StaticCalcOutputPage
    {
        public StaticCalcOutputPage()
        {
            InitializeComponent();
            Shell.SetTabBarIsVisible(this, false);
        }

        private void ScrollVw_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ((IView)ScrollVw)?.InvalidateMeasure();
            }
        }

        /// <summary>
        /// One row of the quote criteria or of the results: the name on the left, the value on the right.
        /// </summary>
        private static View CreateRow(string namePath, string valuePath, string automationFormat, bool isCard)
        {
            var name = new Label { FontSize = 14, LineBreakMode = LineBreakMode.WordWrap, HorizontalOptions = LayoutOptions.StartAndExpand };
            name.SetBinding(Label.TextProperty, namePath);
            name.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: automationFormat + "NameLabel{0}"));

            var value = new Label { FontSize = 14, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End };
            value.SetBinding(Label.TextProperty, valuePath);
            value.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: automationFormat + "ValueLabel{0}"));

            var grid = new Grid
            {
                Padding = isCard ? new Thickness(0, 8) : new Thickness(0, 4),
                ColumnSpacing = 10,
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
            };
            grid.Add(name, 0);
            grid.Add(value, 1);
            return grid;
        }

        private sealed class AndroidInputItemTemplate
        {
            internal StaticCalcOutputPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => CreateRow("DisplayTitle", "DefaultValue", "StaticCalcOutputPageInput", false);
        }

        private sealed class AndroidOutputItemTemplate
        {
            internal StaticCalcOutputPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => CreateRow("DisplayName", "DisplayValue", "StaticCalcOutputPageOutput", true);
        }

        private sealed class IosInputItemTemplate
        {
            internal StaticCalcOutputPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => CreateRow("DisplayTitle", "DefaultValue", "StaticCalcOutputPageInput", false);
        }

        private sealed class IosOutputItemTemplate
        {
            internal StaticCalcOutputPage root;
            internal object[] parentValues;

            internal object LoadDataTemplate() => CreateRow("DisplayName", "DisplayValue", "StaticCalcOutputPageOutput", true);
        }
    }
}
