// Stand-in for the phone: AppCompat's app-wide night mode setting.
namespace AndroidX.AppCompat.App
{
    public static class AppCompatDelegate
    {
        public const int ModeNightNo = 1;

        public static int DefaultNightMode { get; set; } = -1;
    }
}
