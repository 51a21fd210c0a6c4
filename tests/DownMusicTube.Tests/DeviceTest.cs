using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using DownMusicTube.Activities;
using DownMusicTube.DataBase;
using DownMusicTube.Device;
using DownMusicTube.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DownMusicTube.Tests
{
    /// <summary>
    /// Each test gets a new phone with empty storage, the published update list as shipped, and
    /// the stand-in internet that run-with started.
    /// </summary>
    public abstract class DeviceTest
    {
        static readonly string UpdatesFile = Environment.GetEnvironmentVariable("DMT_UPDATES");
        static readonly string Updates = File.ReadAllText(UpdatesFile);
        protected readonly Launcher Phone;

        [ModuleInitializer]
        internal static void UseOwnDevice() =>
            Environment.SetEnvironmentVariable("DEVICE_DIR", Path.Combine(Path.GetTempPath(), "downmusictube-tests-" + Environment.ProcessId));

        protected DeviceTest()
        {
            var device = Android.OS.Environment.DeviceDirectory;
            if (Directory.Exists(device))
                Directory.Delete(device, true);
            Publish(Updates);
            MainActivity.TipoPlayer = 1;
            Phone = new Launcher(TextWriter.Null);
        }

        protected static string Mp3 => MainActivity.RootPath + "MP3/";
        protected static string Mp4 => MainActivity.RootPath + "MP4/";

        /// <summary>What the update server publishes; null takes the list down.</summary>
        protected static void Publish(string json)
        {
            if (json == null)
                File.Delete(UpdatesFile);
            else
                File.WriteAllText(UpdatesFile, json);
        }

        protected string Do(params string[] actions) => string.Concat(actions.Select(Phone.Do));

        protected string Download(string query, int row) =>
            Do("nav nav_musicas", "search " + query, $"tap {row} imagemMais", "popup action_download");

        /// <summary>Binds each row of the visible list again on its own view, as a ListView does while
        /// it scrolls.</summary>
        protected void Scroll()
        {
            var list = Phone.Device.Foreground.ContentView.VisibleTree.OfType<Android.Widget.ListView>().First();
            for (var i = 0; i < list.Rows.Count; i++)
                list.Adapter.GetView(i, list.Rows[i], list);
        }

        /// <summary>How many popup menus an action opened.</summary>
        protected static int Popups(string output) => output.Split("Popup:").Length - 1;

        /// <summary>A file the phone got by other means, registered with the media scanner.</summary>
        protected static void Place(string path, string title, string artist, long milliseconds)
        {
            File.WriteAllText(path, $"DMTAG|{title}|{artist}|{milliseconds}\nbytes");
            Android.Media.MediaScannerConnection.ScanFile(Application.Context, new[] { path }, null, null);
        }

        protected static T Query<T>(string sql, Func<Android.Database.ICursor, T> read)
        {
            using var helper = new DownTubeDataBase(Application.Context);
            var cursor = helper.ReadableDatabase.RawQuery(sql, null);
            return read(cursor);
        }

        protected static DataAcess<T> Table<T>() where T : class, new()
        {
            var config = new Config();
            return new DataAcess<T>(config.Plataforma, config.DiretorioDb);
        }
    }
}
