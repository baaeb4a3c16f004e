// Stand-in for the phone: a Google Play services task; the stand-in's are complete when created.
namespace Android.Gms.Tasks
{
    public class Task
    {
        internal Task(object result)
        {
            Result = result;
        }

        public object Result { get; }
    }
}
