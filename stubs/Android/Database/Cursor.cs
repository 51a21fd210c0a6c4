// Stand-in for Android.Database's ICursor, ContentObserver and MatrixCursor: a cursor here is a
// table read fully into memory when the query runs, so it still reads after its database is closed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        int Position { get; }
        bool MoveToFirst();
        bool MoveToNext();
        bool MoveToPosition(int position);
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }

    public class ContentObserver : Java.Lang.Object
    {
    }

    // Rows hold SQLite values: null, long, double, string or byte[].
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        static readonly Regex Number = new Regex(@"^\s*[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");
        internal readonly List<object[]> Rows = new List<object[]>();

        public MatrixCursor(string[] columnNames)
        {
            ColumnNames = columnNames;
        }

        public string[] ColumnNames { get; }
        public int Count => Rows.Count;
        public int Position { get; private set; } = -1;
        public bool IsClosed { get; private set; }

        public void AddRow(object[] columnValues) => Rows.Add(columnValues);

        public bool MoveToPosition(int position)
        {
            Position = Math.Max(-1, Math.Min(position, Count));
            return Position >= 0 && Position < Count;
        }

        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToNext() => MoveToPosition(Position + 1);

        public int GetColumnIndex(string columnName)
        {
            return Array.FindIndex(ColumnNames, c => string.Equals(c, columnName, StringComparison.OrdinalIgnoreCase));
        }

        object Cell(int column)
        {
            // Android throws CursorIndexOutOfBoundsException here; this stub throws .NET's
            // IndexOutOfRangeException.
            if (Position < 0 || Position >= Count)
                throw new IndexOutOfRangeException("Index " + Position + " requested, with a size of " + Count);
            return Rows[Position][column];
        }

        public int GetInt(int columnIndex) => unchecked((int)GetLong(columnIndex));

        // Like sqlite3_column_int64: text reads its leading number, null and other text read 0.
        public long GetLong(int columnIndex)
        {
            // Android's MatrixCursor parses text with Long.parseLong, so "12abc" or "1.5" throws
            // there, where this stub reads 12 and 1.
            object v = Cell(columnIndex);
            if (v is long l)
                return l;
            if (v is double d)
                return (long)d;
            Match m = Number.Match(v as string ?? "");
            return m.Success ? (long)double.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
        }

        public string GetString(int columnIndex)
        {
            object v = Cell(columnIndex);
            if (v is byte[] b)
                return System.Text.Encoding.UTF8.GetString(b);
            return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public void Close() => IsClosed = true;
    }
}
