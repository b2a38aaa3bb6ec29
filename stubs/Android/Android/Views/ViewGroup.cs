// Stand-in for Mono.Android's Android.Views.ViewGroup: a view holding child views (no layout pass).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    [Register("android/view/ViewGroup", DoNotGenerateAcw = true)]
    public abstract partial class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => children.Count;

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public int IndexOfChild(View child)
        {
            return children.IndexOf(child);
        }

        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
            child.Parent = this;
            if (child.Context == null)
            {
                child.Context = Context;
            }
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual void AddView(View child, int width, int height)
        {
            AddView(child, new LayoutParams(width, height));
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
                ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, view));
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            RemoveView(GetChildAt(index));
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in children.ToArray())
            {
                RemoveView(child);
            }
        }

        internal void ReplaceChild(View old, View replacement)
        {
            var index = children.IndexOf(old);
            children[index] = replacement;
            old.Parent = null;
            replacement.Parent = this;
        }

        internal override View FindExisting(int id)
        {
            var self = base.FindExisting(id);
            if (self != null)
            {
                return self;
            }
            foreach (var child in children.ToArray())
            {
                var found = child.FindExisting(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public partial class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            public View Parent { get; }
            public View Child { get; }
        }

        public partial class ChildViewRemovedEventArgs : EventArgs
        {
            public ChildViewRemovedEventArgs(View parent, View child)
            {
                Parent = parent;
                Child = child;
            }

            public View Parent { get; }
            public View Child { get; }
        }

        [Register("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        [Register("android/view/ViewGroup$MarginLayoutParams", DoNotGenerateAcw = true)]
        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    /// <summary>Makes the views that layout files would have held: one per id, of the asked type.</summary>
    internal static class ViewFactory
    {
        internal static T Provide<T>(View scope, View existing, int id) where T : View
        {
            var group = existing?.Parent as ViewGroup ?? scope as ViewGroup;
            if (group == null)
            {
                return null;
            }
            var declared = LayoutViewTypes.Of(id);
            var view = declared != null && typeof(T) == typeof(View) ? (T)Create(declared, scope.Context) : Create<T>(scope.Context);
            if (existing != null)
            {
                view.CopyStateFrom(existing);
                group.ReplaceChild(existing, view);
            }
            else
            {
                view.Id = id;
                group.AddView(view);
            }
            return view;
        }

        internal static T Create<T>(Context context) where T : View
        {
            return (T)Create(typeof(T), context);
        }

        internal static View Create(Type type, Context context)
        {
            if (type.IsAbstract)
            {
                type = Concrete(type);
            }
            var withContext = type.GetConstructor(new[] { typeof(Context) });
            if (withContext != null)
            {
                return (View)Invoke(() => withContext.Invoke(new object[] { context }));
            }
            var withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttributes != null)
            {
                return (View)Invoke(() => withAttributes.Invoke(new object[] { context, null }));
            }
            var view = (View)Activator.CreateInstance(type);
            view.Context = context;
            return view;
        }

        /// <summary>A plain kind of an abstract view type (a frame for a view group, a list for a list view).</summary>
        static Type Concrete(Type abstractType)
        {
            foreach (var candidate in new[] { typeof(Android.Widget.FrameLayout), typeof(Android.Widget.ListView), typeof(Android.Widget.CheckBox), typeof(Android.Widget.SeekBar) })
            {
                if (abstractType.IsAssignableFrom(candidate))
                {
                    return candidate;
                }
            }
            foreach (var candidate in abstractType.Assembly.GetTypes())
            {
                if (!candidate.IsAbstract && abstractType.IsAssignableFrom(candidate) && candidate.GetConstructor(new[] { typeof(Context) }) != null)
                {
                    return candidate;
                }
            }
            throw new InvalidOperationException("No view of type " + abstractType.FullName + " can be made");
        }

        static object Invoke(Func<object> construct)
        {
            try
            {
                return construct();
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
