/*
 * Hosts the app's main screen: a navigation drawer swaps content fragments, and the search box in
 * the action bar runs a music search. When the activity is created it builds the two local
 * data-access objects, refreshes a locally stored update record from a remote list, and opens the
 * search screen. BuscaMusicas sends the query over HTTP, replaces the stored song table with the
 * results and passes them to the search fragment it keeps a reference to. OnStart asks for storage
 * permission, creates the download folders and loads the player setting. A splash activity
 * launches the main screen, and a shared base class sets up the layout and toolbar.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using System.IO;
using Android.Database;
using DownMusicTube.DataBase;
using Android.Widget;
using Android.Content;
using Android.Database.Sqlite;
using Android.Views;
using Square.Picasso;
using DownMusicTube.Helpers;
using Android.Net;
using Com.OneSignal;
using Android.Runtime;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DownMusicTube.Fragments;
using DownMusicTube.Models;
using Android.Media;

namespace DownMusicTube.Activities
{
    /// <summary>
    /// Orientation and screen-size changes do not recreate the activity, so fields such as the kept
    /// search fragment and the chosen screen survive rotation.
    /// </summary>
    [Activity(Label = "@string/app_name", Icon = "@drawable/Icon", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
    public class MainActivity : BaseActivity
    {
        /// <summary>
        /// Set only by ListItemClicked(1); BuscaMusicas pushes its results into this instance.
        /// </summary>
        PesquisaYoutubeFragment _pesquisaYoutubeFragment = null;
        Android.Support.V7.Widget.SearchView _searchView;
        IMenuItem _menuPesquisa;
        private ListView _listView;
        private ArrayAdapter _adapter;
        private List<Musicas> _listaMusicas;
        /// <summary>
        /// Position of the screen now shown; the search box only runs a search when this is 1.
        /// </summary>
        private int _viewAberta;
        private ProgressDialog _dialog;
        private int oldPosition = -1;
        private System.Net.WebClient _webClient;
        private System.Net.WebClient _wc;
        private HttpClient _client;
        DataAcess<Musicas> _dataAcess;
        DataAcess<Atualizacao> _dataAcessAT;
        /// <summary>
        /// Update records parsed from the last successful fetch in VerificaAtualizacao.
        /// </summary>
        public List<Atualizacao> Atualizacao;

        /// <summary>
        /// Read and write storage are requested together, and IsAllowed needs both of them granted.
        /// </summary>
        public string[] PermissionsStorage = {
                               Android.Manifest.Permission.WriteExternalStorage,
                               Android.Manifest.Permission.ReadExternalStorage
                            };

        private DrawerLayout drawerLayout;
        private NavigationView navigationView;

        /// <summary>
        /// Get the layout resource for the activity
        /// </summary>
        protected override int LayoutResource
        {
            get { return Resource.Layout.Main; }
        }

        /// <summary>
        /// Player choice loaded from the configuration table by LoadData; it keeps 1 when the table
        /// has no row yet.
        /// </summary>
        public static int TipoPlayer = 1;
        public static string PermissionWrite = Android.Manifest.Permission.WriteExternalStorage;
        public static string PermissionRead = Android.Manifest.Permission.ReadExternalStorage;
        /// <summary>
        /// Root download folder under external storage; OnStart creates it with MP3 and MP4
        /// subfolders.
        /// </summary>
        public static string RootPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/BraraVel/DownMusic Tube/";

        /// <summary>
        /// Downloads the update list and replaces the stored update table when the first downloaded
        /// entry is newer than the first stored one. It runs as async void, so OnCreate keeps going
        /// without waiting for it.
        /// </summary>
        public async void VerificaAtualizacao()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    // 180000 ms gives the request three minutes.
                    client.Timeout = TimeSpan.FromMilliseconds(180000);
                    var data = await client.GetAsync("https://pastebin.com/raw/BpEW1PEn");

                    if (data.IsSuccessStatusCode)
                    {
                        string query = await data.Content.ReadAsStringAsync();
                        // The stored records are read before the new ones are parsed, so the
                        // comparison below uses the old first row.
                        var version = _dataAcessAT.GetObjects();
                        Atualizacao = JsonConvert.DeserializeObject<List<Atualizacao>>(query);
                        // On first run nothing is stored, so the downloaded list is saved as it
                        // is.
                        if (version.Count == 0)
                        {
                            _dataAcessAT.DeleteObjectAllAtualizacao();
                            _dataAcessAT.InsertObjectAll(Atualizacao);
                        }
                        else
                        {
                            // Any version difference forces a replace, even when the fetched date
                            // is older; a later fetched date also forces one.
                            if (Convert.ToDateTime(version[0].DataAtualizacao) < Convert.ToDateTime(Atualizacao[0].DataAtualizacao) || version[0].Versao != Atualizacao[0].Versao)
                            {
                                _dataAcessAT.DeleteObjectAllAtualizacao();
                                _dataAcessAT.InsertObjectAll(Atualizacao);
                            }
                            else if (Convert.ToDateTime(version[0].DataAtualizacao) == Convert.ToDateTime(Atualizacao[0].DataAtualizacao) && Convert.ToDateTime(version[0].HoraAtualizacao) < Convert.ToDateTime(Atualizacao[0].HoraAtualizacao))
                            {
                                _dataAcessAT.DeleteObjectAllAtualizacao();
                                _dataAcessAT.InsertObjectAll(Atualizacao);
                            }
                        }
                        
                    }
                    else
                    {
                        Toast.MakeText(this, "Erro. Por favor, tente novamente", ToastLength.Long).Show();
                    }
                }
            }
            catch 
            {
                Toast.MakeText(this, "Erro. Por favor, tente novamente", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Returns at once when both permissions are held; otherwise it starts the system request.
        /// </summary>
        public async Task GetPermissionAsync()
        {
            if (IsAllowed())
                return;
            await SetPermissionAsync();
        }

        private async Task SetPermissionAsync()
        {
            // RequestPermissions only shows the prompt and returns; the result comes back through
            // the activity's permission callback, which this class does not override.
            RequestPermissions(PermissionsStorage, 0);
        }


        /// <summary>
        /// Opens the database, reads the player setting into TipoPlayer, or inserts a default row
        /// of 1 when the configuration table is empty. Errors show as a toast.
        /// </summary>
        public void LoadData()
        {
            var dataBase = new DownTubeDataBase(this);
            var writableDb = dataBase.WritableDatabase;
            try
            {
                var cursor = writableDb.RawQuery("SELECT Player FROM configuration", null);
                if (cursor.Count > 0)
                {
                    cursor.MoveToFirst();                    
                    MainActivity.TipoPlayer = cursor.GetInt(cursor.GetColumnIndex("Player"));
                }
                else
                {
                    // TipoPlayer is not set on this path, so it keeps its current value.
                    writableDb.ExecSQL("INSERT INTO configuration(Player) VALUES('1')");
                }
                cursor.Close();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            finally
            {
                // The helper and the database handle are released on every path, including after
                // an error.
                dataBase.Dispose();
                writableDb.Close();
                writableDb.Dispose();
            }
        }

        /// <summary>
        /// Runtime permissions only exist from Android 6.0 (API 23); older versions grant them at
        /// install time.
        /// </summary>
        bool IsAllowed()
        {
            //OS is lower than Marshmallow
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;

            }

            //We already have permission. 
            //Check every time since user can revoke it whenever they want
            if (CheckSelfPermission(MainActivity.PermissionWrite) == Android.Content.PM.Permission.Granted && CheckSelfPermission(MainActivity.PermissionRead) == Android.Content.PM.Permission.Granted)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs each time the activity becomes visible. The permission request is not awaited to
        /// completion, so on first launch the folders are made at a later start, once access is granted.
        /// </summary>
        protected override async void OnStart()
        {
            base.OnStart();
            await GetPermissionAsync();
            // Only the root folder is tested, so the subfolders are created only when the root is
            // missing as well.
            if (IsAllowed() && !Directory.Exists(RootPath))
            {
                Directory.CreateDirectory(RootPath);
                Directory.CreateDirectory(RootPath + "MP3/");
                Directory.CreateDirectory(RootPath + "MP4/");
                // The scan makes the new folders visible to other apps and to USB file browsers
                // without a reboot.
                MediaScannerConnection.ScanFile(this, new string[] { RootPath, RootPath + "MP3/", RootPath + "MP4/" },
                                                null, null);
            }
            // Runs on every start, so a player setting saved in the configuration screen is read
            // again when the user returns.
            LoadData();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // BaseActivity sets the layout and toolbar here, so FindViewById and SupportActionBar
            // can be used below.
            base.OnCreate(savedInstanceState);

            // Starts the push-notification library before the rest of setup.
            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").EndInit();

            // Both data-access objects must exist before VerificaAtualizacao, which uses
            // _dataAcessAT.
            var config = new Config();
            _dataAcess = new DataAcess<Musicas>(config.Plataforma, config.DiretorioDb);
            _dataAcessAT = new DataAcess<Atualizacao>(config.Plataforma, config.DiretorioDb);


            // Not awaited: the update check runs while the rest of the screen is built.
            VerificaAtualizacao();

            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // Replaces the up arrow with a menu icon; pressing it reaches the Home case in
            // OnOptionsItemSelected, which opens the drawer.
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu);
            navigationView = FindViewById<NavigationView>(Resource.Id.navigation_view);

            // _menuPesquisa is the search menu entry set in OnCreateOptionsMenu; choosing from the
            // drawer before the menu is created would leave it null here.
            navigationView.NavigationItemSelected += (sender, e) =>
            {

                e.MenuItem.SetChecked(true);
                switch (e.MenuItem.ItemId)
                {
                    // Each drawer entry maps to a ListItemClicked position. The search box is
                    // shown only on the songs screen (position 1); the configuration, contact,
                    // share and policy entries leave its visibility as it is.
                    case Resource.Id.nav_search:
                        _menuPesquisa.SetVisible(false);
                        ListItemClicked(0);
                        break;
                    case Resource.Id.nav_musicas:
                        _menuPesquisa.SetVisible(true);
                        ListItemClicked(1);
                        break;
                    case Resource.Id.nav_favorito:
                        _menuPesquisa.SetVisible(false);
                        ListItemClicked(2);
                        break;
                    case Resource.Id.nav_configuracao:
                        ListItemClicked(3);
                        break;
                    case Resource.Id.nav_contato:
                        ListItemClicked(4);
                        break;
                    case Resource.Id.nav_compartilhar:
                        ListItemClicked(5);
                        break;
                    case Resource.Id.nav_politica:
                        ListItemClicked(6);
                        break;
                    case Resource.Id.nav_arquivos:
                        _menuPesquisa.SetVisible(false);
                        ListItemClicked(7);
                        break;
                    case Resource.Id.nav_youtube:
                        _menuPesquisa.SetVisible(false);
                        ListItemClicked(8);
                        break;
                }

                // Shows the tapped entry's title in a snackbar after every selection, including
                // the ones that open another app.
                Snackbar.Make(drawerLayout, "You selected: " + e.MenuItem.TitleFormatted, Snackbar.LengthLong).Show();

                //react to click here and swap fragments or navigate  
                drawerLayout.CloseDrawers();
            };

            // First time the activity is run?
            if (savedInstanceState == null)
            {
                // On a fresh start the songs search screen opens by default. On a restore, the
                // fragment manager brings back the previous fragment.
                _viewAberta = 1;
                ListItemClicked(1);
            }
        }

        /// <summary>
        /// Positions 0 to 3, 7 and 8 swap the content fragment; 4 to 6 launch another activity and return
        /// before any transaction, keeping the current screen.
        /// </summary>
        void ListItemClicked(int position)
        {
            // oldPosition is written here and read nowhere else in this class.
            oldPosition = position;
            Android.Support.V4.App.Fragment fragment = null;
            switch (position)
            {
                case 0:
                    _viewAberta = 0;
                    fragment = SonsFragment.NewInstance();
                    break;
                case 1:
                    // A new search fragment is built each time, so earlier results stay with the
                    // old instance.
                    _viewAberta = 1;
                    _pesquisaYoutubeFragment = PesquisaYoutubeFragment.NewInstance();
                    fragment = _pesquisaYoutubeFragment;
                    break;
                case 2:
                    _viewAberta = 2;
                    fragment = FavoritoFragment.NewInstance();
                    break;
                case 3:

                    _viewAberta = 3;
                    fragment = ConfiguracaoFragment.NewInstance();
                    break;
                case 4:
                    // _viewAberta becomes 4 while the old fragment stays on screen, so search
                    // submissions are ignored until another screen is chosen; position 5 does the
                    // same.
                    _viewAberta = 4;
                    Intent email = new Intent(Intent.ActionSend);

                    //One or multiple Email-Adresses in a String[] Container.  
                    email.PutExtra(Intent.ExtraEmail, new string[] { "contato@support.example" });

                    //Datatype, with for example Text or images as Attachment possible.  
                    email.SetType("message/rfc822");

                    try
                    {
                        // StartActivity throws when no app can handle the email intent, so the
                        // error is shown as a toast.
                        StartActivity(email);
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    }

                    return;
                case 5:
                    _viewAberta = 5;
                    Intent sharingIntent = new Intent();
                    sharingIntent.SetAction(Android.Content.Intent.ActionSend);
                    sharingIntent.SetType("text/plain");
                    sharingIntent.PutExtra(Android.Content.Intent.ExtraText, "MusicTube - https://play.google.com/store/apps/details?id=com.bucketmusicbraravel");
                    try
                    {
                        // The chooser lets the user pick any app that accepts plain text.
                        StartActivity(Android.Content.Intent.CreateChooser(sharingIntent, "Compartilhar App"));

                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    }

                    return;
                case 6:
                    // Unlike 4 and 5, this case leaves _viewAberta unchanged.
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://pastebin.com/raw/mP8wtSGj")));

                    return;
                case 7:
                    _viewAberta = 7;
                    fragment = MeusArquivosFragment.NewInstance();
                    break;
                case 8:
                    _viewAberta = 8;
                    fragment = PesquisaFragment.NewInstance();
                    break;
            }
            // Replacing the fragment in content_frame drops the previous screen rather than
            // stacking it; with no back-stack entry, Back does not return to it.
            this.SupportFragmentManager.BeginTransaction()
            .Replace(Resource.Id.content_frame, fragment)
            .Commit();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Returning true stops base handling for the drawer button; the other cases fall
                // through to the base call at the end.
                case Android.Resource.Id.Home:
                    drawerLayout.OpenDrawer(GravityCompat.Start);
                    return true;
                case Resource.Id.configuracao_menu:
                    // Opens configuration directly, without ListItemClicked, so the drawer's
                    // checked entry and oldPosition stay as they were.
                    _viewAberta = 3;
                    this.SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.content_frame, ConfiguracaoFragment.NewInstance())
                .Commit();
                    break;
                case Resource.Id.actionbar_compartilhar:
                    Intent sharingIntent = new Intent();
                    sharingIntent.SetAction(Android.Content.Intent.ActionSend);
                    sharingIntent.SetType("text/plain");
                    sharingIntent.PutExtra(Android.Content.Intent.ExtraText, "MusicTube - https://play.google.com/store/apps/details?id=com.bucketmusicbraravel");
                    try
                    {
                        StartActivity(Android.Content.Intent.CreateChooser(sharingIntent, "Compartilhar App"));

                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    }
                    break;
                case Resource.Id.actionbar_avaliar:
                    // The market scheme opens the app's store page.
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.bucketmusicbraravel")));
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            try
            {
                // Any error while building the menu is swallowed, and _menuPesquisa then stays
                // null.
                this.MenuInflater.Inflate(Resource.Menu.seu_gupo_menu, menu);

                _menuPesquisa = menu.FindItem(Resource.Id.menu_pesquisa);
                
                var navAction = MenuItemCompat.GetActionView(_menuPesquisa);
                // The action view is a Java object, so JavaCast is needed to get the support
                // SearchView type.
                _searchView = navAction.JavaCast<Android.Support.V7.Widget.SearchView>();

                // Typing alone does nothing; a search runs only on submit.
                _searchView.QueryTextChange += (s, e) =>
                {
                };

                _searchView.QueryTextSubmit += (s, e) =>
                {
                    // Other screens ignore the submit and leave e.Handled false, so the default
                    // handling goes ahead.
                    if (_viewAberta == 1)
                    {
                        // The query is lowercased, then encoded as one segment of the URL path.
                        BuscaMusicas(1, e.Query.ToLower());
                        Toast.MakeText(this, "Procurando por: " + e.Query, ToastLength.Short).Show();
                        e.Handled = true;
                    }
                };
            }
            catch { }
     
            // Returning true shows the menu even when setup failed.
            return true;
        }

        /// <summary>
        /// Shows a cancellable progress dialog, requests songs matching the query, saves them in
        /// place of the stored song table and shows them in the search fragment. prmVersao is not
        /// read.
        /// </summary>
        public async void BuscaMusicas(int prmVersao, string musica)
        {
            try
            {
                _dialog = new ProgressDialog(this);
                _dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                _dialog.SetTitle("MusicTube");
                _dialog.SetMessage("Buscando músicas...");
                _dialog.SetCancelable(true);
                // The Cancelar button calls _dialog_DismissEvent, which cancels the request held
                // in _client.
                _dialog.SetButton("Cancelar", _dialog_DismissEvent);
                _dialog.SetCanceledOnTouchOutside(false);
                _dialog.Show();

                string url = "https://audio-service.example/api/v1/audio/" + System.Uri.EscapeDataString(musica);
                var atualizacoes = _dataAcessAT.GetObjects();

                // Compares the installed version code with the version stored by
                // VerificaAtualizacao. For example, installed 12 against stored 11 drops the
                // query, and the request goes to the base path with an empty segment.
                var versaoApp = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0).VersionCode;
                if (versaoApp > atualizacoes[0].Versao)
                {
                    url = "https://audio-service.example/api/v1/audio/" + "";
                }

                // The client is also kept in _client so the cancel handler can reach it while the
                // request runs.
                using (var client = _client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromMilliseconds(180000);
                    client.DefaultRequestHeaders.Add("postman-token", "YOUR_POSTMAN_TOKEN");
                    client.DefaultRequestHeaders.Add("cache-control", "no-cache");
                    // HttpClient rejects Content-Type through Add on request headers, so it is
                    // added without validation.
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/json; charset=utf-8");
                    client.DefaultRequestHeaders.Add("senha", "YOUR_API_PASSWORD");
                    client.DefaultRequestHeaders.Add("email", "YOUR_API_EMAIL");

                    var data = await client.GetAsync(url);

                    if (data.IsSuccessStatusCode)
                    {
                        string query = await data.Content.ReadAsStringAsync();

                        _listaMusicas = JsonConvert.DeserializeObject<List<Musicas>>(query);
                        // Clearing the table before inserting means the stored songs always match
                        // only the latest successful search.
                        _dataAcess.DeleteObjectAll();
                        _dataAcess.InsertObjectAll(_listaMusicas);
                        _pesquisaYoutubeFragment.AtualizaMusicasListView(_listaMusicas, true);
                    }
                    else if (versaoApp > atualizacoes[0].Versao)
                    {
                        _listaMusicas = new List<Musicas>();
                        Toast.MakeText(this, "Músicas não encontradas!", ToastLength.Long).Show();
                        _pesquisaYoutubeFragment.AtualizaMusicasListView(_listaMusicas, true);
                    }
                    else
                    {
                        Toast.MakeText(this, "Erro. Por favor, tente novamente", ToastLength.Long).Show();
                    }
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            finally
            {
                // Dismiss runs on every path, including after the user has already dismissed the
                // dialog with Cancelar.
                _dialog.Dismiss();
            }
        }

        /// <summary>
        /// Handles the dialog's cancel button: cancels the running search request and any running
        /// download clients, then closes the dialog.
        /// </summary>
        private void _dialog_DismissEvent(object sender, DialogClickEventArgs e)
        {
            // _client is null until the first search, hence the null-conditional call.
            _client?.CancelPendingRequests();

            // Each download client is cancelled and then disposed, but the fields keep the
            // disposed instances.
            if (_wc != null)
            {
                _wc.CancelAsync();
                _wc.Dispose();
            }

            if (_webClient != null)
            {
                _webClient.CancelAsync();
                _webClient.Dispose();
            }

            _dialog.Dismiss();

        }
    }

    /// <summary>
    /// Launcher entry. NoHistory drops it from the back stack once MainActivity appears, so Back
    /// never returns to it.
    /// </summary>
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        /// <summary>
        /// This overload only runs for activities declared to persist across reboots; normal
        /// launches use the one-argument OnCreate.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
        }

        /// <summary>
        /// Starts MainActivity each time this screen resumes; MainActivity's SingleInstance launch
        /// mode reuses one running instance.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }

        /// <summary>
        /// Empty body, so Back does nothing while the splash shows.
        /// </summary>
        public override void OnBackPressed() { }
    }

    /// <summary>
    /// Subclasses give their layout through LayoutResource; OnCreate inflates it and sets up the
    /// toolbar.
    /// </summary>
    public abstract class BaseActivity : AppCompatActivity
    {
        public Android.Support.V7.Widget.Toolbar Toolbar { get; set; }
        protected abstract int LayoutResource { get; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(LayoutResource);

            // A layout without a view with the toolbar id keeps the default action bar and skips
            // the home setup.
            Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            if (Toolbar != null)
            {
                SetSupportActionBar(Toolbar);
                // Enabling home/up makes the toolbar's navigation button send
                // Android.Resource.Id.Home to OnOptionsItemSelected.
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
            }
        }

        /// <summary>
        /// Write-only; sets the navigation icon on the toolbar found in OnCreate.
        /// </summary>
        protected int ActionBarIcon
        {
            set { Toolbar.SetNavigationIcon(value); }
        }
    }
}
