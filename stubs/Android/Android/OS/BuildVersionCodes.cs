// Stand-in for the phone: Android API levels.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        O = 26,
        UpsideDownCake = 34
    }
}
