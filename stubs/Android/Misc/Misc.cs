// Stand-ins for the small outside pieces: Google Ads (nothing is ever served), Picasso (records the
// source on the ImageView, draws nothing), OneSignal (init does nothing), Xamarin's runtime
// helpers, the telephony service (a fixed test id), colours, bitmaps and Java's TimeUnit.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Ads
{
    public class AdRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdView : View
    {
        public void LoadAd(AdRequest request) { }
    }

    public class AdListener : Java.Lang.Object
    {
        public virtual void OnAdClosed() { }
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded => false;
        public void LoadAd(AdRequest request) { }
        public void Show() { }
    }
}

namespace Square.Picasso
{
    public class Picasso : Java.Lang.Object
    {
        public static Picasso With(Context context) => new Picasso();
        public RequestCreator Load(int resourceId) => new RequestCreator { Source = "resource " + resourceId };
        public RequestCreator Load(string path) => new RequestCreator { Source = path };
    }

    public class RequestCreator : Java.Lang.Object
    {
        internal string Source;
        public RequestCreator Fit() => this;
        public RequestCreator CenterCrop() => this;
        public void Into(ImageView target) => target.Source = Source;
    }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();
        public OneSignal StartInit(string appId) => this;
        public void EndInit() { }
    }
}

namespace Android.Runtime
{
    public interface IJavaObject { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) => FullName = fullName;
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class JavaObjectExtensions
    {
        /// <summary>
        /// A plain C# cast that throws InvalidCastException, where Mono.Android's JavaCast wraps
        /// the Java object as T.
        /// </summary>
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
    }

    public static class CharSequence
    {
        public static Java.Lang.ICharSequence[] ArrayFromStringArray(string[] values) =>
            Array.ConvertAll(values, v => (Java.Lang.ICharSequence)new Java.Lang.String(v));
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => "000000000000000";
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        /// <summary>
        /// Both colours are the all-zero default here, unlike Android's distinct Aqua and
        /// AntiqueWhite.
        /// </summary>
        public static Color Aqua => new Color();
        public static Color AntiqueWhite => new Color();
    }

    public class Bitmap : Java.Lang.Object { }
}

namespace Java.Util.Concurrent
{
    public sealed class TimeUnit : Java.Lang.Object
    {
        public static readonly TimeUnit Milliseconds = new TimeUnit(1), Seconds = new TimeUnit(1000),
            Minutes = new TimeUnit(60000), Hours = new TimeUnit(3600000);
        readonly long millis;
        TimeUnit(long millis) => this.millis = millis;
        /// <summary>
        /// The product can overflow and wrap here; Java's TimeUnit saturates to Long.MAX_VALUE or
        /// Long.MIN_VALUE instead.
        /// </summary>
        public long ToSeconds(long duration) => duration * millis / 1000;
        public long ToMinutes(long duration) => duration * millis / 60000;
        public long ToHours(long duration) => duration * millis / 3600000;
    }
}

namespace Android.Util
{
    /// <summary>Only imported by the app, never called.</summary>
    public static class Log { }
}
