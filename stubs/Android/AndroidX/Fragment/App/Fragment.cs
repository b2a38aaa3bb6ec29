// Stand-in for the AndroidX fragment library (AndroidX.Fragment.App): FragmentActivity with its support
// fragment manager, Fragment and DialogFragment, sharing the stand-in's fragment lifecycle (HostedFragment).
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    [Register("androidx/fragment/app/FragmentActivity", DoNotGenerateAcw = true)]
    public partial class FragmentActivity : Activity
    {
        FragmentManager supportFragmentManager;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this));
    }

    [Register("androidx/fragment/app/Fragment", DoNotGenerateAcw = true)]
    public partial class Fragment : HostedFragment
    {
        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentActivity Activity => HostActivity as FragmentActivity;
        public FragmentManager FragmentManager => Activity?.SupportFragmentManager;
        /// <summary>
        /// This is always the activity's manager, and null when the fragment is detached; AndroidX
        /// throws IllegalStateException when there is no manager.
        /// </summary>
        public FragmentManager ParentFragmentManager => FragmentManager;

        public FragmentActivity RequireActivity()
        {
            return Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");
        }

        public Context RequireContext()
        {
            return Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");
        }
    }

    [Register("androidx/fragment/app/DialogFragment", DoNotGenerateAcw = true)]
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
        /// <summary>
        /// ShowsDialog is never read, and CreateView always builds a dialog; with false, AndroidX
        /// shows the view as an ordinary fragment.
        /// </summary>
        public bool ShowsDialog { get; set; } = true;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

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

    [Register("androidx/fragment/app/FragmentManager", DoNotGenerateAcw = true)]
    public partial class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity)
        {
            Stack = new FragmentStack(activity);
        }

        internal FragmentStack Stack { get; }

        public System.Collections.Generic.IList<Fragment> Fragments
        {
            get
            {
                var list = new System.Collections.Generic.List<Fragment>();
                foreach (var fragment in Stack.Fragments)
                {
                    if (fragment is Fragment f)
                    {
                        list.Add(f);
                    }
                }
                return list;
            }
        }

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(Stack);
        }

        public Fragment FindFragmentById(int id) => Stack.FindById(id) as Fragment;

        public Fragment FindFragmentByTag(string tag) => Stack.FindByTag(tag) as Fragment;

        /// <summary>
        /// Runs no pending steps and always returns false; AndroidX runs pending transactions
        /// before returning.
        /// </summary>
        public bool ExecutePendingTransactions() => false;
    }

    [Register("androidx/fragment/app/FragmentTransaction", DoNotGenerateAcw = true)]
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
        /// The name is ignored and nothing joins a back stack, unlike AndroidX, where back undoes
        /// the transaction.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => this;
        public FragmentTransaction SetTransition(int transit) => this;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public int Commit()
        {
            AndroidSystem.RunOnUiThread(() =>
            {
                foreach (var step in steps)
                {
                    step();
                }
            });
            // Always 0; AndroidX returns the back stack entry id, or a negative number without
            // AddToBackStack.
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();

        public void CommitNow() => Commit();
    }
}
