/*
 * Shows the saved playlist ("Favoritos") entries from the local "playlist" table in a list, hidden
 * when there are none. LoadData first counts the table's rows and stops early when the count
 * matches what the list already holds. Otherwise it reads every row into Playlist objects and
 * builds a PlaylistAdapter over them. The parent tab screen calls LoadData again each time this
 * tab is selected.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Gms.Ads;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using DownMusicTube.Adapters;
using DownMusicTube.DataBase;
using DownTubeMusic.PCL.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DownMusicTube.Fragments
{
    public class FavoritoFragment : Android.Support.V4.App.Fragment
    {
        private List<Playlist> _playlists;
        public ListView _audioList;
        private ICursor _cursor;
        protected AdView _mAdView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static FavoritoFragment NewInstance()
        {
            return new FavoritoFragment { Arguments = new Bundle() };
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            //inflate the layout
            var view = inflater.Inflate(Resource.Layout.favoritos_layout, null);
            //find and populate the listview
            _audioList = view.FindViewById<ListView>(Resource.Id.listAudios);
            _mAdView = view.FindViewById<AdView>(Resource.Id.adView1);

            var adRequest = new AdRequest.Builder().Build();
            _mAdView.LoadAd(adRequest);
            // Runs after _audioList is found, since LoadData reads and sets it.
            LoadData();

            return view;
        }

        /// <summary>
        /// Public so the tab host can refresh this list on tab selection.
        /// </summary>
        public void LoadData()
        {
            DownTubeDataBase downTubeDatabase = new DownTubeDataBase(Activity);
            var database = downTubeDatabase.ReadableDatabase;
            try
            {

                _cursor = database.RawQuery("SELECT _id FROM playlist", null);
                // Only the counts are compared: with 3 rows in the table and 3 items in the list,
                // nothing is reloaded. With 4 rows against 3 items, the rows are read again. With
                // 0 against 0, the list is just hidden.
                if (_cursor.Count == _audioList.Count)
                {
                    _audioList.Visibility = (_audioList.Count == 0) ? ViewStates.Gone : ViewStates.Visible;
                    return;
                }
            }
            catch (Exception e)
            {
                Toast.MakeText(Activity, e.Message, ToastLength.Long).Show();
            }
            finally
            {
                // The early return still runs this cleanup, so the count cursor and the database
                // are closed on both paths.
                _cursor?.Close();
                downTubeDatabase.Dispose();
                database.Close();
                database.Dispose();
            }

            try
            {
                Android.Net.Uri uri = PlaylistProvider.CONTENT_URI;
                String[] projection = { BaseColumns.Id, "album", "artist", "data", "title", "duration", "tipo" };
                string sortOrder = "title ASC";

                Android.Support.V4.Content.CursorLoader cursorLoader = new Android.Support.V4.Content.CursorLoader(Activity, uri,
                    projection, null, null, sortOrder);


                var playlistDatabase = new DownTubeDataBase(Activity).ReadableDatabase;
                // Column names here are matched case-insensitively by SQLite, and the
                // GetColumnIndex calls below use the same spelling.
                _cursor = playlistDatabase.RawQuery("SELECT _id, Album, Artist, Data, Title, Duration, Tipo FROM playlist", null);

                _playlists = new List<Playlist>();
                // MoveToFirst is false on an empty table, so the list stays empty and is hidden
                // below.
                if (_cursor.MoveToFirst())
                {
                    do
                    {
                        _playlists.Add(new Playlist()
                        {
                            _id = _cursor.GetLong(_cursor.GetColumnIndex("_id")),
                            Album = _cursor.GetString(_cursor.GetColumnIndex("Album")),
                            Artist = _cursor.GetString(_cursor.GetColumnIndex("Artist")),
                            Data = _cursor.GetString(_cursor.GetColumnIndex("Data")),
                            Title = _cursor.GetString(_cursor.GetColumnIndex("Title")),
                            Duration = _cursor.GetString(_cursor.GetColumnIndex("Duration")),
                            Tipo = _cursor.GetString(_cursor.GetColumnIndex("Tipo"))
                        });
                    } while (_cursor.MoveToNext());
                }


                // The fragment itself is handed to the adapter along with the cursor and list.
                var adapterAudio = new PlaylistAdapter(Activity, _cursor, _playlists, this);
                _audioList.Adapter = adapterAudio;
                _audioList.Visibility = adapterAudio.IsEmpty ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (Exception e)
            {
                Toast.MakeText(Activity, e.Message, ToastLength.Long).Show();
            }
        }
    }
}
