/*
 * Exposes a fluent builder for the expiration picker. Every method forwards one argument to the
 * matching Java setter and returns the builder that the Java method returns, wrapped for managed
 * code, so calls can be chained. Each member caches its method ID on first use, then calls
 * virtually when the object is exactly the bound type, or nonvirtually on ThresholdClass for a
 * managed subclass. Returned references go to Java.Lang.Object.GetObject with TransferLocalRef,
 * which makes the wrapper their owner. Handlers are added and removed one at a time, and each
 * other setter takes a single int or fragment object.
 */
using System;
using Android.Runtime;

namespace BetterPickers.ExpirationPickers {

	public partial class ExpirationPickerBuilder {

		/// <summary>
		/// Adds one dialog handler and returns the builder for chaining. The handler crosses JNI as
		/// its Java reference, so a managed implementation is passed as its Java peer.
		/// </summary>
		[Register ("addExpirationPickerDialogHandler", "(Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment$ExpirationPickerDialogHandler;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetAddExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_Handler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder AddExpirationPickerDialogHandler (global::BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment.IExpirationPickerDialogHandler handler)
		{
			// The signature names both the nested handler interface and the builder return type.
			// It must match the Java method exactly, because the first call's GetMethodID looks it
			// up by this string and every later call reuses the cached result.
			if (id_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ == IntPtr.Zero)
				id_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ = JNIEnv.GetMethodID (class_ref, "addExpirationPickerDialogHandler", "(Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment$ExpirationPickerDialogHandler;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			// A single slot is enough, since the handler is the only argument.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (handler);
			// GetObject turns the returned local reference into a managed ExpirationPickerBuilder,
			// and because of TransferLocalRef this method does not delete that reference itself.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_addExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addExpirationPickerDialogHandler", "(Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment$ExpirationPickerDialogHandler;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Removes one handler, taking the same type as AddExpirationPickerDialogHandler, and
		/// returns the builder so removal can be chained too.
		/// </summary>
		[Register ("removeExpirationPickerDialogHandler", "(Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment$ExpirationPickerDialogHandler;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetRemoveExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_Handler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder RemoveExpirationPickerDialogHandler (global::BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment.IExpirationPickerDialogHandler handler)
		{
			if (id_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ == IntPtr.Zero)
				id_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_ = JNIEnv.GetMethodID (class_ref, "removeExpirationPickerDialogHandler", "(Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment$ExpirationPickerDialogHandler;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (handler);
			// As in AddExpirationPickerDialogHandler, a managed subclass goes through the
			// nonvirtual branch so the Java body runs instead of the managed override; that branch
			// looks up its method ID on every call.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_removeExpirationPickerDialogHandler_Lcom_doomonafireball_betterpickers_expirationpicker_ExpirationPickerDialogFragment_ExpirationPickerDialogHandler_, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "removeExpirationPickerDialogHandler", "(Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerDialogFragment$ExpirationPickerDialogHandler;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Sets the AndroidX FragmentManager. The signature names
		/// androidx/fragment/app/FragmentManager, so the managed parameter type has to stay in step
		/// with it for the lookup to succeed.
		/// </summary>
		[Register ("setFragmentManager", "(Landroidx/fragment/app/FragmentManager;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetSetFragmentManager_Landroid_support_v4_app_FragmentManager_Handler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder SetFragmentManager (global::AndroidX.Fragment.App.FragmentManager manager)
		{
			if (id_setFragmentManager_Landroid_support_v4_app_FragmentManager_ == IntPtr.Zero)
				id_setFragmentManager_Landroid_support_v4_app_FragmentManager_ = JNIEnv.GetMethodID (class_ref, "setFragmentManager", "(Landroidx/fragment/app/FragmentManager;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (manager);
			// Callers should chain on the returned value, which is whatever builder the Java
			// method returns, wrapped by GetObject.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_setFragmentManager_Landroid_support_v4_app_FragmentManager_, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFragmentManager", "(Landroidx/fragment/app/FragmentManager;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Passes the minimum year as a raw int; no range check and no comparison with SetYear
		/// happens here.
		/// </summary>
		[Register ("setMinYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetSetMinYear_IHandler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder SetMinYear (int year)
		{
			if (id_setMinYear_I == IntPtr.Zero)
				id_setMinYear_I = JNIEnv.GetMethodID (class_ref, "setMinYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (year);
			// Same dispatch split as the other setters: virtual for the exact bound type,
			// nonvirtual on ThresholdClass otherwise.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_setMinYear_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMinYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Passes monthOfYear as a raw int without a range check, so the numbering is whatever the
		/// Java setter accepts.
		/// </summary>
		[Register ("setMonthOfYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetSetMonthOfYear_IHandler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder SetMonthOfYear (int monthOfYear)
		{
			if (id_setMonthOfYear_I == IntPtr.Zero)
				id_setMonthOfYear_I = JNIEnv.GetMethodID (class_ref, "setMonthOfYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (monthOfYear);
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_setMonthOfYear_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setMonthOfYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Forwards an int reference value unchanged to the Java builder and returns the builder
		/// for chaining.
		/// </summary>
		[Register ("setReference", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetSetReference_IHandler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder SetReference (int reference)
		{
			if (id_setReference_I == IntPtr.Zero)
				id_setReference_I = JNIEnv.GetMethodID (class_ref, "setReference", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (reference);
			// The cached ID serves only the virtual branch; the nonvirtual branch looks up
			// setReference on ThresholdClass each time.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_setReference_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setReference", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Passes a style resource ID as a raw int. Nothing here checks that it names a real style.
		/// </summary>
		[Register ("setStyleResId", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetSetStyleResId_IHandler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder SetStyleResId (int styleResId)
		{
			if (id_setStyleResId_I == IntPtr.Zero)
				id_setStyleResId_I = JNIEnv.GetMethodID (class_ref, "setStyleResId", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (styleResId);
			// The returned builder reference is owned by the wrapper from GetObject, as with every
			// setter in this class.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_setStyleResId_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setStyleResId", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Passes the target fragment as its Java reference. The signature names the AndroidX
		/// Fragment class, so the managed parameter type must match it.
		/// </summary>
		[Register ("setTargetFragment", "(Landroidx/fragment/app/Fragment;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetSetTargetFragment_Landroid_support_v4_app_Fragment_Handler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder SetTargetFragment (global::AndroidX.Fragment.App.Fragment targetFragment)
		{
			if (id_setTargetFragment_Landroid_support_v4_app_Fragment_ == IntPtr.Zero)
				id_setTargetFragment_Landroid_support_v4_app_Fragment_ = JNIEnv.GetMethodID (class_ref, "setTargetFragment", "(Landroidx/fragment/app/Fragment;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (targetFragment);
			// A managed subclass reaches the Java setTargetFragment body through the nonvirtual
			// call instead of its own override.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_setTargetFragment_Landroid_support_v4_app_Fragment_, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTargetFragment", "(Landroidx/fragment/app/Fragment;)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Sets the year as a raw int and returns the builder like the other setters, with no check
		/// against the value given to SetMinYear.
		/// </summary>
		[Register ("setYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;", "GetSetYear_IHandler")]
		public virtual unsafe global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder SetYear (int year)
		{
			if (id_setYear_I == IntPtr.Zero)
				id_setYear_I = JNIEnv.GetMethodID (class_ref, "setYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (year);
			// The ID is looked up on the first SetYear call and reused afterwards on the virtual
			// path.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallObjectMethod (Handle, id_setYear_I, __args), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::BetterPickers.ExpirationPickers.ExpirationPickerBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setYear", "(I)Lcom/doomonafireball/betterpickers/expirationpicker/ExpirationPickerBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
		}
	}
}
