/*
 * Exposes a Java recurrence-rule object to C# by reading and writing its Java fields and calling
 * its Java methods through JNI. It also lets Java call back into managed overrides. Each property
 * looks up a JNI field ID on first use and keeps it in a static slot, then gets or sets that field
 * on the object named by Handle. Arrays, strings and Time objects cross the boundary as local
 * references, which are released after use. Instance methods call Java virtually when the wrapper
 * is exactly its declared type and non-virtually when it is a managed subclass. The static n_
 * handlers route calls that start in Java back to the managed methods. The nested PartParser
 * family wraps Java parser objects, and each class keeps its own cached class handle. The
 * constants and field names mirror the rule parts of an iCalendar RRULE.
 */
using System;
using Android.Runtime;
using System.Collections.Generic;
using Android.Text.Format;
using Android.Util;

namespace BetterPickers.RecurrencePickers
{
	[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence" +
	                                           "", DoNotGenerateAcw=true)]
	public partial class EventRecurrence : global::Java.Lang.Object {
		
		/// <summary>
		/// Frequency codes run from Secondly = 1 up to Yearly = 7. Each RegisterAttribute names the
		/// Java static field the value mirrors, so a number here must match that Java constant for
		/// comparisons against Freq to agree with Java.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("DAILY")]
		public const int Daily = 4;
		
		/// <summary>
		/// Fr = 2097152 = 2^21. The weekday constants are single bits: Su = 2^16 and each later day
		/// doubles the one before, up to Sa = 2^22. Because the bits are distinct, any OR of them
		/// stays separable; for example, Mo | We = 131072 + 524288 = 655360.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("FR")]
		public const int Fr = 2097152;
		
		/// <summary>
		/// Hourly sits between Minutely (2) and Daily (4) in the 1..7 ordering. A test such as Freq
		/// &lt;= Hourly therefore picks out exactly the codes 1, 2 and 3.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("HOURLY")]
		public const int Hourly = 3;
		
		[global::Android.Runtime.RegisterAttribute("MINUTELY")]
		public const int Minutely = 2;
		
		/// <summary>
		/// Mo = 131072 = 2^17, one doubling above Su. The weekday bits run in Sunday-first order.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("MO")]
		public const int Mo = 131072;
		
		/// <summary>
		/// Monthly = 6 lies between Weekly (5) and Yearly (7).
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("MONTHLY")]
		public const int Monthly = 6;
		
		/// <summary>
		/// Sa = 4194304 = 2^22 is the highest weekday bit. All seven days fit in bits 16 through 22
		/// of an int, well clear of the sign bit.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("SA")]
		public const int Sa = 4194304;
		
		/// <summary>
		/// Secondly = 1 is the lowest code, and no constant here is 0, so a Freq of 0 matches none
		/// of the named frequencies.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("SECONDLY")]
		public const int Secondly = 1;
		
		/// <summary>
		/// Su = 65536 = 2^16 is the lowest weekday bit. Bits 0 to 15 stay clear, so a weekday value
		/// can never equal one of the 1..7 frequency codes.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("SU")]
		public const int Su = 65536;
		
		/// <summary>
		/// Th = 1048576 = 2^20, between We (2^19) and Fr (2^21).
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("TH")]
		public const int Th = 1048576;
		
		/// <summary>
		/// Tu = 262144 = 2^18.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("TU")]
		public const int Tu = 262144;
		
		/// <summary>
		/// We = 524288 = 2^19.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("WE")]
		public const int We = 524288;
		
		/// <summary>
		/// Weekly = 5 follows Daily = 4 in the frequency ordering.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("WEEKLY")]
		public const int Weekly = 5;
		
		/// <summary>
		/// Yearly = 7 is the highest frequency code, so every named frequency lies in the range
		/// 1..7.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("YEARLY")]
		public const int Yearly = 7;
		/// <summary>
		/// Reads or replaces the Java int[] field byday. The array crosses JNI on every access, and
		/// this wrapper keeps no copy of it in any managed field.
		/// </summary>
		[Register ("byday")]
		public IList<int> Byday {
			// Each get makes a fresh JNI read, so two reads can return different lists if Java
			// code changed the field in between.
			get {
				// The field ID is found once, by the name and the "[I" (int array) signature, and
				// kept in the static slot. If the name or signature does not match the Java
				// declaration, the lookup fails on first use.
				if (byday_jfieldId == System.IntPtr.Zero)
					byday_jfieldId = JNIEnv.GetFieldID (class_ref, "byday", "[I");
				// GetObjectField returns a new local reference to the Java array, which must be
				// released or handed over before returning.
				IntPtr __ret = JNIEnv.GetObjectField (Handle, byday_jfieldId);
				// TransferLocalRef hands that local reference to JavaArray, which takes charge of
				// releasing it. This getter therefore leaves no local reference behind.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				// The setter repeats the ID lookup because either accessor may be the first to
				// run.
				if (byday_jfieldId == System.IntPtr.Zero)
					byday_jfieldId = JNIEnv.GetFieldID (class_ref, "byday", "[I");
				// Builds a new Java int[] from the managed list and holds it through a local
				// reference. An empty list becomes a zero-length array.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				// The try/finally releases the local reference even if SetField throws.
				try {
					// Once SetField has run, the Java field holds its own reference to the array,
					// so the local one is no longer needed.
					JNIEnv.SetField (Handle, byday_jfieldId, native_value);
				} finally {
					// Local references take slots in a limited per-call table, so deleting the
					// reference here stops repeated sets from filling it.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached JNI field ID for byday, shared by every instance. IntPtr.Zero means the field has
		/// not been looked up yet.
		/// </summary>
		static IntPtr byday_jfieldId;
		
		/// <summary>
		/// Java int field bydayCount, read and written as a primitive with no reference to manage.
		/// Setting Byday leaves this count unchanged, and setting the count leaves the array
		/// untouched, so the caller has to keep the two in step.
		/// </summary>
		[Register ("bydayCount")]
		public int BydayCount {
			// GetIntField returns the value itself, so this getter creates and frees no reference.
			get {
				// The signature "I" marks a plain int field and must match the Java declaration
				// exactly.
				if (bydayCount_jfieldId == System.IntPtr.Zero)
					bydayCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bydayCount", "I");
				return JNIEnv.GetIntField (Handle, bydayCount_jfieldId);
			} set {
				// Uses the same static ID slot as the getter, so whichever accessor runs first
				// does the lookup for both.
				if (bydayCount_jfieldId == System.IntPtr.Zero)
					bydayCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bydayCount", "I");
				// The value goes across as a plain int, so the finally block has nothing to free.
				try {
					JNIEnv.SetField (Handle, bydayCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bydayCount; IntPtr.Zero until the first get or set.
		/// </summary>
		static IntPtr bydayCount_jfieldId;
		
		/// <summary>
		/// Java int[] field bydayNum, handled like Byday. It is a separate Java field from byday,
		/// so writing one list leaves the other as it was.
		/// </summary>
		[Register ("bydayNum")]
		public IList<int> BydayNum {
			get {
				// The lookup uses the "[I" signature because bydayNum is declared as an int array.
				if (bydayNum_jfieldId == System.IntPtr.Zero)
					bydayNum_jfieldId = JNIEnv.GetFieldID (class_ref, "bydayNum", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, bydayNum_jfieldId);
				// The local reference passes to JavaArray, so this getter does not delete it
				// itself.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (bydayNum_jfieldId == System.IntPtr.Zero)
					bydayNum_jfieldId = JNIEnv.GetFieldID (class_ref, "bydayNum", "[I");
				// Converts the list into a new Java array held by a local reference, which the
				// finally block below releases.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, bydayNum_jfieldId, native_value);
				} finally {
					// Runs whether or not SetField succeeded, so a failed write still frees the
					// temporary array reference.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bydayNum.
		/// </summary>
		static IntPtr bydayNum_jfieldId;
		
		/// <summary>
		/// Java int[] field byhour, with the same get and set steps as Byday. ByhourCount is stored
		/// separately and is not updated here.
		/// </summary>
		[Register ("byhour")]
		public IList<int> Byhour {
			get {
				// Looked up on first use only; later accesses reuse byhour_jfieldId.
				if (byhour_jfieldId == System.IntPtr.Zero)
					byhour_jfieldId = JNIEnv.GetFieldID (class_ref, "byhour", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, byhour_jfieldId);
				// JavaArray takes over the local reference returned for byhour.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (byhour_jfieldId == System.IntPtr.Zero)
					byhour_jfieldId = JNIEnv.GetFieldID (class_ref, "byhour", "[I");
				// The new Java array exists only through this local reference until SetField
				// stores it in the field.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, byhour_jfieldId, native_value);
				} finally {
					// Deletes only the local reference; the array itself stays reachable through
					// the Java field.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byhour.
		/// </summary>
		static IntPtr byhour_jfieldId;
		
		/// <summary>
		/// Java int field byhourCount, read and written directly as an int.
		/// </summary>
		[Register ("byhourCount")]
		public int ByhourCount {
			get {
				// Any Java int field uses signature "I"; the name is what tells this lookup apart
				// from the other counts.
				if (byhourCount_jfieldId == System.IntPtr.Zero)
					byhourCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byhourCount", "I");
				return JNIEnv.GetIntField (Handle, byhourCount_jfieldId);
			} set {
				if (byhourCount_jfieldId == System.IntPtr.Zero)
					byhourCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byhourCount", "I");
				try {
					// Writes the int straight into the Java object with no conversion on the
					// managed side.
					JNIEnv.SetField (Handle, byhourCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byhourCount.
		/// </summary>
		static IntPtr byhourCount_jfieldId;
		
		/// <summary>
		/// Java int[] field byminute, with the same array pattern: a fresh read on every get, and a
		/// new Java array on every set.
		/// </summary>
		[Register ("byminute")]
		public IList<int> Byminute {
			get {
				// The ID is fetched once by name and array signature, then kept in the static
				// slot.
				if (byminute_jfieldId == System.IntPtr.Zero)
					byminute_jfieldId = JNIEnv.GetFieldID (class_ref, "byminute", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, byminute_jfieldId);
				// Ownership of the returned local reference moves to JavaArray.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (byminute_jfieldId == System.IntPtr.Zero)
					byminute_jfieldId = JNIEnv.GetFieldID (class_ref, "byminute", "[I");
				// The value is converted to a Java array before the write; the conversion creates
				// a local reference owned by this setter.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, byminute_jfieldId, native_value);
				} finally {
					// Releases the setter's local reference after the field write.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byminute.
		/// </summary>
		static IntPtr byminute_jfieldId;
		
		/// <summary>
		/// Java int field byminuteCount; the value is not checked against the length of Byminute
		/// here.
		/// </summary>
		[Register ("byminuteCount")]
		public int ByminuteCount {
			get {
				if (byminuteCount_jfieldId == System.IntPtr.Zero)
					byminuteCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byminuteCount", "I");
				// Returns the current Java value with no caching, so Java-side changes show up on
				// the next read.
				return JNIEnv.GetIntField (Handle, byminuteCount_jfieldId);
			} set {
				if (byminuteCount_jfieldId == System.IntPtr.Zero)
					byminuteCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byminuteCount", "I");
				try {
					// Stores the int as given; no range check happens on the managed side.
					JNIEnv.SetField (Handle, byminuteCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byminuteCount.
		/// </summary>
		static IntPtr byminuteCount_jfieldId;
		
		/// <summary>
		/// Java int[] field bymonth, read and written by the same lookup, transfer and release
		/// steps as the other array fields.
		/// </summary>
		[Register ("bymonth")]
		public IList<int> Bymonth {
			get {
				// Field ID lookup for bymonth runs only while the slot is still IntPtr.Zero.
				if (bymonth_jfieldId == System.IntPtr.Zero)
					bymonth_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonth", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, bymonth_jfieldId);
				// TransferLocalRef leaves the returned wrapper responsible for the local
				// reference.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (bymonth_jfieldId == System.IntPtr.Zero)
					bymonth_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonth", "[I");
				// Each set allocates a new Java array; a later change to the managed list is not
				// pushed into the field by this setter.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, bymonth_jfieldId, native_value);
				} finally {
					// The finally block frees the temporary reference whatever SetField does.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bymonth.
		/// </summary>
		static IntPtr bymonth_jfieldId;
		
		/// <summary>
		/// Java int field bymonthCount, paired by name with Bymonth but stored independently.
		/// </summary>
		[Register ("bymonthCount")]
		public int BymonthCount {
			get {
				if (bymonthCount_jfieldId == System.IntPtr.Zero)
					bymonthCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonthCount", "I");
				// Primitive read; no local reference is involved.
				return JNIEnv.GetIntField (Handle, bymonthCount_jfieldId);
			} set {
				if (bymonthCount_jfieldId == System.IntPtr.Zero)
					bymonthCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonthCount", "I");
				try {
					// Primitive write; the empty finally leaves nothing to release.
					JNIEnv.SetField (Handle, bymonthCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bymonthCount.
		/// </summary>
		static IntPtr bymonthCount_jfieldId;
		
		/// <summary>
		/// Java int[] field bymonthday, following the array pattern used by Byday.
		/// </summary>
		[Register ("bymonthday")]
		public IList<int> Bymonthday {
			get {
				// Looked up with the "[I" signature because bymonthday is an int array.
				if (bymonthday_jfieldId == System.IntPtr.Zero)
					bymonthday_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonthday", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, bymonthday_jfieldId);
				// The local reference for the array passes to JavaArray.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (bymonthday_jfieldId == System.IntPtr.Zero)
					bymonthday_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonthday", "[I");
				// The managed list becomes a new Java array under a local reference.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, bymonthday_jfieldId, native_value);
				} finally {
					// Local reference released once the Java field holds the array.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bymonthday.
		/// </summary>
		static IntPtr bymonthday_jfieldId;
		
		/// <summary>
		/// Java int field bymonthdayCount, written without touching Bymonthday.
		/// </summary>
		[Register ("bymonthdayCount")]
		public int BymonthdayCount {
			get {
				if (bymonthdayCount_jfieldId == System.IntPtr.Zero)
					bymonthdayCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonthdayCount", "I");
				// Reads the int straight from the Java object.
				return JNIEnv.GetIntField (Handle, bymonthdayCount_jfieldId);
			} set {
				if (bymonthdayCount_jfieldId == System.IntPtr.Zero)
					bymonthdayCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bymonthdayCount", "I");
				try {
					// Writes the int straight into the Java object.
					JNIEnv.SetField (Handle, bymonthdayCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bymonthdayCount.
		/// </summary>
		static IntPtr bymonthdayCount_jfieldId;
		
		/// <summary>
		/// Java int[] field bysecond, with the same array get and set steps as the other list
		/// fields.
		/// </summary>
		[Register ("bysecond")]
		public IList<int> Bysecond {
			get {
				// The first access to either accessor fills bysecond_jfieldId.
				if (bysecond_jfieldId == System.IntPtr.Zero)
					bysecond_jfieldId = JNIEnv.GetFieldID (class_ref, "bysecond", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, bysecond_jfieldId);
				// JavaArray takes ownership of the returned reference.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (bysecond_jfieldId == System.IntPtr.Zero)
					bysecond_jfieldId = JNIEnv.GetFieldID (class_ref, "bysecond", "[I");
				// Makes a temporary Java array reference for the write.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, bysecond_jfieldId, native_value);
				} finally {
					// The temporary reference is dropped after the write, even on failure.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bysecond.
		/// </summary>
		static IntPtr bysecond_jfieldId;
		
		/// <summary>
		/// Java int field bysecondCount, kept apart from the Bysecond array.
		/// </summary>
		[Register ("bysecondCount")]
		public int BysecondCount {
			get {
				if (bysecondCount_jfieldId == System.IntPtr.Zero)
					bysecondCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bysecondCount", "I");
				// Returns the live Java value on every read.
				return JNIEnv.GetIntField (Handle, bysecondCount_jfieldId);
			} set {
				if (bysecondCount_jfieldId == System.IntPtr.Zero)
					bysecondCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bysecondCount", "I");
				try {
					// Stores the value unchanged.
					JNIEnv.SetField (Handle, bysecondCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bysecondCount.
		/// </summary>
		static IntPtr bysecondCount_jfieldId;
		
		/// <summary>
		/// Java int[] field bysetpos, read and written as a whole array each time.
		/// </summary>
		[Register ("bysetpos")]
		public IList<int> Bysetpos {
			get {
				// Lazy lookup by name and "[I" signature.
				if (bysetpos_jfieldId == System.IntPtr.Zero)
					bysetpos_jfieldId = JNIEnv.GetFieldID (class_ref, "bysetpos", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, bysetpos_jfieldId);
				// The local reference moves to JavaArray.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (bysetpos_jfieldId == System.IntPtr.Zero)
					bysetpos_jfieldId = JNIEnv.GetFieldID (class_ref, "bysetpos", "[I");
				// Converts the managed list to a Java array for the field write.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, bysetpos_jfieldId, native_value);
				} finally {
					// Releases the temporary Java array reference.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bysetpos.
		/// </summary>
		static IntPtr bysetpos_jfieldId;
		
		/// <summary>
		/// Java int field bysetposCount, written separately from Bysetpos.
		/// </summary>
		[Register ("bysetposCount")]
		public int BysetposCount {
			get {
				if (bysetposCount_jfieldId == System.IntPtr.Zero)
					bysetposCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bysetposCount", "I");
				// Direct int read from the Java object.
				return JNIEnv.GetIntField (Handle, bysetposCount_jfieldId);
			} set {
				if (bysetposCount_jfieldId == System.IntPtr.Zero)
					bysetposCount_jfieldId = JNIEnv.GetFieldID (class_ref, "bysetposCount", "I");
				try {
					// Direct int write to the Java object.
					JNIEnv.SetField (Handle, bysetposCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for bysetposCount.
		/// </summary>
		static IntPtr bysetposCount_jfieldId;
		
		/// <summary>
		/// Java int[] field byweekno, following the array pattern.
		/// </summary>
		[Register ("byweekno")]
		public IList<int> Byweekno {
			get {
				// The field ID is found on first use and reused afterwards.
				if (byweekno_jfieldId == System.IntPtr.Zero)
					byweekno_jfieldId = JNIEnv.GetFieldID (class_ref, "byweekno", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, byweekno_jfieldId);
				// Ownership of the local reference passes to JavaArray.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (byweekno_jfieldId == System.IntPtr.Zero)
					byweekno_jfieldId = JNIEnv.GetFieldID (class_ref, "byweekno", "[I");
				// A new Java array is built from the list for each assignment.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, byweekno_jfieldId, native_value);
				} finally {
					// The temporary reference is freed after the write.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byweekno.
		/// </summary>
		static IntPtr byweekno_jfieldId;
		
		/// <summary>
		/// Java int field byweeknoCount, independent of the Byweekno array.
		/// </summary>
		[Register ("byweeknoCount")]
		public int ByweeknoCount {
			get {
				if (byweeknoCount_jfieldId == System.IntPtr.Zero)
					byweeknoCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byweeknoCount", "I");
				// Reads the current Java value.
				return JNIEnv.GetIntField (Handle, byweeknoCount_jfieldId);
			} set {
				if (byweeknoCount_jfieldId == System.IntPtr.Zero)
					byweeknoCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byweeknoCount", "I");
				try {
					// Writes the value as given.
					JNIEnv.SetField (Handle, byweeknoCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byweeknoCount.
		/// </summary>
		static IntPtr byweeknoCount_jfieldId;
		
		/// <summary>
		/// Java int[] field byyearday, read and written like the other array fields.
		/// </summary>
		[Register ("byyearday")]
		public IList<int> Byyearday {
			get {
				// Lookup by name with the array signature, done once.
				if (byyearday_jfieldId == System.IntPtr.Zero)
					byyearday_jfieldId = JNIEnv.GetFieldID (class_ref, "byyearday", "[I");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, byyearday_jfieldId);
				// JavaArray takes the local reference returned by GetObjectField.
				return JavaArray<int>.FromJniHandle (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (byyearday_jfieldId == System.IntPtr.Zero)
					byyearday_jfieldId = JNIEnv.GetFieldID (class_ref, "byyearday", "[I");
				// Each set converts the list into a new Java array.
				IntPtr native_value = JavaArray<int>.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, byyearday_jfieldId, native_value);
				} finally {
					// Frees the temporary reference whether or not the write succeeded.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byyearday.
		/// </summary>
		static IntPtr byyearday_jfieldId;
		
		/// <summary>
		/// Java int field byyeardayCount, paired by name with Byyearday and stored separately.
		/// </summary>
		[Register ("byyeardayCount")]
		public int ByyeardayCount {
			get {
				if (byyeardayCount_jfieldId == System.IntPtr.Zero)
					byyeardayCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byyeardayCount", "I");
				// Reads the int from the Java object.
				return JNIEnv.GetIntField (Handle, byyeardayCount_jfieldId);
			} set {
				if (byyeardayCount_jfieldId == System.IntPtr.Zero)
					byyeardayCount_jfieldId = JNIEnv.GetFieldID (class_ref, "byyeardayCount", "I");
				try {
					// Writes the int into the Java object.
					JNIEnv.SetField (Handle, byyeardayCount_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for byyeardayCount.
		/// </summary>
		static IntPtr byyeardayCount_jfieldId;
		
		/// <summary>
		/// Java int field count. It is a different field from the per-list counts such as
		/// BydayCount, and neither is changed when the other is set.
		/// </summary>
		[Register ("count")]
		public int Count {
			get {
				if (count_jfieldId == System.IntPtr.Zero)
					count_jfieldId = JNIEnv.GetFieldID (class_ref, "count", "I");
				// Returns the Java value on every read; there is no managed cache.
				return JNIEnv.GetIntField (Handle, count_jfieldId);
			} set {
				if (count_jfieldId == System.IntPtr.Zero)
					count_jfieldId = JNIEnv.GetFieldID (class_ref, "count", "I");
				try {
					JNIEnv.SetField (Handle, count_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for count.
		/// </summary>
		static IntPtr count_jfieldId;
		
		/// <summary>
		/// Java int field freq. It holds a frequency code, so compare it against Secondly through
		/// Yearly rather than against raw numbers.
		/// </summary>
		[Register ("freq")]
		public int Freq {
			get {
				if (freq_jfieldId == System.IntPtr.Zero)
					freq_jfieldId = JNIEnv.GetFieldID (class_ref, "freq", "I");
				// A value outside 1..7 is returned as is; nothing here checks it against the
				// constants.
				return JNIEnv.GetIntField (Handle, freq_jfieldId);
			} set {
				if (freq_jfieldId == System.IntPtr.Zero)
					freq_jfieldId = JNIEnv.GetFieldID (class_ref, "freq", "I");
				try {
					// Writes any int, including values that match none of the frequency constants.
					JNIEnv.SetField (Handle, freq_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for freq.
		/// </summary>
		static IntPtr freq_jfieldId;
		
		/// <summary>
		/// Java int field interval, read and written as a plain int with no range check on the
		/// managed side.
		/// </summary>
		[Register ("interval")]
		public int Interval {
			get {
				if (interval_jfieldId == System.IntPtr.Zero)
					interval_jfieldId = JNIEnv.GetFieldID (class_ref, "interval", "I");
				return JNIEnv.GetIntField (Handle, interval_jfieldId);
			} set {
				if (interval_jfieldId == System.IntPtr.Zero)
					interval_jfieldId = JNIEnv.GetFieldID (class_ref, "interval", "I");
				try {
					JNIEnv.SetField (Handle, interval_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for interval.
		/// </summary>
		static IntPtr interval_jfieldId;
		
		/// <summary>
		/// Java field startDate of type android.text.format.Time. Setting this property writes the
		/// field only; SetStartDate below calls the Java setter instead.
		/// </summary>
		[Register ("startDate")]
		public global::Android.Text.Format.Time StartDate {
			get {
				// The lookup uses the object signature "Landroid/text/format/Time;", which must
				// match the Java field type.
				if (startDate_jfieldId == System.IntPtr.Zero)
					startDate_jfieldId = JNIEnv.GetFieldID (class_ref, "startDate", "Landroid/text/format/Time;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, startDate_jfieldId);
				// GetObject takes the local reference and returns the managed peer for that Java
				// Time, which can be an existing wrapper for the same object.
				return global::Java.Lang.Object.GetObject<global::Android.Text.Format.Time> (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (startDate_jfieldId == System.IntPtr.Zero)
					startDate_jfieldId = JNIEnv.GetFieldID (class_ref, "startDate", "Landroid/text/format/Time;");
				// Gets a new local reference to the Time's Java object for the field write.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					JNIEnv.SetField (Handle, startDate_jfieldId, native_value);
				} finally {
					// The Java field now holds the Time, so the temporary local reference is
					// deleted.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for startDate.
		/// </summary>
		static IntPtr startDate_jfieldId;
		
		/// <summary>
		/// Java String field until. Reads convert the Java string to a managed string; writes
		/// create a new Java string.
		/// </summary>
		[Register ("until")]
		public string Until {
			get {
				// The "Ljava/lang/String;" signature marks a Java String field.
				if (until_jfieldId == System.IntPtr.Zero)
					until_jfieldId = JNIEnv.GetFieldID (class_ref, "until", "Ljava/lang/String;");
				IntPtr __ret = JNIEnv.GetObjectField (Handle, until_jfieldId);
				// GetString copies the characters into a managed string and takes over the local
				// reference.
				return JNIEnv.GetString (__ret, JniHandleOwnership.TransferLocalRef);
			} set {
				if (until_jfieldId == System.IntPtr.Zero)
					until_jfieldId = JNIEnv.GetFieldID (class_ref, "until", "Ljava/lang/String;");
				// NewString creates a Java string under a local reference, which stays alive until
				// the finally block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.SetField (Handle, until_jfieldId, native_value);
				} finally {
					// Once the field holds the string, the local reference can be deleted.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for until.
		/// </summary>
		static IntPtr until_jfieldId;
		
		/// <summary>
		/// Java int field wkst, read and written as a plain int.
		/// </summary>
		[Register ("wkst")]
		public int Wkst {
			get {
				if (wkst_jfieldId == System.IntPtr.Zero)
					wkst_jfieldId = JNIEnv.GetFieldID (class_ref, "wkst", "I");
				return JNIEnv.GetIntField (Handle, wkst_jfieldId);
			} set {
				if (wkst_jfieldId == System.IntPtr.Zero)
					wkst_jfieldId = JNIEnv.GetFieldID (class_ref, "wkst", "I");
				try {
					JNIEnv.SetField (Handle, wkst_jfieldId, value);
				} finally {
				}
			}
		}
		
		/// <summary>
		/// Cached field ID for wkst.
		/// </summary>
		static IntPtr wkst_jfieldId;

		/// <summary>
		/// Reference to the Java class that FindClass fills in on the first use of class_ref and
		/// reuses afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// Wraps an existing Java object. The transfer argument says whether this wrapper takes
		/// over the reference it is given.
		/// </summary>
		protected EventRecurrence (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		
		/// <summary>
		/// Creates a new Java object through the no-argument constructor and binds it to this
		/// wrapper.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public EventRecurrence () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle can already be set when the Java side created the object first and this
			// managed constructor is running for it. Creating another Java object at that point
			// would leave two objects for one wrapper.
			if (Handle != IntPtr.Zero)
				return;
			
			try {
				// For a managed subclass, the Java object has to be an instance of that subclass's
				// Java counterpart, so creation goes by the runtime type rather than by class_ref.
				if (GetType () != typeof (EventRecurrence)) {
					SetHandle (
							JNIEnv.StartCreateInstance (GetType (), "()V"),
							JniHandleOwnership.TransferLocalRef);
					// The Java constructor runs only after SetHandle has bound the handle, so
					// callbacks made during construction can find this wrapper.
					JNIEnv.FinishCreateInstance (Handle, "()V");
					// Returns early so the class_ref path below does not create a second object.
					return;
				}

				// Constructor method ID, looked up by "<init>" and signature "()V" on first use.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// SetHandle takes over the local reference to the new instance and keeps it for
				// the wrapper's lifetime.
				SetHandle (
						JNIEnv.StartCreateInstance (class_ref, id_ctor),
						JniHandleOwnership.TransferLocalRef);
				// Completes construction by running the cached no-argument Java constructor on the
				// object just allocated.
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
			} finally {
			}
		}

		/// <summary>
		/// Resolves the Java class by its JNI name. FindClass stores the result in
		/// java_class_handle, so later calls skip the lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence", ref java_class_handle);
			}
		}
		
		/// <summary>
		/// Class used for the non-virtual calls that run the base Java code when a managed subclass
		/// invokes these methods.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() in the instance methods to choose between virtual and
		/// non-virtual dispatch.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (EventRecurrence); }
		}

		/// <summary>
		/// Cached constructor method ID; IntPtr.Zero until the first construction through
		/// class_ref.
		/// </summary>
		static IntPtr id_ctor;
		/// <summary>
		/// Cached method ID for the static Java calendarDay2Day(int).
		/// </summary>
		static IntPtr id_calendarDay2Day_I;
		/// <summary>
		/// Calls the static Java method calendarDay2Day with no instance. The result is whatever
		/// Java computes; nothing is converted on the managed side.
		/// </summary>
		public static int CalendarDay2Day (int day)
		{
			if (id_calendarDay2Day_I == IntPtr.Zero)
				id_calendarDay2Day_I = JNIEnv.GetStaticMethodID (class_ref, "calendarDay2Day", "(I)I");
			// JValue passes the int as a JNI int argument, and CallStaticIntMethod returns Java's
			// int unchanged.
			int __ret = JNIEnv.CallStaticIntMethod  (class_ref, id_calendarDay2Day_I, new JValue (day));
			return __ret;
		}
		
		/// <summary>
		/// Cached method ID for the static Java day2CalendarDay(int).
		/// </summary>
		static IntPtr id_day2CalendarDay_I;
		/// <summary>
		/// Static pass-through to Java's day2CalendarDay. Each call crosses JNI once, and only the
		/// method ID is cached.
		/// </summary>
		public static int Day2CalendarDay (int day)
		{
			if (id_day2CalendarDay_I == IntPtr.Zero)
				id_day2CalendarDay_I = JNIEnv.GetStaticMethodID (class_ref, "day2CalendarDay", "(I)I");
			// The method ID is looked up against class_ref, so the Java class must be loadable
			// before the first call.
			int __ret = JNIEnv.CallStaticIntMethod  (class_ref, id_day2CalendarDay_I, new JValue (day));
			return __ret;
		}
		
		/// <summary>
		/// Cached method ID for the static Java day2TimeDay(int).
		/// </summary>
		static IntPtr id_day2TimeDay_I;
		/// <summary>
		/// Static pass-through to Java's day2TimeDay, taking one int and returning one int.
		/// </summary>
		public static int Day2TimeDay (int day)
		{
			if (id_day2TimeDay_I == IntPtr.Zero)
				id_day2TimeDay_I = JNIEnv.GetStaticMethodID (class_ref, "day2TimeDay", "(I)I");
			// Returns the Java result directly; no check is made on the managed side.
			int __ret = JNIEnv.CallStaticIntMethod  (class_ref, id_day2TimeDay_I, new JValue (day));
			return __ret;
		}
		
		/// <summary>
		/// Delegate built once and kept in a static field, so the garbage collector cannot reclaim
		/// it while Java can still call through it.
		/// </summary>
		static Delegate cb_parse_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Named as the handler getter in the Register attribute on Parse. The runtime asks for it
		/// when Java's parse has to reach a managed override.
		/// </summary>
		static Delegate GetParse_Ljava_lang_String_Handler ()
		{
			if (cb_parse_Ljava_lang_String_ == null)
				cb_parse_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Parse_Ljava_lang_String_);
			return cb_parse_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point used when Java calls parse on an object backed by a managed subclass. It
		/// finds the managed peer, converts the Java string and calls the virtual Parse, so the
		/// override runs.
		/// </summary>
		static void n_Parse_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_recur)
		{
			// The references belong to the Java caller, so DoNotTransfer leaves them for JNI to
			// release when the call returns.
			EventRecurrence __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string recur = JNIEnv.GetString (native_recur, JniHandleOwnership.DoNotTransfer);
			// Virtual call: a managed override of Parse takes effect here.
			__this.Parse (recur);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for Java's parse(String).
		/// </summary>
		static IntPtr id_parse_Ljava_lang_String_;
		/// <summary>
		/// Calls Java's parse(String) on this object, with recur converted to a new Java string for
		/// the call.
		/// </summary>
		[Register ("parse", "(Ljava/lang/String;)V", "GetParse_Ljava_lang_String_Handler")]
		public virtual void Parse (string recur)
		{
			if (id_parse_Ljava_lang_String_ == IntPtr.Zero)
				id_parse_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "parse", "(Ljava/lang/String;)V");
			IntPtr native_recur = JNIEnv.NewString (recur);
			// When the wrapper is exactly this type, the call is virtual, so Java picks the
			// most-derived override. For a managed subclass, the call is non-virtual on
			// ThresholdClass, so base.Parse from an override runs Java's code instead of coming
			// back through Java into the same override and recursing.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_parse_Ljava_lang_String_, new JValue (native_recur));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "parse", "(Ljava/lang/String;)V"), new JValue (native_recur));
			// Releases the Java string made for the call after Java has returned.
			JNIEnv.DeleteLocalRef (native_recur);
		}
		
		/// <summary>
		/// Delegate for callbacks into RepeatsMonthlyOnDayCount, kept alive in this static field.
		/// </summary>
		static Delegate cb_repeatsMonthlyOnDayCount;
#pragma warning disable 0169
		/// <summary>
		/// Handler getter named in the Register attribute on RepeatsMonthlyOnDayCount; it builds
		/// the delegate on first request.
		/// </summary>
		static Delegate GetRepeatsMonthlyOnDayCountHandler ()
		{
			if (cb_repeatsMonthlyOnDayCount == null)
				cb_repeatsMonthlyOnDayCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_RepeatsMonthlyOnDayCount);
			return cb_repeatsMonthlyOnDayCount;
		}

		/// <summary>
		/// Java-side entry that finds the managed peer and returns its RepeatsMonthlyOnDayCount
		/// result to Java as a boolean.
		/// </summary>
		static bool n_RepeatsMonthlyOnDayCount (IntPtr jnienv, IntPtr native__this)
		{
			EventRecurrence __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RepeatsMonthlyOnDayCount ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for Java's repeatsMonthlyOnDayCount().
		/// </summary>
		static IntPtr id_repeatsMonthlyOnDayCount;
		/// <summary>
		/// Returns the boolean from Java's repeatsMonthlyOnDayCount(). The answer comes entirely
		/// from the Java object's state at the time of the call.
		/// </summary>
		[Register ("repeatsMonthlyOnDayCount", "()Z", "GetRepeatsMonthlyOnDayCountHandler")]
		public virtual bool RepeatsMonthlyOnDayCount ()
		{
			if (id_repeatsMonthlyOnDayCount == IntPtr.Zero)
				id_repeatsMonthlyOnDayCount = JNIEnv.GetMethodID (class_ref, "repeatsMonthlyOnDayCount", "()Z");
			try {
				// The same dispatch choice as Parse: virtual for this exact type, non-virtual on
				// ThresholdClass for subclasses. The non-virtual path looks its method ID up on
				// every call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_repeatsMonthlyOnDayCount);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "repeatsMonthlyOnDayCount", "()Z"));
			} finally {
			}
		}
		
		/// <summary>
		/// Delegate for callbacks into RepeatsOnEveryWeekDay, stored so it outlives the
		/// registration call.
		/// </summary>
		static Delegate cb_repeatsOnEveryWeekDay;
#pragma warning disable 0169
		/// <summary>
		/// Handler getter named in the Register attribute on RepeatsOnEveryWeekDay.
		/// </summary>
		static Delegate GetRepeatsOnEveryWeekDayHandler ()
		{
			if (cb_repeatsOnEveryWeekDay == null)
				cb_repeatsOnEveryWeekDay = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_RepeatsOnEveryWeekDay);
			return cb_repeatsOnEveryWeekDay;
		}

		/// <summary>
		/// Java-side entry that forwards to the managed RepeatsOnEveryWeekDay, so an override in a
		/// subclass answers Java's call.
		/// </summary>
		static bool n_RepeatsOnEveryWeekDay (IntPtr jnienv, IntPtr native__this)
		{
			EventRecurrence __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RepeatsOnEveryWeekDay ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for Java's repeatsOnEveryWeekDay().
		/// </summary>
		static IntPtr id_repeatsOnEveryWeekDay;
		/// <summary>
		/// Returns Java's repeatsOnEveryWeekDay() result, read from the object's current fields at
		/// the time of the call.
		/// </summary>
		[Register ("repeatsOnEveryWeekDay", "()Z", "GetRepeatsOnEveryWeekDayHandler")]
		public virtual bool RepeatsOnEveryWeekDay ()
		{
			if (id_repeatsOnEveryWeekDay == IntPtr.Zero)
				id_repeatsOnEveryWeekDay = JNIEnv.GetMethodID (class_ref, "repeatsOnEveryWeekDay", "()Z");
			try {
				// Chooses virtual or non-virtual dispatch by comparing the runtime type with
				// ThresholdType, as Parse does.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod  (Handle, id_repeatsOnEveryWeekDay);
				else
					return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "repeatsOnEveryWeekDay", "()Z"));
			} finally {
			}
		}
		
		/// <summary>
		/// Delegate for callbacks into SetStartDate.
		/// </summary>
		static Delegate cb_setStartDate_Landroid_text_format_Time_;
#pragma warning disable 0169
		/// <summary>
		/// Handler getter named in the Register attribute on SetStartDate.
		/// </summary>
		static Delegate GetSetStartDate_Landroid_text_format_Time_Handler ()
		{
			if (cb_setStartDate_Landroid_text_format_Time_ == null)
				cb_setStartDate_Landroid_text_format_Time_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetStartDate_Landroid_text_format_Time_);
			return cb_setStartDate_Landroid_text_format_Time_;
		}

		/// <summary>
		/// Java-side entry: wraps native_date as a managed Time and passes it to the virtual
		/// SetStartDate.
		/// </summary>
		static void n_SetStartDate_Landroid_text_format_Time_ (IntPtr jnienv, IntPtr native__this, IntPtr native_date)
		{
			EventRecurrence __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer, because the Time reference belongs to the Java caller's frame.
			global::Android.Text.Format.Time date = global::Java.Lang.Object.GetObject<global::Android.Text.Format.Time> (native_date, JniHandleOwnership.DoNotTransfer);
			__this.SetStartDate (date);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for Java's setStartDate(Time).
		/// </summary>
		static IntPtr id_setStartDate_Landroid_text_format_Time_;
		/// <summary>
		/// Calls Java's setStartDate(Time) instead of writing startDate directly, so whatever the
		/// Java method does besides storing the value also runs. The StartDate property setter
		/// writes the field alone.
		/// </summary>
		[Register ("setStartDate", "(Landroid/text/format/Time;)V", "GetSetStartDate_Landroid_text_format_Time_Handler")]
		public virtual void SetStartDate (global::Android.Text.Format.Time date)
		{
			if (id_setStartDate_Landroid_text_format_Time_ == IntPtr.Zero)
				id_setStartDate_Landroid_text_format_Time_ = JNIEnv.GetMethodID (class_ref, "setStartDate", "(Landroid/text/format/Time;)V");
			// Gets a local reference to the Time's Java object to pass as the argument.
			IntPtr native_date = JNIEnv.ToLocalJniHandle (date);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_setStartDate_Landroid_text_format_Time_, new JValue (native_date));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setStartDate", "(Landroid/text/format/Time;)V"), new JValue (native_date));
			// Deletes the argument's local reference once the Java call returns.
			JNIEnv.DeleteLocalRef (native_date);
		}
		
		/// <summary>
		/// Cached method ID for the static Java timeDay2Day(int).
		/// </summary>
		static IntPtr id_timeDay2Day_I;
		/// <summary>
		/// Static pass-through to Java's timeDay2Day, taking and returning an int.
		/// </summary>
		public static int TimeDay2Day (int day)
		{
			if (id_timeDay2Day_I == IntPtr.Zero)
				id_timeDay2Day_I = JNIEnv.GetStaticMethodID (class_ref, "timeDay2Day", "(I)I");
			// Calls against class_ref with no instance, so no EventRecurrence object is needed.
			int __ret = JNIEnv.CallStaticIntMethod  (class_ref, id_timeDay2Day_I, new JValue (day));
			return __ret;
		}

		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "InvalidFormatException", DoNotGenerateAcw=true)]
		public class InvalidFormatException : global::Java.Lang.RuntimeException {
			
			/// <summary>
			/// The only constructor wraps an existing Java reference, so this type represents
			/// exceptions raised on the Java side and cannot be created on its own from C#.
			/// </summary>
			protected InvalidFormatException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
			}
			
		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseByDay", DoNotGenerateAcw=true)]
		public partial class ParseByDay : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// The new modifier hides PartParser's slot, so ParseByDay caches its own Java class
			/// rather than sharing the base class's handle.
			/// </summary>
			internal static new IntPtr java_class_handle;
			/// <summary>
			/// Method ID slot for parsePart on ParseByDay; IntPtr.Zero until assigned.
			/// </summary>
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wraps an existing Java ParseByDay; it has no constructor that creates a Java object.
			/// </summary>
			protected ParseByDay (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseByDay's own nested Java class, which is named with '$'; FindClass
			/// caches it in this class's java_class_handle.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByDay", ref java_class_handle);
				}
			}
			
			/// <summary>
			/// Non-virtual calls from managed subclasses of ParseByDay target this Java class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (ParseByDay); }
			}

			/// <summary>
			/// Delegate for Java calls to parsePart on managed ParseByDay subclasses, kept alive
			/// statically.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			/// <summary>
			/// Builds the delegate once, the first time the runtime asks for it.
			/// </summary>
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Called when Java invokes parsePart. It converts p0 to a string and p1 to the
			/// EventRecurrence peer, then returns the int from the managed ParsePart to Java.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				// Every argument is borrowed from the Java caller, so DoNotTransfer is used
				// throughout.
				ParseByDay __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseByDay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseByHour", DoNotGenerateAcw=true)]
		public partial class ParseByHour : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// ParseByHour keeps its own class handle, hiding the one inherited from PartParser.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseByHour.
			/// </summary>
			protected ParseByHour (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Looks up the nested Java class for ParseByHour and stores it in this class's own
			/// handle.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByHour", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseByHour; a managed subclass of it compares unequal and takes
			/// the non-virtual path.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseByHour); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseByHour.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Forwards Java's parsePart call to ParseByHour's managed ParsePart and passes the int
			/// result back unchanged.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseByHour __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseByHour> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseByMinute", DoNotGenerateAcw=true)]
		public partial class ParseByMinute : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseByMinute.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseByMinute.
			/// </summary>
			protected ParseByMinute (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves the nested Java class for ParseByMinute on first use and caches it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByMinute", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseByMinute.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseByMinute); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseByMinute.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Converts both Java arguments and calls ParseByMinute's ParsePart, returning its int
			/// to Java.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseByMinute __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseByMinute> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseByMonth", DoNotGenerateAcw=true)]
		public partial class ParseByMonth : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseByMonth.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseByMonth.
			/// </summary>
			protected ParseByMonth (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseByMonth's nested Java class and caches it in the handle above.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByMonth", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseByMonth.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseByMonth); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseByMonth.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Java-side entry for ParseByMonth. p1 resolves to the managed EventRecurrence wrapper
			/// for the same Java object.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseByMonth __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseByMonth> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseByMonthDay", DoNotGenerateAcw=true)]
		public partial class ParseByMonthDay : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseByMonthDay.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseByMonthDay.
			/// </summary>
			protected ParseByMonthDay (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseByMonthDay's nested Java class on first use.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByMonthDay", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseByMonthDay.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseByMonthDay); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseByMonthDay.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Forwards Java's parsePart to ParseByMonthDay's managed ParsePart.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseByMonthDay __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseByMonthDay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseBySecond", DoNotGenerateAcw=true)]
		public partial class ParseBySecond : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseBySecond.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseBySecond.
			/// </summary>
			protected ParseBySecond (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseBySecond's nested Java class and caches it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseBySecond", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseBySecond.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseBySecond); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseBySecond.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Java-side entry for ParseBySecond, returning the managed int result.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseBySecond __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseBySecond> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseBySetPos", DoNotGenerateAcw=true)]
		public partial class ParseBySetPos : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseBySetPos.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseBySetPos.
			/// </summary>
			protected ParseBySetPos (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseBySetPos's nested Java class on first use.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseBySetPos", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseBySetPos.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseBySetPos); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseBySetPos.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Forwards Java's parsePart to ParseBySetPos's managed ParsePart.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseBySetPos __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseBySetPos> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseByWeekNo", DoNotGenerateAcw=true)]
		public partial class ParseByWeekNo : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseByWeekNo.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseByWeekNo.
			/// </summary>
			protected ParseByWeekNo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseByWeekNo's nested Java class and caches it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByWeekNo", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseByWeekNo.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseByWeekNo); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseByWeekNo.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Java-side entry for ParseByWeekNo.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseByWeekNo __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseByWeekNo> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseByYearDay", DoNotGenerateAcw=true)]
		public partial class ParseByYearDay : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseByYearDay.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseByYearDay.
			/// </summary>
			protected ParseByYearDay (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseByYearDay's nested Java class on first use.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByYearDay", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseByYearDay.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseByYearDay); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseByYearDay.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Forwards Java's parsePart to ParseByYearDay's managed ParsePart.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseByYearDay __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseByYearDay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseCount", DoNotGenerateAcw=true)]
		public partial class ParseCount : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseCount.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseCount.
			/// </summary>
			protected ParseCount (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseCount's nested Java class and caches it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseCount", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseCount.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseCount); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseCount.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Java-side entry for ParseCount, returning the managed int result.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseCount __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseCount> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseFreq", DoNotGenerateAcw=true)]
		public partial class ParseFreq : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseFreq.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseFreq.
			/// </summary>
			protected ParseFreq (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseFreq's nested Java class on first use.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseFreq", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseFreq.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseFreq); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseFreq.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Forwards Java's parsePart to ParseFreq's managed ParsePart.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseFreq __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseFreq> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseInterval", DoNotGenerateAcw=true)]
		public partial class ParseInterval : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseInterval.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseInterval.
			/// </summary>
			protected ParseInterval (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseInterval's nested Java class and caches it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseInterval", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseInterval.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseInterval); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseInterval.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Java-side entry for ParseInterval.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseInterval __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseInterval> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseUntil", DoNotGenerateAcw=true)]
		public partial class ParseUntil : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseUntil.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;

			/// <summary>
			/// Wrapping constructor for an existing Java ParseUntil.
			/// </summary>
			protected ParseUntil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseUntil's nested Java class on first use.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseUntil", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseUntil.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseUntil); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseUntil.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Forwards Java's parsePart to ParseUntil's managed ParsePart.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseUntil __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseUntil> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "ParseWkst", DoNotGenerateAcw=true)]
		public partial class ParseWkst : BetterPickers.RecurrencePickers.EventRecurrence.PartParser {
			
			/// <summary>
			/// Class handle slot that belongs only to ParseWkst.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Wrapping constructor for an existing Java ParseWkst.
			/// </summary>
			protected ParseWkst (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves ParseWkst's nested Java class and caches it.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseWkst", ref java_class_handle);
				}
			}
			
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			/// <summary>
			/// ThresholdType for ParseWkst.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (ParseWkst); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks aimed at ParseWkst.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Java-side entry for ParseWkst, returning the managed int result.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				ParseWkst __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.ParseWkst> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "PartParser", DoNotGenerateAcw=true)]
		public abstract partial class PartParser : global::Java.Lang.Object {
			
			/// <summary>
			/// Class handle slot for the abstract PartParser; each parser class above hides it with
			/// a slot of its own.
			/// </summary>
			internal static new IntPtr java_class_handle;
			static IntPtr id_parseIntRange_Ljava_lang_String_IIZ;
			static IntPtr id_parseNumberList_Ljava_lang_String_IIZ;
			
			/// <summary>
			/// Every concrete parser supplies this method. The Register attribute ties it to Java's
			/// parsePart(String, EventRecurrence) returning int and names the handler getter used
			/// for callbacks.
			/// </summary>
			[Register ("parsePart", "(Ljava/lang/String;Lcom/zennovia/betterpickers/recurrencepicker/EventRecurrence;)I", "GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler")]
			public abstract int ParsePart (string p0, BetterPickers.RecurrencePickers.EventRecurrence p1);
			
			/// <summary>
			/// Wrapping constructor used by subclasses and by PartParserInvoker.
			/// </summary>
			protected PartParser (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// Resolves the abstract Java PartParser class itself, not any one of its subclasses.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$PartParser", ref java_class_handle);
				}
			}
			
			/// <summary>
			/// Non-virtual calls from managed PartParser subclasses target this Java class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (PartParser); }
			}

			/// <summary>
			/// Static delegate for parsePart callbacks on managed PartParser subclasses.
			/// </summary>
			static Delegate cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
#pragma warning disable 0169
			static Delegate GetParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_Handler ()
			{
				if (cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ == null)
					cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, int>) n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_);
				return cb_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			}

			/// <summary>
			/// Routes Java's parsePart to the abstract managed ParsePart, so whichever managed
			/// subclass backs the object handles the call.
			/// </summary>
			static int n_ParsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				PartParser __this = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence.PartParser> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				BetterPickers.RecurrencePickers.EventRecurrence p1 = global::Java.Lang.Object.GetObject<BetterPickers.RecurrencePickers.EventRecurrence> (native_p1, JniHandleOwnership.DoNotTransfer);
				int __ret = __this.ParsePart (p0, p1);
				return __ret;
			}
#pragma warning restore 0169

		}
		
		[global::Android.Runtime.RegisterAttribute("com/zennovia/betterpickers/recurrencepicker/EventRecurrence$" +
		                                           "PartParser", DoNotGenerateAcw=true)]
		internal partial class PartParserInvoker : PartParser {
			
			/// <summary>
			/// Method ID slot for parsePart on the invoker; IntPtr.Zero until assigned.
			/// </summary>
			static IntPtr id_parsePart_Ljava_lang_String_Lcom_zennovia_betterpickers_recurrencepicker_EventRecurrence_;
			
			/// <summary>
			/// Public constructor that lets the runtime wrap a Java PartParser whose concrete
			/// managed type is unknown, because the abstract PartParser itself cannot be
			/// instantiated.
			/// </summary>
			public PartParserInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}
			/// <summary>
			/// Reports PartParserInvoker rather than PartParser, so dispatch compares against the
			/// invoker's own type.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get { return typeof (PartParserInvoker); }
			}

		}
	}
}
