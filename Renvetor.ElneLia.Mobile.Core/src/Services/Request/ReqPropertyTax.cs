/*
 * Request shapes for a property tax lookup, a device id registration and saving quotes.
 * ReqPropertyTax wraps a list of ReqRecords, each naming a property by several keys, and holds
 * TotalRecords and Columns as strings rather than numbers or lists. SaveQuoteList sends quotes
 * with an Overwrite flag, and each SaveQuoteItem carries its whole quote as one string in
 * QuoteJson.
 */
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class ReqPropertyTax
    {
        public string TransmissionReference { get; set; }
        public string Columns { get; set; }
        public string TotalRecords { get; set; }
        public List<ReqRecords> Records { get; set; }
    }

    public class ReqRecords
    {
        public string RecordID { get; set; }
        public string AddressKey { get; set; }
        public string FIPS { get; set; }
        public string APN { get; set; }
        public string Account { get; set; }
        public string MAK { get; set; }
        public string FreeForm { get; set; }
        public string State { get; set; }
    }

    public class DeviceIDReqBody
    {
        public string DeviceId { get; set; }
        public string MobileNo { get; set; }
    }

    public class SaveQuoteList
    {
        public bool Overwrite { get; set; }
        public List<SaveQuoteItem> QuotesItem { get; set; }
    }
    public class SaveQuoteItem
    {
        public string QuoteId { get; set; }
        public string CalcType { get; set; }
        public string QuoteName { get; set; }

        public string QuoteJson { get; set; }
    }
}
