/*
 * Shows a popup that lists floating action buttons on one side of the screen and reports the
 * user's pick or cancellation to the caller through two event handlers. The constructor casts the
 * supplied items, chooses a side, and binds the list to that side's layout. The selection command
 * stores the chosen item in a bindable property before raising the selection handler.
 */
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ELLETEC.Mobile.Core.Animations;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FloatingActionPopup : PopupPage
{
	#region Bindable Properties Region
	/// <summary>
	/// Typed as object with a string.Empty default, so it reads as an empty string until a
	/// selection is made; two-way binding passes the chosen item back to a bound source.
	/// </summary>
	public static readonly BindableProperty InputSelectionStringResultProperty = BindableProperty.Create("InputSelectionStringResult", typeof(object), typeof(FloatingActionPopup), string.Empty, defaultBindingMode: BindingMode.TwoWay);
	#endregion
	
	#region Public Properties Region
	public List<FloatingActionButton> SelectionDataList { get; set; }
	public ICommand SelectionCommand { get; set; }
	public object InputSelectionStringResult
	{
		get => GetValue(InputSelectionStringResultProperty);
		set => SetValue(InputSelectionStringResultProperty, value);
	}
	public EventHandler InputSelectionEventHandler { get; set; }
	public EventHandler CancelButtonEventHandler { get; set; }
	readonly EventArgs e = EventArgs.Empty;
	#endregion
	public FloatingActionPopup(List<object> selectionDataList, string position)
	{
		InitializeComponent();
		BackgroundColor = Color.FromArgb("#80000000");
		BindingContext = this;
		// Cast throws if any element is not a FloatingActionButton, and a null list throws as
		// well.
		SelectionDataList = selectionDataList.Cast<FloatingActionButton>().ToList();
		SelectionCommand = new Command(ButtonSelected);
		// Only the exact, case-sensitive "Right" picks the right side; any other value, including
		// null, falls to the left.
		if (position == "Right")
		{
			PopupAnimation.PositionIn = PopupAnimation.PositionOut = MoveAnimationOptions.Right;
			RightPopup.IsVisible = true;
			LeftPopup.IsVisible = false;
			BindableLayout.SetItemsSource(FloatingPopupActionListRight, SelectionDataList);
		}
		else
		{
			PopupAnimation.PositionIn = PopupAnimation.PositionOut = MoveAnimationOptions.Left;
			RightPopup.IsVisible = false;
			LeftPopup.IsVisible = true;
			BindableLayout.SetItemsSource(FloatingPopupActionListLeft, SelectionDataList);
		}
	}
	private void ButtonSelected(object obj)
	{
		// Set before invoking, so handlers can read the new result from this popup.
		InputSelectionStringResult = obj;
		InputSelectionEventHandler?.Invoke(this, e);
	}
	private void CancelButton_Clicked(object sender, EventArgs e)
	{
		// Forwards the click's own arguments rather than the stored empty ones.
		CancelButtonEventHandler?.Invoke(this, e);
	}
}
