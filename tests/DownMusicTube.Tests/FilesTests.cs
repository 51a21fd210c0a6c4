/*
 * Checks the file screens against media placed directly on the device and registered with the
 * media scanner: the My Files tabs, the newest-first video list, playing through the chosen
 * player, favourites kept in the playlist table, and the playlist content provider. TwoVideos
 * places two MP4 files more than a second apart and one MP3, after Phone.Start, in each test that
 * uses it.
 */
using System;
using System.IO;
using System.Threading;
using Android.App;
using DownMusicTube.Activities;
using DownMusicTube.DataBase;
using Xunit;

namespace DownMusicTube.Tests
{
    public class FilesTests : DeviceTest
    {
        void TwoVideos()
        {
            Place(Mp4 + "older.mp4", "Older Clip", "Channel A", 61000);
            // The pause keeps the two times more than a second apart, so they differ even if kept
            // in whole seconds, and the newest-first order asserted below is fixed.
            Thread.Sleep(1100);
            // 3723000 ms is 3723 s, or 1 h 2 min 3 s, listed as 01:02:03; the 61000 ms clip is
            // listed as 01:01.
            Place(Mp4 + "newer.mp4", "Newer Clip", "Channel B", 3723000);
            Place(Mp3 + "song.mp3", "A Song", "Channel C", 1000);
        }

        [Fact]
        public void MyFilesShowsTabsFromStringsAndReloadsFavouritesWhenSelected()
        {
            Phone.Start();
            TwoVideos();

            var tabs = Do("nav nav_arquivos");
            Assert.Contains("[MainActivity] MeusArquivosFragment > SonsFragment", tabs);
            Assert.Contains("tabs: [Músicas] | Vídeos | Favoritos", tabs);
            Assert.DoesNotContain("listAudios", Do("tab 2"));

            // Row 0 of Vídeos is Newer Clip, the newest, and it must appear as soon as tab 2 is
            // selected again.
            Do("tab 1", "tap 0 imagemMais", "popup action_favorite");
            Assert.Contains("0: Newer Clip | 01:02:03 | Channel B", Do("tab 2"));
        }

        [Fact]
        public void VideosAreListedNewestFirstPlayedWithTheChosenPlayerAndMadeFavourites()
        {
            Phone.Start();
            TwoVideos();

            var videos = Do("nav nav_arquivos", "tab 1");
            Assert.Contains("list list_videos_downmusictube: 2 rows", videos);
            Assert.Contains("0: Newer Clip | 01:02:03 | Channel B", videos);
            Assert.Contains("1: Older Clip | 01:01 | Channel A", videos);

            // With TipoPlayer at 1, as each test starts, playing goes through a chooser with an
            // empty package; at 0 it names one fixed player package.
            var chooser = $"chooser \"Reproduzir com\" over action=android.intent.action.VIEW type=video/* package= data=file://{Mp4}older.mp4";
            Scroll();
            // After Scroll binds every row again, one tap must still open exactly one popup menu.
            var played = Do("tap 1 imagemMais", "popup action_play");
            Assert.Equal(1, Popups(played));
            Assert.Contains(chooser, played);
            MainActivity.TipoPlayer = 0;
            Assert.Contains($"action=android.intent.action.VIEW type=video/* package=com.mxtech.videoplayer.ad data=file://{Mp4}older.mp4", Do("tap 1 imagemMais", "popup action_play"));

            Assert.Contains("Toast: Adicionado aos favoritos!", Do("tap 1 imagemMais", "popup action_favorite"));
            // The favourite row keeps Tipo V, the title, and as _id the clip's MediaStore video
            // ID, which the query below looks up by title.
            var mediaId = Query("SELECT _id, Tipo, Title FROM playlist", c => c.MoveToFirst() ? $"{c.GetString(1)} {c.GetString(2)} {c.GetLong(0)}" : null);
            var cursor = Application.Context.ContentResolver.Query(Android.Provider.MediaStore.Video.Media.ExternalContentUri,
                new[] { "_id" }, "title = ?", new[] { "Older Clip" }, null);
            cursor.MoveToFirst();
            Assert.Equal("V Older Clip " + cursor.GetLong(0), mediaId);
        }

        [Fact]
        public void FavouritesArePlayedByTypeAndRemovedThroughTheProvider()
        {
            Phone.Start();
            TwoVideos();
            Do("nav nav_arquivos", "tab 1", "tap 0 imagemMais", "popup action_favorite");

            var favourites = Do("nav nav_favorito");
            Assert.Contains("list listAudios: 1 rows", favourites);
            Assert.Contains("0: Newer Clip | 01:02:03 | Channel B", favourites);
            Scroll();
            var played = Do("hold 0", "popup action_play");
            Assert.Equal(1, Popups(played));
            Assert.Contains($"type=video/* package= data=file://{Mp4}newer.mp4", played);

            // With its file deleted, the favourite still has a row, and playing it gives a
            // not-found toast.
            File.Delete(Mp4 + "newer.mp4");
            var gone = Do("tap 0 imagemMais", "popup action_play");
            Assert.Equal(1, Popups(gone));
            Assert.Contains("Toast: Arquivo não encontrado!", gone);

            Do("tap 0 imagemMais");
            // Removing the only favourite empties both the list on screen and the playlist table.
            var empty = Do("popup action_remove");
            Assert.DoesNotContain("listAudios", empty);
            Assert.Equal(0, Query("SELECT _id FROM playlist", c => c.Count));
        }

        [Fact]
        public void PlaylistProviderAnswersByItsAuthority()
        {
            Phone.Start();
            using (var helper = new DownTubeDataBase(Application.Context))
                helper.WritableDatabase.ExecSQL("INSERT INTO playlist(_id, Title, Tipo) VALUES(7, 'Seven', 'V'), (8, 'Eight', 'V')");
            var resolver = Application.Context.ContentResolver;
            // The bare CONTENT_URI stands for the whole table and ID 8 appended gives the
            // single-row form, each with its own MIME type.
            var one = Android.Content.ContentUris.WithAppendedId(PlaylistProvider.CONTENT_URI, 8);

            Assert.Equal(2, resolver.Query(PlaylistProvider.CONTENT_URI, null, null, null, null).Count);
            var eight = resolver.Query(one, null, null, null, null);
            Assert.True(eight.MoveToFirst() && eight.Count == 1);
            Assert.Equal("Eight", eight.GetString(eight.GetColumnIndex("Title")));

            var provider = new PlaylistProvider();
            Assert.Equal(PlaylistProvider.PLAYLISTS_MIME_TYPE, provider.GetType(PlaylistProvider.CONTENT_URI));
            Assert.Equal(PlaylistProvider.PLAYLIST_MIME_TYPE, provider.GetType(one));
            // A path under the authority that matches neither form gets IllegalArgumentException
            // from GetType and from Query alike; Insert is not supported.
            var unknown = Android.Net.Uri.Parse("content://" + PlaylistProvider.AUTHORITY + "/other");
            Assert.Throws<Java.Lang.IllegalArgumentException>(() => provider.GetType(unknown));
            Assert.Throws<Java.Lang.IllegalArgumentException>(() => resolver.Query(unknown, null, null, null, null));
            Assert.Throws<Java.Lang.UnsupportedOperationException>(() => provider.Insert(PlaylistProvider.CONTENT_URI, null));
        }
    }
}
