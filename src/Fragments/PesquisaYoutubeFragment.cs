/*
 * Shows a list of Musicas records stored through DataAcess in the local database, sorted by title.
 * The list starts hidden and is shown only when records exist. AtualizaMusicasListView is public
 * and rebuilds the adapter from any list passed in.
 */
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using DownMusicTube.Adapters;
using DownMusicTube.DataBase;
using DownMusicTube.Helpers;
using DownMusicTube.Models;
using DownTubeMusic.PCL.Models;
using System.Collections.Generic;
using System.Linq;
using ArrayAdapter = Android.Widget.ArrayAdapter;

namespace DownMusicTube.Fragments
{
    public class PesquisaYoutubeFragment : Android.Support.V4.App.Fragment
    {
        public ListView _listView;
        public ArrayAdapter _adapter;
        protected AdView _mAdView;
        private DataAcess<Musicas> _dataAcess;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static PesquisaYoutubeFragment NewInstance()
        {
            return new PesquisaYoutubeFragment { Arguments = new Bundle() };
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            //inflate the layout
            var view = inflater.Inflate(Resource.Layout.listview, null);
            //find and populate the listview
            _listView = view.FindViewById<ListView>(Resource.Id.musicaApi);
            // Stays hidden when nothing is stored, since AtualizaMusicasListView is then never
            // called.
            _listView.Visibility = ViewStates.Gone;

            Config config = new Config();
            // Config supplies the SQLite platform and the folder holding the database.
            _dataAcess = new DataAcess<Musicas>(config.Plataforma, config.DiretorioDb);
            List<Musicas> musicas = _dataAcess.GetObjects();
            _mAdView = view.FindViewById<AdView>(Resource.Id.adView1);

            var adRequest = new AdRequest.Builder().Build();
            _mAdView.LoadAd(adRequest);
            if (musicas.Any())
            {
                AtualizaMusicasListView(musicas);
            }

            return view;
        }
        /// <summary>
        /// Passing atualizarEstadoListView as false swaps the adapter but leaves visibility as it
        /// was. A list hidden in OnCreateView then stays hidden even with rows.
        /// </summary>
        public void AtualizaMusicasListView(List<Musicas> listaMusicas, bool atualizarEstadoListView = true)
        {
            // The adapter gets the titles of the sorted list itself, so its rows and the Musicas
            // list line up one to one.
            var musicas = listaMusicas.OrderBy(c => c.title).ToList();
            _adapter = new MusicasAPIAdapter(Activity, 0, musicas.Select(c => c.title).ToList(), musicas);
            _listView.Adapter = _adapter;
            if (atualizarEstadoListView)
            {
                _listView.Visibility = _listView.Adapter.IsEmpty ? ViewStates.Gone : ViewStates.Visible;
            }
        }
    }
}
