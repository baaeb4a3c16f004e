using Renvetor.ELLETEC.Mobile.Core.Models;

namespace Renvetor.ELLETEC.Mobile.Core.Validation
{
    /// <summary>
    /// Base of the view models that bind to the screen and raise PropertyChanged by name.
    /// </summary>
    public class ValidatableBindableBase : ModelBase
    {
    }
}
