// Stand-in for the phone: a Java exception wrapping a .NET one.
namespace Java.Lang
{
    public class Throwable : System.Exception
    {
        private Throwable(System.Exception innerException)
            : base(innerException.Message, innerException)
        {
        }

        public static Throwable FromException(System.Exception e)
        {
            return e as Throwable ?? new Throwable(e);
        }
    }
}
