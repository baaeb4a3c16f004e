/*
 * One task row for display, with its Status, TaskName and Date all kept as plain strings.
 */
using Renvetor.ElneLia.Mobile.Models.Enums;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class Tasks
    {
        public string Status { get; set; }
        public string TaskName { get; set; }
        public string Date { get; set; }
        public string AutomationId { get; set; }
    }
}
