/*
 * Exposes two Java classes to managed code through JNI: an abstract accessibility node provider
 * helper, its invoker subclass, and a utility class with static members and constants. Calls from
 * managed code look up the Java class and method IDs once, cache them in static fields, and then
 * call through JNIEnv; instance calls pick virtual or non-virtual dispatch by comparing the
 * runtime type with ThresholdType. Calls from Java enter through the static n_ methods, whose
 * delegates are built lazily by the handler methods named in each Register attribute. Each n_
 * method turns the incoming JNI handles into managed objects, calls the managed member (possibly a
 * subclass override), and turns any result back into a JNI handle. Managed subclasses must
 * implement the abstract members, which receive items as Java.Lang.Object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Views.Accessibility;
using AndroidX.Core.View;
using AndroidX.Core.View.Accessibility;
using Java.Interop;
using Java.Lang;

namespace BetterPickers {
    [global::Android.Runtime.Register("com/doomonafireball/betterpickers/TouchExplorationHelper", DoNotGenerateAcw=true)]
    [global::Java.Interop.JavaTypeParameters (new string[] {
	"T"})]
    public abstract partial class TouchExplorationHelper : global::AndroidX.Core.View.Accessibility.AccessibilityNodeProviderCompat {
        // Equals int.MinValue (-2^31). Because it is a C# const, its value is copied into managed
        // callers when they are compiled, and the Register attribute only ties it to the Java
        // static field of the same name.
        [Android.Runtime.RegisterAttribute ("INVALID_ID")]
        public const int InvalidId = -2147483648;


        // Holds the Java class reference cached by class_ref; zero until the first lookup.
        internal static IntPtr java_class_handle;

        // Wraps an existing Java instance; transfer says whether this wrapper takes over the given
        // JNI reference or leaves it with the caller.
        protected TouchExplorationHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        // JNIEnv.FindClass fills java_class_handle on the first read and returns the cached
        // reference afterwards, so the class is looked up by name only once.
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/doomonafireball/betterpickers/TouchExplorationHelper", ref java_class_handle);
            }
        }

        // Class whose own method implementations the non-virtual branches call when the runtime
        // type differs from ThresholdType.
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        // Instance members compare GetType() with this value; only an exact match takes the plain
        // virtual JNI call.
        protected override global::System.Type ThresholdType {
            get { return typeof (TouchExplorationHelper); }
        }

        static IntPtr id_ctor_Landroid_content_Context_Landroid_view_View_;
        // Cached delegate for the Java-to-managed getAccessibilityDelegate callback; null until
        // the first call to its handler method.
        static Delegate cb_getAccessibilityDelegate;
#pragma warning disable 0169
        // The runtime finds this method through the name in the Register attribute on
        // AccessibilityDelegate. The delegate is built once and kept in a static field, so later
        // registrations reuse the same instance and it stays reachable while Java can call it.
        static Delegate GetGetAccessibilityDelegateHandler ()
        {
            if (cb_getAccessibilityDelegate == null)
                cb_getAccessibilityDelegate = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>) n_GetAccessibilityDelegate);
            return cb_getAccessibilityDelegate;
        }

        // Entry point when Java calls getAccessibilityDelegate on a managed subclass.
        // DoNotTransfer leaves the this reference with the Java caller, and ToLocalJniHandle gives
        // Java a new local reference to the returned delegate, so a managed override of the
        // property is what Java sees.
        static IntPtr n_GetAccessibilityDelegate (IntPtr jnienv, IntPtr native__this)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.AccessibilityDelegate);
        }
#pragma warning restore 0169

        // Method ID for getAccessibilityDelegate on class_ref; zero until the getter first runs.
        static IntPtr id_getAccessibilityDelegate;
        public virtual unsafe global::AndroidX.Core.View.AccessibilityDelegateCompat AccessibilityDelegate {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='getAccessibilityDelegate' and count(parameter)=0]"
            [Register ("getAccessibilityDelegate", "()Landroidx/core/view/AccessibilityDelegateCompat;", "GetGetAccessibilityDelegateHandler")]
            get {
                // IntPtr.Zero marks an ID not yet looked up; after the first lookup the cached ID
                // is reused.
                if (id_getAccessibilityDelegate == IntPtr.Zero)
                    id_getAccessibilityDelegate = JNIEnv.GetMethodID (class_ref, "getAccessibilityDelegate", "()Landroidx/core/view/AccessibilityDelegateCompat;");
                try {

                    // When the object's exact type is this binding type, a normal virtual call
                    // lets Java pick the implementation. For a managed subclass, a virtual call
                    // would reach the Java override that routes back into this managed getter, so
                    // a base call from an override would loop; the non-virtual call instead runs
                    // the implementation declared on ThresholdClass. That branch looks up the
                    // method ID on each call rather than using the cached one. TransferLocalRef
                    // hands the returned local reference to the wrapper that GetObject produces.
                    if (GetType () == ThresholdType)
                        return global::Java.Lang.Object.GetObject<global::AndroidX.Core.View.AccessibilityDelegateCompat> (JNIEnv.CallObjectMethod  (Handle, id_getAccessibilityDelegate), JniHandleOwnership.TransferLocalRef);
                    else
                        return global::Java.Lang.Object.GetObject<global::AndroidX.Core.View.AccessibilityDelegateCompat> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAccessibilityDelegate", "()Landroidx/core/view/AccessibilityDelegateCompat;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

        // Cached delegate for the getFocusedItem callback from Java; built on demand by
        // GetGetFocusedItemHandler.
        static Delegate cb_getFocusedItem;
#pragma warning disable 0169
        static Delegate GetGetFocusedItemHandler ()
        {
            if (cb_getFocusedItem == null)
                cb_getFocusedItem = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>) n_GetFocusedItem);
            return cb_getFocusedItem;
        }

        // Runs when Java reads the focused item: finds the managed peer without taking its
        // reference and returns a new local reference to whatever the FocusedItem getter yields.
        static IntPtr n_GetFocusedItem (IntPtr jnienv, IntPtr native__this)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.FocusedItem);
        }
#pragma warning restore 0169

        // Cached delegate for the setFocusedItem callback from Java.
        static Delegate cb_setFocusedItem_Ljava_lang_Object_;
#pragma warning disable 0169
        static Delegate GetSetFocusedItem_Ljava_lang_Object_Handler ()
        {
            if (cb_setFocusedItem_Ljava_lang_Object_ == null)
                cb_setFocusedItem_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>) n_SetFocusedItem_Ljava_lang_Object_);
            return cb_setFocusedItem_Ljava_lang_Object_;
        }

        // Runs when Java sets the focused item; both handles stay owned by the Java caller, hence
        // DoNotTransfer for each.
        static void n_SetFocusedItem_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_item)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object item = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_item, JniHandleOwnership.DoNotTransfer);
            // Goes through the virtual property, so a managed override of the setter receives the
            // value.
            __this.FocusedItem = item;
        }
#pragma warning restore 0169

        // Method IDs for the getter and the setter are cached separately, each filled on its own
        // first use.
        static IntPtr id_getFocusedItem;
        static IntPtr id_setFocusedItem_Ljava_lang_Object_;
        public virtual unsafe global::Java.Lang.Object FocusedItem {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='getFocusedItem' and count(parameter)=0]"
            [Register ("getFocusedItem", "()Ljava/lang/Object;", "GetGetFocusedItemHandler")]
            get {
                if (id_getFocusedItem == IntPtr.Zero)
                    id_getFocusedItem = JNIEnv.GetMethodID (class_ref, "getFocusedItem", "()Ljava/lang/Object;");
                try {

                    // Same dispatch rule as AccessibilityDelegate: a virtual call only for the
                    // exact binding type, otherwise a non-virtual call to the ThresholdClass
                    // implementation.
                    if (GetType () == ThresholdType)
                        return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallObjectMethod  (Handle, id_getFocusedItem), JniHandleOwnership.TransferLocalRef);
                    else
                        return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFocusedItem", "()Ljava/lang/Object;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
            // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='setFocusedItem' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
            [Register ("setFocusedItem", "(Ljava/lang/Object;)V", "GetSetFocusedItem_Ljava_lang_Object_Handler")]
            set {
                // Creates a local JNI reference to the value for the call; the finally block is
                // the only place it is released.
                IntPtr native_item = JNIEnv.ToLocalJniHandle (value);
                try {
                    // One JValue slot holds the single argument; stackalloc keeps it on the stack
                    // for the duration of the call, which is why the setter is marked unsafe.
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_item);
                    // The ID lookup happens after the local reference exists, so a failed lookup
                    // still passes through the finally block that deletes it.
                    if (id_setFocusedItem_Ljava_lang_Object_ == IntPtr.Zero)
                        id_setFocusedItem_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "setFocusedItem", "(Ljava/lang/Object;)V");
                    if (GetType () == ThresholdType)
                        JNIEnv.CallVoidMethod  (Handle, id_setFocusedItem_Ljava_lang_Object_, __args);
                    else
                        JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setFocusedItem", "(Ljava/lang/Object;)V"), __args);
                } finally {
                    // Deleting the local reference here, even when the Java call throws, keeps
                    // repeated sets from accumulating local references in the JNI frame.
                    JNIEnv.DeleteLocalRef (native_item);
                }
            }
        }

        // Cached delegate for the clearFocusedItem callback from Java.
        static Delegate cb_clearFocusedItem;
#pragma warning disable 0169
        static Delegate GetClearFocusedItemHandler ()
        {
            if (cb_clearFocusedItem == null)
                cb_clearFocusedItem = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>) n_ClearFocusedItem);
            return cb_clearFocusedItem;
        }

        // Java calls into the virtual ClearFocusedItem, so a managed override runs instead of the
        // Java body.
        static void n_ClearFocusedItem (IntPtr jnienv, IntPtr native__this)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ClearFocusedItem ();
        }
#pragma warning restore 0169

        static IntPtr id_clearFocusedItem;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='clearFocusedItem' and count(parameter)=0]"
        [Register ("clearFocusedItem", "()V", "GetClearFocusedItemHandler")]
        public virtual unsafe void ClearFocusedItem ()
        {
            // Takes no arguments, so no JValue array is built; only the method ID is cached.
            if (id_clearFocusedItem == IntPtr.Zero)
                id_clearFocusedItem = JNIEnv.GetMethodID (class_ref, "clearFocusedItem", "()V");
            try {

                // A managed subclass reaches the Java implementation through the non-virtual call,
                // which keeps a base call from an override from looping back into managed code.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod  (Handle, id_clearFocusedItem);
                else
                    JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearFocusedItem", "()V"));
            } finally {
            }
        }

        // Cached delegate for the getIdForItem callback, which has no Java body to fall back on
        // and always runs the managed implementation.
        static Delegate cb_getIdForItem_Ljava_lang_Object_;
#pragma warning disable 0169
        static Delegate GetGetIdForItem_Ljava_lang_Object_Handler ()
        {
            if (cb_getIdForItem_Ljava_lang_Object_ == null)
                cb_getIdForItem_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int>) n_GetIdForItem_Ljava_lang_Object_);
            return cb_getIdForItem_Ljava_lang_Object_;
        }

        // Converts the item handle to a Java.Lang.Object without taking ownership and returns the
        // int from the subclass unchanged.
        static int n_GetIdForItem_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
            int __ret = __this.GetIdForItem (p0);
            return __ret;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='getIdForItem' and count(parameter)=1 and parameter[1][@type='T']]"
        [Register ("getIdForItem", "(Ljava/lang/Object;)I", "GetGetIdForItem_Ljava_lang_Object_Handler")]
        protected abstract int GetIdForItem (global::Java.Lang.Object p0);

        // Cached delegate for the getItemAt callback taking two floats.
        static Delegate cb_getItemAt_FF;
#pragma warning disable 0169
        static Delegate GetGetItemAt_FFHandler ()
        {
            if (cb_getItemAt_FF == null)
                cb_getItemAt_FF = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, float, float, IntPtr>) n_GetItemAt_FF);
            return cb_getItemAt_FF;
        }

        // The float arguments arrive by value, so only the this handle needs converting.
        static IntPtr n_GetItemAt_FF (IntPtr jnienv, IntPtr native__this, float p0, float p1)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The returned item is handed to Java as a new local reference.
            return JNIEnv.ToLocalJniHandle (__this.GetItemAt (p0, p1));
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='getItemAt' and count(parameter)=2 and parameter[1][@type='float'] and parameter[2][@type='float']]"
        [Register ("getItemAt", "(FF)Ljava/lang/Object;", "GetGetItemAt_FFHandler")]
        protected abstract global::Java.Lang.Object GetItemAt (float p0, float p1);

        // Cached delegate for the getItemForId callback.
        static Delegate cb_getItemForId_I;
#pragma warning disable 0169
        static Delegate GetGetItemForId_IHandler ()
        {
            if (cb_getItemForId_I == null)
                cb_getItemForId_I = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, int, IntPtr>) n_GetItemForId_I);
            return cb_getItemForId_I;
        }

        // Looks up the item for an int ID through the subclass; the result reaches Java as a new
        // local reference.
        static IntPtr n_GetItemForId_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.GetItemForId (p0));
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='getItemForId' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("getItemForId", "(I)Ljava/lang/Object;", "GetGetItemForId_IHandler")]
        protected abstract global::Java.Lang.Object GetItemForId (int p0);

        // Cached delegate for the getVisibleItems callback.
        static Delegate cb_getVisibleItems_Ljava_util_List_;
#pragma warning disable 0169
        static Delegate GetGetVisibleItems_Ljava_util_List_Handler ()
        {
            if (cb_getVisibleItems_Ljava_util_List_ == null)
                cb_getVisibleItems_Ljava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>) n_GetVisibleItems_Ljava_util_List_);
            return cb_getVisibleItems_Ljava_util_List_;
        }

        // The subclass receives the caller's java.util.List and is expected to add items to it,
        // since the method returns nothing.
        static void n_GetVisibleItems_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // JavaList wraps the existing Java list, so items the override adds end up in the list
            // Java passed in; DoNotTransfer leaves that reference with the caller.
            IList list = global::Android.Runtime.JavaList.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.GetVisibleItems (list);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='getVisibleItems' and count(parameter)=1 and parameter[1][@type='java.util.List']]"
        [Register ("getVisibleItems", "(Ljava/util/List;)V", "GetGetVisibleItems_Ljava_util_List_Handler")]
        protected abstract void GetVisibleItems (IList p0);

        // Cached delegate for the invalidateItem callback from Java.
        static Delegate cb_invalidateItem_Ljava_lang_Object_;
#pragma warning disable 0169
        static Delegate GetInvalidateItem_Ljava_lang_Object_Handler ()
        {
            if (cb_invalidateItem_Ljava_lang_Object_ == null)
                cb_invalidateItem_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>) n_InvalidateItem_Ljava_lang_Object_);
            return cb_invalidateItem_Ljava_lang_Object_;
        }

        // Forwards Java's invalidateItem call with the item converted to a managed object, leaving
        // both references with the caller.
        static void n_InvalidateItem_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_item)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object item = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_item, JniHandleOwnership.DoNotTransfer);
            __this.InvalidateItem (item);
        }
#pragma warning restore 0169

        static IntPtr id_invalidateItem_Ljava_lang_Object_;

        // Cached delegate for the invalidateParent callback from Java.
        static Delegate cb_invalidateParent;
#pragma warning disable 0169
        static Delegate GetInvalidateParentHandler ()
        {
            if (cb_invalidateParent == null)
                cb_invalidateParent = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr>) n_InvalidateParent);
            return cb_invalidateParent;
        }

        // Java calls into the virtual InvalidateParent, so a managed override runs.
        static void n_InvalidateParent (IntPtr jnienv, IntPtr native__this)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.InvalidateParent ();
        }
#pragma warning restore 0169

        // Method ID for invalidateParent, cached on first use.
        static IntPtr id_invalidateParent;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='invalidateParent' and count(parameter)=0]"
        [Register ("invalidateParent", "()V", "GetInvalidateParentHandler")]
        public virtual unsafe void InvalidateParent ()
        {
            if (id_invalidateParent == IntPtr.Zero)
                id_invalidateParent = JNIEnv.GetMethodID (class_ref, "invalidateParent", "()V");
            try {

                // Same exact-type test as the other instance members decides between virtual and
                // non-virtual dispatch.
                if (GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod  (Handle, id_invalidateParent);
                else
                    JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "invalidateParent", "()V"));
            } finally {
            }
        }

        // Cached delegate for the performActionForItem callback taking an item, an int and a
        // Bundle.
        static Delegate cb_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_;
#pragma warning disable 0169
        static Delegate GetPerformActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_Handler ()
        {
            if (cb_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_ == null)
                cb_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_ = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int, IntPtr, bool>) n_PerformActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_);
            return cb_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_;
        }

        // Converts the item and the Bundle handles without taking ownership; the int passes
        // through by value.
        static bool n_PerformActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Android.OS.Bundle p2 = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_p2, JniHandleOwnership.DoNotTransfer);
            // The subclass's bool result goes back to Java as the callback's return value.
            bool __ret = __this.PerformActionForItem (p0, p1, p2);
            return __ret;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='performActionForItem' and count(parameter)=3 and parameter[1][@type='T'] and parameter[2][@type='int'] and parameter[3][@type='android.os.Bundle']]"
        [Register ("performActionForItem", "(Ljava/lang/Object;ILandroid/os/Bundle;)Z", "GetPerformActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_Handler")]
        protected abstract bool PerformActionForItem (global::Java.Lang.Object p0, int p1, global::Android.OS.Bundle p2);

        // Cached delegate for the populateEventForItem callback.
        static Delegate cb_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_;
#pragma warning disable 0169
        static Delegate GetPopulateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_Handler ()
        {
            if (cb_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_ == null)
                cb_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_PopulateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_);
            return cb_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_;
        }

        // Hands the item and the AccessibilityEvent to the subclass, which fills in the event;
        // nothing is returned to Java.
        static void n_PopulateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.Accessibility.AccessibilityEvent p1 = global::Java.Lang.Object.GetObject<global::Android.Views.Accessibility.AccessibilityEvent> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.PopulateEventForItem (p0, p1);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='populateEventForItem' and count(parameter)=2 and parameter[1][@type='T'] and parameter[2][@type='android.view.accessibility.AccessibilityEvent']]"
        [Register ("populateEventForItem", "(Ljava/lang/Object;Landroid/view/accessibility/AccessibilityEvent;)V", "GetPopulateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_Handler")]
        protected abstract void PopulateEventForItem (global::Java.Lang.Object p0, global::Android.Views.Accessibility.AccessibilityEvent p1);

        // Cached delegate for the populateNodeForItem callback; the JNI signature in its Register
        // attribute uses the androidx AccessibilityNodeInfoCompat type.
        static Delegate cb_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_;
#pragma warning disable 0169
        static Delegate GetPopulateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_Handler ()
        {
            if (cb_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ == null)
                cb_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_PopulateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_);
            return cb_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_;
        }

        // Hands the item and the node info to the subclass, which fills in the node; nothing is
        // returned to Java.
        static void n_PopulateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p0, JniHandleOwnership.DoNotTransfer);
            global::AndroidX.Core.View.Accessibility.AccessibilityNodeInfoCompat p1 = global::Java.Lang.Object.GetObject<global::AndroidX.Core.View.Accessibility.AccessibilityNodeInfoCompat> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.PopulateNodeForItem (p0, p1);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']/method[@name='populateNodeForItem' and count(parameter)=2 and parameter[1][@type='T'] and parameter[2][@type='android.support.v4.view.accessibility.AccessibilityNodeInfoCompat']]"
        [Register ("populateNodeForItem", "(Ljava/lang/Object;Landroidx/core/view/accessibility/AccessibilityNodeInfoCompat;)V", "GetPopulateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_Handler")]
        protected abstract void PopulateNodeForItem (global::Java.Lang.Object p0, global::AndroidX.Core.View.Accessibility.AccessibilityNodeInfoCompat p1);

        // Cached delegate for the sendEventForItem callback.
        static Delegate cb_sendEventForItem_Ljava_lang_Object_I;
#pragma warning disable 0169
        static Delegate GetSendEventForItem_Ljava_lang_Object_IHandler ()
        {
            if (cb_sendEventForItem_Ljava_lang_Object_I == null)
                cb_sendEventForItem_Ljava_lang_Object_I = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr, int, bool>) n_SendEventForItem_Ljava_lang_Object_I);
            return cb_sendEventForItem_Ljava_lang_Object_I;
        }

        // Runs when Java calls sendEventForItem: passes the item and the event type to the managed
        // SendEventForItem and returns its bool to Java.
        static bool n_SendEventForItem_Ljava_lang_Object_I (IntPtr jnienv, IntPtr native__this, IntPtr native_item, int eventType)
        {
            global::BetterPickers.TouchExplorationHelper __this = global::Java.Lang.Object.GetObject<global::BetterPickers.TouchExplorationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Object item = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_item, JniHandleOwnership.DoNotTransfer);
            bool __ret = __this.SendEventForItem (item, eventType);
            return __ret;
        }
#pragma warning restore 0169

        static IntPtr id_sendEventForItem_Ljava_lang_Object_I;
    }
    
    // Metadata.xml XPath class reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='TouchExplorationHelper']"
    [Register ("com/doomonafireball/betterpickers/TouchExplorationHelper", DoNotGenerateAcw=true)]
    internal partial class TouchExplorationHelperInvoker : TouchExplorationHelper {

        /// <summary>
        /// Wraps an existing Java instance from its handle; there is no managed path here that
        /// creates a new Java object.
        /// </summary>
        public TouchExplorationHelperInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

        /// <summary>
        /// Naming the invoker type itself makes GetType() equal ThresholdType for invoker
        /// instances, so inherited members use plain virtual JNI calls.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (TouchExplorationHelperInvoker); }
        }

        /// <summary>
        /// Cached method IDs for the abstract Java methods, each zero until first looked up.
        /// </summary>
        static IntPtr id_getIdForItem_Ljava_lang_Object_;
        static IntPtr id_getItemAt_FF;
        static IntPtr id_getItemForId_I;
        static IntPtr id_getVisibleItems_Ljava_util_List_;
        static IntPtr id_performActionForItem_Ljava_lang_Object_ILandroid_os_Bundle_;
        static IntPtr id_populateEventForItem_Ljava_lang_Object_Landroid_view_accessibility_AccessibilityEvent_;
        static IntPtr id_populateNodeForItem_Ljava_lang_Object_Landroid_support_v4_view_accessibility_AccessibilityNodeInfoCompat_;
    }
    
    // Metadata.xml XPath class reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='Utils']"
	[Register ("com/doomonafireball/betterpickers/Utils", DoNotGenerateAcw=true)]
	public partial class Utils : global::Java.Lang.Object {
		/// <summary>
		/// Like the other Register constants, the value is compiled into managed callers rather
		/// than read from the Java field at run time.
		/// </summary>
		[Register ("FULL_ALPHA")]
		public const int FullAlpha = 255;

		[Register ("MONDAY_BEFORE_JULIAN_EPOCH")]
		public const int MondayBeforeJulianEpoch = 2440585;

		[Register ("PULSE_ANIMATOR_DURATION")]
		public const int PulseAnimatorDuration = 544;

		/// <summary>
		/// Java class reference cached by class_ref on first use.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Method ID of the no-argument Java constructor; used only when the object's exact type is
		/// Utils.
		/// </summary>
		static IntPtr id_ctor;
		/// <summary>
		/// Static method ID for isJellybeanOrLater, looked up with GetStaticMethodID on first read.
		/// </summary>
		static IntPtr id_isJellybeanOrLater;
		static IntPtr id_getDaysInMonth_II;
		static IntPtr id_getJulianMondayFromWeeksSinceEpoch_I;
		static IntPtr id_getPulseAnimator_Landroid_view_View_FF;
		static IntPtr id_getWeeksSinceEpochFromJulianDay_II;
		static IntPtr id_tryAccessibilityAnnounce_Landroid_view_View_Ljava_lang_CharSequence_;

		/// <summary>
		/// Wraps an existing Java Utils instance; transfer controls who owns the JNI reference.
		/// </summary>
		protected Utils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java Utils object and binds this managed object to it.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public Utils () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means this managed object is already bound to a Java instance, so
			// creating another Java object would leave two peers; the constructor returns early.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// For a managed subclass, the Java object must be of the Java type registered for
				// that subclass, so creation goes through GetType() instead of class_ref.
				if (GetType () != typeof (Utils)) {
					// StartCreateInstance allocates the Java object and SetHandle binds it to this
					// managed object before any Java constructor runs; TransferLocalRef lets the
					// wrapper take over the local reference.
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
					// Runs the no-argument constructor on the object allocated above; the return
					// skips the Utils-only path below.
					JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
					return;
				}

				// The constructor ID is looked up once and reused for later Utils instances.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// Same two-step creation as the subclass path, but against class_ref with the
				// cached constructor ID.
				SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
			} finally {
			}
		}

		/// <summary>
		/// JNIEnv.FindClass caches the Utils class reference in java_class_handle, so the name
		/// lookup happens only on the first read.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/doomonafireball/betterpickers/Utils", ref java_class_handle);
			}
		}

		/// <summary>
		/// Class used by JNI calls made through this binding.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Exact type compared against GetType() in the constructor's choice of creation path.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (Utils); }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='Utils']/method[@name='isJellybeanOrLater' and count(parameter)=0]"
		public static unsafe bool IsJellybeanOrLater {
			[Register ("isJellybeanOrLater", "()Z", "GetIsJellybeanOrLaterHandler")]
			get {
				// Static calls need no dispatch choice; only the method ID is cached before the
				// call.
				if (id_isJellybeanOrLater == IntPtr.Zero)
					id_isJellybeanOrLater = JNIEnv.GetStaticMethodID (class_ref, "isJellybeanOrLater", "()Z");
				try {
					// Calls the Java static method on class_ref and returns its boolean result as
					// is.
					return JNIEnv.CallStaticBooleanMethod  (class_ref, id_isJellybeanOrLater);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.doomonafireball.betterpickers']/class[@name='Utils']/method[@name='tryAccessibilityAnnounce' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='java.lang.CharSequence']]"
		public static void TryAccessibilityAnnounce (global::Android.Views.View view, string text)
		{
			// A null text stays null; otherwise the managed string is wrapped in a Java String so
			// it can be passed as a CharSequence.
			global::Java.Lang.String native_text = text == null ? null : new global::Java.Lang.String (text);
			// Delegates to the CharSequence overload, which receives the wrapper created above.
			TryAccessibilityAnnounce (view, (global::Java.Lang.ICharSequence) native_text);
			// Disposing right after the call releases the Java String's reference at once instead
			// of waiting for garbage collection.
			if (native_text != null)
				native_text.Dispose ();
		}
	}
}
