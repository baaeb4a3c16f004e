// Stand-in for the phone: pending intent flags.
namespace Android.App
{
    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        Mutable = 0x02000000
    }
}
