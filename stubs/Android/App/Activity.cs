// Stand-in for Android.App's activities and application, as the device runs them: the layout set
// as content, the options menu, permission requests (the user taps Allow) and lifecycle calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; set; }
        public override Context ApplicationContext => this;
    }

    public class Activity : Context
    {
        public View ContentView { get; private set; }
        public IMenu OptionsMenu { get; private set; }
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public virtual IEnumerable<Android.Support.V4.App.Fragment> Fragments => Enumerable.Empty<Android.Support.V4.App.Fragment>();

        /// <summary>
        /// Empty here, while Android's default for this overload calls OnCreate(Bundle).
        /// </summary>
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) { }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        /// <summary>
        /// Does nothing here, while Android's default finishes the activity.
        /// </summary>
        public virtual void OnBackPressed() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        /// <summary>Passes the item on to the attached fragments that have an options menu.</summary>
        public virtual bool OnOptionsItemSelected(IMenuItem item) =>
            Fragments.Where(f => f.HasOptionsMenu).ToList().Any(f => f.OnOptionsItemSelected(item));

        public void SetContentView(int layoutResID) => ContentView = LayoutInflater.Inflate(layoutResID, null);
        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        /// <summary>
        /// Grants every permission at once without asking, and never calls
        /// OnRequestPermissionsResult, as Android does after the user answers.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Device.Current.Print("Permission request: " + string.Join(", ", permissions) + " (Allow)");
            Device.Current.Granted.UnionWith(permissions);
        }

        public Permission CheckSelfPermission(string permission) =>
            Device.Current.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>Once the caller returns, a new instance of this class takes this one's place, built
        /// from saved state with the fragments that were in its containers.</summary>
        public void Recreate() => Device.Current.Looper.Post(_ =>
        {
            // The old instance gets no OnPause, OnStop or OnDestroy, and the new one gets an empty
            // Bundle, unlike Android's Recreate.
            var activity = (Activity)Activator.CreateInstance(GetType());
            Device.Current.Activities[Device.Current.Activities.IndexOf(this)] = activity;
            activity.PerformLaunch(new Bundle(), Fragments);
        }, null);

        /// <summary>Creates the activity, with the saved fragments back in their containers, starts it,
        /// gives it its options menu and resumes it.</summary>
        internal void PerformLaunch(Bundle savedInstanceState, IEnumerable<Android.Support.V4.App.Fragment> saved)
        {
            OnCreate(savedInstanceState);
            RestoreFragments(saved);
            OnStart();
            PerformCreateOptionsMenu();
            OnResume();
        }

        internal virtual void RestoreFragments(IEnumerable<Android.Support.V4.App.Fragment> saved) { }
        internal void PerformResume() => OnResume();

        internal void PerformCreateOptionsMenu()
        {
            OptionsMenu = new Menu();
            OnCreateOptionsMenu(OptionsMenu);
            foreach (var fragment in Fragments.Where(f => f.HasOptionsMenu))
                fragment.PerformCreateOptionsMenu();
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
    public class PersistableBundle : Java.Lang.Object { }

    public enum BuildVersionCodes { M = 23 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at M, where Android reports the version the device runs.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    public enum Permission { Denied = -1, Granted = 0 }
    public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; set; }
    }

    /// <summary>Answers from the app's AndroidManifest.xml, shipped beside the program.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public static readonly PackageManager Instance = new PackageManager();
        readonly System.Xml.Linq.XElement manifest = System.Xml.Linq.XElement.Load(
            System.IO.Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
        static readonly System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";

        public string PackageName => (string)manifest.Attribute("package");

        /// <summary>
        /// Throws a plain Exception where Android throws PackageManager.NameNotFoundException, and
        /// knows only this app's own package.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            packageName == PackageName
                ? new PackageInfo { VersionCode = (int)manifest.Attribute(android + "versionCode") }
                : throw new Exception("NameNotFoundException: " + packageName);

        public void AddPackageToPreferred(string packageName) { }
    }
}
