/*
 * Exposes the playlist table of DownTubeDataBase as a content provider under CONTENT_URI. Query
 * and GetType route URIs through a UriMatcher: the base path selects every row, and the base path
 * plus a numeric segment selects one row by _id. Delete removes rows matching the caller's
 * selection and notifies observers of the given URI. Insert and Update throw.
 */
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Net;

namespace DownMusicTube.DataBase
{
    [ContentProvider(new[] { AUTHORITY })]
    public class PlaylistProvider : ContentProvider
    {
        public const string AUTHORITY = "com.downmusictube.PlaylistProvider";
        private static string BASE_PATH = "DownMusicTube";
        public static readonly Uri CONTENT_URI = Uri.Parse("content://" + AUTHORITY + "/" + BASE_PATH);

        public static class InterfaceConsts
        {
            public const string Id = "_id";
            public const string Data = "data";
            public const string Album = "album";
            public const string Title = "title";
            public const string Duration = "duration";
            public const string Artist = "artist";
            public const string Tipo = "tipo";
        }

        public const string PLAYLISTS_MIME_TYPE = ContentResolver.CursorDirBaseType + "/vnd.com.downmusictube.playlist";
        public const string PLAYLIST_MIME_TYPE = ContentResolver.CursorItemBaseType + "/vnd.com.downmusictube.playlist";

        private DownTubeDataBase downDB;

        // Built once when the class loads. An unmatched URI yields UriMatcher.NoMatch, which
        // reaches the default branches and throws.
        static UriMatcher uriMatcher = BuildUriMatcher();
        private const int GET_ALL = 0;
        private const int GET_ONE = 1;

        public override int Delete(Uri uri, string selection, string[] selectionArgs)
        {
            // The URI only picks which observers are notified. The rows removed come from
            // selection alone, and a null selection deletes every row.
            var rows = downDB.WritableDatabase.Delete("playlist", selection, selectionArgs);
            Context.ContentResolver.NotifyChange(uri, null);
            return rows;
        }

        public override string GetType(Uri uri)
        {
            switch (uriMatcher.Match(uri))
            {
                case GET_ALL:
                    return PLAYLISTS_MIME_TYPE;
                case GET_ONE:
                    return PLAYLIST_MIME_TYPE;
                default:
                    throw new Java.Lang.IllegalArgumentException("Unknown Uri: " + uri);
            }
        }

        public override Uri Insert(Uri uri, ContentValues values)
        {
            throw new Java.Lang.UnsupportedOperationException();
        }

        public override bool OnCreate()
        {
            // The helper defers opening the file until ReadableDatabase or WritableDatabase is
            // first used.
            downDB = new DownTubeDataBase(Context);
            return true;
        }

        static UriMatcher BuildUriMatcher()
        {
            var uriMatcher = new UriMatcher(UriMatcher.NoMatch);
            uriMatcher.AddURI(AUTHORITY, BASE_PATH, GET_ALL);
            // '#' matches only a numeric segment, so a non-numeric id falls through to the
            // unknown-URI error.
            uriMatcher.AddURI(AUTHORITY, BASE_PATH + "/#", GET_ONE);
            return uriMatcher;
        }

        // projection, selection, selectionArgs and sortOrder are ignored; every match returns the
        // seven playlist columns.
        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            switch (uriMatcher.Match(uri))
            {
                case GET_ALL:
                    return GetFromDatabase();
                case GET_ONE:
                    // The last segment is bound as a parameter, so .../DownMusicTube/7 selects _id
                    // = 7.
                    var id = uri.LastPathSegment;
                    return GetFromDatabase(id);
                default:
                    throw new Java.Lang.IllegalArgumentException("Unknown Uri: " + uri);
            }
        }

        private ICursor GetFromDatabase()
        {
            return downDB.ReadableDatabase.RawQuery("SELECT _id, Data , Title, Album, Artist, Duration, Tipo FROM playlist", null);
        }

        private ICursor GetFromDatabase(string id)
        {
            return downDB.ReadableDatabase.RawQuery("SELECT _id, Data , Title, Album, Artist, Duration, Tipo FROM playlist WHERE _id = ?", new[] { id });
        }

        public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            throw new Java.Lang.UnsupportedOperationException();
        }
    }
}
