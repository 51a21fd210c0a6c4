// Stand-in for Android.Provider.MediaStore/BaseColumns and Android.Media.MediaScannerConnection:
// the device's media store is the table "files" in DEVICE_DIR/system/media.db, filled by ScanFile
// and read through ContentResolver on content://media/<volume>/<audio|video>/media[/<id>].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.Database;
using Android.Database.Sqlite;

namespace Android.Provider
{
    public static class BaseColumns
    {
        public const string Id = "_id";
    }

    public static class MediaStore
    {
        internal const string Authority = "media";

        public static class Audio
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/audio/media");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string AlbumId = "album_id";
                    public const string Title = "title";
                    public const string Artist = "artist";
                    public const string Data = "_data";
                    public const string Album = "album";
                }
            }

            public static class AudioColumns
            {
                public const string Duration = "duration";
                public const string IsMusic = "is_music";
                public const string Data = "_data";
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static readonly Android.Net.Uri ExternalContentUri = Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Images
        {
            public static class Media
            {
                public static class InterfaceConsts
                {
                    public const string DateAdded = "date_added";
                }
            }
        }

        /// <summary>
        /// Only these seven extensions count as media here; Android's scanner also takes other
        /// formats such as .3gp or .mkv.
        /// </summary>
        static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            [".mp3"] = "audio/mpeg", [".aac"] = "audio/aac", [".m4a"] = "audio/mp4", [".ogg"] = "audio/ogg",
            [".wav"] = "audio/x-wav", [".flac"] = "audio/flac", [".mp4"] = "video/mp4",
        };

        static SQLiteDatabase Open()
        {
            var db = SQLiteDatabase.OpenOrCreateDatabase(Path.Combine(Android.OS.Environment.DeviceDirectory, "system", "media.db"), null);
            db.ExecSQL("CREATE TABLE IF NOT EXISTS files (_id INTEGER PRIMARY KEY AUTOINCREMENT, kind TEXT, album_id INTEGER, bucket_id INTEGER, " +
                "title TEXT, artist TEXT, album TEXT, _data TEXT UNIQUE, duration INTEGER, is_music INTEGER, mime_type TEXT, date_added INTEGER)");
            return db;
        }

        // The app's selection comes first so that its '?' take the first arguments; then the URI's kind and id.
        static string Filter(Android.Net.Uri uri, string selection, string[] selectionArgs, out string[] args)
        {
            var ids = uri.PathSegments.Skip(1).Take(1).Concat(uri.PathSegments.Skip(3));
            args = (selectionArgs ?? new string[0]).Concat(ids).ToArray();
            return (string.IsNullOrEmpty(selection) ? "" : "(" + selection + ") AND ") + "kind = ?" + (uri.PathSegments.Count > 3 ? " AND _id = ?" : "");
        }

        internal static ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            string where = Filter(uri, selection, selectionArgs, out var args);
            string sql = "SELECT _data AS __path, " + (projection == null ? "*" : string.Join(", ", projection)) + " FROM files WHERE " + where +
                (string.IsNullOrEmpty(sortOrder) ? "" : " ORDER BY " + sortOrder);
            using (var db = Open())
            {
                var all = db.Run(sql, args);
                var cursor = new MatrixCursor(all.ColumnNames.Skip(1).ToArray());
                foreach (var row in all.Rows.Where(r => File.Exists(r[0] as string)))
                    cursor.AddRow(row.Skip(1).ToArray());
                return cursor;
            }
        }

        internal static int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            string where = Filter(uri, selection, selectionArgs, out var args);
            using (var db = Open())
                return db.Delete("files", where, args);
        }

        // Registers one file (a rescan updates its row, keeping the _id); null when it is no media file.
        internal static Android.Net.Uri Scan(string path)
        {
            string full = Path.GetFullPath(path);
            if (!File.Exists(full) || !MimeTypes.TryGetValue(Path.GetExtension(full).ToLowerInvariant(), out var mime))
                return null;
            string kind = mime.StartsWith("video") ? "video" : "audio";
            string title = Path.GetFileNameWithoutExtension(full), artist = "<unknown>";
            long duration = 0;
            var head = new byte[4096];
            // Title, artist and duration come only from a DMTAG first line here; Android's scanner
            // reads the file's own metadata tags such as ID3.
            using (var f = File.OpenRead(full))
                head = head[..f.Read(head)];
            string text = Encoding.UTF8.GetString(head);
            // DMTAG|<title>|<artist>|<duration ms>\n, split from the right: a title may hold '|'.
            string[] tag = text.IndexOf('\n') > 0 ? text[..text.IndexOf('\n')].Split('|') : new string[0];
            if (tag.Length >= 4 && tag[0] == "DMTAG")
            {
                title = string.Join("|", tag[1..^2]);
                artist = tag[^2];
                long.TryParse(tag[^1], out duration);
            }
            int folder = JavaHash(Path.GetDirectoryName(full).ToLowerInvariant());
            object[] values = { kind, folder, title, artist, duration, kind == "audio" ? 1 : 0, mime, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), full };
            using (var db = Open())
            {
                db.Run("INSERT OR REPLACE INTO files (_id, kind, album_id, bucket_id, title, artist, album, duration, is_music, mime_type, date_added, _data) " +
                    "VALUES ((SELECT _id FROM files WHERE _data = ?9), ?1, ?2, ?2, ?3, ?4, '<unknown>', ?5, ?6, ?7, ?8, ?9)", values);
                return Android.Net.Uri.Parse("content://media/external/" + kind + "/media/" + SQLite.SQLite3.LastInsertRowid(db.Connection.Handle));
            }
        }

        // The bucket id Android gives a folder: Java's String.hashCode of its lower-case path.
        static int JavaHash(string s)
        {
            int h = 0;
            foreach (char c in s)
                h = unchecked(31 * h + c);
            return h;
        }
    }
}

namespace Android.Media
{
    public static class MediaScannerConnection
    {
        public interface IOnScanCompletedListener
        {
            void OnScanCompleted(string path, Android.Net.Uri uri);
        }

        // Registers each path that is an audio or .mp4 file; folders and other files are skipped.
        public static void ScanFile(Android.Content.Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            // Runs synchronously and calls back on the caller's thread, ignoring context and
            // mimeTypes; Android's ScanFile scans in the background and calls back later.
            foreach (string path in paths ?? new string[0])
            {
                var uri = Android.Provider.MediaStore.Scan(path);
                callback?.OnScanCompleted(path, uri);
            }
        }
    }
}
