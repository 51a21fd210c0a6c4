/*
 * Lazily supplies the SQLite-Net settings used to open the app database: the Android SQLite
 * platform object and the folder path from Environment.SpecialFolder.Personal. Each property
 * creates its value on first read and reuses it afterward.
 */
using System;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;

namespace DownMusicTube.Helpers
{
    public class Config
    {
        private string _diretorioDb;
        private ISQLitePlatform _plataforma;
        private readonly SQLite.SQLiteConnection _conn;
        public string DiretorioDb
        {
            get
            {
                if (string.IsNullOrEmpty(_diretorioDb))
                    _diretorioDb = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                return _diretorioDb;
            }
        }

        public ISQLitePlatform Plataforma
        {
            get
            {
                if (_plataforma == null)
                {
                    _plataforma = new SQLitePlatformAndroidN();
                }

                return _plataforma;
            }
        }
    }
}
