/*
 * Supplies a data template that creates one attached-document cell per item and links each cell to
 * an outer binding context.
 */
namespace PowerSnap.Views;

using PowerSnap.Infrastructure;
using PowerSnap.Template;
using PowerSnap.Templates;
using PowerSnap.ViewModels;
using Renvetor.ELLETEC.Mobile.Core.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Plugin.Fingerprint.Abstractions;

public partial class AdditionalDocsPage : BaseContentPage
{
	private DataTemplate CreateAttachedDocTemplate()
	{
		return new DataTemplate(() =>
		{
			var cell = new AttachedDocCell();
			// The explicit source makes the cell follow the BindingContext of AddDocsPageRef
			// rather than its own item.
			cell.SetBinding(AttachedDocCell.ParentContextProperty, new Binding("BindingContext", source: AddDocsPageRef));
			return cell;
		});
	}
}
