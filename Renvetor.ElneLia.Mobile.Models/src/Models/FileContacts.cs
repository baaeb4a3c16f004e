using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing File contacts information
    /// </summary>
    public class FileContacts
    {
        /// <summary>
        /// Contact for File
        /// </summary>
        [JsonPropertyName("ContactOnFile")]
        public ContactOnFile ContactOnFileDetails { get; set; }

        /// <summary>
        /// Seller and Buyer details
        /// </summary>
        [JsonPropertyName("BuyerSeller")]
        public BuyerSeller BuyerSellerDetails { get; set; }
    }

    /// <summary>
    /// Class containing File Contacts while suing for file 
    /// </summary>
    public class ContactOnFile
    {
        /// <summary>
        /// Closing Officer Contact Information
        /// </summary>
        [JsonPropertyName("ClosingOfficer")]
        public List<ClosingOfficer> ClosingOfficerInfo { get; set; }

        /// <summary>
        /// Processor Contact Information
        /// </summary>
        [JsonPropertyName("Processor")]
        public List<Processor> ProcessorInfo { get; set; }

        /// <summary>
        /// Marketing Representative Contact Information
        /// </summary>
        [JsonPropertyName("MarketingRep")]
        public List<MarketingRep> MarketingRepInfo { get; set; }

        /// <summary>
        /// Listing Agent Contact Information
        /// </summary>
        [JsonPropertyName("ListingAgent")]
        public List<ListingAgent> ListingAgentInfo { get; set; }

        /// <summary>
        /// Selling Agent Contact Information
        /// </summary>
        [JsonPropertyName("SellingAgent")]
        public List<SellingAgent> SellingAgentInfo { get; set; }
    }

    /// <summary>
    /// Class containing Closing Officer information
    /// </summary>
    public class ClosingOfficer
    {
        /// <summary>
        /// Name of Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contact number of Person
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Email of Person
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// Class containing Processor information
    /// </summary>
    public class Processor
    {
        /// <summary>
        /// Name of Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contact number of Person
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Email of Person
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// Class containing Marketing Representative information
    /// </summary>
    public class MarketingRep
    {
        /// <summary>
        /// Name of Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contact number of Person
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Email of Person
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// Class containing Listing Agent information
    /// </summary>
    public class ListingAgent
    {
        /// <summary>
        /// Name of Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contact number of Person
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Email of Person
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// Class containing Selling Agent information
    /// </summary>
    public class SellingAgent
    {
        /// <summary>
        /// Name of Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contact number of Person
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Email of Person
        /// </summary>
        public string Email { get; set; }
    }


    /// <summary>
    /// Class containing Buyer and Seller information
    /// </summary>
    public class BuyerSeller
    {
        /// <summary>
        /// Seller Details
        /// </summary>
        [JsonPropertyName("Seller")]
        public List<Seller> SellerInfo { get; set; }

        /// <summary>
        /// Buyer Details
        /// </summary>
        [JsonPropertyName("Buyer")]
        public List<Buyer> BuyerInfo { get; set; }
    }

    /// <summary>
    /// Class Containing Seller and Buyer Information
    /// </summary>
    public class Seller
    {

        /// <summary>
        /// Type of Person
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Name of Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Sequence Number
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// Data for Seller and Buyer
        /// </summary>
        public List<SellerData> Data { get; set; }
    }

    /// <summary>
    /// Class Containing Seller and Buyer Information
    /// </summary>
    public class SellerData
    {
        /// <summary>
        /// Name of the Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contact Number of the Person
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Email address of the Person
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Sequnce for the Person
        /// </summary>
        public string Sequence { get; set; }
    }


    /// <summary>
    /// Class Containing Seller and Buyer Information
    /// </summary>
    public class BuyerData
    {
        /// <summary>
        /// Name of the Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contact Number of the Person
        /// </summary>
        public string ContactNumber { get; set; }

        /// <summary>
        /// Email address of the Person
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Sequnce for the Person
        /// </summary>
        public string Sequence { get; set; }
    }

    /// <summary>
    /// Class Containing Seller and Buyer Information
    /// </summary>
    public class Buyer
    {

        /// <summary>
        /// Type of Person
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Name of Person
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Sequence Number
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// Data for Seller and Buyer
        /// </summary>
        public List<BuyerData> Data { get; set; }
    }
}
