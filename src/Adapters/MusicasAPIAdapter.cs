/*
 * Fills a list with one card per downloadable track, showing its title and duration, and turns a
 * menu choice on a card into an audio download. GetView reads the track from the Musicas list by
 * position. It wires the more icon and a long press on the card to a popup menu, and any item
 * chosen calls ConverterMp3 with that track's URL and title. ConverterMp3 fetches the stream
 * variants through VideoLibrary, saves the first AAC audio-only stream under RootPath, and has the
 * media scanner index it. An interstitial ad is loaded in the constructor, shown during a download
 * when ready, and reloaded by AdListener whenever it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using DownMusicTube.DataBase;
using DownMusicTube.Fragments;
using DownMusicTube.Models;
using Java.Util.Concurrent;
using Square.Picasso;
using Android.Net;
using Android.Support.V7.Widget;
using VideoLibrary;
using System.Net.Http;
using System.IO;
using Android.Media;
using Android.Graphics;
using Android.Gms.Ads;

namespace DownMusicTube.Adapters
{
    /// <summary>
    /// The row count comes from the string list given to the base ArrayAdapter, while GetView reads
    /// the Musicas list by the same position, so musicas needs at least as many entries as objects.
    /// </summary>
    public class MusicasAPIAdapter : ArrayAdapter
    {

        private readonly Activity _context;
        private bool _baixou = false;
        private ProgressDialog _dialog;
        /// <summary>
        /// Ends with a slash because ConverterMp3 appends "MP3/" and the file name directly, giving
        /// paths such as RootPath + "MP3/Song.aac".
        /// </summary>
        public static string RootPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/BraraVel/DownMusic Tube/";
        private List<Musicas> _todosmusicas;
        private Android.Widget.PopupMenu _menu;
        protected InterstitialAd _mInterstitialAd;
        DataAcess<Atualizacao> _dataAcessAT;

        public MusicasAPIAdapter(Activity context, int resource, List<string> objects, List<Musicas> musicas) : base(context, resource, objects)
        {
            _context = context;
            _todosmusicas = musicas;

            //ADMOB
            _mInterstitialAd = new InterstitialAd(context)
            {
                AdUnitId = context.GetString(Resource.String.interstitialFullScreen),
                AdListener = new AdListener(this)
            };

            RequestNewInterstitial();
        }

        public void RequestNewInterstitial()
        {
            var adRequestInterstitial = new AdRequest.Builder().Build();
            _mInterstitialAd.LoadAd(adRequestInterstitial);
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            // convertView is not reused: each call inflates a new card, so the Click and LongClick
            // handlers below belong to this card only.
            Android.Views.View view = _context.LayoutInflater.Inflate(Resource.Layout.CardViewMusicaAPI, parent, false);
            try
            {
                TextView _title = view.FindViewById<TextView>(Resource.Id.title_card);
                TextView _by = view.FindViewById<TextView>(Resource.Id.by_card);
                ImageView _image = view.FindViewById<ImageView>(Resource.Id.img_card);
                CardView dbLayout = view.FindViewById<CardView>(Resource.Id.cardView);

                //seta imagem
                Picasso.With(_context).Load(Resource.Drawable.logo).Fit().CenterCrop().Into(_image);

                //pega linha
                ImageView imageMore = view.FindViewById<ImageView>(Resource.Id.imagemMais);
                // The row position is stored as a tag on the icon, keyed by the img_card id, and
                // read back when a menu item is clicked.
                imageMore.SetTag(Resource.Id.img_card, position);

                imageMore.Click += (s, arg) =>
                {
                    if (_menu != null)
                        _menu.Dismiss();

                    _menu = new Android.Widget.PopupMenu(_context, view);
                    _menu.MenuInflater.Inflate(Resource.Menu.musica_menuAPI, _menu.Menu);
                    _menu.MenuItemClick += (sender, args) =>
                    {
                        int id = Convert.ToInt32(imageMore.GetTag(Resource.Id.img_card));
                        // Any menu item starts the download, because the item id isn't checked.
                        // ConverterMp3 is not awaited, so the handler returns at once and the
                        // download reports its own errors.
                        this.ConverterMp3(_todosmusicas[id].urlVideo, _todosmusicas[id].title);
                        _menu.Dismiss();
                    };

                    _menu.Show();
                };

                //abre
                dbLayout.LongClick += (s, e) =>
                {
                    if (_menu != null)
                        _menu.Dismiss();

                    _menu = new Android.Widget.PopupMenu(_context, view);
                    _menu.MenuInflater.Inflate(Resource.Menu.musica_menuAPI, _menu.Menu);
                    _menu.MenuItemClick += (sender, args) =>
                    {
                        int id = Convert.ToInt32(imageMore.GetTag(Resource.Id.img_card));
                        this.ConverterMp3(_todosmusicas[id].urlVideo, _todosmusicas[id].title);
                        _menu.Dismiss();
                    };

                    _menu.Show();
                };

                _title.Text = _todosmusicas[position].title;

                // Titles over 53 characters keep their first 53 plus "...", so a 60-character
                // title shows as 56 characters.
                if (_todosmusicas[position].title.Length > 53)
                    _title.Text = _todosmusicas[position].title.Substring(0, 53) + "...";

                _by.Text = _todosmusicas[position].duracao;

                return view;
            }
            catch (System.Exception ex)
            {
                return view;
            }
        }

        public async Task ConverterMp3(string prmurl, string prmName)
        {
            // Each download keeps its own dialog; once the user has closed it, nothing is saved.
            var dialog = _dialog = new ProgressDialog(_context);
            // The setup below goes through the _dialog field, which still points to this call's
            // dialog because no await has run yet; later steps use the local dialog, since a newer
            // download replaces the field.
            try
            {
                //criando dialog e botão de cancelamento
                _dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                _dialog.SetTitle("MusicTube - Aguarde!");
                _dialog.SetMessage("Baixando música...");
                _dialog.SetCancelable(true);
                // The Cancel button and the back key both close the dialog; the fetch keeps
                // running, and only the save is skipped afterwards.
                _dialog.SetButton("Cancelar", _dialog_DismissEvent);
                _dialog.SetCanceledOnTouchOutside(false);
                _dialog.Show();

                //baixando música
                var source = await VideoLibrary.YouTube.Default.GetAllVideosAsync(prmurl);
                // Only AAC audio-only adaptive streams qualify; the first one in the library's
                // order is downloaded.
                var audio = source.Where(e => e.AudioFormat == AudioFormat.Aac && e.AdaptiveKind == AdaptiveKind.Audio).ToList();

                if (_mInterstitialAd.IsLoaded)
                    _mInterstitialAd.Show();

                _baixou = true;

                // When no AAC stream exists, nothing is written and no message is shown; finally
                // still closes the dialog.
                if (audio.Count > 0)
                {
                    var mp3 = await audio[0].GetBytesAsync();
                    if (!dialog.IsShowing)
                        return;

                    //write the bytes into the file
                    var path = RootPath + "MP3/" + NomeArquivo(prmName) + ".aac";
                    // A title "AC/DC" becomes RootPath + "MP3/AC_DC.aac"; an existing file with
                    // that name is overwritten.
                    System.IO.File.WriteAllBytes(path, mp3);

                    //register with the media content provider
                    MediaScannerConnection.ScanFile(_context, new string[] { path }, null, null);

                    Toast.MakeText(_context, "Download completed!", ToastLength.Long).Show();
                }
            }
            catch (System.Exception ex)
            {
                _baixou = false;
                Toast.MakeText(_context, ex.Message, ToastLength.Long).Show();
            }
            finally
            {
                dialog.Dismiss();
            }
        }

        private void _dialog_DismissEvent(object sender, DialogClickEventArgs e)
        {
            ((IDialogInterface)sender).Dismiss();
        }

        /// <summary>
        /// Replaces each invalid file-name character and both slash kinds with '_'. A name that is
        /// empty or only dots after trimming gets a '_' prefix, so null becomes "_" and ".."
        /// becomes "_..", never a bare "." or "..".
        /// </summary>
        private static string NomeArquivo(string prmName)
        {
            var invalidos = System.IO.Path.GetInvalidFileNameChars();
            var nome = string.Concat((prmName ?? string.Empty).Select(c => invalidos.Contains(c) || c == '/' || c == '\\' ? '_' : c));
            return (nome.Trim('.').Length == 0) ? "_" + nome : nome;
        }

    }

    /// <summary>
    /// Shares its base's name, so new AdListener(this) in the adapter creates this class; on close
    /// it requests the next interstitial for later downloads.
    /// </summary>
    class AdListener : Android.Gms.Ads.AdListener
    {
        MusicasAPIAdapter _adapter;

        public AdListener(MusicasAPIAdapter adapter)
        {
            _adapter = adapter;
        }

        public override void OnAdClosed()
        {
            //preload the next interstitial
            _adapter.RequestNewInterstitial();
        }
    }

}
