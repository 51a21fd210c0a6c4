/*
 * Shows the songs of a cursor in a list, but takes each row's title, duration, artist and path
 * from the Audios list at the cursor's position rather than from the cursor. NewView inflates the
 * row layout, and BindView fills it, formats the duration and loads a fixed drawable with Picasso.
 * The more icon and a long press on the card both open the same popup menu. Its delete action asks
 * for confirmation, then removes the audio's file and a file named after its title under
 * SonsFragment.RootPath. Finally it calls the fragment's LoadAudio. One popup field is shared by
 * all rows, so only one menu is open at a time.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using DownMusicTube.DataBase;
using DownMusicTube.Fragments;
using Square.Picasso;
using System;
using System.Collections.Generic;
using System.IO;
using DownTubeMusic.PCL.Models;
using Java.Util.Concurrent;

namespace DownMusicTube.Adapters
{
    public class MusicAdapter : CursorAdapter
    {
        /// <summary>
        /// Parallel to the cursor: entry i describes cursor row i, so both must come from the same
        /// query in the same order.
        /// </summary>
        public List<Audio> Audios;
        private readonly Activity _context;
        /// <summary>
        /// Shared by every row, so opening a menu from any row first dismisses the one already
        /// shown.
        /// </summary>
        private PopupMenu _menu;
        /// <summary>
        /// Receives the LoadAudio call after a deletion so the list can be reloaded.
        /// </summary>
        private SonsFragment _fragment;

        public MusicAdapter(Activity context, ICursor cursor, List<Audio> theSongs, SonsFragment fragment) : base(context, cursor)
        {
            _context = context;
            Audios = theSongs;
            _fragment = fragment;
        }

        public override View NewView(Context context, ICursor cursor, ViewGroup parent)
        {
            return _context.LayoutInflater.Inflate(Resource.Layout.list_music_downmusictube, parent, false);
        }

        public override void BindView(View view, Context context, ICursor cursor)
        {
            try
            {
                var titleTextView = view.FindViewById<TextView>(Resource.Id.textNameMusic);
                var singerTextView = view.FindViewById<TextView>(Resource.Id.textNameSinger);
                var image = view.FindViewById<ImageView>(Resource.Id.imageMusic);
                var modelView = view.FindViewById<CardView>(Resource.Id.modelView);

                titleTextView.Text = Audios[cursor.Position].Title;
                // Titles longer than 53 characters are cut to their first 53 plus an ellipsis, so
                // a 60-character title shows 56 characters.
                if (Audios[cursor.Position].Title.Length > 53)
                {
                    titleTextView.Text = $"{Audios[cursor.Position].Title.Substring(0, 53)}...";
                }

                // Duration holds milliseconds as text. A null value converts to 0 and shows 00:00,
                // while non-numeric text throws and ends in the toast of the outer catch.
                var milliseconds = Convert.ToInt64(Audios[cursor.Position].Duration);
                string valueduration = "00:00";
                if (milliseconds != 0)
                {
                    // Each unit is the total in that unit minus the whole larger units. For
                    // 3,725,000 ms: hours = 1, minutes = 62 - 60 = 2, seconds = 3725 - 3720 = 5,
                    // giving 01:02:05. Under one hour, 125,000 ms gives 02:05.
                    valueduration = TimeUnit.Milliseconds.ToHours(milliseconds) > 0
                        ? string.Format("{0:00}:{1:00}:{2:00}", TimeUnit.Milliseconds.ToHours(milliseconds),
                            TimeUnit.Milliseconds.ToMinutes(milliseconds) - TimeUnit.Hours.ToMinutes(TimeUnit.Milliseconds.ToHours(milliseconds)),
                            TimeUnit.Milliseconds.ToSeconds(milliseconds) - TimeUnit.Minutes.ToSeconds(TimeUnit.Milliseconds.ToMinutes(milliseconds)))
                        : string.Format("{0:00}:{1:00}",
                            TimeUnit.Milliseconds.ToMinutes(milliseconds) - TimeUnit.Hours.ToMinutes(TimeUnit.Milliseconds.ToHours(milliseconds)),
                            TimeUnit.Milliseconds.ToSeconds(milliseconds) - TimeUnit.Minutes.ToSeconds(TimeUnit.Milliseconds.ToMinutes(milliseconds)));
                }

                singerTextView.Text = valueduration + " | " + Audios[cursor.Position].Artist;

                // Both branches load the same drawable, so every row shows the same image whatever
                // its path.
                if (Audios[cursor.Position].Data.Contains("/WhatsApp Audio/"))
                {
                    Picasso.With(context).Load(Resource.Drawable.images1).Fit().CenterCrop().Into(image);
                }
                else
                {
                    cursor.GetLong(cursor.GetColumnIndex("album_id"));
                    Picasso.With(context).Load(Resource.Drawable.images1).Fit().CenterCrop().Into(image);
                }

                var imageMore = view.FindViewById<ImageView>(Resource.Id.imageMore);
                // A recycled view keeps the handlers of its first bind, which read the row from
                // this tag; only a new view gets them.
                var recycled = imageMore.GetTag(Resource.Id.imageMusic) != null;
                imageMore.SetTag(Resource.Id.imageMusic, cursor.Position);
                if (recycled)
                    return;
                // Handlers are attached once per view and capture that view and its icon. Only the
                // row position is read afresh from the tag each time.
                imageMore.Click += delegate
                {
                    // Dismissing the previous popup keeps at most one menu on screen across all
                    // rows.
                    if (_menu != null)
                    {
                        _menu.Dismiss();
                    }

                    _menu = new PopupMenu(_context, view);
                    _menu.MenuInflater.Inflate(Resource.Menu.DetalheVideo, _menu.Menu);
                    _menu.MenuItemClick += (s, arg) =>
                    {
                        // Only the delete item is handled; other items of the DetalheVideo menu
                        // just close the popup.
                        if (arg.Item.ItemId.Equals(Resource.Id.action_delete))
                        {
                            // The audio is looked up when the item is clicked, so it matches the
                            // row the view shows now, not the row it was first bound to.
                            var audio = Audios[Convert.ToInt32(imageMore.GetTag(Resource.Id.imageMusic))];

                            AlertDialog.Builder builder = new AlertDialog.Builder(_context);
                            builder.SetTitle("Confirmar Exclusão");
                            builder.SetMessage("Tem certeza que deseja excluir?");

                            builder.SetPositiveButton("Sim", (dialogSender, dialogArgs) =>
                            {
                                try
                                {
                                    // Files whose path lies outside SonsFragment.RootPath are
                                    // never deleted, and the list is not reloaded for them.
                                    if (audio.Data.Contains(SonsFragment.RootPath))
                                    {
                                        FileInfo fileInfo = new FileInfo(audio.Data);
                                    
                                        if (fileInfo.Exists)
                                        {
                                            fileInfo.Delete();
                                        }

                                        // A second file is removed too: for a title 'Song' it is
                                        // RootPath + 'Song.mp3'. Each deletion is skipped when its
                                        // file is absent.
                                        var fileDelete = $"{SonsFragment.RootPath}{audio.Title}.mp3";

                                        fileInfo = new FileInfo(fileDelete);

                                        if (fileInfo.Exists)
                                        {
                                            fileInfo.Delete();
                                        }

                                        // Runs only after both deletions succeeded, so a failure
                                        // leaves the list as it was.
                                        _fragment.LoadAudio();
                                    }
                                }
                                catch (UnauthorizedAccessException e1)
                                {
                                    // A permission failure or any other error during deletion is
                                    // shown as a toast, and LoadAudio is then skipped.
                                    Toast.MakeText(_context, e1.Message, ToastLength.Short).Show();
                                }
                                catch (Exception e2)
                                {
                                    Toast.MakeText(_context, e2.Message, ToastLength.Short).Show();
                                }
                                finally
                                {
                                    // The builder is disposed whichever way the deletion ends.
                                    builder.Dispose();
                                }
                            });
                            builder.SetNegativeButton("Não", (dialogSender, dialogArgs) => { builder.Dispose(); });

                            builder.Show();
                        }

                    };

                    _menu.Show();
                };

                // A long press on the card opens the same menu with the same delete flow as the
                // more icon.
                modelView.LongClick += delegate (object sender, View.LongClickEventArgs e)
                {
                    if (_menu != null)
                    {
                        _menu.Dismiss();
                    }

                    _menu = new PopupMenu(_context, view);
                    _menu.MenuInflater.Inflate(Resource.Menu.DetalheVideo, _menu.Menu);
                    _menu.MenuItemClick += (s, arg) =>
                    {
                        if (arg.Item.ItemId.Equals(Resource.Id.action_delete))
                        {
                            // The position is read from the icon's tag because only the icon is
                            // tagged, not the card.
                            var audio = Audios[Convert.ToInt32(imageMore.GetTag(Resource.Id.imageMusic))];

                            AlertDialog.Builder builder = new AlertDialog.Builder(_context);
                            builder.SetTitle("Confirmar Exclusão");
                            builder.SetMessage("Tem certeza que deseja excluir?");

                            builder.SetPositiveButton("Sim", (dialogSender, dialogArgs) =>
                            {
                                try
                                {
                                    if (audio.Data.Contains(SonsFragment.RootPath))
                                    {
                                        FileInfo fileInfo = new FileInfo(audio.Data);
                                    
                                        if (fileInfo.Exists)
                                        {
                                            fileInfo.Delete();
                                        }

                                        var fileDelete = $"{SonsFragment.RootPath}{audio.Title}.mp3";

                                        fileInfo = new FileInfo(fileDelete);

                                        if (fileInfo.Exists)
                                        {
                                            fileInfo.Delete();
                                        }

                                        _fragment.LoadAudio();
                                    }
                                }
                                catch (UnauthorizedAccessException e1)
                                {
                                    Toast.MakeText(_context, e1.Message, ToastLength.Short).Show();
                                }
                                catch (Exception e2)
                                {
                                    Toast.MakeText(_context, e2.Message, ToastLength.Short).Show();
                                }
                                finally
                                {
                                    builder.Dispose();
                                }
                            });
                            builder.SetNegativeButton("Não", (dialogSender, dialogArgs) => { builder.Dispose(); });

                            builder.Show();
                        }
                    };

                    _menu.Show();
                };

            }
            catch (Exception e)
            {
                // Any failure while binding, such as a position past the end of Audios, becomes a
                // toast and leaves the row partly filled.
                Toast.MakeText(_context, e.Message, ToastLength.Short).Show();
            }
            
        }

        /// <summary>
        /// Row ids are list positions, not the cursor's _id column, so an item's id shifts when
        /// rows before it are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
