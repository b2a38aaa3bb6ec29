/*
 * Binds a nested Java listener class that implements the animator update callback, so that Java
 * can deliver each animation update to managed OnAnimationUpdate. As with the enclosing view, the
 * class reference is found once and cached, and a delegate to a static entry point is built once
 * and given to the runtime.
 */
using System;
using Android.Runtime;

namespace BetterPickers.RadialTimePickers
{
	public partial class RadialTextsView
	{
		 [global::Android.Runtime.RegisterAttribute ("com/zennovia/betterpickers/radialtimepicker/RadialTextsView$InvalidateUpdateListener", DoNotGenerateAcw=true)]
		 public partial class InvalidateUpdateListener : global::Java.Lang.Object, global::NineOldAndroids.Animation.ValueAnimator.IAnimatorUpdateListener
		 {
			/// <summary>
			/// Filled by FindClass on first access to class_ref, so the nested class name is
			/// resolved only once.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/radialtimepicker/RadialTextsView$InvalidateUpdateListener", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (InvalidateUpdateListener); }
			}

			static Delegate cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_;
			static IntPtr id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_;

			protected InvalidateUpdateListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Returns the same cached delegate on every request after the first.
			/// </summary>
			static Delegate GetOnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_Handler ()
			{
				if (cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ == null)
					cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_);
				return cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_;
			}

			static void n_OnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				InvalidateUpdateListener __this = global::Java.Lang.Object.GetObject<InvalidateUpdateListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Neither wrapper takes ownership of its handle, since both references still
				// belong to the JNI caller.
				NineOldAndroids.Animation.ValueAnimator p0 = global::Java.Lang.Object.GetObject<NineOldAndroids.Animation.ValueAnimator> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnAnimationUpdate (p0);
			}
		}
	}
}
