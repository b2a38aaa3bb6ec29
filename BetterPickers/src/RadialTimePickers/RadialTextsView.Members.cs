/*
 * Exposes three Java calls on the radial texts view and its nested listener: initializing the view
 * with resources, two string arrays and two flags; setting an animation radius multiplier; and
 * forwarding an animation update. Managed string arrays are copied into new Java arrays for the
 * call, and their local references are released afterward. The other arguments go straight into
 * JValue slots.
 */
using System;
using Android.Runtime;

namespace BetterPickers.RadialTimePickers {

	public partial class RadialTextsView {

		[Register ("initialize", "(Landroid/content/res/Resources;[Ljava/lang/String;[Ljava/lang/String;ZZ)V", "GetInitialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZHandler")]
		public virtual unsafe void Initialize (global::Android.Content.Res.Resources res, string[] texts, string[] innerTexts, bool is24HourMode, bool disappearsOut)
		{
			if (id_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ == IntPtr.Zero)
				id_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ = JNIEnv.GetMethodID (class_ref, "initialize", "(Landroid/content/res/Resources;[Ljava/lang/String;[Ljava/lang/String;ZZ)V");
			// NewArray copies the managed strings into a new Java String[] and returns a local
			// reference that this method owns.
			IntPtr native_texts = JNIEnv.NewArray (texts);
			IntPtr native_innerTexts = JNIEnv.NewArray (innerTexts);
			try {
				JValue* __args = stackalloc JValue [5];
				__args [0] = new JValue (res);
				__args [1] = new JValue (native_texts);
				__args [2] = new JValue (native_innerTexts);
				// Booleans travel as JNI jboolean values, the Z entries in the signature.
				__args [3] = new JValue (is24HourMode);
				__args [4] = new JValue (disappearsOut);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initialize", "(Landroid/content/res/Resources;[Ljava/lang/String;[Ljava/lang/String;ZZ)V"), __args);
			} finally {
				// Releasing in finally frees both arrays whether the Java call returns or throws;
				// otherwise repeated calls could pile up JNI local references.
				JNIEnv.DeleteLocalRef (native_texts);
				JNIEnv.DeleteLocalRef (native_innerTexts);
			}
		}

		[Register ("setAnimationRadiusMultiplier", "(F)V", "GetSetAnimationRadiusMultiplier_FHandler")]
		public virtual unsafe void SetAnimationRadiusMultiplier (float animationRadiusMultiplier)
		{
			// The float fills the single F slot of (F)V, and every later call reuses the cached
			// ID.
			if (id_setAnimationRadiusMultiplier_F == IntPtr.Zero)
				id_setAnimationRadiusMultiplier_F = JNIEnv.GetMethodID (class_ref, "setAnimationRadiusMultiplier", "(F)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (animationRadiusMultiplier);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_setAnimationRadiusMultiplier_F, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAnimationRadiusMultiplier", "(F)V"), __args);
		}

		public partial class InvalidateUpdateListener {

			/// <summary>
			/// Forwards the ValueAnimator to Java onAnimationUpdate; the signature names the
			/// com.nineoldandroids animation type, so only a Java method taking exactly that type
			/// matches.
			/// </summary>
			[Register ("onAnimationUpdate", "(Lcom/nineoldandroids/animation/ValueAnimator;)V", "GetOnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_Handler")]
			public virtual unsafe void OnAnimationUpdate (global::NineOldAndroids.Animation.ValueAnimator p0)
			{
				if (id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ == IntPtr.Zero)
					id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ = JNIEnv.GetMethodID (class_ref, "onAnimationUpdate", "(Lcom/nineoldandroids/animation/ValueAnimator;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onAnimationUpdate", "(Lcom/nineoldandroids/animation/ValueAnimator;)V"), __args);
			}
		}
	}
}
