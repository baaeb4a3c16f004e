/*
 * An Entry subclass whose constructor adds no behaviour.
 */
namespace Renvetor.ElneLia.Mobile.Shared.Controls;

public class BorderLessCustomEntry : Entry
{
    public BorderLessCustomEntry()
    {
    }
}
