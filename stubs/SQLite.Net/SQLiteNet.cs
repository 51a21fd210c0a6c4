// Stand-in for SQLite.Net-PCL (SQLiteConnection, ISQLitePlatform, SQLitePlatformAndroidN and the
// PrimaryKey/AutoIncrement attributes), handing on to sqlite-net-pcl (namespace SQLite).
// sqlite-net only honours its own attribute types, so a class whose "Id" property carries these
// attributes is mapped with CreateFlags.ImplicitPK (and AutoIncPK) instead.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using SQLite.Net.Interop;

namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroidN : ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}

namespace SQLite.Net
{
    public class SQLiteConnection : IDisposable
    {
        readonly global::SQLite.SQLiteConnection _conn;

        /// <summary>
        /// The platform argument is ignored in this stub, whereas SQLite.Net-PCL takes its native
        /// SQLite calls from it.
        /// </summary>
        public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(databasePath)));
            _conn = new global::SQLite.SQLiteConnection(databasePath);
        }

        static global::SQLite.CreateFlags Flags(Type type)
        {
            var flags = global::SQLite.CreateFlags.None;
            foreach (var p in type.GetProperties())
            {
                if (p.GetCustomAttribute<Attributes.PrimaryKeyAttribute>() == null)
                    continue;
                // SQLite.Net-PCL accepts [PrimaryKey] on a property of any name, but this stub
                // throws NotSupportedException unless the property is named Id.
                if (!string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException("[PrimaryKey] is mapped only on a property named Id: " + type.Name + "." + p.Name);
                flags = global::SQLite.CreateFlags.ImplicitPK;
                if (p.GetCustomAttribute<Attributes.AutoIncrementAttribute>() != null)
                    flags |= global::SQLite.CreateFlags.AutoIncPK;
            }
            return flags;
        }

        global::SQLite.TableMapping Map(Type type) => _conn.GetMapping(type, Flags(type));

        public int CreateTable<T>() => (int)_conn.CreateTable(typeof(T), Flags(typeof(T)));

        public global::SQLite.TableQuery<T> Table<T>() where T : new()
        {
            Map(typeof(T));
            return _conn.Table<T>();
        }

        public int Insert(object obj) => _conn.Insert(obj, Map(obj.GetType()).MappedType);
        public int Update(object obj) => _conn.Update(obj, Map(obj.GetType()).MappedType);

        public int Delete(object objectToDelete)
        {
            Map(objectToDelete.GetType());
            return _conn.Delete(objectToDelete);
        }

        public int InsertAll(IEnumerable objects) => _conn.InsertAll(MapAll(objects));
        public int UpdateAll(IEnumerable objects) => _conn.UpdateAll(MapAll(objects));

        IEnumerable MapAll(IEnumerable objects)
        {
            foreach (var o in objects)
                Map(o.GetType());
            return objects;
        }

        public int DropTable<T>() => _conn.DropTable(Map(typeof(T)));
        public int DeleteAll(Type type) => _conn.DeleteAll(Map(type));
        public void Dispose() => _conn.Dispose();
    }
}
