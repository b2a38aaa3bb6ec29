/*
 * Pages through a list of CellMedia, creating a fresh MediaElementFragment for each position the
 * pager asks for; the page count follows the list's Count each time it is read.
 */
using System.Collections.Generic;
using QuaneTo.Core;
using AndroidX.Fragment.App;

namespace QuaneTo.Droid
{
    public class MediaElelmentAdapter : FragmentStatePagerAdapter
    {
        List<CellMedia> mediaElements;
        public MediaElelmentAdapter(FragmentManager fm, List<CellMedia> mediaElements) : base(fm)
        {
            this.mediaElements = mediaElements;
        }

        public override int Count => mediaElements.Count;

        public override Fragment GetItem(int position)
        {
            return new MediaElementFragment(mediaElements[position]);
        }
    }

}
