/*
 * Exposes a Java radial selector view to managed code as a View subclass whose members forward
 * over JNI to the Java object behind Handle. Each Java method has three pieces: a static method ID
 * that the managed member uses to call into Java, a static n_ method that Java calls back into,
 * and a delegate wrapping that n_ method, built on first request and named in the member's
 * Register attribute. Calls from managed code use a virtual Java call when the object is exactly
 * this type and a nonvirtual call against this Java class when it is a managed subclass. Callbacks
 * from Java find the managed peer and invoke the virtual member, so subclass overrides run. Class
 * and method IDs are static and looked up on first use, so all instances share them, and a nested
 * listener type follows the same pattern for animation updates.
 */
using System;
using Android.Runtime;
using Android.Views;
using NineOldAndroids.Animation;
namespace BetterPickers.RadialTimePickers {
	/// <summary>
	/// The Register attribute ties this managed type to the Java class at that path;
	/// DoNotGenerateAcw means no Java callable wrapper is produced for this type itself, so the
	/// existing Java class is the one used.
	/// </summary>
	[Register ("com/zennovia/betterpickers/radialtimepicker/RadialSelectorView", DoNotGenerateAcw=true)]
	public class RadialSelectorView : View {
		/// <summary>
		/// Cached JNI class reference; it starts as IntPtr.Zero and is filled through the ref
		/// parameter the first time class_ref is read.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// FindClass reads and updates java_class_handle, so the lookup by class name
				// happens once and later reads reuse the stored handle.
				return JNIEnv.FindClass ("com/zennovia/betterpickers/radialtimepicker/RadialSelectorView", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType decide dispatch in every member below: a runtime type
		/// equal to ThresholdType gets a plain virtual Java call, and any other type is a managed
		/// subclass and gets a nonvirtual call bound to ThresholdClass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (RadialSelectorView); }
		}

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this wrapper takes over
		/// the JNI reference in javaReference.
		/// </summary>
		protected RadialSelectorView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Delegate wrapping n_GetDisappearAnimator; it is built once by its handler and held in a
		/// static field, so it is not collected while Java may still call it.
		/// </summary>
		static Delegate cb_getDisappearAnimator;
		/// <summary>
		/// Method ID for getDisappearAnimator, resolved by the property getter on first use.
		/// </summary>
		static IntPtr id_getDisappearAnimator;
#pragma warning disable 0169
		/// <summary>
		/// Named as the third argument of the getter's Register attribute, so the runtime can fetch
		/// this callback when Java must reach a managed override.
		/// </summary>
		static Delegate GetGetDisappearAnimatorHandler ()
		{
			if (cb_getDisappearAnimator == null)
				cb_getDisappearAnimator = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetDisappearAnimator);
			return cb_getDisappearAnimator;
		}

		/// <summary>
		/// Java-to-managed entry point: turns the receiver handle back into its managed peer, reads
		/// the possibly overridden DisappearAnimator property and returns the result to Java as a
		/// new local JNI reference.
		/// </summary>
		static IntPtr n_GetDisappearAnimator (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves ownership of native__this with the Java caller; the wrapper
			// does not release it.
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.DisappearAnimator);
		}
#pragma warning restore 0169

		public virtual unsafe ObjectAnimator DisappearAnimator {
			[Register ("getDisappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;", "GetGetDisappearAnimatorHandler")]
			get {
				// GetMethodID runs only while the cached ID is still zero; later calls reuse it.
				if (id_getDisappearAnimator == IntPtr.Zero)
					id_getDisappearAnimator = JNIEnv.GetMethodID (class_ref, "getDisappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;");
				try {
					// Both branches pass TransferLocalRef, so the returned wrapper owns the local
					// reference produced by the call; the nonvirtual branch resolves its method ID
					// against ThresholdClass on each call rather than using the cached one.
					if (GetType () == ThresholdType)
						return Java.Lang.Object.GetObject<NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallObjectMethod (Handle, id_getDisappearAnimator), JniHandleOwnership.TransferLocalRef);
					else
						return Java.Lang.Object.GetObject<NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDisappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same three-piece pattern as the animator members, here for the boolean
		/// hasOverlappingRendering.
		/// </summary>
		static Delegate cb_hasOverlappingRendering;
		static IntPtr id_hasOverlappingRendering;
#pragma warning disable 0169
		static Delegate GetHasOverlappingRenderingHandler ()
		{
			if (cb_hasOverlappingRendering == null)
				cb_hasOverlappingRendering = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasOverlappingRendering);
			return cb_hasOverlappingRendering;
		}

		/// <summary>
		/// Lets Java read HasOverlappingRendering through the managed peer, so a managed override
		/// of the property answers Java callers.
		/// </summary>
		static bool n_HasOverlappingRendering (IntPtr jnienv, IntPtr native__this)
		{
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasOverlappingRendering;
		}
#pragma warning restore 0169

		/// <summary>
		/// The signature ()Z means no arguments and a boolean result, so CallBooleanMethod hands
		/// back the Java value directly with no object wrapping.
		/// </summary>
		public virtual unsafe bool HasOverlappingRendering {
			[Register ("hasOverlappingRendering", "()Z", "GetHasOverlappingRenderingHandler")]
			get {
				if (id_hasOverlappingRendering == IntPtr.Zero)
					id_hasOverlappingRendering = JNIEnv.GetMethodID (class_ref, "hasOverlappingRendering", "()Z");
				try {
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod  (Handle, id_hasOverlappingRendering);
					else
						return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasOverlappingRendering", "()Z"));
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate and method ID for getReappearAnimator, handled exactly like their
		/// DisappearAnimator counterparts.
		/// </summary>
		static Delegate cb_getReappearAnimator;
		static IntPtr id_getReappearAnimator;
#pragma warning disable 0169
		static Delegate GetGetReappearAnimatorHandler ()
		{
			if (cb_getReappearAnimator == null)
				cb_getReappearAnimator = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetReappearAnimator);
			return cb_getReappearAnimator;
		}

		/// <summary>
		/// Returns the managed ReappearAnimator to Java as a fresh local reference.
		/// </summary>
		static IntPtr n_GetReappearAnimator (IntPtr jnienv, IntPtr native__this)
		{
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ReappearAnimator);
		}
#pragma warning restore 0169

		/// <summary>
		/// Mirrors DisappearAnimator; only the Java method name in the ID lookup and the Register
		/// attribute differs.
		/// </summary>
		public virtual unsafe ObjectAnimator ReappearAnimator {
			[Register ("getReappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;", "GetGetReappearAnimatorHandler")]
			get {
				if (id_getReappearAnimator == IntPtr.Zero)
					id_getReappearAnimator = JNIEnv.GetMethodID (class_ref, "getReappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;");
				try {
					if (GetType () == ThresholdType)
						return Java.Lang.Object.GetObject<NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallObjectMethod (Handle, id_getReappearAnimator), JniHandleOwnership.TransferLocalRef);
					else
						return Java.Lang.Object.GetObject<NineOldAndroids.Animation.ObjectAnimator> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getReappearAnimator", "()Lcom/nineoldandroids/animation/ObjectAnimator;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
		/// <summary>
		/// Method ID for the Java constructor taking a Context, used only when the runtime type is
		/// exactly RadialSelectorView.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialSelectorView']/constructor[@name='RadialSelectorView' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe RadialSelectorView (Android.Content.Context p0)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle may already be attached when the Java side created this object first; in
			// that case the Java instance exists and the constructor returns without creating
			// another.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the instance is created from the Java class registered
				// for GetType(), so Java calls on it can reach the subclass's overrides; the
				// signature string selects the Context constructor there.
				if (GetType () != typeof (RadialSelectorView)) {
					// Creation is split in two: StartCreateInstance yields the handle, SetHandle
					// binds it to this object, and only then FinishCreateInstance runs the Java
					// constructor, so the object already has its handle while that constructor
					// runs.
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;)V", new JValue (p0)), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Landroid/content/Context;)V", new JValue (p0));
				} else {
					if (id_ctor_Landroid_content_Context_ == IntPtr.Zero)
						id_ctor_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;)V");
					// Exact-type case: the cached constructor ID on class_ref is used for both
					// steps.
					SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_, new JValue (p0)), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_content_Context_, new JValue (p0));
				}
			} finally {
			}
		}

		static Delegate cb_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_;
#pragma warning disable 0169
		static Delegate GetGetDegreesFromCoords_FFZarrayLjava_lang_Boolean_Handler ()
		{
			if (cb_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_ == null)
				cb_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, float, bool, IntPtr, int>) n_GetDegreesFromCoords_FFZarrayLjava_lang_Boolean_);
			return cb_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_;
		}

		/// <summary>
		/// Callback for Java callers: the Java array is copied into a managed array, the virtual
		/// method runs, and any elements it writes are copied back so the Java caller sees them.
		/// </summary>
		static int n_GetDegreesFromCoords_FFZarrayLjava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, float pointX, float pointY, bool forceLegal, IntPtr native_isInnerCircle)
		{
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Java.Lang.Boolean[] isInnerCircle = (Java.Lang.Boolean[]) JNIEnv.GetArray (native_isInnerCircle, JniHandleOwnership.DoNotTransfer, typeof (Java.Lang.Boolean));
			int __ret = __this.GetDegreesFromCoords (pointX, pointY, forceLegal, isInnerCircle);
			// The copy back is skipped when the incoming array is null.
			if (isInnerCircle != null)
				JNIEnv.CopyArray<Java.Lang.Boolean> (isInnerCircle, native_isInnerCircle);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialSelectorView']/method[@name='getDegreesFromCoords' and count(parameter)=4 and parameter[1][@type='float'] and parameter[2][@type='float'] and parameter[3][@type='boolean'] and parameter[4][@type='java.lang.Boolean[]']]"
		[Register ("getDegreesFromCoords", "(FFZ[Ljava/lang/Boolean;)I", "GetGetDegreesFromCoords_FFZarrayLjava_lang_Boolean_Handler")]
		public virtual unsafe int GetDegreesFromCoords (float pointX, float pointY, bool forceLegal, Java.Lang.Boolean[] isInnerCircle)
		{
			if (id_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_ == IntPtr.Zero)
				id_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_ = JNIEnv.GetMethodID (class_ref, "getDegreesFromCoords", "(FFZ[Ljava/lang/Boolean;)I");
			// isInnerCircle acts as an in-out array: NewArray copies the managed elements into a
			// new Java array that the Java method can write to.
			IntPtr native_isInnerCircle = JNIEnv.NewArray (isInnerCircle);
			int __ret;
			// For example pointX 120, pointY 40, forceLegal true and a one-element array become
			// four JValues in signature order, and the int the Java method returns is kept in
			// __ret.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (Handle, id_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_, new JValue (pointX), new JValue (pointY), new JValue (forceLegal), new JValue (native_isInnerCircle));
			else
				__ret = JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, id_getDegreesFromCoords_FFZarrayLjava_lang_Boolean_, new JValue (pointX), new JValue (pointY), new JValue (forceLegal), new JValue (native_isInnerCircle));
			// After the call, Java's writes are copied back into the caller's array, so a Java
			// method that sets element 0 is seen by the managed caller; the temporary local
			// reference is then deleted.
			if (isInnerCircle != null) {
				JNIEnv.CopyArray (native_isInnerCircle, isInnerCircle);
				JNIEnv.DeleteLocalRef (native_isInnerCircle);
			}
			return __ret;
		}

		/// <summary>
		/// Delegate for the initialize callback; the signature (Landroid/content/Context;ZZZIZ)V is
		/// a Context, three booleans, an int and a boolean, with no result.
		/// </summary>
		static Delegate cb_initialize_Landroid_content_Context_ZZZIZ;
#pragma warning disable 0169
		static Delegate GetInitialize_Landroid_content_Context_ZZZIZHandler ()
		{
			if (cb_initialize_Landroid_content_Context_ZZZIZ == null)
				cb_initialize_Landroid_content_Context_ZZZIZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool, bool, bool, int, bool>) n_Initialize_Landroid_content_Context_ZZZIZ);
			return cb_initialize_Landroid_content_Context_ZZZIZ;
		}

		/// <summary>
		/// Receives the context as a raw handle and wraps it without taking ownership before
		/// calling the managed Initialize.
		/// </summary>
		static void n_Initialize_Landroid_content_Context_ZZZIZ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, bool is24HourMode, bool hasInnerCircle, bool disappearsOut, int selectionDegrees, bool isInnerCircle)
		{
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Android.Content.Context context = Java.Lang.Object.GetObject<Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			__this.Initialize (context, is24HourMode, hasInnerCircle, disappearsOut, selectionDegrees, isInnerCircle);
		}
#pragma warning restore 0169

		static IntPtr id_initialize_Landroid_content_Context_ZZZIZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialSelectorView']/method[@name='initialize' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean'] and parameter[4][@type='boolean'] and parameter[5][@type='int'] and parameter[6][@type='boolean']]"
		[Register ("initialize", "(Landroid/content/Context;ZZZIZ)V", "GetInitialize_Landroid_content_Context_ZZZIZHandler")]
		public virtual unsafe void Initialize (Android.Content.Context context, bool is24HourMode, bool hasInnerCircle, bool disappearsOut, int selectionDegrees, bool isInnerCircle)
		{
			if (id_initialize_Landroid_content_Context_ZZZIZ == IntPtr.Zero)
				id_initialize_Landroid_content_Context_ZZZIZ = JNIEnv.GetMethodID (class_ref, "initialize", "(Landroid/content/Context;ZZZIZ)V");
			try {
				// The six JValues must keep the signature's order: context, is24HourMode,
				// hasInnerCircle, disappearsOut, selectionDegrees as the int, then isInnerCircle;
				// because the three leading booleans share a type, swapping two of them would
				// still match the signature and reach the wrong Java parameters without any error.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_initialize_Landroid_content_Context_ZZZIZ, new JValue (context), new JValue (is24HourMode), new JValue (hasInnerCircle), new JValue (disappearsOut), new JValue (selectionDegrees), new JValue (isInnerCircle));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_initialize_Landroid_content_Context_ZZZIZ, new JValue (context), new JValue (is24HourMode), new JValue (hasInnerCircle), new JValue (disappearsOut), new JValue (selectionDegrees), new JValue (isInnerCircle));
			} finally {
			}
		}

		/// <summary>
		/// Delegate for the onDraw callback, which receives the canvas as a handle.
		/// </summary>
		static Delegate cb_onDraw_Landroid_graphics_Canvas_;
#pragma warning disable 0169
		static Delegate GetOnDraw_Landroid_graphics_Canvas_Handler ()
		{
			if (cb_onDraw_Landroid_graphics_Canvas_ == null)
				cb_onDraw_Landroid_graphics_Canvas_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnDraw_Landroid_graphics_Canvas_);
			return cb_onDraw_Landroid_graphics_Canvas_;
		}

		/// <summary>
		/// Java's draw call enters here and goes to OnDraw, which a managed subclass may override.
		/// </summary>
		static void n_OnDraw_Landroid_graphics_Canvas_ (IntPtr jnienv, IntPtr native__this, IntPtr native_canvas)
		{
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Android.Graphics.Canvas canvas = Java.Lang.Object.GetObject<Android.Graphics.Canvas> (native_canvas, JniHandleOwnership.DoNotTransfer);
			__this.OnDraw (canvas);
		}
#pragma warning restore 0169

		static IntPtr id_onDraw_Landroid_graphics_Canvas_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialSelectorView']/method[@name='onDraw' and count(parameter)=1 and parameter[1][@type='android.graphics.Canvas']]"
		[Register ("onDraw", "(Landroid/graphics/Canvas;)V", "GetOnDraw_Landroid_graphics_Canvas_Handler")]
		protected override unsafe void OnDraw (Android.Graphics.Canvas canvas)
		{
			// OnDraw overrides View.OnDraw but forwards to this Java class's onDraw, so the
			// drawing is done by the Java code.
			if (id_onDraw_Landroid_graphics_Canvas_ == IntPtr.Zero)
				id_onDraw_Landroid_graphics_Canvas_ = JNIEnv.GetMethodID (class_ref, "onDraw", "(Landroid/graphics/Canvas;)V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onDraw_Landroid_graphics_Canvas_, new JValue (canvas));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_onDraw_Landroid_graphics_Canvas_, new JValue (canvas));
			} finally {
			}
		}

		/// <summary>
		/// Delegate for setAnimationRadiusMultiplier, a method taking one float and returning
		/// nothing, as the signature (F)V shows.
		/// </summary>
		static Delegate cb_setAnimationRadiusMultiplier_F;
#pragma warning disable 0169
		static Delegate GetSetAnimationRadiusMultiplier_FHandler ()
		{
			if (cb_setAnimationRadiusMultiplier_F == null)
				cb_setAnimationRadiusMultiplier_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetAnimationRadiusMultiplier_F);
			return cb_setAnimationRadiusMultiplier_F;
		}

		/// <summary>
		/// Forwards Java's call to the managed SetAnimationRadiusMultiplier so an override sees the
		/// value.
		/// </summary>
		static void n_SetAnimationRadiusMultiplier_F (IntPtr jnienv, IntPtr native__this, float animationRadiusMultiplier)
		{
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetAnimationRadiusMultiplier (animationRadiusMultiplier);
		}
#pragma warning restore 0169

		static IntPtr id_setAnimationRadiusMultiplier_F;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialSelectorView']/method[@name='setAnimationRadiusMultiplier' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("setAnimationRadiusMultiplier", "(F)V", "GetSetAnimationRadiusMultiplier_FHandler")]
		public virtual unsafe void SetAnimationRadiusMultiplier (float animationRadiusMultiplier)
		{
			if (id_setAnimationRadiusMultiplier_F == IntPtr.Zero)
				id_setAnimationRadiusMultiplier_F = JNIEnv.GetMethodID (class_ref, "setAnimationRadiusMultiplier", "(F)V");
			try {
				// The float is passed as a single JValue; the managed side checks no range before
				// the call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setAnimationRadiusMultiplier_F, new JValue (animationRadiusMultiplier));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_setAnimationRadiusMultiplier_F, new JValue (animationRadiusMultiplier));
			} finally {
			}
		}

		/// <summary>
		/// Delegate for setSelection, signature (IZZ)V: an int followed by two booleans.
		/// </summary>
		static Delegate cb_setSelection_IZZ;
#pragma warning disable 0169
		static Delegate GetSetSelection_IZZHandler ()
		{
			if (cb_setSelection_IZZ == null)
				cb_setSelection_IZZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool, bool>) n_SetSelection_IZZ);
			return cb_setSelection_IZZ;
		}

		/// <summary>
		/// Java's setSelection enters here and reaches the managed SetSelection with its three
		/// arguments unchanged.
		/// </summary>
		static void n_SetSelection_IZZ (IntPtr jnienv, IntPtr native__this, int selectionDegrees, bool isInnerCircle, bool forceDrawDot)
		{
			RadialSelectorView __this = Java.Lang.Object.GetObject<RadialSelectorView> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSelection (selectionDegrees, isInnerCircle, forceDrawDot);
		}
#pragma warning restore 0169

		static IntPtr id_setSelection_IZZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialSelectorView']/method[@name='setSelection' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean']]"
		[Register ("setSelection", "(IZZ)V", "GetSetSelection_IZZHandler")]
		public virtual unsafe void SetSelection (int selectionDegrees, bool isInnerCircle, bool forceDrawDot)
		{
			if (id_setSelection_IZZ == IntPtr.Zero)
				id_setSelection_IZZ = JNIEnv.GetMethodID (class_ref, "setSelection", "(IZZ)V");
			try {
				// Argument order follows the signature: selectionDegrees as the int, then
				// isInnerCircle, then forceDrawDot.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setSelection_IZZ, new JValue (selectionDegrees), new JValue (isInnerCircle), new JValue (forceDrawDot));
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_setSelection_IZZ, new JValue (selectionDegrees), new JValue (isInnerCircle), new JValue (forceDrawDot));
			} finally {
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.zennovia.betterpickers.radialtimepicker']/class[@name='RadialSelectorView.InvalidateUpdateListener']"
		[Register ("com/zennovia/betterpickers/radialtimepicker/RadialSelectorView$InvalidateUpdateListener", DoNotGenerateAcw=true)]
		public class InvalidateUpdateListener : Java.Lang.Object, NineOldAndroids.Animation.ValueAnimator.IAnimatorUpdateListener {
			/// <summary>
			/// Method ID for onAnimationUpdate, looked up against the nested type's own class_ref,
			/// not the outer view's.
			/// </summary>
			static IntPtr id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_;
			/// <summary>
			/// The only constructor shown wraps an existing Java listener from its handle and is
			/// protected, so instances come from Java or from a managed subclass.
			/// </summary>
			protected InvalidateUpdateListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static Delegate cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_;
#pragma warning disable 0169
			static Delegate GetOnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_Handler ()
			{
				if (cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ == null)
					cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_);
				return cb_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_;
			}

			/// <summary>
			/// Java's update callback enters here; the listener and the animator are both wrapped
			/// without taking their references, then the virtual OnAnimationUpdate runs.
			/// </summary>
			static void n_OnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				RadialSelectorView.InvalidateUpdateListener __this = Java.Lang.Object.GetObject<RadialSelectorView.InvalidateUpdateListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				NineOldAndroids.Animation.ValueAnimator p0 = Java.Lang.Object.GetObject<NineOldAndroids.Animation.ValueAnimator> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnAnimationUpdate (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Kept separate from the outer java_class_handle: this field caches the nested Java
			/// class, whose name uses a $ separator.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/radialtimepicker/RadialSelectorView$InvalidateUpdateListener", ref java_class_handle);
				}
			}

			/// <summary>
			/// Dispatch thresholds for the listener, used the same way as in the outer view.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (RadialSelectorView.InvalidateUpdateListener); }
			}

			/// <summary>
			/// Implements the listener interface by forwarding to the Java onAnimationUpdate, which
			/// takes a ValueAnimator and returns nothing.
			/// </summary>
			[Register ("onAnimationUpdate", "(Lcom/nineoldandroids/animation/ValueAnimator;)V", "GetOnAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_Handler")]
			public virtual unsafe void OnAnimationUpdate (NineOldAndroids.Animation.ValueAnimator p0)
			{
				if (id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ == IntPtr.Zero)
					id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_ = JNIEnv.GetMethodID (class_ref, "onAnimationUpdate", "(Lcom/nineoldandroids/animation/ValueAnimator;)V");
				try {
					// Like the outer members, a managed subclass uses nonvirtual dispatch so that
					// the Java call does not land back in its override.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_, new JValue (p0));
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, id_onAnimationUpdate_Lcom_nineoldandroids_animation_ValueAnimator_, new JValue (p0));
				} finally {
				}
			}

		}

	}
}
