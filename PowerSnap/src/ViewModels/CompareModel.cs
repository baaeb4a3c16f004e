using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.ViewModels
{
    /// <summary>
    /// One output item compared across the calculator's scenarios: its value in each scenario and its sub-items.
    /// </summary>
    public class CompareModel
    {
        public string ItemName { get; set; }

        public List<HeaderValueMapping> Values { get; set; }

        public int Index { get; set; }

        public List<SubHeaderMapping> SubHeaders { get; set; }

        public string AutomationId { get; set; }
    }
}
