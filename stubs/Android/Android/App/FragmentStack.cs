// Stand-in machinery shared by the two fragment families (Android.App and AndroidX.Fragment.App): the
// fragments an activity holds, run through their lifecycle as the activity goes through its own, and
// the transactions that add, replace and remove them (committed at once).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    internal enum FragmentState
    {
        Initializing,
        Created,
        Started,
        Resumed,
    }

    internal interface IHostedFragment
    {
        int ContainerId { get; set; }
        string FragmentTag { get; set; }
        View FragmentView { get; }
        FragmentState State { get; set; }
        void PerformCreate(Context context, ViewGroup container);
        void PerformStart();
        void PerformResume();
        void PerformPause();
        void PerformStop();
        void PerformDestroy();
    }

    internal sealed class FragmentStack
    {
        readonly Activity activity;
        readonly List<IHostedFragment> fragments = new List<IHostedFragment>();

        public FragmentStack(Activity activity)
        {
            this.activity = activity;
            activity?.FragmentStacks.Add(this);
        }

        public IReadOnlyList<IHostedFragment> Fragments => fragments.ToArray();

        FragmentState Target
        {
            get
            {
                if (activity == null || activity.IsDestroyed)
                {
                    return FragmentState.Initializing;
                }
                return activity.IsResumed ? FragmentState.Resumed : activity.IsStarted ? FragmentState.Started : FragmentState.Created;
            }
        }

        public IHostedFragment FindById(int id) => fragments.LastOrDefault(f => f.ContainerId == id);

        public IHostedFragment FindByTag(string tag) => fragments.LastOrDefault(f => f.FragmentTag == tag);

        /// <summary>Adds the fragment; its view goes into the container given, else the activity's view of that id.</summary>
        public void Add(int containerId, IHostedFragment fragment, string tag, ViewGroup container = null)
        {
            fragment.ContainerId = containerId;
            fragment.FragmentTag = tag;
            fragments.Add(fragment);
            // If the activity has no view with a nonzero container id, the fragment is still
            // created and its view is never placed; Android throws IllegalArgumentException saying
            // no view was found for that id.
            container = container ?? (containerId == 0 || activity == null ? null : activity.FindViewById<ViewGroup>(containerId));
            fragment.PerformCreate(activity, container);
            if (container != null && fragment.FragmentView != null && fragment.FragmentView.Parent == null)
            {
                container.AddView(fragment.FragmentView);
            }
            MoveTo(fragment, Target);
        }

        public void Replace(int containerId, IHostedFragment fragment, string tag)
        {
            foreach (var old in fragments.Where(f => f.ContainerId == containerId).ToArray())
            {
                Remove(old);
            }
            Add(containerId, fragment, tag);
        }

        public void Remove(IHostedFragment fragment)
        {
            if (!fragments.Remove(fragment))
            {
                return;
            }
            MoveTo(fragment, FragmentState.Initializing);
            if (fragment.FragmentView?.Parent is ViewGroup parent)
            {
                parent.RemoveView(fragment.FragmentView);
            }
        }

        /// <summary>Brings every fragment to the activity's state (called on each activity lifecycle step).</summary>
        public void Dispatch()
        {
            var target = Target;
            foreach (var fragment in fragments.ToArray())
            {
                MoveTo(fragment, target);
            }
        }

        static void MoveTo(IHostedFragment fragment, FragmentState target)
        {
            if (fragment.State < FragmentState.Started && target >= FragmentState.Started)
            {
                fragment.State = FragmentState.Started;
                fragment.PerformStart();
            }
            if (fragment.State < FragmentState.Resumed && target == FragmentState.Resumed)
            {
                fragment.State = FragmentState.Resumed;
                fragment.PerformResume();
            }
            if (fragment.State == FragmentState.Resumed && target < FragmentState.Resumed)
            {
                fragment.State = FragmentState.Started;
                fragment.PerformPause();
            }
            if (fragment.State == FragmentState.Started && target < FragmentState.Started)
            {
                fragment.State = FragmentState.Created;
                fragment.PerformStop();
            }
            if (fragment.State == FragmentState.Created && target == FragmentState.Initializing)
            {
                fragment.State = FragmentState.Initializing;
                fragment.PerformDestroy();
            }
        }
    }

    public partial class Activity
    {
        internal readonly List<FragmentStack> FragmentStacks = new List<FragmentStack>();

        /// <summary>The fragments this activity holds now, of both families (what the host shows).</summary>
        public IReadOnlyList<object> HostedFragments => FragmentStacks.SelectMany(s => s.Fragments).Cast<object>().ToArray();

        void DispatchFragments()
        {
            foreach (var stack in FragmentStacks.ToArray())
            {
                stack.Dispatch();
            }
        }
    }
}
