/*
 * Declares a single yes-or-no check made on an identity token string.
 */
namespace Renvetor.ElneLia.Mobile.Helpers
{
    public interface ILoginHelper
    {
        bool IsSmsFactor(string idToken);
    }
}
