// Stand-in for the phone: the Android runtime's hook for Java exceptions nobody caught; the stand-in raises none.
namespace Android.Runtime
{
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
    }
}
