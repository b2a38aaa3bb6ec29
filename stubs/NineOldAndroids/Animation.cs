// Stand-in for the NineOldAndroids animation binding (NineOldAndroids.Animation): the animator peers and
// the update listener contract, with nothing animated (no frames are drawn here).
using System;
using Android.Runtime;

namespace NineOldAndroids.Animation
{
    [Register("com/nineoldandroids/animation/Animator", DoNotGenerateAcw = true)]
    public abstract partial class Animator : Java.Lang.Object
    {
        /// <summary>
        /// Only the handle constructor is declared here, whereas NineOldAndroids' Animator has
        /// start, cancel and duration methods, so nothing can run an animation through these stubs.
        /// </summary>
        protected Animator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    [Register("com/nineoldandroids/animation/ValueAnimator", DoNotGenerateAcw = true)]
    public partial class ValueAnimator : Animator
    {
        protected ValueAnimator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register("com/nineoldandroids/animation/ValueAnimator$AnimatorUpdateListener", "", "NineOldAndroids.Animation.ValueAnimator/IAnimatorUpdateListenerInvoker")]
        public partial interface IAnimatorUpdateListener : IJavaObject
        {
            void OnAnimationUpdate(ValueAnimator p0);
        }
    }

    [Register("com/nineoldandroids/animation/ObjectAnimator", DoNotGenerateAcw = true)]
    public sealed partial class ObjectAnimator : ValueAnimator
    {
        internal ObjectAnimator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
