// Stand-in for the phone: a cursor over rows held in memory, as Android's MatrixCursor.
namespace Android.Database
{
    public class MatrixCursor : ICursor
    {
        private readonly string[] _columnNames;
        private readonly List<object[]> _rows = new List<object[]>();
        private int _position = -1;

        public MatrixCursor(string[] columnNames)
        {
            _columnNames = columnNames;
        }

        public int Count => _rows.Count;

        public void AddRow(object[] columnValues)
        {
            _rows.Add(columnValues);
        }

        public int GetColumnIndex(string columnName)
        {
            return Array.IndexOf(_columnNames, columnName);
        }

        public bool MoveToNext()
        {
            if (_position < _rows.Count)
                _position++;
            return _position < _rows.Count;
        }

        public string GetString(int columnIndex)
        {
            return _rows[_position][columnIndex]?.ToString();
        }

        public int GetInt(int columnIndex)
        {
            return Convert.ToInt32(_rows[_position][columnIndex] ?? 0);
        }

        public void Close()
        {
            _rows.Clear();
        }
    }
}
