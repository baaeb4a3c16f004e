/*
 * Builds the item lists shown by popup menus, each Item holding an Id, display text and an icon
 * glyph. Most lists are sorted by Id, so the Id, not the order of adding, sets the order on
 * screen. Items that depend on cached company state or on caller flags are added only when those
 * conditions hold.
 */
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Helpers;

public static class PopUpHelper
{
    public static List<object> GetMoreMenuOptionList(IPowerSnapApiServices services)
    {
        List<Item> items = new List<Item>();

        // Additional Documents appears only when the cached company has at least one document; a
        // null list counts as none.
        if (services.AppCache.State.CompanyDocList is not null && services.AppCache.State.CompanyDocList.Count > 0)
        {
            items.Add(new Item { Id = "20", Text = "Additional Documents", ImageName = "\uf15b" });
        }
        items.Add(new Item { Id = "30", Text = "Change Company", ImageName = "\uf1ad" });
        items.Add(new Item { Id = "40", Text = "About", ImageName = "\uf05a" });
        // Notification Settings and Teams need both the biometric profile flag and a company
        // feature other than STANDARD.
        if (services.AppCache.State.ProfilePageBiometricViewEnabled)
        {
            if (!services.AppCache.State.CompanyFeature.Equals(CompanyFeature.STANDARD))
            {
                items.Add(new Item { Id = "50", Text = "Notification Settings", ImageName = "\uf0f3" });
                items.Add(new Item { Id = "10", Text = "Teams", ImageName = "\uF500" });
            }               
        }

        // Sorting by Id puts Teams ("10") first even though it is added last. All ids have two
        // digits, so string order matches numeric order.
        return items.OrderBy(x => x.Id).ToList<object>();
    }

    public static List<object> GetAboutOptionList()
    {
        List<Item> items = new List<Item>
        {
            new Item { Id = "10", Text = "Privacy Policy", ImageName = "\uf023" },
            new Item { Id = "20", Text = "Terms of Use", ImageName = "\uF518" }
        };

        return items.OrderBy(x => x.Id).ToList<object>();
    }

    public static List<object> GetCalcOutpageHeaderMoreMenuOptionList(bool isSavedQuote)
    {
        List<Item> items = new List<Item>
        {
            new Item { Id = "10", Text = "Open Order", ImageName = "\uf1ad" },
            new Item { Id = "20", Text = "Email", ImageName = "\uf064" },
        };

        // Delete is added only when the caller passes true for a saved quote.
        if (isSavedQuote)
        {
            items.Add(new Item { Id = "30", Text = "Delete", ImageName = "\uF1F8" });
        }

        return items.OrderBy(x => x.Id).ToList<object>();
    }

    public static List<object> GetCalculatorMenuOptionList(IPowerSnapApiServices services)
    {
        var calculators = services.AppCache.State.CompanyCalculators;
        List<object> items = new List<object>();

        // Calculators keep their cache order and set CalcType instead of Id, so this list is not
        // sorted. A null or empty cache gives an empty list.
        if (calculators is not null && calculators.Count > 0)
        {
            foreach (var item in calculators)
            {
                items.Add(new Item { CalcType = item.CalculatorCode, Text = item.CalculatorName });
            }
        }

        return items;
    }

    public static List<object> GetDocumentMenuOptionList()
    {
        List<Item> items = new List<Item>
        {
            new Item { Id = "10", Text = "Email", ImageName = "\uf064" },
            new Item { Id = "20", Text = "Download", ImageName = "\uf019" },
        };

        return items.OrderBy(x => x.Id).ToList<object>();
    }

    public static List<object> GetInviteMenuOptionList(bool revokeVisible, bool resendVisible, bool editVisible)
    {
        List<Item> items = new List<Item>();

        // Each flag adds its own entry, so with all three false the menu is empty.
        if (revokeVisible)
        {
            items.Add(new Item { Id = "10", Text = "Revoke Access" });
        }

        if (resendVisible)
        {
            items.Add(new Item { Id = "20", Text = "Resend Invite" });
        }

        if (editVisible)
        {
            items.Add(new Item { Id = "30", Text = "Edit Contact" });
        }

        return items.OrderBy(x => x.Id).ToList<object>();
    }

    public static List<object> GetFileCardOutputMenuOptionList(bool addTeammateVisible)
    {
        List<Item> items = new List<Item>
        {
            new Item { Id = "10", Text = "Share Progress and Documents" }
        };

        // Share is always present; the teammate entry follows it only when the flag is true.
        if (addTeammateVisible)
        {
            items.Add(new Item { Id = "20", Text = "Add Teammate To File" });
        }

        return items.OrderBy(x => x.Id).ToList<object>();
    }
}
