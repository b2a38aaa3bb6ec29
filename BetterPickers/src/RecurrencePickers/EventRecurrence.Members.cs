/*
 * Binds the parsePart method on each nested parser type of the Java recurrence class, and on an
 * internal invoker type. Every method converts the managed string to a Java string, packs it with
 * the EventRecurrence wrapper into two JValue slots, and calls the Java method for an int. It then
 * deletes the string's local reference in finally. The bodies are textually the same; the
 * enclosing type decides which class_ref, ThresholdType and method-ID field the names resolve to.
 * Only the invoker skips the subclass check.
 */
using System;
using Android.Runtime;

namespace BetterPickers.RecurrencePickers {

	public partial class EventRecurrence {

		public partial class ParseByDay {

			/// <summary>
			/// Overrides ParsePart and binds it to Java parsePart, whose signature takes a String
			/// and the EventRecurrence class under com/zennovia/betterpickers/recurrencepicker and
			/// returns int. The last attribute argument names the connector used when Java calls
			/// into a managed override.
			/// </summary>
			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				// The method ID is looked up once per type and cached in a field, so later calls
				// skip GetMethodID; if two threads both look it up, they get the same ID.
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				// NewString copies p0 into a new Java string and returns a local reference that
				// this method owns and must delete.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseByHour {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				// The string is created before try, so the finally below never deletes a reference
				// that was never made.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					// Two stack JValue slots hold the arguments in signature order: the Java
					// string first, then the EventRecurrence wrapper.
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					// A JValue built from a Java object wrapper carries that object's JNI handle,
					// so no new reference is made for p1 and nothing has to be deleted for it.
					__args [1] = new JValue (p1);
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseByMinute {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				// The field starts at IntPtr.Zero, which marks the ID as not yet resolved.
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// When the runtime type equals ThresholdType, the call uses the cached ID with
					// normal Java dispatch, reaching whichever Java override the object has.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					// The return value is read before finally runs, so deleting the string here
					// cannot change the int handed back.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseByMonth {

			/// <summary>
			/// The JNI name and signature match the other parsers, so each type's binding differs
			/// only in which class it resolves the method against.
			/// </summary>
			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// A managed subclass fails this test and takes the else path, which calls the
					// Java implementation non-virtually against ThresholdClass; virtual dispatch
					// would land back in the subclass's own override.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseByMonthDay {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					// stackalloc memory lasts only until this method returns, which is long enough
					// because the Java call completes synchronously inside it.
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// For example, when ThresholdType is this type, a plain ParseByMonthDay
					// wrapper takes the first branch, while a C# class deriving from
					// ParseByMonthDay takes the second.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					// This runs on both a normal return and an exception from the call, so each
					// call frees exactly the one string it created.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseBySecond {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				// The lookup uses class_ref, not ThresholdClass, so the cached ID always refers to
				// the parsePart of the class bound to this type.
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// The non-virtual branch resolves the ID from ThresholdClass each time and
					// does not store it, so subclass calls pay one lookup per call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseBySetPos {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				// p0 is converted on each call; no Java string is kept between calls.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// The result is the int the Java parsePart returns, passed through unchanged
					// in either branch.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					// Prompt deletion matters when ParsePart is called many times in one managed
					// frame, since local references otherwise accumulate until control returns to
					// Java.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseByWeekNo {

			/// <summary>
			/// This is declared override, so a managed base type declares ParsePart with this
			/// signature, and calls made through a base reference reach this binding.
			/// </summary>
			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					// p1 goes in the second slot to match the EventRecurrence parameter in the
					// signature.
					__args [1] = new JValue (p1);
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseByYearDay {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				// GetMethodID also finds parsePart when it is inherited rather than declared on
				// this Java class, because JNI method lookup searches superclasses.
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// Trace for a managed subclass: GetType() returns the subclass, the comparison
					// is false, GetMethodID on ThresholdClass runs, and CallNonvirtualIntMethod
					// executes that Java class's own parsePart.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseCount {

			/// <summary>
			/// The signature ends in I, so the Java method returns int and the binding uses the Int
			/// variants of the JNI call functions.
			/// </summary>
			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					// Both slots are filled before the branch, so either call path receives the
					// same argument array.
					__args [1] = new JValue (p1);
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					// After this runs native_p0 is no longer valid and must not be read again.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseFreq {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				// The local reference belongs to this method; returning it or storing it in a
				// field would leave it dangling once it is deleted below.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// GetType() gives the object's runtime managed type, so this check separates
					// the bound type from any managed class deriving from it.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseInterval {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// For an instance whose runtime type is exactly ThresholdType, Java chooses
					// the implementation from the object's Java class.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					// Paired one-to-one with the NewString call above.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseUntil {

			/// <summary>
			/// The connector name in this attribute is what the binding runtime uses to register a
			/// native callback when a managed type overrides parsePart.
			/// </summary>
			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					// The delete sits here rather than after the if, because each branch returns
					// from inside try.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		public partial class ParseWkst {

			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				// The shown code applies no check to p0; any validation, and the meaning of the
				// returned int, belong to the Java parsePart.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					// An array length of 2 matches the two parameters in the signature; a shorter
					// array would leave Java reading past the filled slots.
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I"), __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}

		internal partial class PartParserInvoker {

			/// <summary>
			/// The invoker is internal, so outside code does not construct it; it binds parsePart
			/// for Java objects reached through the abstract parser type.
			/// </summary>
			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public override unsafe int ParsePart (string p0, global::BetterPickers.RecurrencePickers.EventRecurrence p1)
			{
				// The invoker caches its own method ID against its own class_ref, in the same way
				// as the nested parsers.
				if (id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == IntPtr.Zero)
					id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNIEnv.GetMethodID (class_ref, "parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// Unlike the other parsers, there is no subclass test here: the cached ID is
					// always called virtually, so Java dispatches to the wrapped object's own
					// parsePart.
					return JNIEnv.CallIntMethod (Handle, id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_, __args);
				} finally {
					// Frees the string as the other parsers do, including when CallIntMethod
					// throws.
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}
	}
}
