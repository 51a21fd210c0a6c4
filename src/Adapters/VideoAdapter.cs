/*
 * Binds video rows for a cursor-backed list, reading title, duration, artist and album id from the
 * Audio list at the cursor's position. Rows show the title, a time string plus artist, and either
 * the logo or a thumbnail loaded from the MediaStore video entry whose id is in the cursor's _id
 * column. The more icon opens a popup menu whose chosen item id and row position go to
 * VerificaFile; unlike PlaylistAdapter there is no long-press menu.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Views;
using Android.Widget;
using DownTubeMusic.PCL.Models;
using DownMusicTube.Fragments;
using Java.Util.Concurrent;
using Square.Picasso;

namespace DownMusicTube.Adapters
{
    public partial class VideoAdapter : CursorAdapter
    {
        /// <summary>
        /// Parallel to the cursor: cursor row n is shown from Videos[n].
        /// </summary>
        public List<Audio> Videos;
        private readonly Activity _context;
        private PopupMenu _menu;
        private VideosFragment _fragment;

        public VideoAdapter(Activity context, ICursor cursor, List<Audio> theVideos, VideosFragment fragment) : base(context, cursor)
        {
            this._context = context;
            this.Videos = theVideos;
            this._fragment = fragment;
        }

        public override View NewView(Context context, ICursor cursor, ViewGroup parent)
        {
            return _context.LayoutInflater.Inflate(Resource.Layout.CardViewVideo, parent, false);
        }

        /// <summary>
        /// Runs for every row with no empty-cursor check; any exception, such as a Videos list
        /// shorter than the cursor, leaves the view partly bound.
        /// </summary>
        public override void BindView(View view, Context context, ICursor cursor)
        {
            try
            {
                var tvTitle = view.FindViewById<TextView>(Resource.Id.title_card);
                var tvDesc = view.FindViewById<TextView>(Resource.Id.by_card);
                var _image = view.FindViewById<ImageView>(Resource.Id.img_card);

                tvTitle.Text = Videos[cursor.Position].Title;

                if (Videos[cursor.Position].Title.Length > 53)
                    tvTitle.Text = Videos[cursor.Position].Title.Substring(0, 53) + "...";

                //convert long to time format
                long musicDuration = Convert.ToInt64(Videos[cursor.Position].Duration);
                string musicText = "00:00";

                if (musicDuration != 0)
                {
                    musicText = (TimeUnit.Milliseconds.ToHours(musicDuration)) > 0 ? String.Format("{0:00}:{1:00}:{2:00}",
                        TimeUnit.Milliseconds.ToHours(musicDuration),
                       TimeUnit.Milliseconds.ToMinutes(musicDuration) - TimeUnit.Hours.ToMinutes(TimeUnit.Milliseconds.ToHours(musicDuration)),
                       TimeUnit.Milliseconds.ToSeconds(musicDuration) - TimeUnit.Minutes.ToSeconds(TimeUnit.Milliseconds.ToMinutes(musicDuration))) :

                        String.Format("{0:00}:{1:00}",
                       TimeUnit.Milliseconds.ToMinutes(musicDuration) - TimeUnit.Hours.ToMinutes(TimeUnit.Milliseconds.ToHours(musicDuration)),
                       TimeUnit.Milliseconds.ToSeconds(musicDuration) - TimeUnit.Minutes.ToSeconds(TimeUnit.Milliseconds.ToMinutes(musicDuration)));
                }


                tvDesc.Text = musicText + " | " + Videos[cursor.Position].Artist;

                if (Videos[cursor.Position].AlbumId == null)
                {
                    Picasso.With(context).Load(Resource.Drawable.logo).Fit().CenterCrop().Into(_image);
                }
                else
                {
                    // The _id column holds the MediaStore row id; for id 42 the URI is the
                    // external video content URI with "/42" appended, which Picasso loads as a
                    // string.
                    var id = cursor.GetLong(cursor.GetColumnIndex(Android.Provider.BaseColumns.Id));
                    Android.Net.Uri uri = ContentUris.WithAppendedId(Android.Provider.MediaStore.Video.Media.ExternalContentUri, id);
                    Picasso.With(context).Load(uri.ToString()).Fit().CenterCrop().Into(_image);
                }

                //Get mp3
                ImageView imageMore = view.FindViewById<ImageView>(Resource.Id.imagemMais);
                // A recycled view keeps the Click handler of its first bind; the tag is updated so
                // that handler reads the current position.
                var recycled = imageMore.GetTag(Resource.Id.img_card) != null;
                imageMore.SetTag(Resource.Id.img_card, cursor.Position);
                if (recycled)
                    return;

                imageMore.Click += (s, arg) =>
                {
                    if (_menu != null)
                        _menu.Dismiss();

                    // Built with the bind-time context and anchored to the whole card; _menu is
                    // shared, so any previous menu is dismissed first.
                    _menu = new PopupMenu(context, view);
                    _menu.MenuInflater.Inflate(Resource.Menu.video_menu, _menu.Menu);
                    _menu.MenuItemClick += (sender, args) =>
                    {
                        // Reads the position from the tag at click time, so a recycled view
                        // reports its current row.
                        VerificaFile(args.Item.ItemId, Convert.ToInt32(imageMore.GetTag(Resource.Id.img_card)));
                        _menu.Dismiss();
                    };

                    _menu.Show();
                };
            }
            catch
            {
            }
        }
    }
}
