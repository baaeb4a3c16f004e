using Renvetor.ELLETEC.Mobile.Core.Models;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// A reply button of a chat bot message; it is disabled once the user has answered.
    /// </summary>
    public class ButtonClass : ModelBase
    {
        private bool _isEnable;

        public string ButtonText { get; set; }

        public bool IsEnable
        {
            get => _isEnable;
            set
            {
                _isEnable = value;
                RaisePropertyChanged(nameof(IsEnable));
            }
        }

        public string AutomationId { get; set; }
    }
}
