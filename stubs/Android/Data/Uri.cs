// Stand-in for Android.Net.Uri: a parsed "scheme://authority/path?query#fragment" string.
using System.Collections.Generic;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _text;

        Uri(string text)
        {
            _text = text;
            int colon = text.IndexOf(':');
            Scheme = colon > 0 ? text.Substring(0, colon) : null;
            string rest = text.Substring(colon + 1);
            int end = rest.IndexOfAny(new[] { '?', '#' });
            if (end >= 0)
                rest = rest.Substring(0, end);
            if (rest.StartsWith("//"))
            {
                int slash = rest.IndexOf('/', 2);
                Authority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            // Path and PathSegments keep any percent-escapes here, while Android's decode them.
            Path = rest;
            PathSegments = rest.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme { get; }
        public string Authority { get; }
        public string Path { get; }
        public IList<string> PathSegments { get; }
        public string LastPathSegment => PathSegments.Count == 0 ? null : PathSegments[PathSegments.Count - 1];

        public override string ToString() => _text;
        public override bool Equals(object obj) => obj is Uri u && u._text == _text;
        public override int GetHashCode() => _text.GetHashCode();
    }
}
