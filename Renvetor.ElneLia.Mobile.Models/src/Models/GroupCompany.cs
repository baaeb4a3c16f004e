/*
 * Groups a titled, short-named list of companies and numbers the companies for UI automation.
 */
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
	public class GroupCompany
	{
		public string Title { get; set; }
		public string ShortName { get; set; }
		public List<Company> Companies { get; set; }
		public string AutomationId { get; set; }
		public GroupCompany(string title, string shortName, List<Company> lstCompany)
		{
            Title = title;
			ShortName = shortName;
			Companies = lstCompany;
            // Overwrites each company's AutomationId with its zero-based position, so three
            // companies get "0", "1" and "2". The list must not be null.
            if (Companies.Count > 0)
            {
                int ind = 0;
                foreach(Company c in Companies)
                {
                    c.AutomationId = ind.ToString();
                    ind++;
                }
            }
		}
	}
}
