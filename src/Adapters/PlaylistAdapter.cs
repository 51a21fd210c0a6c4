/*
 * Binds playlist rows for a cursor-backed list, taking each row's data from the Playlist list at
 * the cursor's position rather than from cursor columns. BindView shows the title, a duration in
 * milliseconds as mm:ss or hh:mm:ss next to the artist, and the logo image. The more icon and a
 * long press on the card open one shared popup menu, and the chosen item id and row position go to
 * VerificaFile. NewView only inflates the card layout.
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
using Android.Support.V7.Widget;
using Android.Provider;

namespace DownMusicTube.Adapters
{
    public partial class PlaylistAdapter : CursorAdapter
    {
        public List<Playlist> Videos;
        private readonly Activity _context;
        private Android.Widget.PopupMenu _menu;
        FavoritoFragment _fragment;
        string _typeArquivo;

        public PlaylistAdapter(Activity context, ICursor cursor, List<Playlist> theVideos, FavoritoFragment fragment) : base(context, cursor)
        {
            this._context = context;
            this.Videos = theVideos;
            this._fragment = fragment;
        }

        public override void BindView(View view, Context context, ICursor cursor)
        {
            // An empty cursor leaves the view unbound.
            if (cursor.Count > 0)
            {
                try
                {
                    TextView tvTitle = view.FindViewById<TextView>(Resource.Id.title_card);
                    TextView tvDesc = view.FindViewById<TextView>(Resource.Id.by_card);
                    ImageView _image = view.FindViewById<ImageView>(Resource.Id.img_card);
                    CardView dbLayout = view.FindViewById<CardView>(Resource.Id.cardView1);

                    // Views here are recycled by CursorAdapter, so only a view's first bind adds
                    // its Click and LongClick handlers.
                    tvTitle.Text = Videos[cursor.Position].Title;

                    if (Videos[cursor.Position].Title.Length > 53)
                        tvTitle.Text = Videos[cursor.Position].Title.Substring(0, 53) + "...";

                    //convert long to time format
                    long musicDuration = Convert.ToInt64(Videos[cursor.Position].Duration);
                    // A zero duration keeps this default.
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

                    // The description is the time string then the artist, such as "03:20 |
                    // Artist".
                    tvDesc.Text = musicText + " | " + Videos[cursor.Position].Artist;

                    Picasso.With(context).Load(Resource.Drawable.logo).Fit().CenterCrop().Into(_image);

                    //Get mp3
                    ImageView imageMore = view.FindViewById<ImageView>(Resource.Id.imagemMais);
                    // A non-null tag means this view was bound before and already carries its
                    // handlers.
                    var recycled = imageMore.GetTag(Resource.Id.img_card) != null;
                    // The tag is set before the early return so the handlers from the first bind
                    // read this row's position.
                    imageMore.SetTag(Resource.Id.img_card, cursor.Position);
                    if (recycled)
                        return;

                    // Each click builds a fresh menu and first dismisses any open one, since _menu
                    // is shared by all rows.
                    imageMore.Click += (s, arg) =>
                    {
                        if (_menu != null)
                            _menu.Dismiss();

                        _menu = new Android.Widget.PopupMenu(_context, view);
                        _menu.MenuInflater.Inflate(Resource.Menu.playlist_menu, _menu.Menu);
                        _menu.MenuItemClick += (sender, args) =>
                        {
                            // Passes the clicked menu item id and the row position read from the
                            // tag at click time.
                            VerificaFile(args.Item.ItemId, Convert.ToInt32(imageMore.GetTag(Resource.Id.img_card)));
                            _menu.Dismiss();
                        };

                        _menu.Show();
                    };

                    dbLayout.LongClick += (s, e) =>
                    {
                        if (_menu != null)
                            _menu.Dismiss();

                        _menu = new Android.Widget.PopupMenu(_context, view);
                        _menu.MenuInflater.Inflate(Resource.Menu.playlist_menu, _menu.Menu);
                        _menu.MenuItemClick += (sender, args) =>
                        {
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

        /// <summary>
        /// Only inflates the card; all data and handlers are set in BindView.
        /// </summary>
        public override View NewView(Context context, ICursor cursor, ViewGroup parent)
        {
            return _context.LayoutInflater.Inflate(Resource.Layout.CardViewPlaylist, parent, false);
        }
    }
}
