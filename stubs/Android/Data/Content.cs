// Stand-in for Android.Content's ContentResolver, ContentProvider, [ContentProvider], ContentValues,
// UriMatcher, ContentUris and CursorLoader (also the Android.Support.V4.Content one).
// content://media/... goes to the device's media store; any other authority to the app's provider
// class whose [ContentProvider] names it, created once per run of the app (its Application.Context).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Database;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        public const string CursorDirBaseType = "vnd.android.cursor.dir";
        public const string CursorItemBaseType = "vnd.android.cursor.item";

        static readonly Dictionary<string, ContentProvider> Providers = new Dictionary<string, ContentProvider>();

        public ContentResolver(Context context)
        {
        }

        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri.Authority == Android.Provider.MediaStore.Authority)
                return Android.Provider.MediaStore.Query(uri, projection, selection, selectionArgs, sortOrder);
            return Provider(uri).Query(uri, projection, selection, selectionArgs, sortOrder);
        }

        public int Delete(Uri uri, string where, string[] selectionArgs)
        {
            if (uri.Authority == Android.Provider.MediaStore.Authority)
                return Android.Provider.MediaStore.Delete(uri, where, selectionArgs);
            return Provider(uri).Delete(uri, where, selectionArgs);
        }

        /// <summary>
        /// Does nothing here, so no observer or loader hears of the change, as it would on Android.
        /// </summary>
        public void NotifyChange(Uri uri, ContentObserver observer)
        {
        }

        static ContentProvider Provider(Uri uri)
        {
            lock (Providers)
            {
                if (Providers.TryGetValue(uri.Authority, out var found) && found.Context == Android.App.Application.Context)
                    return found;
                var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(t =>
                    t.IsSubclassOf(typeof(ContentProvider)) && !t.IsAbstract &&
                    t.GetCustomAttribute<ContentProviderAttribute>()?.Authorities.Contains(uri.Authority) == true);
                // Query throws here too, while Android's Query returns null for an unknown
                // authority; Delete throws in both.
                if (type == null)
                    throw new Java.Lang.IllegalArgumentException("Unknown URL " + uri);
                var provider = (ContentProvider)Activator.CreateInstance(type);
                provider.Context = Android.App.Application.Context;
                // The provider is made on first use here, where Android creates it when the app's
                // process starts.
                provider.OnCreate();
                return Providers[uri.Authority] = provider;
            }
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities)
        {
            Authorities = authorities;
        }

        public string[] Authorities { get; }
    }

    /// <summary>
    /// Holds no values and has no Put or Get methods, unlike Android's.
    /// </summary>
    public class ContentValues : Java.Lang.Object
    {
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
        public Context Context { get; internal set; }

        public abstract bool OnCreate();
        public abstract ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
        public abstract string GetType(Uri uri);
        public abstract Uri Insert(Uri uri, ContentValues values);
        public abstract int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs);
        public abstract int Delete(Uri uri, string selection, string[] selectionArgs);
    }

    // Path patterns: '#' matches a segment of digits, '*' any one segment.
    public class UriMatcher : Java.Lang.Object
    {
        public const int NoMatch = -1;

        readonly int _rootCode;
        readonly List<(string Authority, string[] Segments, int Code)> _entries = new List<(string, string[], int)>();

        public UriMatcher(int code)
        {
            _rootCode = code;
        }

        public void AddURI(string authority, string path, int code)
        {
            _entries.Add((authority, (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries), code));
        }

        public int Match(Uri uri)
        {
            var s = uri.PathSegments;
            if (uri.Authority == null && s.Count == 0)
                return _rootCode;
            var hit = _entries.FirstOrDefault(e => e.Authority == uri.Authority && e.Segments.Length == s.Count && e.Segments.Select((p, i) =>
                p == "*" || p == s[i] || p == "#" && s[i].Length > 0 && s[i].All(char.IsAsciiDigit)).All(ok => ok));
            return hit.Segments == null ? NoMatch : hit.Code;
        }
    }

    public static class ContentUris
    {
        public static Uri WithAppendedId(Uri contentUri, long id) => Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
    }

    public class CursorLoader : Java.Lang.Object
    {
        readonly Func<ICursor> _query;

        public CursorLoader(Context context, Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            _query = () => new ContentResolver(context).Query(uri, projection, selection, selectionArgs, sortOrder);
        }

        public virtual Java.Lang.Object LoadInBackground() => (Java.Lang.Object)_query();
    }
}

namespace Android.Support.V4.Content
{
    public class CursorLoader : Android.Content.CursorLoader
    {
        public CursorLoader(Android.Content.Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
            : base(context, uri, projection, selection, selectionArgs, sortOrder)
        {
        }
    }
}
