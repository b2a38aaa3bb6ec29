// Stand-in for Mono.Android's JNI entry points (Android.Runtime.JNIEnv, JValue). There is no JVM: class
// and member lookups give zero ids, calls do nothing and return the default of their type, strings and
// arrays read from Java are null.
using System;

namespace Android.Runtime
{
    public struct JValue
    {
        public static readonly JValue Zero = new JValue(IntPtr.Zero);

        readonly long value;

        public JValue(bool value) { this.value = value ? 1 : 0; }
        public JValue(sbyte value) { this.value = value; }
        public JValue(char value) { this.value = value; }
        public JValue(short value) { this.value = value; }
        public JValue(int value) { this.value = value; }
        public JValue(long value) { this.value = value; }
        public JValue(float value) { this.value = BitConverter.SingleToInt32Bits(value); }
        public JValue(double value) { this.value = BitConverter.DoubleToInt64Bits(value); }
        public JValue(IntPtr value) { this.value = (long)value; }
        public JValue(IJavaObject value) { this.value = value == null ? 0 : (long)value.Handle; }
    }

    public static unsafe class JNIEnv
    {
        public static IntPtr FindClass(string classname) { return IntPtr.Zero; }
        public static IntPtr FindClass(Type type) { return IntPtr.Zero; }

        /// <summary>
        /// Returns the cache as given and never fills it, so a zero cache stays zero. The real
        /// method looks the class up and stores it in the cache when the cache is zero.
        /// </summary>
        public static IntPtr FindClass(string className, ref IntPtr cachedJniClassHandle)
        {
            return cachedJniClassHandle;
        }

        public static IntPtr GetObjectClass(IntPtr jobject) { return IntPtr.Zero; }
        public static string GetClassNameFromInstance(IntPtr jobject) { return null; }
        /// <summary>
        /// True only for a zero handle, which JNI counts as an instance of any class. Every other
        /// object gives false here, whatever its class.
        /// </summary>
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) { return obj == IntPtr.Zero; }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
        public static IntPtr GetFieldID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
        public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }

        /// <summary>
        /// Hands back the same handle. The real call makes a new global reference, which
        /// DeleteGlobalRef must later free.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr jobject) { return jobject; }
        public static void DeleteGlobalRef(IntPtr jobject) { }
        public static void DeleteLocalRef(IntPtr jobject) { }

        public static IntPtr ToLocalJniHandle(IJavaObject value) { return value == null ? IntPtr.Zero : value.Handle; }

        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters) { return IntPtr.Zero; }
        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) { return IntPtr.Zero; }
        public static IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature, params JValue[] constructorParameters) { return IntPtr.Zero; }
        public static IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature, JValue* constructorParameters) { return IntPtr.Zero; }
        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { return IntPtr.Zero; }
        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { return IntPtr.Zero; }
        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }
        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { }
        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }
        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { }

        public static string GetString(IntPtr value, JniHandleOwnership transfer) { return null; }
        public static IntPtr NewString(string text) { return IntPtr.Zero; }
        public static IntPtr NewString(Java.Lang.ICharSequence text) { return IntPtr.Zero; }

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type) { return null; }
        public static T[] GetArray<T>(IntPtr array_ptr) { return null; }
        public static IntPtr NewArray<T>(T[] array) { return IntPtr.Zero; }
        public static IntPtr NewArray(Array value, Type elementType = null) { return IntPtr.Zero; }
        public static void CopyArray<T>(IntPtr src, T[] dest) { }
        public static void CopyArray<T>(T[] src, IntPtr dest) { }
        public static void CopyArray(IntPtr src, Array dest, Type elementType = null) { }
        public static void CopyArray(Array source, Type elementType, IntPtr dest) { }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { }
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { }
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { }
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { }
        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod) { }
        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { }
        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { }

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) { return IntPtr.Zero; }
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return IntPtr.Zero; }
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod) { return IntPtr.Zero; }
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { return IntPtr.Zero; }
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) { return 0; }
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return 0; }
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return 0; }
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return 0; }
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return 0; }
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return 0; }
        public static int CallStaticIntMethod(IntPtr jclass, IntPtr jmethod) { return 0; }
        public static int CallStaticIntMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { return 0; }
        public static int CallStaticIntMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return 0; }

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) { return false; }
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return false; }
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return false; }
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return false; }
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return false; }
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return false; }
        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod) { return false; }
        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { return false; }
        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return false; }

        public static char CallStaticCharMethod(IntPtr jclass, IntPtr jmethod) { return default(char); }
        public static char CallStaticCharMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { return default(char); }
        public static char CallStaticCharMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return default(char); }

        public static IntPtr GetObjectField(IntPtr jobject, IntPtr jfieldID) { return IntPtr.Zero; }
        public static int GetIntField(IntPtr jobject, IntPtr jfieldID) { return 0; }
        public static long GetLongField(IntPtr jobject, IntPtr jfieldID) { return 0; }
        public static float GetFloatField(IntPtr jobject, IntPtr jfieldID) { return 0; }
        public static bool GetBooleanField(IntPtr jobject, IntPtr jfieldID) { return false; }
        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) { return IntPtr.Zero; }
        public static int GetStaticIntField(IntPtr jclass, IntPtr jfieldID) { return 0; }
        public static long GetStaticLongField(IntPtr jclass, IntPtr jfieldID) { return 0; }
        public static bool GetStaticBooleanField(IntPtr jclass, IntPtr jfieldID) { return false; }

        public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val) { }
        public static void SetField(IntPtr jobject, IntPtr jfieldID, bool val) { }
        public static void SetField(IntPtr jobject, IntPtr jfieldID, int val) { }
        public static void SetField(IntPtr jobject, IntPtr jfieldID, long val) { }
        public static void SetField(IntPtr jobject, IntPtr jfieldID, float val) { }
        public static void SetField(IntPtr jobject, IntPtr jfieldID, double val) { }
        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, IntPtr val) { }
        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, bool val) { }
        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, int val) { }
        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, long val) { }
        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, float val) { }
    }
}
