/*
 * Lists the device's music files that sit under the app's MP3 download folder on external storage,
 * using the system MediaStore. LoadAudio builds Audio objects from the query and hands them, the
 * cursor and this fragment to MusicAdapter. The list is hidden when no file matches.
 */
using Android.Content;
using Android.Database;
using Android.Gms.Ads;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using DownMusicTube.Adapters;
using DownTubeMusic.PCL.Models;
using System;
using System.Collections.Generic;
using Path = System.IO.Path;

namespace DownMusicTube.Fragments
{
    public class SonsFragment : Android.Support.V4.App.Fragment
    {
        public ListView _audioList;
        private List<Audio> _audios;
        protected AdView _mAdView;
        /// <summary>
        /// Same folder as the LIKE pattern in LoadAudio, built from the external storage root at
        /// class load.
        /// </summary>
        public static string RootPath = $"{Android.OS.Environment.ExternalStorageDirectory.AbsolutePath}/BraraVel/DownMusic Tube/MP3/";
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static SonsFragment NewInstance()
        {
            return new SonsFragment { Arguments = new Bundle() };
        }
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.audios, null);

            _audioList = view.FindViewById<ListView>(Resource.Id.listAudios);
            _mAdView = view.FindViewById<AdView>(Resource.Id.adView1);

            var adRequest = new AdRequest.Builder().Build();
            _mAdView.LoadAd(adRequest);

            LoadAudio();
            return view;
        }
        public void LoadAudio()
        {
            // The property assignments below read columns by position in this array, so reordering
            // it changes which column fills each field.
            string[] proj = {
                    MediaStore.Audio.Media.InterfaceConsts.Id,
                    MediaStore.Audio.Media.InterfaceConsts.AlbumId,
                    MediaStore.Audio.Media.InterfaceConsts.Title,
                    MediaStore.Audio.Media.InterfaceConsts.Artist,
                    MediaStore.Audio.Media.InterfaceConsts.Data,
                    MediaStore.Audio.Media.InterfaceConsts.Album,
                    MediaStore.Audio.AudioColumns.Duration
                };

            Android.Net.Uri uris = MediaStore.Audio.Media.ExternalContentUri;
            String sortOrder = "title ASC";
            // IsMusic != 0 drops ringtones and other non-music audio. The LIKE pattern ending in %
            // matches every file path under the MP3 folder, subfolders included.
            string where = MediaStore.Audio.AudioColumns.IsMusic + " != 0"
                  + " AND " + MediaStore.Audio.AudioColumns.Data + " LIKE ?";
            string[] whereArgs = { Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/BraraVel/DownMusic Tube/MP3/%" };

            Android.Content.CursorLoader cursorLoader = new Android.Content.CursorLoader(this.Activity, uris,
                proj, where, whereArgs, sortOrder);
            // LoadInBackground is called directly, so the query runs on the calling thread.
            ICursor cursor = (ICursor)cursorLoader.LoadInBackground();

            _audios = new List<Audio>();

            if (cursor.MoveToFirst())
            {
                do
                {
                    _audios.Add(new Audio()
                    {
                        Id = cursor.GetLong(cursor.GetColumnIndex(proj[0])),
                        AlbumId = cursor.GetInt(cursor.GetColumnIndex(proj[1])),
                        Album = cursor.GetString(cursor.GetColumnIndex(proj[5])),
                        Artist = cursor.GetString(cursor.GetColumnIndex(proj[3])),
                        Data = cursor.GetString(cursor.GetColumnIndex(proj[4])),
                        Title = cursor.GetString(cursor.GetColumnIndex(proj[2])),
                        Duration = cursor.GetString(cursor.GetColumnIndex(proj[6]))
                    });
                } while (cursor.MoveToNext());
            }

            var adapterAudio = new MusicAdapter(Activity, cursor, _audios, this);
            _audioList.Adapter = adapterAudio;
            _audioList.Visibility = adapterAudio.IsEmpty ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
