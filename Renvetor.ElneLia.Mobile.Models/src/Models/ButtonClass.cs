using Renvetor.ELLETEC.Mobile.Core.Models;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// An answer button of a chat message; a used button is disabled.
    /// </summary>
    public class ButtonClass : ModelBase
    {
        private bool _isEnable;

        public string ButtonText { get; set; }
        public string AutomationId { get; set; }

        public bool IsEnable
        {
            get => _isEnable;
            set
            {
                _isEnable = value;
                RaisePropertyChanged(nameof(IsEnable));
            }
        }
    }
}
