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

            var sql = "_data LIKE ?";
            var sqlArgs = new[] { $"{Android.OS.Environment.ExternalStorageDirectory.AbsolutePath}/BraraVel/DownMusic Tube/MP4/%" };

            var sortOrder = $"{MediaStore.Images.Media.InterfaceConsts.DateAdded} DESC";
            var moreVideo = (ICursor)new CursorLoader(Activity, uri, projection, sql, sqlArgs, sortOrder).LoadInBackground();

            _videos = new List<Audio>();
            if (moreVideo.MoveToFirst())
            {
                do
                {
                    _videos.Add(new Audio
                    {
                        Id = moreVideo.GetLong(moreVideo.GetColumnIndex(projection[0])),
                        AlbumId = moreVideo.GetInt(moreVideo.GetColumnIndex(projection[1])),
                        Album = "",
                        Artist = moreVideo.GetString(moreVideo.GetColumnIndex(projection[3])),
                        Data = moreVideo.GetString(moreVideo.GetColumnIndex(projection[2])),
                        Title = moreVideo.GetString(moreVideo.GetColumnIndex(projection[4])),
                        Duration = moreVideo.GetString(moreVideo.GetColumnIndex(projection[6]))
                    });
                }
                while (moreVideo.MoveToNext());
            }

            var video = new VideoAdapter(Activity, moreVideo, _videos, this);
            _videoList.Adapter = video;
            _videoList.Visibility = video.IsEmpty ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
