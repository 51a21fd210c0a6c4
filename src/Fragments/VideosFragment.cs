/*
 * Lists the videos that MediaStore has indexed under the app's DownMusic Tube/MP4/ folder, newest
 * first. LoadVideo queries MediaStore and copies each row into an Audio object. It then hands the
 * same cursor and list to a VideoAdapter, so list entry i matches cursor row i. It runs each time
 * the view is created.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using DownMusicTube.Adapters;
using DownTubeMusic.PCL.Models;
using System;
using System.Collections.Generic;

namespace DownMusicTube.Fragments
{
    public class VideosFragment : Android.Support.V4.App.Fragment
    {
        public ListView _videoList;
        private List<Audio> _videos;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static VideosFragment NewInstance()
        {
            return new VideosFragment { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TabVideos, null);
            _videoList = view.FindViewById<ListView>(Resource.Id.list_videos_downmusictube);
            LoadVideo();

            return view;
        }

        public void LoadVideo()
        {
            // Columns are read back by index into this array, so reordering it changes which value
            // lands in each Audio field.
            string[] projection = {
                "_id",
                "bucket_id",
                "_data",
                "artist",
                "title",
                "mime_type",
                "duration"
            };

            var uri = Android.Provider.MediaStore.Video.Media.ExternalContentUri;

            // LIKE with a trailing % matches every file under the MP4 folder, including files in
            // its subfolders.
            var sql = "_data LIKE ?";
            var sqlArgs = new[] { $"{Android.OS.Environment.ExternalStorageDirectory.AbsolutePath}/BraraVel/DownMusic Tube/MP4/%" };

            var sortOrder = $"{MediaStore.Images.Media.InterfaceConsts.DateAdded} DESC";
            // LoadInBackground is called directly, so the query runs on the calling thread.
            var cursor = (ICursor)new CursorLoader(Activity, uri, projection, sql, sqlArgs, sortOrder).LoadInBackground();

            _videos = new List<Audio>();
            // An empty result leaves the list empty. The cursor is still passed on, and the list
            // view is hidden.
            if (cursor.MoveToFirst())
            {
                do
                {
                    _videos.Add(new Audio
                    {
                        Id = cursor.GetLong(cursor.GetColumnIndex(projection[0])),
                        AlbumId = cursor.GetInt(cursor.GetColumnIndex(projection[1])),
                        Album = "",
                        Artist = cursor.GetString(cursor.GetColumnIndex(projection[3])),
                        Data = cursor.GetString(cursor.GetColumnIndex(projection[2])),
                        Title = cursor.GetString(cursor.GetColumnIndex(projection[4])),
                        Duration = cursor.GetString(cursor.GetColumnIndex(projection[6]))
                    });
                }
                while (cursor.MoveToNext());
            }

            // The cursor is not closed here; the adapter keeps using it.
            var adapterVideo = new VideoAdapter(Activity, cursor, _videos, this);
            _videoList.Adapter = adapterVideo;
            _videoList.Visibility = adapterVideo.IsEmpty ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
