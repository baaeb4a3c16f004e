// Stand-in for the phone: a cursor over the rows of a content provider's answer.
namespace Android.Database
{
    public interface ICursor
    {
        int Count { get; }

        int GetColumnIndex(string columnName);

        bool MoveToNext();

        string GetString(int columnIndex);

        int GetInt(int columnIndex);

        void Close();
    }
}
