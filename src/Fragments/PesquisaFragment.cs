/*
 * Hosts a web view for browsing videos and downloads the page being viewed as MP3 or MP4 through
 * external converter services, chosen from the options menu. Each conversion sets the extension
 * and subfolder, resolves a direct file link, then starts one WebClient download behind a
 * cancellable progress dialog. WebClient_DownloadDataCompleted writes the bytes under RootPath,
 * asks the media scanner to index the file and requests a fresh interstitial ad. _title,
 * _extensao, _pathFolder, _webClient and _dialog carry state from start to completion, so starting
 * a second download before the first ends overwrites them. Banner and interstitial ads load when
 * the view is created.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Support.V4.App;
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using DownMusicTube.Adapters;
using DownMusicTube.DataBase;
using DownTubeMusic.PCL.Models;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Square.Picasso;
using System;
using System.Net;
using System.Threading.Tasks;

namespace DownMusicTube.Fragments
{
    public class PesquisaFragment : Android.Support.V4.App.Fragment
    {
        private ProgressBar _progressBar;
        private WebClient _webClient;
        private string _urlvideoUsuario;
        private ProgressDialog _dialog;
        private WebView _webview;
        private bool _errorConverter;
        private string _extensao;
        private string _title;
        /// <summary>
        /// Root for downloads; files land in its MP3/ or MP4/ subfolder, such as .../DownMusic
        /// Tube/MP3/Title.mp3.
        /// </summary>
        public static string RootPath = $"{Android.OS.Environment.ExternalStorageDirectory.AbsolutePath}/BraraVel/DownMusic Tube/";
        private string _pathFolder;
        protected InterstitialAd _mInterstitialAd;
        protected AdView _mAdView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Lets the fragment add its MenuDown items to the options menu.
            HasOptionsMenu = true;
            base.OnCreate(savedInstanceState);
        }

        public override void OnDestroyView()
        {
            _progressBar = null;
            base.OnDestroyView();
        }

        public static PesquisaFragment NewInstance()
        {
            return new PesquisaFragment { Arguments = new Bundle() };
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.MenuDown, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_setting:
                    // The flag is reset so a message from an earlier attempt does not carry over.
                    // The returned task is not awaited, so ConverterMp3 handles its own errors.
                    _errorConverter = false;
                    ConverterMp3();
                    break;
                case Resource.Id.action_mp4:
                    _errorConverter = false;
                    ConverterMp4();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        public async Task ConverterMp3()
        {
            try
            {
                _extensao = ".mp3";
                _pathFolder = "MP3/";
                // The current page URL is escaped into the converter's query string. The
                // converter's element with id 'download' carries a site-relative file link.
                var uri = $"http://www.youtubeinmp3.com/download/?video={Uri.EscapeDataString(_webview.Url)}";
                _title = _webview.Title;
                var htmldoc = await new HtmlWeb().LoadFromWebAsync(uri);
                var root = htmldoc.GetElementbyId("download");

                // With no download element the flag is set. The href lookup below then throws, and
                // the catch shows the too-long message.
                if (root == null)
                {
                    _errorConverter = true;
                }

                var linkdownload = $"http://www.youtubeinmp3.com{root.Attributes["href"].Value}";

                _webClient = new WebClient();
                _webClient.DownloadDataCompleted += WebClient_DownloadDataCompleted;
                _dialog = new ProgressDialog(Activity);
                _dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                _dialog.SetTitle("Downloading...");
                _dialog.SetCancelable(true);
                _dialog.SetButton("Cancel", _dialog_DismissEvent);
                _dialog.SetCanceledOnTouchOutside(false);
                _dialog.Show();
                _webClient.DownloadProgressChanged += ProgressChanged;
                _webClient.CancelAsync();
                // Starts without blocking; progress and completion arrive through the two handlers
                // attached above.
                _webClient.DownloadDataAsync(new Uri(linkdownload));

                // An interstitial appears only if one has finished loading; otherwise the download
                // goes on without it.
                if (_mInterstitialAd.IsLoaded)
                {
                    _mInterstitialAd.Show();
                }
            }
            catch (Exception e)
            {
                var message = e.Message;

                // On the home page there is no video to convert, so the error becomes a prompt to
                // pick one. The too-long flag, checked next, takes precedence.
                if (_webview.Url.Equals("https://m.youtube.com/"))
                {
                    message = "Selecione o vídeo que deseja realizar o download.";
                }

                if (_errorConverter)
                {
                    message = "Your Video is too long. Try in MP4 Format.";
                }

                Toast.MakeText(Activity, message, ToastLength.Long).Show();
            }
        }

        public void ConverterMp4()
        {
            try
            {
                _extensao = ".mp4";
                _pathFolder = "MP4/";

                string appUrl =
                    $"https://www.saveitoffline.com/process/?url={Uri.EscapeDataString(_webview.Url)}&type=json";
                RootObject jsonDownload;
                using (WebClient w = new WebClient())
                {
                    // DownloadString blocks the calling thread until the JSON answer arrives.
                    var strJson = w.DownloadString(appUrl);
                    jsonDownload = JsonConvert.DeserializeObject<RootObject>(strJson);
                }

                // Only the first entry of urls is downloaded. An empty list starts nothing and
                // shows no message.
                if (jsonDownload.urls.Count > 0)
                {
                    _title = jsonDownload.title;
                    var uri = jsonDownload.urls[0].id;

                    _webClient = new WebClient();
                    _webClient.DownloadDataCompleted += WebClient_DownloadDataCompleted;
                    _dialog = new ProgressDialog(Activity);
                    _dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                    _dialog.SetTitle("Downloading...");
                    _dialog.SetCancelable(true);
                    _dialog.SetButton("Cancel", _dialog_DismissEvent);
                    _dialog.SetCanceledOnTouchOutside(false);
                    _dialog.Show();
                    _webClient.DownloadProgressChanged += ProgressChanged;
                    _webClient.CancelAsync();
                    _webClient.DownloadDataAsync(new Uri(uri));

                    if (_mInterstitialAd.IsLoaded)
                    {
                        _mInterstitialAd.Show();
                    }
                }
            }
            catch (Exception e)
            {
                var message = e.Message;

                if (_webview.Url.Equals("https://m.youtube.com/"))
                {
                    message = "Selecione o vídeo que deseja realizar o download.";
                }
                
                Toast.MakeText(Activity, message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Stops the transfer, releases the client and closes the dialog.
        /// </summary>
        private void _dialog_DismissEvent(object sender, EventArgs e)
        {
            _webClient.CancelAsync();
            _webClient.Dispose();
            _dialog.Dismiss();
        }

        private void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            // A cancelled download skips the write and the cleanup, because the cancel button
            // already disposed the client and dismissed the dialog.
            if (!e.Cancelled)
            {
                try
                {
                    // Error must be checked before Result, because reading Result after a failed
                    // download throws.
                    if (e.Error != null || e.Result.Length == 0)
                    {
                        Toast.MakeText(Activity, "Error. Please try again", ToastLength.Long).Show();
                        return;
                    }
                    else
                    {
                        var bytes = e.Result;
                        // For example RootPath + 'MP3/' + 'My Song' + '.mp3'. The MP3/ or MP4/
                        // folder must already exist for the write to succeed.
                        var filePath = $"{RootPath}{_pathFolder}{ToFileName(_title)}{_extensao}";
                        System.IO.File.WriteAllBytes(filePath, bytes);
                        
                        // Scanning makes the new file visible to MediaStore queries, such as the
                        // one VideosFragment runs on the MP4/ folder.
                        Android.Media.MediaScannerConnection.ScanFile(Activity, new[] { filePath }, null, null);

                        Toast.MakeText(Activity, "Download completed!", ToastLength.Long).Show();
                    }
                }
                finally
                {
                    _dialog.Dismiss();
                    _webClient.Dispose();
                }
            }

            // Runs after finished and cancelled downloads alike.
            RequestNewInterstitial();
        }

        /// <summary>
        /// Replaces every character that is invalid in file names, and both slashes, with an
        /// underscore, so 'AC/DC Live' becomes 'AC_DC Live'. A null or empty title is returned
        /// unchanged.
        /// </summary>
        private static string ToFileName(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                return title;
            }

            var invalid = System.IO.Path.GetInvalidFileNameChars();
            var chars = title.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0 || chars[i] == '/' || chars[i] == '\\')
                {
                    chars[i] = '_';
                }
            }

            return new string(chars);
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100, matching the dialog's default maximum.
            _dialog.Progress = e.ProgressPercentage;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TabPesquisa, null);
            _mAdView = view.FindViewById<AdView>(Resource.Id.adView);

            TelephonyManager telephonyManager = (TelephonyManager)Context.GetSystemService(Context.TelephonyService);
            // The device id is registered as a test device for the banner request.
            AdRequest adRequest = new AdRequest.Builder().AddTestDevice(telephonyManager.DeviceId).Build();
            _mAdView.LoadAd(adRequest);

            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            _progressBar.Max = 100;
            _progressBar.Progress = 0;
            _urlvideoUsuario = "";
            _webview = view.FindViewById<WebView>(Resource.Id.webview1);
            _webview.Settings.JavaScriptEnabled = true;
            // The client keeps every navigation inside this web view and shows the progress bar
            // while pages load.
            _webview.SetWebViewClient(new ExtendWebView(ref _progressBar, ref _urlvideoUsuario));
            _webview.LoadUrl("http://youtube.com");

            // The listener requests a new ad each time one is closed, so another can be ready for
            // the next download.
            _mInterstitialAd = new InterstitialAd(Activity)
            {
                AdUnitId = GetString(Resource.String.obter_anuncio_intersticial),
                AdListener = new AdListener(this)
            };
            RequestNewInterstitial();

            return view;
        }

        public void RequestNewInterstitial()
        {
            TelephonyManager telephonyManager = (TelephonyManager)Activity.GetSystemService(Context.TelephonyService);
            AdRequest adRequest = new AdRequest.Builder().AddTestDevice(telephonyManager.DeviceId).Build();
            _mInterstitialAd.LoadAd(adRequest);
        }
    }

    /// <summary>
    /// Reloads the fragment's interstitial after each one is closed.
    /// </summary>
    internal class AdListener : Android.Gms.Ads.AdListener
    {
        private PesquisaFragment _fragment;

        public AdListener(PesquisaFragment fragment)
        {
            _fragment = fragment;
        }

        public override void OnAdClosed()
        {
            _fragment.RequestNewInterstitial();
        }
    }

    internal class ExtendWebView : WebViewClient
    {
        private readonly ProgressBar _progressBar;

        /// <summary>
        /// Holds the URL of the page last started or finished. It receives a copy of the string
        /// passed in, so later assignments do not reach the fragment's field.
        /// </summary>
        public string _urlVideo { get; set; }

        public ExtendWebView(ref ProgressBar progressBar, ref string urlvideo)
        {
            _progressBar = progressBar;
            _urlVideo = urlvideo;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            // Loading the URL here and returning true keeps links from leaving for an external
            // browser.
            view.LoadUrl(url);
            return true;
        }

        public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            _progressBar.Visibility = ViewStates.Visible;
            // Progress is added to rather than set, and the bar clamps it at its maximum of 100.
            _progressBar.Progress += view.Progress;
            _urlVideo = url;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            _progressBar.Progress += view.Progress;
            _progressBar.Visibility = ViewStates.Gone;
            _urlVideo = url;
        }

        public override void OnLoadResource(WebView view, string url)
        {
            base.OnLoadResource(view, url);
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
        }
    }
}
