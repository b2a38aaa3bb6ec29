/*
 * Exposes a Java enum to .NET code. Each static property reads one enum constant from a Java
 * static field over JNI and wraps it in a managed object. ValueOf and Values call the Java static
 * methods of the same names. Every lookup goes through the shared _members table, keyed by strings
 * that join a member name to its JNI signature. Nothing is cached, so each property read or method
 * call makes a fresh JNI call.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Parser {

	/// <summary>
	/// DoNotGenerateAcw=true stops a Java wrapper class from being emitted for this type, because
	/// the Java class it maps to already exists.
	/// </summary>
	[global::Android.Runtime.Register ("com/evsanix/datacapture/parser/ParserDataFormat", DoNotGenerateAcw=true)]
	public sealed class ParserDataFormat : global::Java.Lang.Enum {
		[global::Android.Runtime.Register ("DLID")]
		public static Evsanix.DataCapture.Parser.ParserDataFormat Dlid {
			get {
				// The key is the Java field name, a dot, and the field's JNI type signature. Both
				// parts must match the Java declaration exactly for the static field lookup to
				// find it.
				const string __id = "DLID.Lcom/evsanix/datacapture/parser/ParserDataFormat;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				// TransferLocalRef hands the local reference from the field read to the wrapper,
				// so that reference is released there rather than leaked. The same pattern repeats
				// for every constant below.
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Parser.ParserDataFormat> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("GS1_AI")]
		public static Evsanix.DataCapture.Parser.ParserDataFormat Gs1Ai {
			get {
				const string __id = "GS1_AI.Lcom/evsanix/datacapture/parser/ParserDataFormat;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Parser.ParserDataFormat> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("HIBC")]
		public static Evsanix.DataCapture.Parser.ParserDataFormat Hibc {
			get {
				const string __id = "HIBC.Lcom/evsanix/datacapture/parser/ParserDataFormat;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Parser.ParserDataFormat> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("MRTD")]
		public static Evsanix.DataCapture.Parser.ParserDataFormat Mrtd {
			get {
				const string __id = "MRTD.Lcom/evsanix/datacapture/parser/ParserDataFormat;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Parser.ParserDataFormat> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("SWISS_QR")]
		public static Evsanix.DataCapture.Parser.ParserDataFormat SwissQr {
			get {
				const string __id = "SWISS_QR.Lcom/evsanix/datacapture/parser/ParserDataFormat;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Parser.ParserDataFormat> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("US_USID")]
		public static Evsanix.DataCapture.Parser.ParserDataFormat UsUsid {
			get {
				const string __id = "US_USID.Lcom/evsanix/datacapture/parser/ParserDataFormat;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Parser.ParserDataFormat> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("VIN")]
		public static Evsanix.DataCapture.Parser.ParserDataFormat Vin {
			get {
				const string __id = "VIN.Lcom/evsanix/datacapture/parser/ParserDataFormat;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<Evsanix.DataCapture.Parser.ParserDataFormat> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// This is the raw JNI class handle taken from the peer type in _members, the same value
		/// that ThresholdClass returns.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// This constructor is internal, so callers get instances only from the properties, ValueOf
		/// or Values.
		/// </summary>
		internal ParserDataFormat (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// This one shared table holds the Java class name and the managed type. All static field
		/// reads, static method calls and the overrides above rely on it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/evsanix/datacapture/parser/ParserDataFormat", typeof (ParserDataFormat));

		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/evsanix/datacapture/parser/ParserDataFormat;", "")]
		public static unsafe global::Evsanix.DataCapture.Parser.ParserDataFormat ValueOf (string? name)
		{
			// The .NET string is turned into a Java string local reference. The finally block
			// deletes that reference whether or not the call throws, so repeated calls don't fill
			// the JNI local reference table.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				// A single argument slot is allocated on the stack, matching the one String
				// parameter in the method signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/evsanix/datacapture/parser/ParserDataFormat;", __args);
				return global::Java.Lang.Object.GetObject<global::Evsanix.DataCapture.Parser.ParserDataFormat> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		[global::Android.Runtime.Register ("values", "()[Lcom/evsanix/datacapture/parser/ParserDataFormat;", "")]
		public static unsafe global::Evsanix.DataCapture.Parser.ParserDataFormat[] Values ()
		{
			const string id = "values.()[Lcom/evsanix/datacapture/parser/ParserDataFormat;";
			// The call passes null for the arguments because values takes no parameters.
			var __rm = _members.StaticMethods.InvokeObjectMethod (id, null);
			// The returned Java array reference is turned into a managed array of wrappers, and
			// ownership of the local reference is handed over in the process.
			return (global::Evsanix.DataCapture.Parser.ParserDataFormat[])JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Evsanix.DataCapture.Parser.ParserDataFormat));
		}

	}
}
