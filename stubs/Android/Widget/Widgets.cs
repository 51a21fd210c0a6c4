// Stand-in for Android.Widget: plain views, lists filled from their adapters, and popup menus
// that print their items when shown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; } = "";
        public override string Describe() => Text;
    }

    public class ImageView : View
    {
        /// <summary>What Picasso was asked to draw here.</summary>
        public string Source { get; set; }
    }

    public class ProgressBar : View
    {
        public int Max { get; set; }
        public int Progress { get; set; }
    }

    public class FrameLayout : ViewGroup { }
    public class LinearLayout : ViewGroup { }
    public class RelativeLayout : ViewGroup { }

    public interface IListAdapter
    {
        int Count { get; }
        bool IsEmpty { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public bool IsEmpty => Count == 0;
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual long GetItemId(int position) => position;
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly IList objects;
        /// <summary>
        /// The context and layout id are ignored and GetView builds a new TextView each time,
        /// unlike Android's ArrayAdapter, which inflates that layout and reuses convertView.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) => this.objects = objects;
        public override int Count => objects.Count;
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView { Text = objects[position]?.ToString() };
    }

    public abstract class CursorAdapter : BaseAdapter
    {
        readonly Context context;
        protected CursorAdapter(Context context, ICursor c) { this.context = context; Cursor = c; }
        public ICursor Cursor { get; }
        public override int Count => Cursor?.Count ?? 0;
        public abstract View NewView(Context context, ICursor cursor, ViewGroup parent);
        public abstract void BindView(View view, Context context, ICursor cursor);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Cursor.MoveToPosition(position);
            var view = convertView ?? NewView(context, Cursor, parent);
            BindView(view, context, Cursor);
            return view;
        }
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) => Position = position;
            public int Position { get; }
        }
    }

    /// <summary>Shows one row per adapter item, built from GetView when the adapter is set.</summary>
    public class ListView : AdapterView
    {
        IListAdapter adapter;
        public readonly List<View> Rows = new List<View>();
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public override IEnumerable<View> Children => Rows;
        public int Count => adapter?.Count ?? 0;

        public IListAdapter Adapter
        {
            get => adapter;
            // Every row is built at once when the adapter is set and never rebuilt afterwards,
            // unlike Android's ListView, which builds only visible rows and follows the adapter's
            // data changes.
            set
            {
                adapter = value;
                Rows.Clear();
                for (var i = 0; i < Count; i++)
                    Rows.Add(adapter.GetView(i, null, this));
            }
        }

        public bool HasItemClick => ItemClick != null;
        public void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
    }

    public class PopupMenu : Java.Lang.Object
    {
        public PopupMenu(Context context, View anchor) { }
        public IMenu Menu { get; } = new Menu();
        public MenuInflater MenuInflater { get; } = new MenuInflater(null);
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show()
        {
            Device.Current.OpenPopup = this;
            Device.Current.Print("Popup: " + string.Join(" | ", ((Menu)Menu).Items.Select(i => Device.Resources.Name(i.ItemId) + " " + i.Title)));
        }

        public void Dismiss()
        {
            if (Device.Current.OpenPopup == this)
                Device.Current.OpenPopup = null;
        }

        public void Choose(int itemId) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(Menu.FindItem(itemId)));

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) => Item = item;
            public IMenuItem Item { get; }
        }
    }
}
