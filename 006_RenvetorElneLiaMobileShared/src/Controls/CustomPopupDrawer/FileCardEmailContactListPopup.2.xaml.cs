using Renvetor.ELLETEC.Mobile.Core.Pages;
using Renvetor.ELLETEC.Mobile.Helpers.Common;
using Renvetor.ELLETEC.Mobile.Helpers.SettingServices;
using Renvetor.ELLETEC.Mobile.Models.Enums;
using Renvetor.ELLETEC.RestClient.Metadata;
using Renvetor.ElneLia.Ipad.Events;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Services.DataServices;
using Renvetor.ElneLia.Mobile.Shared.Helpers;
using Renvetor.ElneLia.Mobile.Shared.Helpers.ControlTemplates;
using Renvetor.ElneLia.Mobile.Shared.Helpers.SwipeControlHelper;
using Renvetor.ElneLia.Mobile.Shared.Models;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Exception = System.Exception;

namespace Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer;

public partial class FileCardEmailContactListPopup : PopupPage
{
	public FileCardEmailContactListPopup()
	{
	}

	private DataTemplate CreateContactsCellTemplate()
	{
		// The factory runs for each row created, so FileCardEmailVwRef is read then, not when the
		// template is built.
		return new DataTemplate(() =>
		{
			var cell = new ContactsCellTemplate();
			// A row's own context is its contact, so the popup's data arrives through
			// ParentContext and follows later context changes.
			cell.SetBinding(ContactsCellTemplate.ParentContextProperty,
				new Binding("BindingContext", source: FileCardEmailVwRef));
			return cell;
		});
	}
}
