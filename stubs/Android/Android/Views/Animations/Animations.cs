// Stand-in for Mono.Android's view animations (Android.Views.Animations): an animation keeps its settings;
// with nothing drawn, a started animation is at its end at once (its end listeners are told so).
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Views.Animations
{
    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1,
        RelativeToParent = 2,
    }

    [Register("android/view/animation/Animation", DoNotGenerateAcw = true)]
    public abstract partial class Animation : Java.Lang.Object
    {
        protected Animation()
        {
        }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public bool FillEnabled { get; set; }
        public bool FillBefore { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public IInterpolator Interpolator { get; set; }
        public int AnimationResource { get; internal set; }

        IAnimationListener listener;

        public void SetAnimationListener(IAnimationListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Runs inside StartAnimation, so the start and end handlers have both run before that call
        /// returns, whatever Duration, StartOffset or RepeatCount hold. OnAnimationRepeat is never
        /// called. On a device these callbacks come later, as frames are drawn.
        /// </summary>
        internal void Play()
        {
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            listener?.OnAnimationStart(this);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            listener?.OnAnimationEnd(this);
        }

        public void Cancel()
        {
        }

        [Register("android/view/animation/Animation$AnimationListener", "", "Android.Views.Animations.Animation/IAnimationListenerInvoker")]
        public partial interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);

            void OnAnimationRepeat(Animation animation);

            void OnAnimationStart(Animation animation);
        }

        public partial class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }

        public partial class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation)
            {
                Animation = animation;
            }

            public Animation Animation { get; }
        }
    }

    public enum RepeatMode
    {
        Restart = 1,
        Reverse = 2,
    }

    [Register("android/view/animation/RotateAnimation", DoNotGenerateAcw = true)]
    public partial class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees)
        {
            FromDegrees = fromDegrees;
            ToDegrees = toDegrees;
        }

        /// <summary>
        /// The pivot types and values are dropped, while the real RotateAnimation turns about that
        /// pivot.
        /// </summary>
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
            : this(fromDegrees, toDegrees)
        {
        }

        public float FromDegrees { get; }
        public float ToDegrees { get; }
    }

    [Register("android/view/animation/AnimationUtils", DoNotGenerateAcw = true)]
    public partial class AnimationUtils : Java.Lang.Object
    {
        /// <summary>The animation described by an animation resource (no resources here: its settings are the defaults).</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            return new ResourceAnimation { AnimationResource = id };
        }

        sealed class ResourceAnimation : Animation
        {
        }
    }

    [Register("android/view/animation/Interpolator", "", "Android.Views.Animations.IInterpolatorInvoker")]
    public partial interface IInterpolator : IJavaObject
    {
    }

    [Register("android/view/animation/LinearInterpolator", DoNotGenerateAcw = true)]
    public partial class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
    }
}

namespace Android.Views
{
    public partial class View
    {
        public Animations.Animation Animation { get; private set; }

        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
            animation.Play();
        }

        public void ClearAnimation()
        {
            Animation = null;
        }
    }
}
