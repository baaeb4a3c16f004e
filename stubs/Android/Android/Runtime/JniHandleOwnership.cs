// Stand-in for the phone: how a managed peer owns its Java handle; the stand-in has no Java side.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }
}
