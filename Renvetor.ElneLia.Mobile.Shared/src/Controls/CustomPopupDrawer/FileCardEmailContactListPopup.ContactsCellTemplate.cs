/*
 * Supplies a data template whose cells each bind their parent context to the binding context of
 * FileCardEmailVwRef.
 */
using Renvetor.ELLETEC.Mobile.Core.Pages;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

public partial class FileCardEmailContactListPopup : PopupPage
{
	private DataTemplate CreateContactsCellTemplate()
	{
		// The factory runs for each cell the template creates, so every cell gets its own binding.
		return new DataTemplate(() =>
		{
			var cell = new ContactsCellTemplate();
			cell.SetBinding(ContactsCellTemplate.ParentContextProperty,
				new Binding("BindingContext", source: FileCardEmailVwRef));
			return cell;
		});
	}
}
