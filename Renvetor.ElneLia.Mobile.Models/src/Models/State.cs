using Renvetor.ELLETEC.Core.Model;
using System.Text.Json;
using System.Web;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class State : MemberBase
    {
        private string _stateName;

        public string StateCode { get; set; }
        public string StateName
        {
            get { return _stateName; }
            // HTML-decodes every assignment, e.g. "A &amp; B" is stored as "A & B".
            set { _stateName = HttpUtility.HtmlDecode(value); }
        }
    }
}
