// Shared models: a media-store row (Audio), a favourites row (Playlist) and the
// saveitoffline JSON answer (RootObject with its Url list).
using System.Collections.Generic;

namespace DownTubeMusic.PCL.Models
{
    public class Audio
    {
        public long Id { get; set; }
        public int? AlbumId { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string Data { get; set; }
        public string Title { get; set; }
        public string Duration { get; set; }
    }

    public class Playlist
    {
        public long _id { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string Data { get; set; }
        public string Title { get; set; }
        public string Duration { get; set; }
        public string Tipo { get; set; }
    }

    public class Url
    {
        public string id { get; set; }
    }

    public class RootObject
    {
        public string title { get; set; }
        public List<Url> urls { get; set; }
    }
}
