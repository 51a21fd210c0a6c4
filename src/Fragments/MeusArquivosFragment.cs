/*
 * Hosts three tabs, Músicas, Vídeos and Favoritos, each backed by its own fragment in a ViewPager,
 * and loads a banner ad above them. OnAttach keeps the host activity, which OnCreateView needs for
 * its fragment manager, strings and the telephony service. Tabs are wired to the pager through
 * TabsFragmentPagerAdapter. Selecting the third page makes the favorites fragment reload its data.
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Telephony;
using Android.Views;
using DownMusicTube.Adapters;

namespace DownMusicTube.Fragments
{
    public class MeusArquivosFragment : Android.Support.V4.App.Fragment
    {
        private TabLayout _tabLayout;
        private FragmentActivity _myContext;
        /// <summary>
        /// Index of the tab selected when the view is built; 0 unless set from outside before
        /// OnCreateView.
        /// </summary>
        public int _positionTab;
        protected AdView _mAdView;

        /// <summary>
        /// Order must match the tab labels. The page handler casts index 2 to FavoritoFragment.
        /// </summary>
        Android.Support.V4.App.Fragment[] fragments;

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The cast requires the host to be a FragmentActivity; any other activity throws
            // InvalidCastException here.
            this._myContext = (FragmentActivity)activity;

        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static MeusArquivosFragment NewInstance()
        {
            return new MeusArquivosFragment { Arguments = new Bundle() };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.tabs, null);

            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);

            _mAdView = view.FindViewById<AdView>(Resource.Id.adView1);

            TelephonyManager telephonyManager = (TelephonyManager)_myContext.GetSystemService(Context.TelephonyService);
            // The device's telephony DeviceId is registered as an ad test device.
            var adRequest = new AdRequest.Builder().AddTestDevice(telephonyManager.DeviceId).Build();
            _mAdView.LoadAd(adRequest);

            _tabLayout.SetTabTextColors(Color.Aqua, Color.AntiqueWhite);
            fragments = new Android.Support.V4.App.Fragment[] { SonsFragment.NewInstance(), VideosFragment.NewInstance(), FavoritoFragment.NewInstance() };

            string[] tabs = { "Músicas", "Vídeos", "Favoritos" };
            Java.Lang.ICharSequence[] categories = Android.Runtime.CharSequence.ArrayFromStringArray(tabs);

            var vpPager = view.FindViewById<ViewPager>(Resource.Id.pager);
            var adapter = new TabsFragmentPagerAdapter(_myContext.SupportFragmentManager, fragments, categories);
            vpPager.Adapter = adapter;
            // SetupWithViewPager rebuilds the tabs from the adapter's titles, so the later tab
            // lookups and FnSetText must come after this call.
            _tabLayout.SetupWithViewPager(vpPager);

            vpPager.PageSelected += ViewPager_PageSelected;

            _tabLayout.GetTabAt(_positionTab).Select();
            // Replaces the adapter titles with the localized string resources.
            FnSetText();


            return view;
        }

        void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            switch (e.Position)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    FavoritoFragment frag = (FavoritoFragment)fragments[2];
                    // A page that has not been attached yet has no Activity, and LoadData needs it
                    // to open the database.
                    if (frag.Activity != null)
                    {
                        frag.LoadData();
                    }
                    break;
            }
            _tabLayout.GetTabAt(e.Position).Select();
        }
        #region Icons
        private void FnSetIcons()
        {
            _tabLayout.GetTabAt(0).SetIcon(Resource.Drawable.retour_musica);
            _tabLayout.GetTabAt(1).SetIcon(Resource.Drawable.retour_es_musica);
            _tabLayout.GetTabAt(2).SetIcon(Resource.Drawable.retour_selected_musica);
        }
        #endregion

        #region Textos
        private void FnSetText()
        {
            _tabLayout.GetTabAt(0).SetText(_myContext.GetString(Resource.String.title_tabMusicas));
            _tabLayout.GetTabAt(1).SetText(_myContext.GetString(Resource.String.title_tabVideos));
            _tabLayout.GetTabAt(2).SetText(_myContext.GetString(Resource.String.title_tabFavoritos));
        }
        #endregion
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public void OnClick(IDialogInterface dialog, int which)
        {
            dialog.Dismiss();
        }
    }

}
