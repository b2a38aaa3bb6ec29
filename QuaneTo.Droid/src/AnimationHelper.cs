/*
 * Drives simple view animations from a ValueAnimator. Each static factory builds an animator over
 * a value range, sets its duration and registers a new AnimationHelper as its update listener. On
 * every frame, OnAnimationUpdate writes the current animated value into the view, either as one
 * margin or as a translation offset. The helper holds the view, the margin side and the kind of
 * property to update, all fixed at construction. Callers still have to start the returned animator
 * themselves.
 */
using System;
using Android.Animation;
using Android.Views;
using Android.Widget;

namespace QuaneTo.Droid
{
    /// <summary>
    /// Derives from Java.Lang.Object because the Android runtime can only call a Java interface
    /// such as IAnimatorUpdateListener on a Java-backed instance.
    /// </summary>
    public class AnimationHelper : Java.Lang.Object, ValueAnimator.IAnimatorUpdateListener
    {
        View view;
        AnimationMargin direction;
        /// <summary>
        /// Selects which branch of OnAnimationUpdate runs, and so which property the animated value
        /// is written to.
        /// </summary>
        AnimationHelperType animationHelperType;

        public AnimationHelper(View view, AnimationMargin direction, AnimationHelperType animationHelperType)
        {
            this.view = view;
            this.direction = direction;
            this.animationHelperType = animationHelperType;
        }


        /// <summary>
        /// Animates integer values from 'from' to 'to', for example 0 to 200 pixels. The value is
        /// applied as the margin on the side given by 'direction'. The animator is returned
        /// unstarted.
        /// </summary>
        public static ValueAnimator CreateMarginValueAnimation(int from, int to, View view, long duration, AnimationMargin direction)
        {
            var animation = ValueAnimator.OfInt(from, to);
            animation.SetDuration(duration);

            // The animator is built with OfInt, so AnimatedValue is boxed as an int and the
            // integer casts in the margin branch depend on it.
            animation.AddUpdateListener(new AnimationHelper(view, direction, AnimationHelperType.MarginValue));

            return animation;
        }

        public static ValueAnimator CreateTranslateYAnimation(float from, float to, View view, long duration)
        {
            // OfFloat produces boxed floats, which is what the float casts in the translate
            // branches expect.
            var animation = ValueAnimator.OfFloat(from, to);
            animation.SetDuration(duration);

            animation.AddUpdateListener(new AnimationHelper(view, AnimationMargin.Bottom, AnimationHelperType.TranslateY));

            return animation;
        }

        public static ValueAnimator CreateTranslateXAnimation(float from, float to, View view, long duration)
        {
            var animation = ValueAnimator.OfFloat(from, to);
            animation.SetDuration(duration);

            animation.AddUpdateListener(new AnimationHelper(view, AnimationMargin.Left, AnimationHelperType.TranslateX));

            return animation;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            
            if (animationHelperType == AnimationHelperType.MarginValue)
            {
                // The view must sit in a RelativeLayout, otherwise this cast throws on the first
                // frame.
                var layoutParams = (RelativeLayout.LayoutParams)view.LayoutParameters;

                switch (direction)
                {
                    case AnimationMargin.Left:
                        // SetMargins sets all four sides, so animating one side resets the other
                        // three margins to zero.
                        layoutParams.SetMargins((int)animation.AnimatedValue, 0, 0, 0);
                        break;
                    case AnimationMargin.Top:
                        layoutParams.SetMargins(0, (int)animation.AnimatedValue, 0, 0);
                        break;
                    case AnimationMargin.Right:
                        layoutParams.SetMargins(0, 0, (int)animation.AnimatedValue, 0);
                        break;
                    case AnimationMargin.Bottom:
                        layoutParams.SetMargins(0, 0, 0, (int)animation.AnimatedValue);
                        break;
                }

                // Reassigning the params and requesting layout makes the changed margin take
                // effect on this frame.
                view.LayoutParameters = layoutParams;
                view.RequestLayout();
            }
            else if(animationHelperType == AnimationHelperType.TranslateY)
            {
                view.TranslationY = (float)animation.AnimatedValue;
            }
            else if (animationHelperType == AnimationHelperType.TranslateX)
            {
                view.TranslationX = (float)animation.AnimatedValue;
            }
        }
    }
}
