// Stands in for the sites the app reaches: pastebin, the audio API, YouTube, youtubeinmp3 and saveitoffline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Internet
{
    public class Track
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Channel { get; set; }
        public int Seconds { get; set; }
        public int Year { get; set; }
    }

    public class Reply
    {
        public int Status = 200;
        public string Type = "text/html; charset=utf-8";
        public byte[] Body = new byte[0];
        public string Location;
    }

    public class Sites
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        private readonly List<Track> _tracks;
        private readonly string _updates;

        public Sites(string folder)
        {
            _tracks = JsonSerializer.Deserialize<List<Track>>(File.ReadAllText(Path.Combine(folder, "catalogue.json")), Json);
            _updates = Environment.GetEnvironmentVariable("DMT_UPDATES");
            if (string.IsNullOrEmpty(_updates))
            {
                _updates = Path.Combine(folder, "updates.json");
            }
        }

        public Reply Answer(string scheme, string host, string target)
        {
            var q = target.IndexOf('?');
            var path = q >= 0 ? target.Substring(0, q) : target;
            var query = q >= 0 ? target.Substring(q + 1) : "";
            if (host == "pastebin.com" && path == "/raw/BpEW1PEn")
            {
                return File.Exists(_updates) ? Text(File.ReadAllText(_updates), "application/json") : NotFound();
            }
            if (host == "audio-service.example" && path.StartsWith("/api/v1/audio/"))
            {
                return Search(Uri.UnescapeDataString(path.Substring("/api/v1/audio/".Length)));
            }
            if (host == "youtube.com" || host == "www.youtube.com" || host == "m.youtube.com")
            {
                return YouTube(host, path, query);
            }
            if (host == "www.youtubeinmp3.com")
            {
                return Mp3Site(path, query);
            }
            if (host == "www.saveitoffline.com")
            {
                return SaveSite(path, query);
            }
            return NotFound();
        }

        private Reply Search(string word)
        {
            if (word == "")
            {
                return NotFound();
            }
            var found = _tracks
                .Where(t => t.Title.Contains(word, StringComparison.OrdinalIgnoreCase) || t.Channel.Contains(word, StringComparison.OrdinalIgnoreCase))
                .Select(t => new
                {
                    id = t.Id,
                    title = t.Title,
                    urlVideo = "https://www.youtube.com/watch?v=" + t.Id,
                    duracao = Duration(t.Seconds),
                    urlImg = "https://i.ytimg.com/vi/" + t.Id + "/hqdefault.jpg",
                    ano = t.Year.ToString(),
                    channel = t.Channel
                });
            return Text(JsonSerializer.Serialize(found, Json), "application/json");
        }

        private Reply YouTube(string host, string path, string query)
        {
            if (path == "/" && host != "m.youtube.com")
            {
                return new Reply { Status = 302, Location = "https://m.youtube.com/" };
            }
            if (path == "/")
            {
                var links = string.Concat(_tracks.Select(t => $"<li><a href=\"/watch?v={t.Id}\">{Html(t.Title)}</a></li>\n"));
                return Page("YouTube", "<ul>\n" + links + "</ul>");
            }
            if (path == "/watch")
            {
                var t = Find(Param(query, "v"));
                if (t == null)
                {
                    return NotFound();
                }
                // The streams, as the VideoLibrary stand-in reads them.
                var streams = $"<a class=\"stream\" data-adaptive=\"Audio\" data-audio=\"Aac\" href=\"https://m.youtube.com/stream/{t.Id}.aac\">audio</a>\n"
                    + $"<a class=\"stream\" data-adaptive=\"Video\" data-audio=\"Unknown\" href=\"https://m.youtube.com/stream/{t.Id}.mp4\">video</a>";
                return Page(t.Title, $"<h1>{Html(t.Title)}</h1>\n<p>{Html(t.Channel)} - {Duration(t.Seconds)}</p>\n{streams}");
            }
            if (path.StartsWith("/stream/"))
            {
                return Bytes(path.Substring("/stream/".Length), ".aac", "audio/aac") ?? Bytes(path.Substring("/stream/".Length), ".mp4", "video/mp4") ?? NotFound();
            }
            return NotFound();
        }

        private Reply Mp3Site(string path, string query)
        {
            if (path == "/download/")
            {
                var t = FromWatchUrl(query.StartsWith("video=") ? query.Substring(6) : "");
                var link = t != null && t.Seconds <= 20 * 60 ? $"<a id=\"download\" href=\"/get/{t.Id}.mp3\">Download MP3</a>" : "<p>No download available.</p>";
                return Page("YouTube to MP3", link);
            }
            if (path.StartsWith("/get/"))
            {
                return Bytes(path.Substring(5), ".mp3", "audio/mpeg") ?? NotFound();
            }
            return NotFound();
        }

        private Reply SaveSite(string path, string query)
        {
            if (path == "/process/" && query.StartsWith("url="))
            {
                var end = query.LastIndexOf("&type=");
                var url = Uri.UnescapeDataString(end >= 0 ? query.Substring(4, end - 4) : query.Substring(4));
                object answer;
                if (WatchId(url) == null)
                {
                    answer = new { error = "Not a video page: " + url };
                }
                else
                {
                    var t = FromWatchUrl(url);
                    answer = t == null
                        ? new { title = "", urls = new object[0] }
                        : new { title = t.Title, urls = new object[] { new { id = $"https://www.saveitoffline.com/file/{t.Id}.mp4" } } };
                }
                return Text(JsonSerializer.Serialize(answer, Json), "application/json");
            }
            if (path.StartsWith("/file/"))
            {
                return Bytes(path.Substring(6), ".mp4", "video/mp4") ?? NotFound();
            }
            return NotFound();
        }

        // "ID.ext" -> the track's bytes: one tag line, then filler made from the track and the kind.
        private Reply Bytes(string name, string ext, string type)
        {
            var t = name.EndsWith(ext) ? Find(name.Substring(0, name.Length - ext.Length)) : null;
            if (t == null)
            {
                return null;
            }
            // Unlike the real sites, which send encoded audio or video, each file here is one text
            // tag line followed by filler bytes computed from the ID and extension; the last field
            // is seconds times 1000, so 187 seconds gives 187000.
            var tag = Encoding.UTF8.GetBytes($"DMTAG|{t.Title}|{t.Channel}|{t.Seconds * 1000L}\n");
            var filler = new byte[ext == ".aac" ? 4096 : ext == ".mp3" ? 5120 : 8192];
            uint x = 2166136261;
            foreach (var c in t.Id + ext)
            {
                x = (x ^ c) * 16777619;
            }
            for (var i = 0; i < filler.Length; i++)
            {
                x = x * 1664525 + 1013904223;
                filler[i] = (byte)(x >> 24);
            }
            return new Reply { Type = type, Body = tag.Concat(filler).ToArray() };
        }

        // The ID of a watch URL ("" when it has no v), or null when the URL is no watch page.
        private static string WatchId(string url)
        {
            var m = Regex.Match(url, @"^https?://(www\.|m\.)?youtube\.com/watch\?(.*)$", RegexOptions.IgnoreCase);
            return m.Success ? Param(m.Groups[2].Value, "v") ?? "" : null;
        }

        private Track FromWatchUrl(string url) => Find(WatchId(Uri.UnescapeDataString(url)));

        private Track Find(string id) => _tracks.FirstOrDefault(t => t.Id == id);

        private static string Param(string query, string name)
        {
            foreach (var pair in query.Split('&'))
            {
                if (pair.StartsWith(name + "="))
                {
                    return Uri.UnescapeDataString(pair.Substring(name.Length + 1));
                }
            }
            return null;
        }

        private static string Duration(int s) =>
            s >= 3600 ? $"{s / 3600}:{s / 60 % 60:00}:{s % 60:00}" : $"{s / 60}:{s % 60:00}";

        private static string Html(string text) => WebUtility.HtmlEncode(text);

        private static Reply Page(string title, string body) =>
            Text($"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{Html(title)}</title></head>\n<body>\n{body}\n</body></html>\n", "text/html; charset=utf-8");

        private static Reply Text(string text, string type) => new Reply { Type = type, Body = Encoding.UTF8.GetBytes(text) };

        private static Reply NotFound() => new Reply { Status = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("Not Found") };
    }
}
