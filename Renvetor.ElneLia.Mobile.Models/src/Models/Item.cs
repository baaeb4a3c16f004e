/*
 * Plain data holder for a listed item. No property raises change notification.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public string CalcType { get; set; }
        public string AutomationId { get; set; }
    }
}
