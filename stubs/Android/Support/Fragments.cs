// Stand-in for the Android Support library's fragments, AppCompat activity and pager: a committed
// transaction attaches the fragment (OnAttach, OnCreate, OnCreateView, OnViewCreated) and puts its
// view into the container; a fragment's options menu items join the activity's menu while it is in.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; private set; }
        public Android.Content.Context Context => Activity;
        public Bundle Arguments { get; set; }
        public bool HasOptionsMenu { get; set; }
        public View View { get; private set; }
        internal ViewGroup Container;
        internal int ContainerId;

        public virtual void OnAttach(Android.App.Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnDestroyView() { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public string GetString(int resId) => Activity.GetString(resId);

        /// <summary>
        /// Runs only OnAttach, OnCreate, OnCreateView and OnViewCreated, at once and always with
        /// null saved state; Android also runs OnStart and OnResume and passes saved state after a
        /// restore.
        /// </summary>
        internal void Attach(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            Container = container;
            OnAttach(activity);
            OnCreate(null);
            View = OnCreateView(activity.LayoutInflater, container, null);
            OnViewCreated(View, null);
            if (activity.OptionsMenu != null && HasOptionsMenu)
                PerformCreateOptionsMenu();
        }

        internal void PerformCreateOptionsMenu() =>
            OnCreateOptionsMenu(Activity.OptionsMenu, new MenuInflater(Activity) { Owner = this });

        internal void Detach()
        {
            // Only OnDestroyView runs here; Android's removal of a fragment also calls OnDestroy
            // and OnDetach.
            OnDestroyView();
            ((Menu)Activity.OptionsMenu)?.Items.RemoveAll(i => i.Owner == this);
            Activity.Attached.Remove(this);
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        internal readonly List<Fragment> Attached = new List<Fragment>();
        public FragmentManager SupportFragmentManager => new FragmentManager(this);
        public override IEnumerable<Fragment> Fragments => Attached.ToList();

        /// <summary>Each fragment that a transaction put in a container comes back from its class and
        /// Arguments; the old activity's fragments are destroyed.</summary>
        internal override void RestoreFragments(IEnumerable<Fragment> saved)
        {
            foreach (var fragment in saved)
            {
                fragment.Detach();
                if (fragment.ContainerId == 0)
                    continue;
                var copy = (Fragment)Activator.CreateInstance(fragment.GetType());
                copy.Arguments = fragment.Arguments;
                SupportFragmentManager.BeginTransaction().Replace(fragment.ContainerId, copy).Commit();
            }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        public FragmentManager(FragmentActivity activity) => Activity = activity;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Add(ViewGroup container, Fragment fragment)
        {
            Activity.Attached.Add(fragment);
            fragment.Attach(Activity, container);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> steps = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) => this.manager = manager;

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            steps.Add(() =>
            {
                var container = manager.Activity.FindViewById<ViewGroup>(containerViewId);
                foreach (var old in manager.Activity.Attached.Where(f => container.Tree.Contains(f.Container)).ToList())
                    old.Detach();
                container.RemoveAllViews();
                manager.Add(container, fragment);
                fragment.ContainerId = containerViewId;
                container.AddView(fragment.View);
            });
            return this;
        }

        /// <summary>
        /// Steps run at once and 0 comes back; Android's Commit is scheduled for later and returns
        /// a negative number when the transaction is not on the back stack.
        /// </summary>
        public int Commit()
        {
            steps.ForEach(s => s());
            return 0;
        }
    }

    public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        internal readonly FragmentManager Manager;
        protected FragmentStatePagerAdapter(FragmentManager fm) => Manager = fm;
        public abstract Fragment GetItem(int position);
    }
}

namespace Android.Support.V4.View
{
    using Android.Support.V4.App;

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }

    /// <summary>Shows the selected page's fragment, attaching it the first time it is selected.</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        public int CurrentItem { get; private set; }
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => adapter;
            set { adapter = value; Show(0); }
        }

        /// <summary>
        /// An out-of-range item goes straight to GetItem here; Android's ViewPager clamps it to the
        /// pages there are.
        /// </summary>
        public void SetCurrentItem(int item)
        {
            if (item == CurrentItem)
                return;
            Show(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        void Show(int item)
        {
            CurrentItem = item;
            var pages = (FragmentStatePagerAdapter)adapter;
            var fragment = pages.GetItem(item);
            if (fragment.View == null)
                pages.Manager.Add(this, fragment);
            RemoveAllViews();
            AddView(fragment.View);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) => Position = position;
            public int Position { get; }
        }
    }

    public static class GravityCompat
    {
        public const int Start = 8388611;
    }

    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => ((MenuItem)item).ActionView;
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetHomeButtonEnabled(bool enabled) { }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }
        /// <summary>
        /// The toolbar is ignored, and the ActionBar's methods do nothing.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();
    }
}
