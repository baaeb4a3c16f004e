using Renvetor.ELLETEC.Mobile.Core.Interfaces;

namespace Renvetor.ELLETEC.Mobile.Core.Services
{
    /// <summary>
    /// Keeps one set-up step per view model type for the next navigation to it. The steps are shared by every instance,
    /// since the service is created per use.
    /// </summary>
    public class InitialiserService : IInitialiserService
    {
        private static readonly Dictionary<Type, Action<object>> _initialisers = new Dictionary<Type, Action<object>>();

        public void SetInitialiser<T>(Action<T> initialiser)
        {
            lock (_initialisers)
            {
                _initialisers[typeof(T)] = vm => initialiser((T)vm);
            }
        }

        public void Initialise(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            Action<object> initialiser;
            lock (_initialisers)
            {
                if (!_initialisers.Remove(viewModel.GetType(), out initialiser))
                {
                    return;
                }
            }
            initialiser(viewModel);
        }
    }
}
