// Stand-in for Android.Content.Context: what the app reaches through its activities, fragments'
// activities and Application.Context.
using System;
using Android.Content.PM;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string TelephonyService = "phone";

        public virtual Context ApplicationContext => Android.App.Application.Context;
        public ContentResolver ContentResolver => new ContentResolver(this);
        public PackageManager PackageManager => PackageManager.Instance;
        public string PackageName => PackageManager.Instance.PackageName;

        public string GetString(int resId) => Android.App.Device.Resources.GetString(resId);
        /// <summary>
        /// Any name gives a new TelephonyManager, where Android gives the named service or null.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => new Android.Telephony.TelephonyManager();
        public virtual void StartActivity(Intent intent) => Android.App.Device.Current.StartActivity(intent);
    }
}
