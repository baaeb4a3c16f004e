/*
 * Holds one file-card entry read from a JSON response and also serves as a bindable list item.
 * Most values are plain auto-properties filled once during deserialization and raise no change
 * event. Only FileCardNotificationCount, NotificationCountVisible and IsSelected raise
 * PropertyChanged, so a bound view refreshes when these three change after loading. IsPrimary is
 * read through StringToBoolConverter instead of the serializer's default bool handling.
 */
using Renvetor.ElneLia.Mobile.Models.Models;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response
{
    public class FileCardListResponse : INotifyPropertyChanged
    {
        public string? OrderRefNum { get; set; }
        public string? OrdStatus { get; set; }
        public bool SampleFileCard { get; set; }
        public Address? PropertyAddress { get; set; }
        public string? RequestorType { get; set; }
        public string? OrderDate { get; set; }
        public string? DocumentCount { get; set; }
        public string? ProgressCount { get; set; }
        public string? MessageCount { get; set; }

        /// <summary>
        /// Backing fields for the three notifying properties; assign through the properties,
        /// because writing a field directly raises no change event.
        /// </summary>
        private int? _fileCardNotificationCount;
        private bool _notificaitonCountVisible;
        private bool isSelected;

        public int? FileCardNotificationCount
        {
            get => _fileCardNotificationCount;
            set
            {
                _fileCardNotificationCount = value;
                NotifyPropertyChanged(nameof(FileCardNotificationCount));
            }
        }
        public bool NotificationCountVisible
        {
            get => _notificaitonCountVisible;
            set
            {
                _notificaitonCountVisible = value;
                NotifyPropertyChanged(nameof(NotificationCountVisible));
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                NotifyPropertyChanged(nameof(IsSelected));
            }
        }
        public string? AutomationId { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given member name and does nothing when there are no
        /// subscribers. Each setter calls it on every assignment, even when the new value equals
        /// the old one.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public string? SharedBy { get; set; }
        public string? PhoneNumber { get; set; }
        [JsonConverter(typeof(Renvetor.ELLETEC.Core.Common.Json.StringToBoolConverter))]
        public bool IsPrimary { get; set; }
        public string? InvitationId { get; set; }
    }
}
