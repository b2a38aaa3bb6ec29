// Stand-in for Mono.Android's Android.App fragments (Fragment, DialogFragment, FragmentManager,
// FragmentTransaction). HostedFragment holds the lifecycle both fragment families share (the AndroidX
// ones derive from it too): attach, create, create the view, start, resume and back down.
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public abstract partial class HostedFragment : Java.Lang.Object, IHostedFragment
    {
        protected HostedFragment()
        {
        }

        protected HostedFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; private set; }
        public View View { get; private set; }
        public Bundle Arguments { get; set; }
        public string Tag { get; private set; }
        public int Id { get; private set; }
        public bool IsAdded { get; private set; }
        public bool IsResumed => state == FragmentState.Resumed;
        public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible;
        public bool IsDetached => !IsAdded;
        public bool RetainInstance { get; set; }
        public bool UserVisibleHint { get; set; } = true;
        /// <summary>
        /// When no context is attached, this falls back to the system resources; Android's Fragment
        /// throws IllegalStateException instead.
        /// </summary>
        public Resources Resources => Context?.Resources ?? Resources.System;
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        internal Activity HostActivity => Context as Activity;

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void SetMenuVisibility(bool menuVisible) { }

        public void StartActivity(Intent intent)
        {
            Context.StartActivity(intent);
        }

        /// <summary>
        /// Without a host activity this silently does nothing; Android's Fragment throws
        /// IllegalStateException when it is not attached.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            HostActivity?.StartActivityForResult(intent, requestCode);
        }

        int IHostedFragment.ContainerId { get => Id; set => Id = value; }
        string IHostedFragment.FragmentTag { get => Tag; set => Tag = value; }
        View IHostedFragment.FragmentView => View;

        FragmentState state;
        FragmentState IHostedFragment.State { get => state; set => state = value; }

        void IHostedFragment.PerformCreate(Context context, ViewGroup container)
        {
            Context = context;
            IsAdded = true;
            OnAttach(context);
            OnCreate(null);
            state = FragmentState.Created;
            CreateView(container);
            if (View != null)
            {
                OnViewCreated(View, null);
            }
            OnActivityCreated(null);
        }

        internal virtual void CreateView(ViewGroup container)
        {
            View = OnCreateView(LayoutInflater.From(Context), container, null);
        }

        void IHostedFragment.PerformStart() => OnStart();
        void IHostedFragment.PerformResume() => OnResume();
        void IHostedFragment.PerformPause() => OnPause();
        void IHostedFragment.PerformStop() => OnStop();

        void IHostedFragment.PerformDestroy()
        {
            OnDestroyView();
            OnDestroy();
            OnDetach();
            IsAdded = false;
        }
    }

    [Register("android/app/Fragment", DoNotGenerateAcw = true)]
    public partial class Fragment : HostedFragment
    {
        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Activity Activity => HostActivity;
        public FragmentManager FragmentManager => HostActivity?.FragmentManager;
    }

    [Register("android/app/DialogFragment", DoNotGenerateAcw = true)]
    public partial class DialogFragment : Fragment, IDialogInterface
    {
        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        /// <summary>
        /// ShowsDialog is never consulted: a dialog is always made and the view never goes into a
        /// container, whereas Android with ShowsDialog false embeds the view like a plain fragment.
        /// </summary>
        internal override void CreateView(ViewGroup container)
        {
            base.CreateView(null);
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            if (View != null)
            {
                Dialog.SetContentView(View);
            }
            Dialog.DismissEvent += (sender, e) => FragmentManager?.Stack.Remove(this);
        }

        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual void Dismiss()
        {
            if (Dialog != null && Dialog.IsShowing)
            {
                Dialog.Dismiss();
            }
            else
            {
                FragmentManager?.Stack.Remove(this);
            }
        }

        public void DismissAllowingStateLoss()
        {
            Dismiss();
        }

        void IDialogInterface.Cancel()
        {
            Dialog?.Cancel();
        }
    }

    [Register("android/app/FragmentManager", DoNotGenerateAcw = true)]
    public partial class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity)
        {
            Stack = new FragmentStack(activity);
        }

        internal FragmentStack Stack { get; }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(Stack);
        }

        public Fragment FindFragmentById(int id) => Stack.FindById(id) as Fragment;

        public Fragment FindFragmentByTag(string tag) => Stack.FindByTag(tag) as Fragment;

        /// <summary>
        /// This runs nothing and returns false; Android runs pending transactions at once and
        /// returns true if there were any.
        /// </summary>
        public bool ExecutePendingTransactions() => false;
    }

    [Register("android/app/FragmentTransaction", DoNotGenerateAcw = true)]
    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentStack stack;
        readonly System.Collections.Generic.List<Action> steps = new System.Collections.Generic.List<Action>();

        internal FragmentTransaction(FragmentStack stack)
        {
            this.stack = stack;
        }

        FragmentTransaction Step(Action step)
        {
            steps.Add(step);
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Step(() => stack.Add(containerViewId, fragment, null));
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Step(() => stack.Add(containerViewId, fragment, tag));
        public FragmentTransaction Add(Fragment fragment, string tag) => Step(() => stack.Add(0, fragment, tag));
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Step(() => stack.Replace(containerViewId, fragment, null));
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Step(() => stack.Replace(containerViewId, fragment, tag));
        public FragmentTransaction Remove(Fragment fragment) => Step(() => stack.Remove(fragment));
        /// <summary>
        /// Nothing is recorded here, so Back cannot undo the transaction, unlike Android.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => this;
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        /// <summary>
        /// This returns 0 every time; Android returns the back-stack entry's id, or a negative
        /// number when AddToBackStack was not called.
        /// </summary>
        public int Commit()
        {
            AndroidSystem.RunOnUiThread(() =>
            {
                foreach (var step in steps)
                {
                    step();
                }
            });
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();

        /// <summary>
        /// This goes through the same RunOnUiThread posting as Commit; Android's CommitNow runs the
        /// transaction synchronously before returning.
        /// </summary>
        public void CommitNow() => Commit();
    }
}
