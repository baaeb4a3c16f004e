using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer {
	public partial class FileCardEmailContactListPopup : global::Renvetor.ELLETEC.Mobile.Core.Pages.PopupPage {

		private DataTemplate CreateContactItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var contactsCell = new ContactsCellTemplate
				{
					AutomationId = "EmailContactListPopupContactsCellTemplate"
				};
				contactsCell.SetBinding(ContactsCellTemplate.ParentContextProperty, new Binding("BindingContext", source: FileCardEmailVwRef));

				return new StackLayout
				{
					BackgroundColor = Colors.White,
					Padding = new Thickness(0.0),
					Children =
					{
						contactsCell
					}
				};
			});
		}
	}
}
