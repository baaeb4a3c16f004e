// Stand-in for the phone: Firebase's app object; the stand-in talks to no Firebase project.
using Android.Content;

namespace Firebase
{
    public class FirebaseApp
    {
        private static FirebaseApp _instance;

        public static FirebaseApp InitializeApp(Context context)
        {
            return _instance ??= new FirebaseApp();
        }
    }
}
