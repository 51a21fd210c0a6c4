// Stand-in for Android.Database.Sqlite's SQLiteOpenHelper and SQLiteDatabase: real SQLite files
// (DataDirectory/databases/NAME for a helper), run through sqlite-net-pcl's engine.
using System;
using System.IO;
using SQLite;

namespace Android.Database.Sqlite
{
    public abstract class SQLiteOpenHelper : Java.Lang.Object
    {
        readonly string _path;
        readonly int _version;
        SQLiteDatabase _db;

        protected SQLiteOpenHelper(Android.Content.Context context, string name, SQLiteDatabase.ICursorFactory factory, int version)
        {
            // Context is ignored, and a null name throws from Path.Combine; Android keeps
            // databases in the app's own folder and opens an in-memory database for a null name.
            _path = Path.Combine(Android.OS.Environment.DataDirectory.AbsolutePath, "databases", name);
            _version = version;
        }

        public SQLiteDatabase WritableDatabase => Open();
        public SQLiteDatabase ReadableDatabase => Open();

        public abstract void OnCreate(SQLiteDatabase db);
        public abstract void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion);

        // OnCreate (user_version 0) or OnUpgrade runs in one transaction with the new user_version.
        SQLiteDatabase Open()
        {
            if (_db != null && _db.IsOpen)
                return _db;
            _db?.Close();
            var db = SQLiteDatabase.OpenOrCreateDatabase(_path, null);
            int old = (int)(long)db.Run("PRAGMA user_version", null).Rows[0][0];
            // A stored version above _version passes silently here; Android's helper calls
            // OnDowngrade instead, which throws by default.
            if (old < _version)
            {
                db.Connection.RunInTransaction(() =>
                {
                    if (old == 0)
                        OnCreate(db);
                    else
                        OnUpgrade(db, old, _version);
                    db.ExecSQL("PRAGMA user_version = " + _version);
                });
            }
            return _db = db;
        }

        public virtual void Close() => _db?.Close();
        public override void Dispose() => Close();
    }

    public class SQLiteDatabase : Java.Lang.Object
    {
        public interface ICursorFactory
        {
        }

        internal SQLiteConnection Connection;

        SQLiteDatabase(string path)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            Connection = new SQLiteConnection(path);
        }

        public bool IsOpen => Connection != null;

        public static SQLiteDatabase OpenOrCreateDatabase(string path, ICursorFactory factory)
        {
            return new SQLiteDatabase(System.IO.Path.GetFullPath(path));
        }

        public ICursor RawQuery(string sql, string[] selectionArgs) => Run(sql, selectionArgs);
        public void ExecSQL(string sql) => Run(sql, null);

        public void ExecSQL(string sql, Java.Lang.Object[] bindArgs)
        {
            // A null bindArgs counts as no arguments here; Android's ExecSQL throws
            // IllegalArgumentException for it.
            Run(sql, Array.ConvertAll(bindArgs ?? new Java.Lang.Object[0], a => a == null ? null : ReferenceEquals(a.Value, a) ? a.ToString() : a.Value));
        }

        public int Delete(string table, string whereClause, string[] whereArgs)
        {
            Run("DELETE FROM " + table + (string.IsNullOrEmpty(whereClause) ? "" : " WHERE " + whereClause), whereArgs);
            return SQLite3.Changes(Connection.Handle);
        }

        // Runs one statement with its arguments bound in order and reads every row it returns.
        internal MatrixCursor Run(string sql, object[] args)
        {
            // Android throws IllegalStateException on a closed database; this stub throws
            // InvalidOperationException.
            if (Connection == null)
                throw new InvalidOperationException("attempt to use an already-closed database");
            var stmt = SQLite3.Prepare2(Connection.Handle, sql);
            try
            {
                for (int i = 0; args != null && i < args.Length; i++)
                    Bind(stmt, i + 1, args[i]);
                int n = SQLite3.ColumnCount(stmt);
                var names = new string[n];
                for (int i = 0; i < n; i++)
                    names[i] = SQLite3.ColumnName16(stmt, i);
                var cursor = new MatrixCursor(names);
                SQLite3.Result r;
                while ((r = SQLite3.Step(stmt)) == SQLite3.Result.Row)
                {
                    var row = new object[n];
                    for (int i = 0; i < n; i++)
                        row[i] = Read(stmt, i);
                    cursor.AddRow(row);
                }
                if (r != SQLite3.Result.Done)
                    throw SQLiteException.New(r, SQLite3.GetErrmsg(Connection.Handle));
                return cursor;
            }
            finally
            {
                SQLite3.Finalize(stmt);
            }
        }

        static void Bind(SQLitePCL.sqlite3_stmt stmt, int index, object value)
        {
            if (value == null)
                SQLite3.BindNull(stmt, index);
            else if (value is int or long or short or byte or bool)
                SQLite3.BindInt64(stmt, index, Convert.ToInt64(value));
            else if (value is double or float or decimal)
                SQLite3.BindDouble(stmt, index, Convert.ToDouble(value));
            else
                SQLite3.BindText(stmt, index, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), -1, new IntPtr(-1));
        }

        static object Read(SQLitePCL.sqlite3_stmt stmt, int i)
        {
            return SQLite3.ColumnType(stmt, i) switch
            {
                SQLite3.ColType.Integer => (object)SQLite3.ColumnInt64(stmt, i),
                SQLite3.ColType.Float => SQLite3.ColumnDouble(stmt, i),
                SQLite3.ColType.Text => SQLite3.ColumnString(stmt, i),
                SQLite3.ColType.Blob => SQLite3.ColumnBlob(stmt, i),
                _ => null,
            };
        }

        public void Close()
        {
            Connection?.Close();
            Connection = null;
        }

        public override void Dispose() => Close();
    }
}
