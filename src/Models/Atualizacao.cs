/*
 * Data record for an update entry: an auto-increment key, a version number, and date and time kept
 * as strings, stored through SQLite-Net attributes. Preserve keeps all members from being stripped
 * by the Xamarin linker. Dispose only suppresses finalization.
 */
using System;
using Android.Runtime;
using SQLite.Net.Attributes;

namespace DownMusicTube.Models
{
    [Preserve(AllMembers = true)]
    public class Atualizacao : IDisposable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int Versao { get; set; }
        public string DataAtualizacao { get; set; }
        public string HoraAtualizacao { get; set; }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
