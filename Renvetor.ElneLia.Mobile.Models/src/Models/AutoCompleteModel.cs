/*
 * Shapes an address lookup reply: Root carries a version, a result code and error text plus a
 * Results list, and each Result wraps one PropertyAddress. TokenResponseData stands apart and
 * holds a single token string. Every member is a settable property.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class PropertyAddress
    {
        public string AddressLine1 { get; set; }
        public string City { get; set; }
        public string CityAccepted { get; set; }
        public string CityNotAccepted { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string CountrySubdivisionCode { get; set; }
        public string AddressKey { get; set; }
        public string SuiteName { get; set; }
        /// <summary>
        /// Set on its own, apart from SuiteList; nothing here keeps this count equal to the list's
        /// length.
        /// </summary>
        public int SuiteCount { get; set; }
        public List<string> SuiteList { get; set; }
        public List<string> PlusFour { get; set; }

        public string MAK { get; set; }

        public string BaseMAK { get; set; }
        public string DisplayAddress { get; set; }
        /// <summary>
        /// A MAUI FormattedString, which is why this file imports Microsoft.Maui.Controls.
        /// </summary>
        public FormattedString FormattedDisplayAddress { get; set; }
    }
    public class Result
    {
        public PropertyAddress Address { get; set; }
    }

    public class Root
    {
        public string Version { get; set; }
        public string ResultCode { get; set; }
        public string ErrorString { get; set; }
        public List<Result> Results { get; set; }
    }

    public class TokenResponseData
    {
        public string Token { get; set; }
    }
}
