/*
 * Holds one selectable filter option: its display text, value, image and colour, with selection
 * changes reported to bindings.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
	public class FilterModel: Renvetor.ELLETEC.Mobile.Core.Models.ModelBase
    {
		public string FilterText { get; set; }
		public string FilterValue { get; set; }
		public string Image { get; set; }
		public string AutomationId { get; set; }
		private bool _isSelected;
		/// <summary>
		/// Only this property notifies, and it does so on every set.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				RaisePropertyChanged("IsSelected");
			}
		}
		public Microsoft.Maui.Graphics.Color CircleColor { get; set; }
	}
}
