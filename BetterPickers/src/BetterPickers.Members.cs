/*
 * Forwards managed calls on three accessibility types to their Java implementations through JNI.
 * Each method looks up its Java method ID once and caches it in a static field that stays
 * IntPtr.Zero until the first call. It then packs the arguments into a stack-allocated JValue
 * array and invokes the Java method on Handle. The TouchExplorationHelper members choose virtual
 * or nonvirtual dispatch from the runtime type, the invoker members always dispatch virtually on
 * the wrapped Java object, and the Utils member calls statically through the class reference.
 */
using System;
using Android.Runtime;

namespace BetterPickers {

	public abstract partial class TouchExplorationHelper {

		[Register ("invalidateItem", "(Ljava/lang/Object;)V", "GetInvalidateItem_Ljava_lang_Object_Handler")]
		public virtual unsafe void InvalidateItem (global::Java.Lang.Object item)
		{
			// The ID is resolved against class_ref only on the first call and reused afterwards,
			// so the name and signature strings must match the Java declaration exactly or that
			// first GetMethodID lookup fails.
			if (id_invalidateItem_Ljava_lang_Object_ == IntPtr.Zero)
				id_invalidateItem_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "invalidateItem", "(Ljava/lang/Object;)V");
			// The stack-allocated argument block lives only until this method returns, which is
			// long enough because the JNI call completes before control comes back here.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (item);
			// When the object is exactly the type reported by ThresholdType, a normal virtual call
			// lets any Java override run. For a managed subclass the method is called nonvirtually
			// on ThresholdClass, so it reaches this class's Java body instead of dispatching back
			// into the managed override, which would recurse if that override calls base. This
			// branch looks up its method ID on every call instead of caching it.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_invalidateItem_Ljava_lang_Object_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "invalidateItem", "(Ljava/lang/Object;)V"), __args);
		}

		/// <summary>
		/// Sends one event for an item and returns the Java boolean unchanged; eventType crosses as
		/// a plain int and is not checked here.
		/// </summary>
		[Register ("sendEventForItem", "(Ljava/lang/Object;I)Z", "GetSendEventForItem_Ljava_lang_Object_IHandler")]
		public virtual unsafe bool SendEventForItem (global::Java.Lang.Object item, int eventType)
		{
			if (id_sendEventForItem_Ljava_lang_Object_I == IntPtr.Zero)
				id_sendEventForItem_Ljava_lang_Object_I = JNIEnv.GetMethodID (class_ref, "sendEventForItem", "(Ljava/lang/Object;I)Z");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (item);
			__args [1] = new JValue (eventType);
			// Same dispatch split as InvalidateItem: a virtual call for the exact bound type, a
			// nonvirtual call on ThresholdClass for managed subclasses.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_sendEventForItem_Ljava_lang_Object_I, __args);
			else
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "sendEventForItem", "(Ljava/lang/Object;I)Z"), __args);
		}
	}

	internal partial class TouchExplorationHelperInvoker {

		/// <summary>
		/// Unlike the TouchExplorationHelper members, the invoker always calls virtually with no
		/// threshold check, because it stands for an existing Java instance whose own class
		/// implements these abstract methods.
		/// </summary>
		[Register ("getIdForItem", "(Ljava/lang/Object;)I", "GetGetIdForItem_Ljava_lang_Object_Handler")]
		protected override unsafe int GetIdForItem (global::Java.Lang.Object p0)
		{
			if (id_getIdForItem_Ljava_lang_Object_ == IntPtr.Zero)
				id_getIdForItem_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "getIdForItem", "(Ljava/lang/Object;)I");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return JNIEnv.CallIntMethod (Handle, id_getIdForItem_Ljava_lang_Object_, __args);
		}

		[Register ("getItemAt", "(FF)Ljava/lang/Object;", "GetGetItemAt_FFHandler")]
		protected override unsafe global::Java.Lang.Object GetItemAt (float p0, float p1)
		{
			if (id_getItemAt_FF == IntPtr.Zero)
				id_getItemAt_FF = JNIEnv.GetMethodID (class_ref, "getItemAt", "(FF)Ljava/lang/Object;");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			// TransferLocalRef hands the local reference returned by CallObjectMethod to the
			// wrapper that GetObject produces, so it is not deleted here; a zero handle comes back
			// as null.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod (Handle, id_getItemAt_FF, __args), JniHandleOwnership.TransferLocalRef);
		}

		[Register ("getItemForId", "(I)Ljava/lang/Object;", "GetGetItemForId_IHandler")]
		protected override unsafe global::Java.Lang.Object GetItemForId (int p0)
		{
			if (id_getItemForId_I == IntPtr.Zero)
				id_getItemForId_I = JNIEnv.GetMethodID (class_ref, "getItemForId", "(I)Ljava/lang/Object;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod (Handle, id_getItemForId_I, __args), JniHandleOwnership.TransferLocalRef);
		}

		[Register ("getVisibleItems", "(Ljava/util/List;)V", "GetGetVisibleItems_Ljava_util_List_Handler")]
		protected override unsafe void GetVisibleItems (global::System.Collections.IList p0)
		{
			if (id_getVisibleItems_Ljava_util_List_ == IntPtr.Zero)
				id_getVisibleItems_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "getVisibleItems", "(Ljava/util/List;)V");
			// ToLocalJniHandle produces a Java list reference that this method owns, which is why
			// the finally block has to delete it.
			IntPtr native_p0 = global::Android.Runtime.JavaList.ToLocalJniHandle (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod (Handle, id_getVisibleItems_Ljava_util_List_, __args);
			} finally {
				// Deleting in finally releases the local reference even if the Java call throws,
				// so no local reference slot is leaked.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[Register ("performActionForItem", "(Ljava/lang/Object;ILandroid/os/Bundle;)Z", "GetPerformActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_Handler")]
		protected override unsafe bool PerformActionForItem (global::Java.Lang.Object p0, int p1, global::Android.OS.Bundle p2)
		{
			if (id_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_ == IntPtr.Zero)
				id_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_ = JNIEnv.GetMethodID (class_ref, "performActionForItem", "(Ljava/lang/Object;ILandroid/os/Bundle;)Z");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			return JNIEnv.CallBooleanMethod (Handle, id_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_, __args);
		}

		[Register ("populateEventForItem", "(Ljava/lang/Object;Landroid/view/accessibility/AccessibilityEvent;)V", "GetPopulateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_Handler")]
		protected override unsafe void PopulateEventForItem (global::Java.Lang.Object p0, global::Android.Views.Accessibility.AccessibilityEvent p1)
		{
			if (id_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_ == IntPtr.Zero)
				id_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_ = JNIEnv.GetMethodID (class_ref, "populateEventForItem", "(Ljava/lang/Object;Landroid/view/accessibility/AccessibilityEvent;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_, __args);
		}

		/// <summary>
		/// The lookup matches on this exact signature string, so the managed
		/// AccessibilityNodeInfoCompat parameter type and the AndroidX class named in the signature
		/// must stay in step.
		/// </summary>
		[Register ("populateNodeForItem", "(Ljava/lang/Object;Landroidx/core/view/accessibility/AccessibilityNodeInfoCompat;)V", "GetPopulateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_Handler")]
		protected override unsafe void PopulateNodeForItem (global::Java.Lang.Object p0, global::AndroidX.Core.View.Accessibility.AccessibilityNodeInfoCompat p1)
		{
			if (id_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ == IntPtr.Zero)
				id_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ = JNIEnv.GetMethodID (class_ref, "populateNodeForItem", "(Ljava/lang/Object;Landroidx/core/view/accessibility/AccessibilityNodeInfoCompat;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_, __args);
		}
	}

	public partial class Utils {

		/// <summary>
		/// Static member: it resolves a static method ID and calls through class_ref, so no
		/// instance and no dispatch check is involved.
		/// </summary>
		[Register ("tryAccessibilityAnnounce", "(Landroid/view/View;Ljava/lang/CharSequence;)V", "")]
		public static unsafe void TryAccessibilityAnnounce (global::Android.Views.View view, global::Java.Lang.ICharSequence text)
		{
			if (id_tryAccessibilityAnnounce_Landroid_view_View_Ljava_lang_CharSequence_ == IntPtr.Zero)
				id_tryAccessibilityAnnounce_Landroid_view_View_Ljava_lang_CharSequence_ = JNIEnv.GetStaticMethodID (class_ref, "tryAccessibilityAnnounce", "(Landroid/view/View;Ljava/lang/CharSequence;)V");
			// The text is converted to a local JNI reference owned here and released in the
			// finally block once the call is done.
			IntPtr native_text = CharSequence.ToLocalJniHandle (text);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (view);
				__args [1] = new JValue (native_text);
				JNIEnv.CallStaticVoidMethod (class_ref, id_tryAccessibilityAnnounce_Landroid_view_View_Ljava_lang_CharSequence_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_text);
			}
		}
	}
}
