/*
 * Wraps the States entries in one list, which stays null until assigned.
 */
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class StatesList
    {
        public List<States> States { get; set; }
    }
}
