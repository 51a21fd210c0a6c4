/*
 * Shows the settings screen, whose only entry lets the user pick a streaming player, and keeps
 * that choice in a one-row "configuration" table. LoadData reads the row's _id and Player value
 * into _id and MainActivity.TipoPlayer before the list adapter is built. The list gets the cursor
 * that LoadData opened. A click opens a single-choice dialog whose callback writes the choice back
 * and recreates the activity.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using DownMusicTube.Activities;
using DownMusicTube.Adapters;
using DownMusicTube.DataBase;
using DownTubeMusic.PCL.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace DownMusicTube.Fragments
{
    public class ConfiguracaoFragment : Android.Support.V4.App.Fragment
    {
        public ListView _configList;
        private ICursor _cursor;
        /// <summary>
        /// Key of the configuration row read by LoadData; it stays 0 when the table is empty, which
        /// is the case the click handler turns into an INSERT.
        /// </summary>
        private int _id;
        protected AdView _mAdView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public static ConfiguracaoFragment NewInstance()
        {
            return new ConfiguracaoFragment { Arguments = new Bundle() };
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            //inflate the layout
            var view = inflater.Inflate(Resource.Layout.config_layout, null);
            //find and populate the listview
            _configList = view.FindViewById<ListView>(Resource.Id.configList);
            // Must run before the adapter is built, because it sets _cursor and the current player
            // index that the list and dialog show.
            LoadData();
            _mAdView = view.FindViewById<AdView>(Resource.Id.adView2);

            var adRequest = new AdRequest.Builder().Build();
            _mAdView.LoadAd(adRequest);
            // Labels for the list rows; the single entry opens the player dialog.
            List<string> player = new List<string>() { "Player de streaming" };

            _configList.Adapter = new CustomAdapter(this.Activity, _cursor, player);
            _configList.ItemClick += _configList_ItemClick;
            return view;
        }

        void _configList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Declared before the callbacks so both lambdas capture the variable; it is assigned
            // at Create, before any callback can fire.
            Android.App.AlertDialog alert = null;
            string[] playerArray = new string[] { "MX Player", "Sistema de escolha" };
            var builder = new AlertDialog.Builder(Activity);
            builder.SetTitle("Player de streaming");
            // MainActivity.TipoPlayer is the pre-checked index, and args.Which is the picked
            // index: 0 for the first name, 1 for the second.
            builder.SetSingleChoiceItems(playerArray, MainActivity.TipoPlayer, (sendere, args) =>
            {
                DownTubeDataBase db = new DownTubeDataBase(Activity);
                SQLiteDatabase database = db.WritableDatabase;
                var queryUpdate = "UPDATE configuration SET Player = ? WHERE _Id = ?";
                Java.Lang.Object[] queryArgs = { args.Which.ToString(), _id };
                // An empty table has no row to update, so the statement is switched to an INSERT.
                // For example, with no rows and the second option picked, Player "1" is inserted.
                var rows = database.RawQuery("SELECT _id FROM configuration ", null);
                if (rows.Count == 0)
                {
                    queryUpdate = "INSERT INTO configuration(Player) VALUES(?)";
                    queryArgs = new Java.Lang.Object[] { args.Which.ToString() };
                }
                rows.Close();

                Activity.Recreate();
                MainActivity.TipoPlayer = args.Which;

                // Index 0 is the first player in playerArray; its package is registered as
                // preferred through PackageManager.
                if (args.Which == 0)
                {
                    Context.PackageManager.AddPackageToPreferred("com.mxtech.videoplayer.ad");
                }
                database.ExecSQL(queryUpdate, queryArgs);
                database.Close();
                database.Dispose();
                db.Dispose();
                alert.Dismiss();
            });
            builder.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
                alert.Dismiss();
            });
            alert = builder.Create();
            alert.Show();
        }

        /// <summary>
        /// Reads the first configuration row, if there is one, into _id and the shared player
        /// index. Errors are shown as a toast instead of being thrown. The database is closed in
        /// every case, but _cursor is left for the adapter.
        /// </summary>
        public void LoadData()
        {
            DownTubeDataBase downTubeDatabase = new DownTubeDataBase(Activity);
            var database = downTubeDatabase.WritableDatabase;
            try
            {

                _cursor = database.RawQuery("SELECT _id, Player FROM configuration", null);
                if (_cursor.Count > 0)
                {
                    _cursor.MoveToFirst();
                    _id = _cursor.GetInt(_cursor.GetColumnIndex("_id"));
                    MainActivity.TipoPlayer = _cursor.GetInt(_cursor.GetColumnIndex("Player"));
                }
            }
            catch (Exception e)
            {
                Toast.MakeText(Activity, e.Message, ToastLength.Long).Show();
            }
            finally
            {
                downTubeDatabase.Dispose();
                database.Close();
                database.Dispose();
            }
        }
    }
}
