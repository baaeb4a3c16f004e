/*
 * Code-behind for a MAUI content view that does nothing itself beyond building the layout declared
 * in its paired XAML markup.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using PowerSnap.Helpers;
using PowerSnap.ViewModels.Templates;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Resources;
using Renvetor.ElneLia.Mobile.Resources.Models;

using static PowerSnap.Helpers.PropertyHelpers;
using static PowerSnap.Helpers.UITextHelpers;
using static PowerSnap.Helpers.SpecialValues.FooterTypes;
using static PowerSnap.Helpers.SpecialValues.CheckListTypes;
using static PowerSnap.Helpers.SpecialValues.VisibilityBindableValues;
using Microsoft.Maui.Layouts;
using Renvetor.ElneLia.Mobile.Services;

namespace PowerSnap.Templates;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FileLevelView : ContentView
{
	public FileLevelView()
	{
		// Builds the child elements from the XAML. Without this call the view renders empty, and
		// any named elements stay unassigned.
		InitializeComponent();
	}
}
