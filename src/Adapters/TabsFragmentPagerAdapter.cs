/*
 * Serves a fixed array of fragments to a view pager: Count is the array's length and GetItem
 * returns the fragment at that index.
 */
using Android.Support.V4.App;
using Java.Lang;
using Fragment = Android.Support.V4.App.Fragment;

namespace DownMusicTube.Adapters
{
    public class TabsFragmentPagerAdapter : FragmentStatePagerAdapter
    {
        private readonly Fragment[] _fragments;
        private readonly ICharSequence[] _titles;

        public override int Count
        {
            get { return _fragments.Length; }
        }

        public TabsFragmentPagerAdapter(FragmentManager fm, Fragment[] fragments, ICharSequence[] titles)
            : base(fm)
        {
            _fragments = fragments;
            _titles = titles;
        }

        /// <summary>
        /// position must be 0 to Count − 1; no fragment is created here.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            return _fragments[position];
        }
    }
}
