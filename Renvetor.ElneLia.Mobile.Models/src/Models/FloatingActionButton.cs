/*
 * FloatingActionButton is a plain record of an id plus label, icon, view type, source URL and page
 * name strings. CompanyContact, built on MemberBase, adds an action string and an email string.
 */
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ElneLia.Mobile.Models.Converters;
using System;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class FloatingActionButton
    {
        public int FloatingActionId { get; set; }
        public string LabelName { get; set; }
        public string LabelIcon { get; set; }
        public string ViewType { get; set; }
        public string SourceUrl { get; set; }
        public string PageName { get; set; }
    }
    public class CompanyContact : MemberBase
    {
        public string Action { get; set; }
        public string Email { get; set; }
    }
}
