using System.ComponentModel;

namespace Renvetor.ELLETEC.Mobile.Core.Models
{
    /// <summary>
    /// Base of the bindable models: raises PropertyChanged by name.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
