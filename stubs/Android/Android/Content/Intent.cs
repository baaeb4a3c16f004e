// Stand-in for the phone: an intent. ToString gives it in Android's own form, which the stand-in prints.
using Android.OS;

namespace Android.Content
{
    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public const string CategoryDefault = "android.intent.category.DEFAULT";

        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = packageContext.PackageName + "/" + type.FullName;
        }

        public string Action { get; }

        public string Component { get; }

        public Android.Net.Uri Data { get; private set; }

        public string DataString => Data?.ToString();

        public ActivityFlags Flags { get; private set; }

        public Bundle Extras { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras ??= new Bundle();
            Extras.PutString(name, value);
            return this;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null)
                parts.Add("act=" + Action);
            if (Data != null)
                parts.Add("dat=" + Data);
            if (Flags != 0)
                parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (Component != null)
                parts.Add("cmp=" + Component);
            if (Extras != null)
                parts.Add("extras=" + Extras);
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }
}
