/*
 * Exposes a Java view class to managed code through JNI. The view takes resources, two string
 * arrays and two flags, draws onto a canvas, and supplies disappear and reappear animators.
 * Outgoing calls find the Java class and each method ID once, cache them in static fields, and
 * then call the Java method on this object's handle. Incoming calls run the other way: each
 * Get...Handler builds and caches a delegate to a static n_ method. That method turns raw JNI
 * handles back into managed objects and invokes the matching managed member.
 */
using System;
using Android.Runtime;

namespace BetterPickers.RadialTimePickers
{
	 [global::Android.Runtime.RegisterAttribute ("com/zennovia/betterpickers/radialtimepicker/RadialTextsView", DoNotGenerateAcw=true)]
	 public partial class RadialTextsView : global::Android.Views.View
	 {
		/// <summary>
		/// JNIEnv.FindClass fills this cache through its ref parameter, so the class is looked up
		/// by name only once.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/radialtimepicker/RadialTextsView", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding sits in the hierarchy; the
		/// getters below compare GetType() with ThresholdType to choose how to call into Java.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RadialTextsView); }
		}

		static IntPtr id_ctor_Landroid_content_Context_;
		/// <summary>
		/// Each cb_ field caches a delegate built by its Get...Handler and each id_ field caches a
		/// JNI method ID; both start null or zero and are filled on first use, so no lookup
		/// repeats.
		/// </summary>
		static Delegate cb_getDisappearAnimator;
		static IntPtr id_getDisappearAnimator;
		static Delegate cb_hasOverlappingRendering;
		static IntPtr id_hasOverlappingRendering;
		static Delegate cb_getReappearAnimator;
		static IntPtr id_getReappearAnimator;
		static Delegate cb_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ;
		static IntPtr id_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ;
		static Delegate cb_onDraw_Landroid_graphics_Canvas_;
		static IntPtr id_onDraw_Landroid_graphics_Canvas_;
		static Delegate cb_setAnimationRadiusMultiplier_F;
		static IntPtr id_setAnimationRadiusMultiplier_F;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialTextsView']/method[@name='getDisappearAnimator' and count(parameter)=0]"
		public virtual unsafe global::NineOldAndroids.Animation.ObjectAnimator DisappearAnimator {
			// The third argument names the static method the runtime asks for the delegate that
			// Java calls when getDisappearAnimator reaches a managed override.
			[Register ("getDisappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;", "GetGetDisappearAnimatorHandler")]
			get {
				// The method ID is resolved against class_ref once and reused on every later read.
				if (id_getDisappearAnimator == IntPtr.Zero)
					id_getDisappearAnimator = JNIEnv.GetMethodID (class_ref, "getDisappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;");
				try {

					// For an object of exactly this type a virtual call is enough; for a managed
					// subclass, a nonvirtual call on ThresholdClass runs this Java class's own
					// getter, because a virtual call would dispatch back into the subclass
					// override and recurse. TransferLocalRef hands the returned local reference to
					// the new wrapper, which then owns it.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallObjectMethod  (Handle, id_getDisappearAnimator), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDisappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// The runtime uses this to wrap an existing Java object; transfer says whether the wrapper
		/// takes over javaReference.
		/// </summary>
		protected RadialTextsView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates the native-callable delegate on the first request and returns the cached one
		/// afterwards.
		/// </summary>
		static Delegate GetGetDisappearAnimatorHandler ()
		{
			if (cb_getDisappearAnimator == null)
				cb_getDisappearAnimator = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDisappearAnimator);
			return cb_getDisappearAnimator;
		}

		static IntPtr n_GetDisappearAnimator (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves native__this owned by the JNI caller; the lookup yields the
			// managed object bound to that Java instance.
			RadialTextsView __this = global::Java.Lang.Object.GetObject<RadialTextsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the property virtually, so a managed override supplies the value, and converts
			// it into a local reference that Java receives as the return value.
			return JNIEnv.ToLocalJniHandle ( __this.DisappearAnimator);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialTextsView']/method[@name='hasOverlappingRendering' and count(parameter)=0]"
		public virtual unsafe bool HasOverlappingRendering {
			[Register ("hasOverlappingRendering", "()Z", "GetHasOverlappingRenderingHandler")]
			get {
				if (id_hasOverlappingRendering == IntPtr.Zero)
					id_hasOverlappingRendering = JNIEnv.GetMethodID (class_ref, "hasOverlappingRendering", "()Z");
				try {

					// Same dispatch choice as DisappearAnimator: a virtual call for the exact
					// type, a nonvirtual call on ThresholdClass otherwise.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_hasOverlappingRendering);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasOverlappingRendering", "()Z"));
				} finally {
				}
			}
		}

		static Delegate GetHasOverlappingRenderingHandler ()
		{
			if (cb_hasOverlappingRendering == null)
				cb_hasOverlappingRendering = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasOverlappingRendering);
			return cb_hasOverlappingRendering;
		}

		static bool n_HasOverlappingRendering (IntPtr jnienv, IntPtr native__this)
		{
			RadialTextsView __this = global::Java.Lang.Object.GetObject<RadialTextsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A bool crosses JNI as a plain value, so no handle conversion is needed on the way
			// back.
			return __this.HasOverlappingRendering;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialTextsView']/method[@name='getReappearAnimator' and count(parameter)=0]"
		public virtual unsafe global::NineOldAndroids.Animation.ObjectAnimator ReappearAnimator {
			[Register ("getReappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;", "GetGetReappearAnimatorHandler")]
			get {
				if (id_getReappearAnimator == IntPtr.Zero)
					id_getReappearAnimator = JNIEnv.GetMethodID (class_ref, "getReappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;");
				try {

					// Same dispatch and ownership rules as DisappearAnimator, applied to
					// getReappearAnimator.
					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallObjectMethod  (Handle, id_getReappearAnimator), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getReappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate GetGetReappearAnimatorHandler ()
		{
			if (cb_getReappearAnimator == null)
				cb_getReappearAnimator = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetReappearAnimator);
			return cb_getReappearAnimator;
		}

		static IntPtr n_GetReappearAnimator (IntPtr jnienv, IntPtr native__this)
		{
			RadialTextsView __this = global::Java.Lang.Object.GetObject<RadialTextsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Mirrors n_GetDisappearAnimator, returning the reappear animator as a local
			// reference.
			return JNIEnv.ToLocalJniHandle ( __this.ReappearAnimator);
		}

		static Delegate GetInitialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZHandler ()
		{
			if (cb_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ == null)
				cb_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool, bool>) n_Initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ);
			return cb_initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ;
		}

		/// <summary>
		/// Java calls this entry point with the view's resources, two string arrays and two flags,
		/// each of which is converted to a managed value before Initialize runs.
		/// </summary>
		static void n_Initialize_Landroid_content_res_Resources_arrayLjava_lang_String_arrayLjava_lang_String_ZZ (IntPtr jnienv, IntPtr native__this, IntPtr native_res, IntPtr native_texts, IntPtr native_innerTexts, bool is24HourMode, bool disappearsOut)
		{
			RadialTextsView __this = global::Java.Lang.Object.GetObject<RadialTextsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Res.Resources p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Res.Resources> (native_res, JniHandleOwnership.DoNotTransfer);
			// GetArray copies each Java array into a new managed string array, so changes
			// Initialize makes would not reach Java without the copy-back below.
			string[] p1 = (string[]) JNIEnv.GetArray (native_texts, JniHandleOwnership.DoNotTransfer, typeof (string));
			string[] p2 = (string[]) JNIEnv.GetArray (native_innerTexts, JniHandleOwnership.DoNotTransfer, typeof (string));
			__this.Initialize (p0, p1, p2, is24HourMode, disappearsOut);
			// After the call, each managed array is written back into its Java array; the copy is
			// skipped for any conversion that produced null.
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_texts);
			if (p2 != null)
				JNIEnv.CopyArray (p2, native_innerTexts);
		}

		static Delegate GetOnDraw_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_onDraw_Landroid_graphics_Canvas_ == null)
				cb_onDraw_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnDraw_Landroid_graphics_Canvas_);
			return cb_onDraw_Landroid_graphics_Canvas_;
		}

		static void n_OnDraw_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_canvas)
		{
			RadialTextsView __this = global::Java.Lang.Object.GetObject<RadialTextsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The canvas wrapper does not take over native_canvas, which stays the caller's
			// reference for the duration of the draw.
			global::Android.Graphics.Canvas p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer);
			__this.OnDraw (p0);
		}

		static Delegate GetSetAnimationRadiusMultiplier_FHandler ()
		{
			if (cb_setAnimationRadiusMultiplier_F == null)
				cb_setAnimationRadiusMultiplier_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetAnimationRadiusMultiplier_F);
			return cb_setAnimationRadiusMultiplier_F;
		}

		/// <summary>
		/// The float passes unchanged to SetAnimationRadiusMultiplier on the instance bound to
		/// native__this.
		/// </summary>
		static void n_SetAnimationRadiusMultiplier_F (IntPtr jnienv, IntPtr native__this, float animationRadiusMultiplier)
		{
			RadialTextsView __this = global::Java.Lang.Object.GetObject<RadialTextsView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetAnimationRadiusMultiplier (animationRadiusMultiplier);
		}

	}
}
