// Stands in for the VideoLibrary package: reads a watch page of the stand-in YouTube and downloads its streams.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace VideoLibrary
{
    public enum AudioFormat
    {
        Unknown,
        Mp3,
        Aac,
        Vorbis,
        Opus
    }

    public enum AdaptiveKind
    {
        None,
        Audio,
        Video
    }

    public class YouTube
    {
        // Goes through HTTPS_PROXY / HTTP_PROXY like any default HttpClient.
        internal static readonly HttpClient Client = new HttpClient();

        public static YouTube Default { get; } = new YouTube();

        public async Task<IEnumerable<YouTubeVideo>> GetAllVideosAsync(string url)
        {
            var page = await Client.GetStringAsync(url);
            var videos = new List<YouTubeVideo>();
            // Streams come only from these anchors, not from YouTube's player data as in
            // VideoLibrary.
            var streams = new Regex("<a class=\"stream\" data-adaptive=\"(\\w+)\" data-audio=\"(\\w+)\" href=\"([^\"]+)\"");
            foreach (Match m in streams.Matches(page))
            {
                videos.Add(new YouTubeVideo(
                    Enum.Parse<AdaptiveKind>(m.Groups[1].Value, true),
                    Enum.Parse<AudioFormat>(m.Groups[2].Value, true),
                    new Uri(new Uri(url), m.Groups[3].Value)));
            }
            return videos;
        }
    }

    public class YouTubeVideo
    {
        private readonly Uri _uri;

        internal YouTubeVideo(AdaptiveKind kind, AudioFormat format, Uri uri)
        {
            AdaptiveKind = kind;
            AudioFormat = format;
            _uri = uri;
        }

        public AdaptiveKind AdaptiveKind { get; }

        public AudioFormat AudioFormat { get; }

        public Task<byte[]> GetBytesAsync() => YouTube.Client.GetByteArrayAsync(_uri);
    }
}
