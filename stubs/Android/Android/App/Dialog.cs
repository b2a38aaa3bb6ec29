// Stand-in for Mono.Android's dialogs (Android.App.Dialog, AlertDialog and its Builder): a shown dialog
// is printed for the person at the host (title, message, the texts of its views, a list's rows numbered,
// and its buttons) and kept on AndroidSystem's dialog list until dismissed; its buttons are Button views,
// so the host presses one with GetButton(which).PerformClick(), which runs the button's handler and
// closes the dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [Register("android/app/Dialog", DoNotGenerateAcw = true)]
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        Window window;

        public Dialog(Context context) : this(context, 0)
        {
        }

        public Dialog(Context context, int themeResId)
        {
            Context = context;
            ThemeResId = themeResId;
        }

        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }
        public int ThemeResId { get; }
        public Window Window => window ?? (window = new Window(Context));
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; } = true;
        public string Title { get; private set; }

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        public virtual void SetTitle(string title)
        {
            Title = title;
        }

        public virtual void SetTitle(int titleId)
        {
            Title = Context?.Resources.GetString(titleId);
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        /// <summary>
        /// Only the flag is stored here; Android's Dialog also makes the dialog cancelable when
        /// this is set to true.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
            CanceledOnTouchOutside = cancel;
        }

        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(layoutResID);
        }

        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Window.FindViewById<T>(id);
        }

        public bool RequestWindowFeature(int featureId)
        {
            return Window.RequestFeature((WindowFeatures)featureId);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        bool created;

        public virtual void Show()
        {
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            IsShowing = true;
            AndroidSystem.Show(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            AndroidSystem.Dismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hide here fully dismisses the dialog, raising DismissEvent and dropping it from the
        /// dialog list; on Android, hide only makes the window invisible, does not call the dismiss
        /// listener, and the dialog can be shown again.
        /// </summary>
        public void Hide()
        {
            Dismiss();
        }

        public virtual void Cancel()
        {
            // CancelEvent is raised on every call here, even when the dialog is not showing;
            // Android sends its cancel message at most once per showing.
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                Cancel();
            }
        }

        /// <summary>What the person at the host sees of the dialog.</summary>
        public virtual string Describe()
        {
            var text = new StringBuilder("[dialog]");
            if (!string.IsNullOrEmpty(Title))
            {
                text.Append(' ').Append(Title);
            }
            AppendViews(text, Window.DecorView);
            return text.ToString();
        }

        internal static void AppendViews(StringBuilder text, View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            if (view is EditText edit)
            {
                text.AppendLine().Append("  [").Append(edit.Text.Length > 0 ? edit.Text : edit.Hint).Append("]");
            }
            else if (view is TextView label && label.Text.Length > 0)
            {
                text.AppendLine().Append("  ").Append(label.Text);
            }
            if (view is AdapterView list)
            {
                // A list's rows, one a line with the number the host picks them by.
                for (int i = 0; i < list.ChildCount; i++)
                {
                    var row = new StringBuilder();
                    AppendViews(row, list.GetChildAt(i));
                    text.AppendLine().Append("  ").Append(i).Append(':').Append(row.Replace(System.Environment.NewLine + " ", string.Empty));
                }
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    AppendViews(text, group.GetChildAt(i));
                }
            }
        }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    [Register("android/app/AlertDialog", DoNotGenerateAcw = true)]
    public partial class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();
        View view;

        protected AlertDialog(Context context) : base(context)
        {
        }

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public string Message { get; private set; }
        internal string[] Items { get; set; }
        internal EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }

        public void SetMessage(string message)
        {
            Message = message;
        }

        public void SetView(View view)
        {
            this.view = view;
        }

        /// <summary>
        /// Buttons exist here as soon as they are set, so this works before Show; on Android,
        /// GetButton returns null until the dialog has been shown and built its buttons.
        /// </summary>
        public Button GetButton(int whichButton)
        {
            Button button;
            return buttons.TryGetValue((DialogButtonType)whichButton, out button) ? button : null;
        }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var which = (DialogButtonType)whichButton;
            var button = new Button(Context) { Text = text, Id = whichButton };
            button.Click += (sender, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
            buttons[which] = button;
        }

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButton((int)DialogButtonType.Positive, text, handler);
        }

        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButton((int)DialogButtonType.Negative, text, handler);
        }

        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButton((int)DialogButtonType.Neutral, text, handler);
        }

        /// <summary>Picks entry `which` of the dialog's list (the host's tap on an item).</summary>
        public void PerformItemClick(int which)
        {
            ItemsHandler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public override void Show()
        {
            if (view != null && view.Parent == null)
            {
                SetContentView(view);
            }
            base.Show();
        }

        public override string Describe()
        {
            var text = new StringBuilder(base.Describe());
            if (!string.IsNullOrEmpty(Message))
            {
                text.AppendLine().Append("  ").Append(Message);
            }
            if (Items != null)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    text.AppendLine().Append("  ").Append(i).Append(": ").Append(Items[i]);
                }
            }
            foreach (var button in buttons.OrderBy(b => (int)b.Key))
            {
                text.AppendLine().Append("  <").Append(button.Key).Append(": ").Append(button.Value.Text).Append('>');
            }
            return text.ToString();
        }

        [Register("android/app/AlertDialog$Builder", DoNotGenerateAcw = true)]
        public partial class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly int themeResId;
            readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>>();

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                this.context = context;
                this.themeResId = themeResId;
            }

            public Context Context => context;

            Builder Step(Action<AlertDialog> step)
            {
                steps.Add(step);
                return this;
            }

            public Builder SetTitle(string title) => Step(d => d.SetTitle(title));
            public Builder SetTitle(int titleId) => Step(d => d.SetTitle(titleId));
            public Builder SetMessage(string message) => Step(d => d.SetMessage(message));
            public Builder SetMessage(int messageId) => Step(d => d.SetMessage(context.Resources.GetString(messageId)));
            public Builder SetView(View view) => Step(d => d.SetView(view));
            public Builder SetView(int layoutResId) => Step(d => d.SetView(LayoutInflater.From(context).Inflate(layoutResId, null)));
            public Builder SetCancelable(bool cancelable) => Step(d => d.SetCancelable(cancelable));
            /// <summary>
            /// The icon is ignored here; Android's builder sets it as the icon beside the dialog's
            /// title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
                => Step(d => d.SetButton((int)DialogButtonType.Positive, text, handler));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
                => Step(d => d.SetButton((int)DialogButtonType.Negative, text, handler));
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
                => Step(d => d.SetButton((int)DialogButtonType.Neutral, text, handler));
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
                => SetPositiveButton(context.Resources.GetString(textId), handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
                => SetNegativeButton(context.Resources.GetString(textId), handler);

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
                => Step(d => { d.Items = items; d.ItemsHandler = handler; });

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(context, themeResId);
                foreach (var step in steps)
                {
                    step(dialog);
                }
                return dialog;
            }

            public virtual AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}

namespace Android.Content
{
    [Register("android/content/DialogInterface", "", "Android.Content.IDialogInterfaceInvoker")]
    public partial interface IDialogInterface : IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
