/*
 * Pairs a DateTime with a double interval value; no logic runs here.
 */
using System;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class AppRatingModel
    {
        public DateTime AppRatingDateTime { get; set; }

        public double AppRatingIntervalDaysInMin { get; set; }
    }
}
