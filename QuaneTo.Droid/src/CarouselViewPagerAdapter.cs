/*
 * Serves one CarouselItemFragment per CellMedia entry to a ViewPager and rescales pages while the
 * user scrolls. GetItem builds each fragment once and caches it in pageReferenceDictionary by
 * position. DestroyItem drops that entry, so a page that comes back is built afresh. The adapter
 * is also the page-change listener: OnPageScrolled finds cached fragments' root layouts through
 * GetRootView to rescale them, and OnPageSelected shows the title panel only on the selected page.
 * Both listener methods run only if the ViewPager is given this object as its listener.
 */
using System;
using System.Collections.Generic;
using QuaneTo.Core;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace QuaneTo.Droid
{
    public class CarouselViewPagerAdapter : FragmentStatePagerAdapter, ViewPager.IOnPageChangeListener
    {
        FragmentManager fm;
        List<CellMedia> mediaElements;
        int viewPagerId;
        /// <summary>
        /// Cache of live fragments keyed by page position, shared by GetItem, DestroyItem, SetView
        /// and GetRootView.
        /// </summary>
        Dictionary<int, CarouselItemFragment> pageReferenceDictionary;

        public CarouselViewPagerAdapter(int viewPagerId, FragmentManager fm, List<CellMedia> mediaElements) : base(fm)
        {
            this.mediaElements = mediaElements;
            this.fm = fm;
            this.viewPagerId = viewPagerId;

            pageReferenceDictionary = new Dictionary<int, CarouselItemFragment>();
        }

        public override int Count
        {
            get { return mediaElements.Count; }
        }

        public static float BIG_SCALE = 1.0f;
        public static float SMALL_SCALE = 0.7f;
        /// <summary>
        /// Computed once when the type initializes, giving 0.3 with the values shown. Reassigning
        /// BIG_SCALE or SMALL_SCALE later does not update it.
        /// </summary>
        public static float DIFF_SCALE = BIG_SCALE - SMALL_SCALE;

        public override Fragment GetItem(int position)
        {
            CarouselItemFragment frag;
            // A cached position returns its existing fragment, so Add never sees a duplicate key.
            if (!pageReferenceDictionary.ContainsKey(position))
            {
                // The page at Count - 2 starts at full size with its title visible, and every
                // other page starts at SMALL_SCALE with the title hidden. With 5 items, position 3
                // is the large one.
                if (position == mediaElements.Count - 2)
                {
                    frag = new CarouselItemFragment(mediaElements[position], BIG_SCALE, Android.Views.ViewStates.Visible);
                }
                else
                {
                    frag = new CarouselItemFragment(mediaElements[position], SMALL_SCALE, Android.Views.ViewStates.Invisible);
                }

                pageReferenceDictionary.Add(position, frag);
            }
            else
            {
                return pageReferenceDictionary[position];
            }
            
            return frag;
        }

        /// <summary>
        /// Rescales three neighbouring pages as positionOffset moves from 0 to 1. Page position-1
        /// is held small, page position shrinks from BIG_SCALE, and page position+1 grows from
        /// SMALL_SCALE. At offset 0.5 both of the last two reach 0.85 (1.0 - 0.3*0.5 and 0.7 +
        /// 0.3*0.5).
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            if (positionOffset >= 0f && positionOffset <= 1f)
            {
                CarouselRelativeLayout cur = GetRootView(position - 1);
                CarouselRelativeLayout next = GetRootView(position);
                CarouselRelativeLayout bottom = GetRootView(position + 1);

                if (cur != null)
                {
                    cur.SetScaleBoth(SMALL_SCALE);
                }

                if (next != null)
                {
                    next.SetScaleBoth(BIG_SCALE - DIFF_SCALE * positionOffset);
                }

                if (bottom != null)
                {
                    bottom.SetScaleBoth(SMALL_SCALE + DIFF_SCALE * positionOffset);
                }
            }
        }

        public override void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
            base.DestroyItem(container, position, @object);
            // Without this removal GetItem would hand back a fragment the pager has already
            // destroyed.
            pageReferenceDictionary.Remove(position);
        }


        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageSelected(int position)
        {
            SetView(position);
        }

        void SetView(int position)
        {
            foreach (var page in pageReferenceDictionary)
            {
                // The null checks skip any cached fragment whose view has not been created yet.
                var titleView = page.Value?.View?.FindViewById<Android.Widget.LinearLayout>(Resource.Id.titleView);
                if (titleView != null)
                {
                    // Only the selected page shows its title, and only when its media is not
                    // IsEmpty.
                    if (page.Key == position && !mediaElements[position].IsEmpty)
                    {
                        titleView.Visibility = Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        titleView.Visibility = Android.Views.ViewStates.Invisible;
                    }
                }
            }
        }

        /// <summary>
        /// Reporting PositionNone tells the ViewPager that no page keeps its place, so a data-set
        /// change recreates every page.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return PositionNone;
        }

        /// <summary>
        /// Returns null when the position is not cached or the fragment has no view yet. A Java
        /// exception during the lookup also gives null, so callers only need null checks.
        /// </summary>
        CarouselRelativeLayout GetRootView(int position)
        {
            try
            {
                CarouselItemFragment fragment = null;
                pageReferenceDictionary?.TryGetValue(position, out fragment);
                if (fragment == null)
                {
                    return null;
                }

                return (CarouselRelativeLayout)fragment.View?.FindViewById(Resource.Id.root);

            }
            catch (Java.Lang.Exception)
            {
                return null;
            }
        }
    }
}
