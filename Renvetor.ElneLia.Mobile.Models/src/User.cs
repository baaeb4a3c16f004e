/*
 * User, built on MemberBase and marked Serializable, maps profile, company, commission, picture
 * and signup data to JSON names through JsonPropertyName. Several JSON names differ from the C#
 * names, such as EMail, BuyerCommission and ProfilePic, and many yes/no and time values are kept
 * as strings. FullName is computed and skipped in JSON: it joins FirstName and LastName with a
 * space and trims the result, so an empty LastName leaves no trailing space. ShallowCopy returns a
 * field-by-field clone.
 */
using Renvetor.ELLETEC.Core.Model;
using System;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models
{
    /// <summary>
    /// User
    /// </summary>
    [Serializable]
    public class User : MemberBase
    {
        /// <summary>
        /// EMail
        /// </summary>
        [JsonPropertyName("EMail")]
        public string Email { get; set; }

        /// <summary>
        /// Phone
        /// </summary>
        [JsonPropertyName("Phone")]
        public string Phone { get; set; }

        /// <summary>
        /// UserId
        /// </summary>
        [JsonPropertyName("UserId")]
        public string UserId { get; set; }

        /// <summary>
        /// UserCode
        /// </summary>
        [JsonPropertyName("UserCode")]
        public string UserCode { get; set; }

        /// <summary>
        /// Has no JsonPropertyName, so it binds under the default name; the same holds for the
        /// signup fields below.
        /// </summary>
        public string ActualUserId { get; set; }

        /// <summary>
        /// Company
        /// </summary>
        [JsonPropertyName("CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// A separate JSON member from CompanyName; nothing here keeps the two in agreement.
        /// </summary>
        [JsonPropertyName("Company")]
        public string Company { get; set; }


        /// <summary>
        /// CompanyCode
        /// </summary>
        [JsonPropertyName("CompanyCode")]
        public string CompanyCode { get; set; }

        /// <summary>
        /// CompanyGUID
        /// </summary>
        [JsonPropertyName("CompanyGUID")]
        public Guid CompanyGUID { get; set; }

        /// <summary>
        /// Buyer Commission
        /// </summary>
        [JsonPropertyName("BuyerCommission")]
        public string BuyerCommissionValue { get; set; }

        /// <summary>
        /// Seller's Commission
        /// </summary>
        [JsonPropertyName("SellerCommission")]
        public string SellersCommissionValue { get; set; }

        /// <summary>
        /// Other Commission
        /// </summary>
        [JsonPropertyName("OtherCommission")]
        public string OtherCommissionValue { get; set; }

        /// <summary>
        /// TotalCommission
        /// </summary>
        [JsonPropertyName("TotalCommission")]
        public string TotalCommisionValue { get; set; }

        [JsonPropertyName("ProfilePic")]
        public string ProfilePicUrl { get; set; }

        /// <summary>
        /// ProfilePic and ProfilePictureUrl are two distinct JSON members bound to two properties,
        /// and the logo pair below works the same way; nothing here merges them.
        /// </summary>
        [JsonPropertyName("ProfilePictureUrl")]
        public string ProfilePicUrl1 { get; set; }

        [JsonPropertyName("CompanyLogoPic")]
        public string CompanyLogoPicUrl { get; set; }

        [JsonPropertyName("CompanyLogoPictureUrl")]
        public string CompanyLogoPicUrl1 { get; set; }

        /// <summary>
        /// These deletion flags are strings, not bools, so callers compare text to read them.
        /// </summary>
        [JsonPropertyName("isPictureDeleted")]
        public string IsPictureDeleted { get; set; }

        [JsonPropertyName("isCompanyLogoDeleted")]
        public string IsCompanyLogoDeleted { get; set; }
        /// <summary>
        /// CC Email
        /// </summary>
        [JsonPropertyName("CC")]
        public string IsCCEmail { get; set; }

        /// <summary>
        /// Indicates whether the Profile data has been uploaded
        /// </summary>
        public bool IsProfileDataUploaded { get; set; }

        //---------------------------------Signup----------------------------

        public string TenantType { get; set; }

        public bool EmailValidated { get; set; }

        public bool PhoneValidated { get; set; }

        public string EmailValidatedDateTime { get; set; }

        public string PhoneValidatedDateTime { get; set; }

        public bool BiometricEnabled { get; set; }

        public string BiometricEnabledDateTime { get; set; }

        /// <summary>
        /// A reference to a DeviceInformation object, which ShallowCopy shares rather than
        /// duplicates.
        /// </summary>
        public DeviceInformation DeviceInfo { get; set; }

        /// <summary>
        /// First and last name, as a message's sender is shown.
        /// </summary>
        [JsonIgnore]
        public string FullName => $"{FirstName} {LastName}".Trim();


        /// <summary>
        /// MemberwiseClone copies every field, so reassigning a string, bool or Guid on the copy
        /// leaves the original alone. DeviceInfo, however, points at the same object: setting
        /// copy.DeviceInfo.DeviceType also changes the original, while assigning a new object to
        /// copy.DeviceInfo does not.
        /// </summary>
        public User ShallowCopy()
        {
            return (User)this.MemberwiseClone();
        }
    }
}
