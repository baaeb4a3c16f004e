/*
 * A single static object slot shared across the process; it starts null and any code may replace
 * it.
 */
namespace Renvetor.ElneLia.Mobile.Core.Helpers
{
    public static class CrossCurrentActivity
    {
        public static object Current { get; set; }
    }
}
