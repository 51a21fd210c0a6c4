// The host's part of the stand-in device: it prepares DEVICE_DIR, starts the app's launcher
// activity, takes the user's typed actions, pumps the main looper after each and prints the screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;

namespace DownMusicTube.Device
{
    public sealed class Launcher
    {
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(60);
        readonly TextWriter output;
        public readonly Android.App.Device Device;

        public Launcher(TextWriter output)
        {
            this.output = output;
            Directory.CreateDirectory(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath);
            Directory.CreateDirectory(Android.OS.Environment.DataDirectory.AbsolutePath);
            // The app's own files folder (Personal) lives in HOME; .NET answers it only once it exists.
            System.Environment.SetEnvironmentVariable("HOME", Android.OS.Environment.DataDirectory.AbsolutePath);
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify));
            Device = new Android.App.Device();
        }

        /// <summary>Starts the activity that the app's [Activity(MainLauncher = true)] names.</summary>
        public string Start()
        {
            var app = Assembly.Load("DownMusicTube");
            var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            return Capture("start", () => Device.Launch(main));
        }

        /// <summary>Carries out one typed action and returns what it printed, the screen last.</summary>
        public string Do(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1] : "";
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var activity = Device.Foreground;
            var screen = activity.ContentView.VisibleTree.ToList();
            Action action = words[0] switch
            {
                "nav" => () => screen.OfType<NavigationView>().First().Select(Id(rest)),
                "menu" => () => activity.OnOptionsItemSelected(ToolbarItem(rest)),
                "search" => () => Search(rest),
                "tap" => () => Touch(screen, args, false),
                "hold" => () => Touch(screen, args, true),
                "popup" => () => (Device.OpenPopup ?? throw new InvalidOperationException("no popup menu is open")).Choose(Id(rest)),
                "dialog" => () => ((AlertDialog)Device.OpenDialog ?? throw new InvalidOperationException("no dialog is open")).Press(rest),
                "tab" => () => screen.OfType<TabLayout>().First().GetTabAt(int.Parse(rest)).Select(),
                "open" => () => screen.OfType<Android.Webkit.WebView>().First().LoadUrl(rest),
                "screen" => () => { },
                _ => throw new InvalidOperationException("unknown action: " + words[0]),
            };
            return Capture(line, action);
        }

        string Capture(string line, Action action)
        {
            var text = new StringWriter();
            Device.Out = text;
            text.WriteLine("> " + line);
            try
            {
                Device.Looper.Run(action, Limit);
            }
            catch (Exception e)
            {
                text.WriteLine("Cannot do that: " + e.Message);
            }
            PrintScreen(text);
            output.Write(text.ToString());
            output.Flush();
            return text.ToString();
        }

        int Id(string name) => Android.App.Device.Resources.Id("Id", name);

        MenuItem ToolbarItem(string name)
        {
            if (name == "home")
                return new MenuItem { ItemId = Android.Resource.Id.Home };
            var item = (MenuItem)Device.Foreground.OptionsMenu.FindItem(Id(name));
            return item != null && item.Visible ? item : throw new InvalidOperationException("the toolbar shows no " + name);
        }

        void Search(string text)
        {
            var box = ((Menu)Device.Foreground.OptionsMenu).Items.FirstOrDefault(i => i.ActionView is Android.Support.V7.Widget.SearchView);
            if (box == null || !box.Visible)
                throw new InvalidOperationException("the toolbar shows no search box");
            ((Android.Support.V7.Widget.SearchView)box.ActionView).Submit(text);
        }

        /// <summary>Taps or holds a row of the visible list, or the view with the given id in it.</summary>
        void Touch(System.Collections.Generic.List<View> screen, string[] args, bool hold)
        {
            var list = screen.OfType<ListView>().First();
            var position = int.Parse(args[0]);
            var row = list.Rows[position];
            if (args.Length > 1)
                row = row.FindViewById<View>(Id(args[1]));
            else if (!hold && list.HasItemClick)
            {
                list.PerformItemClick(position);
                return;
            }
            var target = row.Tree.First(v => hold ? v.HasLongClick : v.HasClick);
            if (hold)
                target.PerformLongClick();
            else
                target.PerformClick();
        }

        void PrintScreen(TextWriter text)
        {
            var activity = Device.Foreground;
            if (activity?.ContentView == null)
                return;
            var screen = activity.ContentView.VisibleTree.ToList();
            var fragments = activity.Fragments.Where(f => f.View != null && screen.Contains(f.View)).Select(f => f.GetType().Name);
            text.WriteLine($"[{activity.GetType().Name}] {string.Join(" > ", fragments)}");
            var menu = ((Menu)activity.OptionsMenu)?.Items.Where(i => i.Visible).Select(i => Android.App.Device.Resources.Name(i.ItemId));
            text.WriteLine("  toolbar: " + string.Join(", ", menu ?? Enumerable.Empty<string>()));
            foreach (var drawer in screen.OfType<DrawerLayout>())
            {
                var nav = screen.OfType<NavigationView>().FirstOrDefault()?.Menu.Items.FirstOrDefault(i => i.Checked);
                text.WriteLine($"  drawer: {(drawer.IsOpen ? "open" : "closed")}, checked: {(nav == null ? "none" : Android.App.Device.Resources.Name(nav.ItemId))}");
            }
            foreach (var tabs in screen.OfType<TabLayout>())
                text.WriteLine("  tabs: " + string.Join(" | ", tabs.Tabs.Select(t => t.IsSelected ? $"[{t.Text}]" : t.Text)));
            foreach (var list in screen.OfType<ListView>())
            {
                text.WriteLine($"  list {Android.App.Device.Resources.Name(list.Id)}: {list.Rows.Count} rows");
                for (var i = 0; i < list.Rows.Count; i++)
                    text.WriteLine($"    {i}: " + string.Join(" | ", list.Rows[i].VisibleTree.Select(v => v.Describe()).Where(s => !string.IsNullOrEmpty(s))));
            }
            foreach (var web in screen.OfType<Android.Webkit.WebView>())
                text.WriteLine("  " + web.Describe());
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var launcher = new Launcher(Console.Out);
            launcher.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
                if (line.Trim().Length > 0)
                    launcher.Do(line);
        }
    }
}
