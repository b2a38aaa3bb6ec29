// Stand-in for Mono.Android's property animators (Android.Animation): with nothing drawn there are no
// frames in between, so a started animator reports its end value at once and then ends.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Animation
{
    [Register("android/animation/Animator", DoNotGenerateAcw = true)]
    public abstract partial class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();

        protected Animator()
        {
        }

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;

        public virtual long Duration { get; set; } = 300;
        public virtual long StartDelay { get; set; }
        public bool IsRunning { get; private set; }

        public void AddListener(IAnimatorListener listener) => listeners.Add(listener);

        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>
        /// Start runs the whole animation synchronously and ignores Duration and StartDelay, so
        /// listeners get start and then end before it returns. In Android, start only schedules the
        /// animation, which runs on later frames.
        /// </summary>
        public virtual void Start()
        {
            IsRunning = true;
            AnimationStart?.Invoke(this, EventArgs.Empty);
            foreach (var listener in listeners.ToArray())
            {
                listener.OnAnimationStart(this);
            }
            Run();
            IsRunning = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
            foreach (var listener in listeners.ToArray())
            {
                listener.OnAnimationEnd(this);
            }
        }

        protected virtual void Run()
        {
        }

        /// <summary>
        /// Cancel only clears IsRunning and calls no OnAnimationCancel or OnAnimationEnd. Android's
        /// cancel notifies both on a running animator, but here Start has already ended by the time
        /// it returns.
        /// </summary>
        public virtual void Cancel()
        {
            IsRunning = false;
        }

        [Register("android/animation/Animator$AnimatorListener", "", "Android.Animation.Animator/IAnimatorListenerInvoker")]
        public partial interface IAnimatorListener : IJavaObject
        {
            void OnAnimationCancel(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationRepeat(Animator animation);

            void OnAnimationStart(Animator animation);
        }
    }

    [Register("android/animation/ValueAnimator", DoNotGenerateAcw = true)]
    public partial class ValueAnimator : Animator
    {
        readonly List<IAnimatorUpdateListener> updateListeners = new List<IAnimatorUpdateListener>();
        object[] values = new object[0];

        public ValueAnimator()
        {
        }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public Java.Lang.Object AnimatedValue { get; private set; }
        public float AnimatedFraction { get; private set; }

        public static ValueAnimator OfFloat(params float[] values)
        {
            var animator = new ValueAnimator();
            animator.SetFloatValues(values);
            return animator;
        }

        public static ValueAnimator OfInt(params int[] values)
        {
            var animator = new ValueAnimator();
            animator.SetIntValues(values);
            return animator;
        }

        public new ValueAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void SetFloatValues(params float[] values) => this.values = Array.ConvertAll(values, v => (object)v);

        public void SetIntValues(params int[] values) => this.values = Array.ConvertAll(values, v => (object)v);

        public void AddUpdateListener(IAnimatorUpdateListener listener) => updateListeners.Add(listener);

        public void RemoveAllUpdateListeners() => updateListeners.Clear();

        /// <summary>
        /// Only one update is sent, with the last value and a fraction of 1, where Android sends
        /// one per frame. An animator with no values sends no update at all.
        /// </summary>
        protected override void Run()
        {
            if (values.Length == 0)
            {
                return;
            }
            var last = values[values.Length - 1];
            AnimatedValue = last is float f ? new Java.Lang.Float(f) : (Java.Lang.Object)new Java.Lang.Integer((int)last);
            AnimatedFraction = 1f;
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            foreach (var listener in updateListeners.ToArray())
            {
                listener.OnAnimationUpdate(this);
            }
        }

        [Register("android/animation/ValueAnimator$AnimatorUpdateListener", "", "Android.Animation.ValueAnimator/IAnimatorUpdateListenerInvoker")]
        public partial interface IAnimatorUpdateListener : IJavaObject
        {
            void OnAnimationUpdate(ValueAnimator animation);
        }

        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }
    }

    [Register("android/animation/ObjectAnimator", DoNotGenerateAcw = true)]
    public sealed partial class ObjectAnimator : ValueAnimator
    {
        public Java.Lang.Object Target { get; set; }
        public string PropertyName { get; set; }

        /// <summary>
        /// This stub never writes the animated value to Target's property, unlike Android's
        /// ObjectAnimator.
        /// </summary>
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            var animator = new ObjectAnimator { Target = target, PropertyName = propertyName };
            animator.SetFloatValues(values);
            return animator;
        }
    }

    [Register("android/animation/AnimatorSet", DoNotGenerateAcw = true)]
    public sealed partial class AnimatorSet : Animator
    {
        readonly List<Animator> items = new List<Animator>();

        public void PlayTogether(params Animator[] items) => this.items.AddRange(items);

        public void PlaySequentially(params Animator[] items) => this.items.AddRange(items);

        protected override void Run()
        {
            foreach (var item in items)
            {
                item.Start();
            }
        }
    }
}
