// Stand-in for the Support and Design libraries' views: toolbar, card, search box, drawer with its
// navigation menu, tabs and snackbar.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        /// <summary>
        /// This stub ignores the icon, while Android's Toolbar shows it as the navigation button.
        /// </summary>
        public void SetNavigationIcon(int resId) { }
    }

    public class CardView : Android.Widget.FrameLayout { }

    public class SearchView : View
    {
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        /// <summary>The user types the text and submits it.</summary>
        public void Submit(string query)
        {
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(query));
            QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(query));
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(string newText) => NewText = newText;
            public string NewText { get; }
            public bool Handled { get; set; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(string query) => Query = query;
            public string Query { get; }
            public bool Handled { get; set; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Gravity is ignored and one IsOpen flag covers the whole layout, unlike Android's
        /// DrawerLayout, which opens only the drawer at that edge.
        /// </summary>
        public void OpenDrawer(int gravity)
        {
            IsOpen = true;
            Device.Current.Print("Drawer opened");
        }

        public void CloseDrawers()
        {
            IsOpen = false;
            Device.Current.Print("Drawer closed");
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class NavigationView : Android.Widget.FrameLayout
    {
        public Menu Menu { get; } = new Menu();
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public void Select(int itemId) =>
            NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(Menu.FindItem(itemId)));

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(IMenuItem menuItem) => MenuItem = menuItem;
            public IMenuItem MenuItem { get; }
        }
    }

    public class TabLayout : ViewGroup
    {
        public readonly List<Tab> Tabs = new List<Tab>();
        public Tab Selected => Tabs.FirstOrDefault(t => t.IsSelected);
        public void SetTabTextColors(Android.Graphics.Color normalColor, Android.Graphics.Color selectedColor) { }
        public Tab GetTabAt(int index) => Tabs[index];

        /// <summary>One tab a page of the pager; selecting a tab selects its page.</summary>
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            Tabs.Clear();
            for (var i = 0; i < viewPager.Adapter.Count; i++)
                Tabs.Add(new Tab { Layout = this, Pager = viewPager, Position = i, Text = viewPager.Adapter.GetPageTitleFormatted(i)?.ToString() });
            Tabs[viewPager.CurrentItem].IsSelected = true;
        }

        public class Tab : Java.Lang.Object
        {
            internal TabLayout Layout;
            internal Android.Support.V4.View.ViewPager Pager;
            public int Position { get; internal set; }
            public string Text { get; internal set; }
            public bool IsSelected { get; internal set; }
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetIcon(int resId) => this;

            public void Select()
            {
                Layout.Tabs.ForEach(t => t.IsSelected = t == this);
                Pager.SetCurrentItem(Position);
            }
        }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthLong = 0;
        readonly string text;
        Snackbar(string text) => this.text = text;
        /// <summary>
        /// The view and duration are ignored and Show only prints the text, unlike Android, which
        /// shows the bar in a parent found from the view for that duration.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);
        public void Show() => Device.Current.Print("Snackbar: " + text);
    }
}
