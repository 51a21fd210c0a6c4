/*
 * Data record for a video result: id, title, video and image URLs, duration, year and channel, all
 * as strings. Preserve keeps every property through linking. Dispose only suppresses finalization,
 * and PesquisaYoutubeFragment sorts and labels rows by title.
 */
using System;
using Android.Runtime;

namespace DownMusicTube.Models
{
    [Preserve(AllMembers = true)]
    public class Musicas : IDisposable
    {
        public string id { get; set; }
        public string title { get; set; }
        public string urlVideo { get; set; }
        public string duracao { get; set; }
        public string urlImg { get; set; }
        public string ano { get; set; }
        public string channel { get; set; }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
