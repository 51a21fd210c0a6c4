// Stand-in for Android.Webkit: a web view that fetches pages through the device's network (the
// proxy settings), follows redirects and reports the final URL and the page's title to its client.
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Views;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebResourceError : Java.Lang.Object
    {
        public string Description { get; internal set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnLoadResource(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public class WebView : View
    {
        static readonly HttpClient http = new HttpClient();
        WebViewClient client = new WebViewClient();
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string Title { get; private set; }
        public int Progress { get; private set; }
        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public override string Describe() => $"WebView {Url} \"{Title}\"";

        /// <summary>
        /// Loads synchronously, blocking the caller until the callbacks have run; Android's WebView
        /// loads in the background and calls its client later.
        /// </summary>
        public void LoadUrl(string url)
        {
            Progress = 0;
            client.OnPageStarted(this, url, null);
            try
            {
                // Redirects are followed without calling ShouldOverrideUrlLoading, which Android's
                // WebView calls for them, and no script runs whatever JavaScriptEnabled says.
                var response = Task.Run(() => http.GetAsync(url)).Result.EnsureSuccessStatusCode();
                var html = Task.Run(() => response.Content.ReadAsStringAsync()).Result;
                Url = response.RequestMessage.RequestUri.ToString();
                Title = WebUtility.HtmlDecode(Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline).Groups[1].Value);
                Progress = 100;
                client.OnPageFinished(this, Url);
            }
            catch (Exception e)
            {
                Url = url;
                client.OnReceivedError(this, new Request(url), new WebResourceError { Description = e.GetBaseException().Message });
                Android.App.Device.Current.Print("WebView error: " + e.GetBaseException().Message);
            }
        }

        class Request : IWebResourceRequest
        {
            public Request(string url) => Url = Android.Net.Uri.Parse(url);
            public Android.Net.Uri Url { get; }
        }
    }
}
