/*
 * Declares a single call that sets an integer badge number.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
	public interface IBadgeCount
	{
        void SetBadgeCount(int badgenumber);
	}
}
