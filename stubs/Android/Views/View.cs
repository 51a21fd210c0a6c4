// Stand-in for Android.Views: a plain view tree (no drawing) built from the app's layout and menu
// XML, with ids from the app's Resource class, tags, and click events the launcher can raise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        readonly Dictionary<int, Java.Lang.Object> tags = new Dictionary<int, Java.Lang.Object>();
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup Parent { get; internal set; }
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public void SetTag(int key, Java.Lang.Object tag) => tags[key] = tag;
        public Java.Lang.Object GetTag(int key) => tags.TryGetValue(key, out var tag) ? tag : null;

        public virtual IEnumerable<View> Children => Enumerable.Empty<View>();
        public IEnumerable<View> Tree => new[] { this }.Concat(Children.SelectMany(c => c.Tree));
        /// <summary>The views a user can see: hidden ones and what they hold left out.</summary>
        public IEnumerable<View> VisibleTree => Visibility != ViewStates.Visible ? Enumerable.Empty<View>()
            : new[] { this }.Concat(Children.SelectMany(c => c.VisibleTree));

        public T FindViewById<T>(int id) where T : View => (T)Tree.FirstOrDefault(v => v.Id == id);

        public bool HasClick => Click != null;
        public bool HasLongClick => LongClick != null;
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        public void PerformLongClick() => LongClick?.Invoke(this, new LongClickEventArgs(true));

        /// <summary>What the view shows, for the launcher's screen.</summary>
        public virtual string Describe() => null;

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) => Handled = handled;
            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public override IEnumerable<View> Children => children;
        /// <summary>
        /// A child that already has a parent is added anyway, unlike Android, which throws; here it
        /// also stays in the old parent's list.
        /// </summary>
        public void AddView(View child) { child.Parent = this; children.Add(child); }
        public void RemoveAllViews() => children.Clear();
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Type> viewTypes = typeof(View).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t)).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
        readonly Context context;
        public LayoutInflater(Context context) => this.context = context;

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// With attachToRoot true this returns the inflated view, while Android returns root in
        /// that case.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Device.Resources.Xml("layout", resource));
            if (attachToRoot)
                root.AddView(view);
            return view;
        }

        public static View Create(string tag)
        {
            var name = tag.Substring(tag.LastIndexOf('.') + 1);
            return viewTypes.TryGetValue(name, out var type) ? (View)Activator.CreateInstance(type) : throw new ArgumentException("The device has no view " + tag);
        }

        View Build(XElement element)
        {
            var view = Create(element.Name.LocalName);
            var id = Attr(element, "id");
            if (id != null)
                view.Id = Device.Resources.Id("Id", id.Substring(id.IndexOf('/') + 1));
            if (Attr(element, "visibility") is string visibility)
                view.Visibility = Enum.Parse<ViewStates>(visibility, true);
            if (view is Android.Widget.TextView text)
                text.Text = Device.Resources.Text(Attr(element, "text")) ?? "";
            if (view is Android.Support.Design.Widget.NavigationView navigation && Attr(element, "menu") is string menu)
                new MenuInflater(context).Inflate(Device.Resources.Id("Menu", menu.Substring(6)), navigation.Menu);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }

        internal static string Attr(XElement element, string name) =>
            (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool @checked);
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; set; }
        public bool Visible { get; set; } = true;
        public bool Checked { get; private set; }
        public bool Checkable { get; set; }
        public View ActionView { get; set; }
        public object Owner { get; set; }
        internal Menu Menu;
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title);
        public IMenuItem SetVisible(bool visible) { Visible = visible; return this; }

        /// <summary>Checking an item of a checkable group unchecks the others.</summary>
        public IMenuItem SetChecked(bool @checked)
        {
            if (@checked)
                Menu.Items.ForEach(i => i.Checked = false);
            Checked = @checked;
            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        internal object Owner;

        public void Inflate(int menuRes, IMenu menu)
        {
            var target = (Menu)menu;
            // Items under groups and submenus all go into one flat list and no checkable setting
            // is read, unlike Android's MenuInflater, which builds submenus and sets checkable
            // items.
            foreach (var item in Device.Resources.Xml("menu", menuRes).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var actionView = LayoutInflater.Attr(item, "actionViewClass");
                target.Items.Add(new MenuItem
                {
                    Menu = target,
                    Owner = Owner,
                    ItemId = Device.Resources.Id("Id", LayoutInflater.Attr(item, "id").Split('/')[1]),
                    Title = Device.Resources.Text(LayoutInflater.Attr(item, "title")),
                    Visible = LayoutInflater.Attr(item, "visible") != "false",
                    ActionView = actionView == null ? null : LayoutInflater.Create(actionView)
                });
            }
        }
    }
}
