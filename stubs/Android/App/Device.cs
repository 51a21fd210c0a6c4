// Stand-in for the phone itself (no Android API): the running activities, the main looper, the
// app's resources, what the user has allowed, and the feedback printed as it happens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;

namespace Android.App
{
    public sealed class Device
    {
        public static Device Current { get; private set; }
        public readonly MainLooper Looper = new MainLooper();
        public readonly List<Activity> Activities = new List<Activity>();
        public readonly HashSet<string> Granted = new HashSet<string>();
        public TextWriter Out = Console.Out;
        public Dialog OpenDialog;
        public Android.Widget.PopupMenu OpenPopup;
        public Activity Foreground => Activities.LastOrDefault();

        public Device()
        {
            Current = this;
            Application.Context = new Application();
        }

        static AppResources resources;
        public static AppResources Resources => resources ??= new AppResources();

        public void Print(string text) => Out.WriteLine(text);

        /// <summary>An intent naming an app class starts that activity once the caller returns; any
        /// other one goes to "the other apps", which here print it.</summary>
        public void StartActivity(Intent intent)
        {
            // An intent without a component only prints here; on Android it may open one of this
            // app's activities, and it throws ActivityNotFoundException when no app handles it.
            if (intent.Component != null && typeof(Activity).IsAssignableFrom(intent.Component))
                Looper.Post(_ => Launch(intent.Component), null);
            else
                Print("Intent to other apps: " + intent.Describe());
        }

        public void Launch(Type type)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var running = Activities.FirstOrDefault(a => a.GetType() == type);
            // Only SingleInstance reuses a running activity, and only with OnResume; SingleTop and
            // SingleTask start a new instance here, unlike Android.
            if (running != null && attribute?.LaunchMode == Android.Content.PM.LaunchMode.SingleInstance)
            {
                Activities.Remove(running);
                Activities.Add(running);
                running.PerformResume();
                return;
            }
            // NoHistory activities leave the list without any lifecycle call, where Android
            // finishes them.
            Activities.RemoveAll(a => a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true);
            var activity = (Activity)Activator.CreateInstance(type);
            Activities.Add(activity);
            activity.PerformLaunch(null, Enumerable.Empty<Android.Support.V4.App.Fragment>());
        }
    }

    /// <summary>The app's resources as Xamarin ships them: the Resource class named by the app's
    /// ResourceDesignerAttribute, and the Resources/ folder beside the program.</summary>
    public sealed class AppResources
    {
        readonly Dictionary<int, (string Kind, string Name)> names = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string, string), int> ids = new Dictionary<(string, string), int>();
        public readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public AppResources()
        {
            var designer = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>() is { } d ? a.GetType(d.FullName) : null)
                .FirstOrDefault(t => t != null);
            foreach (var kind in designer?.GetNestedTypes() ?? Type.EmptyTypes)
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral))
                {
                    var id = (int)field.GetRawConstantValue();
                    names[id] = (kind.Name, field.Name);
                    ids[(kind.Name, field.Name)] = id;
                }
            names[Android.Resource.Id.Home] = ("Id", "home");
            ids[("Id", "home")] = Android.Resource.Id.Home;
        }

        public string Name(int id) => names.TryGetValue(id, out var n) ? n.Name : throw new ArgumentException("No resource with id " + id);

        public int Id(string kind, string name) =>
            ids.TryGetValue((kind, name), out var id) ? id : throw new ArgumentException($"The app's resources lack {kind}.{name}");

        public XElement Xml(string folder, int id)
        {
            var file = Path.Combine(Folder, folder, Name(id) + ".xml");
            if (!File.Exists(file))
                throw new FileNotFoundException("The app's resources lack " + file);
            return XElement.Load(file);
        }

        /// <summary>Resolves "@string/x" from values/strings.xml; any other text stays as it is.</summary>
        public string Text(string value) =>
            value != null && value.StartsWith("@string/") ? GetString(Id("String", value.Substring(8))) : value;

        public string GetString(int id)
        {
            var name = Name(id);
            var element = XElement.Load(Path.Combine(Folder, "values", "strings.xml")).Elements("string")
                .FirstOrDefault(e => (string)e.Attribute("name") == name);
            return element?.Value ?? throw new ArgumentException("values/strings.xml lacks " + name);
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}
