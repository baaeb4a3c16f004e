/*
 * Pairs a rectangle with a width; JsonIgnore keeps Rect out of JSON, so only CalculatorWidth is
 * serialized.
 */
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models
{
    public class ToolTipModel
    {
        [JsonIgnore]
        public System.Drawing.Rectangle Rect { get; set; }
        public double CalculatorWidth { get; set; }
    }
}
