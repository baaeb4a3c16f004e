namespace PowerSnap.Views;

public partial class CompanyListPage
{
    private void ScrollVw_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            ((IView)scrollVw)?.InvalidateMeasure();
        }
    }

    /// <summary>
    /// A group of companies (GroupCompany) under its letter or state, each company a row that a tap selects.
    /// </summary>
    private View CreateGroup()
    {
        var title = new Label { FontSize = 14, Margin = new Thickness(0, 16, 0, 4), FontFamily = (string)FindResource("NunitoBold") };
        title.SetBinding(Label.TextProperty, "Title");

        var companies = new StackLayout { Spacing = 0 };
        companies.SetBinding(BindableLayout.ItemsSourceProperty, "Companies");
        BindableLayout.SetItemTemplate(companies, new DataTemplate(CreateCompanyRow));

        var group = new StackLayout { Spacing = 0, Children = { title, companies } };
        group.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "CompanyListPageGroup{0}"));
        return group;
    }

    private View CreateCompanyRow()
    {
        var name = new Label { FontSize = 16, Padding = new Thickness(0, 10), FontFamily = (string)FindResource("NunitoRegular") };
        name.SetBinding(Label.TextProperty, "CompanyName");
        name.SetBinding(Label.TextColorProperty, new Binding("IsCompanySelected", converter: (IValueConverter)FindResource("ColorChangeOnCompanySelectionConverter")));
        name.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "CompanyListPageCompany{0}"));

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedCompanyCommand", source: CompanyListViewRef));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        name.GestureRecognizers.Add(tap);
        return name;
    }

    private sealed class GroupsTemplate
    {
        internal CompanyListPage root;

        internal object LoadDataTemplate() => root.CreateGroup();
    }

    private sealed class NearByGroupsTemplate
    {
        internal CompanyListPage root;

        internal object LoadDataTemplate() => root.CreateGroup();
    }
}
