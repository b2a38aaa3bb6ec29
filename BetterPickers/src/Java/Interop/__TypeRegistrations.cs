#pragma warning disable 1591
namespace Java.Interop {
    /// <summary>
    /// Holds only static state: one lazily built mapping table per Java package, kept for the life
    /// of the process and shared by every lookup into that package.
    /// </summary>
    internal class __TypeRegistrations {
        /// <summary>
        /// Cache for the root package's table. It stays null until the root lookup first runs, and
        /// that lookup reuses the same array afterwards. The next ten fields follow the same
        /// pattern, one for each remaining prefix passed in RegisterPackages.
        /// </summary>
        static string[] package_com_zennovia_betterpickers_mappings;
        static string[] package_com_zennovia_betterpickers_calendardatepicker_mappings;
        static string[] package_com_zennovia_betterpickers_datepicker_mappings;
        static string[] package_com_zennovia_betterpickers_expirationpicker_mappings;
        static string[] package_com_zennovia_betterpickers_hmspicker_mappings;
        static string[] package_com_zennovia_betterpickers_numberpicker_mappings;
        static string[] package_com_zennovia_betterpickers_radialtimepicker_mappings;
        static string[] package_com_zennovia_betterpickers_recurrencepicker_mappings;
        static string[] package_com_zennovia_betterpickers_timepicker_mappings;
        static string[] package_com_zennovia_betterpickers_timezonepicker_mappings;
        static string[] package_com_zennovia_betterpickers_widget_mappings;

        /// <summary>
        /// Only registers the prefixes and lookup delegates; it builds no tables. Each table
        /// appears the first time a name from its package is looked up.
        /// </summary>
        public static void RegisterPackages ()
        {
            // The two arrays are paired by index: the first prefix goes with the first lookup, and
            // so on. To add a package, insert its prefix and its lookup at the same position in
            // both arrays. Otherwise names from one package would be searched in another package's
            // table.
            TypeManager.RegisterPackages (
                new string[]{
                    "com/zennovia/betterpickers",
                    "com/zennovia/betterpickers/calendardatepicker",
                    "com/zennovia/betterpickers/datepicker",
                    "com/zennovia/betterpickers/expirationpicker",
                    "com/zennovia/betterpickers/hmspicker",
                    "com/zennovia/betterpickers/numberpicker",
                    "com/zennovia/betterpickers/radialtimepicker",
                    "com/zennovia/betterpickers/recurrencepicker",
                    "com/zennovia/betterpickers/timepicker",
                    "com/zennovia/betterpickers/timezonepicker",
                    "com/zennovia/betterpickers/widget",
                },
                new System.Converter<string, System.Type> [] {
                    lookup_com_zennovia_betterpickers_package,
                    lookup_com_zennovia_betterpickers_calendardatepicker_package,
                    lookup_com_zennovia_betterpickers_datepicker_package,
                    lookup_com_zennovia_betterpickers_expirationpicker_package,
                    lookup_com_zennovia_betterpickers_hmspicker_package,
                    lookup_com_zennovia_betterpickers_numberpicker_package,
                    lookup_com_zennovia_betterpickers_radialtimepicker_package,
                    lookup_com_zennovia_betterpickers_recurrencepicker_package,
                    lookup_com_zennovia_betterpickers_timepicker_package,
                    lookup_com_zennovia_betterpickers_timezonepicker_package,
                    lookup_com_zennovia_betterpickers_widget_package,
                }
            );
        }

        /// <summary>
        /// Shared by all eleven package lookups. mappings is the caller's table and javaType is the
        /// slash-separated Java class name. For example, a name ending in hmspicker/HmsView finds
        /// the entry whose managed half is BetterPickers.HmsPickers.HmsView, and that string is
        /// what reaches Type.GetType.
        /// </summary>
        static System.Type Lookup (string[] mappings, string javaType)
        {
            // t is the managed type name paired with javaType in mappings, or null when the table
            // has no entry for that Java name.
            string t = TypeManager.LookupTypeMapping (mappings, javaType);
            // The null check is needed because Type.GetType throws ArgumentNullException on a null
            // name. Given a name, this one-argument overload returns null when the type is not
            // found instead of throwing. Because the names carry no assembly, it searches only the
            // calling assembly and the core library, so the mapped types must live in this class's
            // assembly.
            return t == null ? null : System.Type.GetType (t);
        }

        /// <summary>
        /// Lookup for the root package; klass is the slash-separated Java name such as
        /// "com/zennovia/betterpickers/Utils".
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_package (string klass)
        {
            // The table is built on the first call only; later calls go straight to Lookup with
            // the cached array. The root Utils entry maps to BetterPickers.Utils, which is a
            // different type from the recurrence picker's Utils, because each entry is keyed by
            // the full Java path.
            if (package_com_zennovia_betterpickers_mappings == null) {
                package_com_zennovia_betterpickers_mappings = new string[] {
                    "com/zennovia/betterpickers/BuildConfig:BetterPickers.BuildConfig",
                    "com/zennovia/betterpickers/HapticFeedbackController:BetterPickers.HapticFeedbackController",
                    "com/zennovia/betterpickers/TouchExplorationHelper:BetterPickers.TouchExplorationHelper",
                    "com/zennovia/betterpickers/Utils:BetterPickers.Utils",
                };
            }
            // Returns null for any class not among these four entries, including a sub-package
            // class if one is ever passed here.
            return Lookup (package_com_zennovia_betterpickers_mappings, klass);
        }

        /// <summary>
        /// Resolves the calendar date picker package from a table of thirteen entries. Three of
        /// them are nested Java classes: DayPickerView$ScrollStateRunnable,
        /// MonthAdapter$CalendarDay and YearPickerView$YearAdapter. Each is mapped to a managed
        /// name that has a slash where the Java name has a dollar sign.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_calendardatepicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_calendardatepicker_mappings == null) {
                // Each entry joins a Java class name and a managed type name with a colon. The
                // Java half must match the klass value exactly, including case and the dollar sign
                // of a nested class. The managed half is the string that Type.GetType receives.
                package_com_zennovia_betterpickers_calendardatepicker_mappings = new string[] {
                    "com/zennovia/betterpickers/calendardatepicker/AccessibleDateAnimator:BetterPickers.CalendarDatePickers.AccessibleDateAnimator",
                    "com/zennovia/betterpickers/calendardatepicker/CalendarDatePickerDialog:BetterPickers.CalendarDatePickers.CalendarDatePickerDialog",
                    "com/zennovia/betterpickers/calendardatepicker/DayPickerView:BetterPickers.CalendarDatePickers.DayPickerView",
                    "com/zennovia/betterpickers/calendardatepicker/DayPickerView$ScrollStateRunnable:BetterPickers.CalendarDatePickers.DayPickerView/ScrollStateRunnable",
                    "com/zennovia/betterpickers/calendardatepicker/MonthAdapter:BetterPickers.CalendarDatePickers.MonthAdapter",
                    "com/zennovia/betterpickers/calendardatepicker/MonthAdapter$CalendarDay:BetterPickers.CalendarDatePickers.MonthAdapter/CalendarDay",
                    "com/zennovia/betterpickers/calendardatepicker/MonthView:BetterPickers.CalendarDatePickers.MonthView",
                    "com/zennovia/betterpickers/calendardatepicker/SimpleDayPickerView:BetterPickers.CalendarDatePickers.SimpleDayPickerView",
                    "com/zennovia/betterpickers/calendardatepicker/SimpleMonthAdapter:BetterPickers.CalendarDatePickers.SimpleMonthAdapter",
                    "com/zennovia/betterpickers/calendardatepicker/SimpleMonthView:BetterPickers.CalendarDatePickers.SimpleMonthView",
                    "com/zennovia/betterpickers/calendardatepicker/TextViewWithCircularIndicator:BetterPickers.CalendarDatePickers.TextViewWithCircularIndicator",
                    "com/zennovia/betterpickers/calendardatepicker/YearPickerView:BetterPickers.CalendarDatePickers.YearPickerView",
                    "com/zennovia/betterpickers/calendardatepicker/YearPickerView$YearAdapter:BetterPickers.CalendarDatePickers.YearPickerView/YearAdapter",
                };
            }
            // Like every lookup here, this returns null rather than throwing for an unknown name,
            // so callers must handle a null Type.
            return Lookup (package_com_zennovia_betterpickers_calendardatepicker_mappings, klass);
        }

        /// <summary>
        /// Six entries for the date picker package. Besides DatePicker itself, its nested
        /// KeyboardPagerAdapter and SavedState classes get entries of their own, because a nested
        /// Java class is a separate name and would otherwise resolve to null.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_datepicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_datepicker_mappings == null) {
                package_com_zennovia_betterpickers_datepicker_mappings = new string[] {
                    "com/zennovia/betterpickers/datepicker/DatePicker:BetterPickers.DatePickers.DatePicker",
                    "com/zennovia/betterpickers/datepicker/DatePicker$KeyboardPagerAdapter:BetterPickers.DatePickers.DatePicker/KeyboardPagerAdapter",
                    "com/zennovia/betterpickers/datepicker/DatePicker$SavedState:BetterPickers.DatePickers.DatePicker/SavedState",
                    "com/zennovia/betterpickers/datepicker/DatePickerBuilder:BetterPickers.DatePickers.DatePickerBuilder",
                    "com/zennovia/betterpickers/datepicker/DatePickerDialogFragment:BetterPickers.DatePickers.DatePickerDialogFragment",
                    "com/zennovia/betterpickers/datepicker/DateView:BetterPickers.DatePickers.DateView",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_datepicker_mappings, klass);
        }

        /// <summary>
        /// Mirrors the date picker table: six entries with the same nested KeyboardPagerAdapter and
        /// SavedState pair, but under their own Java path and managed namespace. The two SavedState
        /// classes therefore never collide.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_expirationpicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_expirationpicker_mappings == null) {
                package_com_zennovia_betterpickers_expirationpicker_mappings = new string[] {
                    "com/zennovia/betterpickers/expirationpicker/ExpirationPicker:BetterPickers.ExpirationPickers.ExpirationPicker",
                    "com/zennovia/betterpickers/expirationpicker/ExpirationPicker$KeyboardPagerAdapter:BetterPickers.ExpirationPickers.ExpirationPicker/KeyboardPagerAdapter",
                    "com/zennovia/betterpickers/expirationpicker/ExpirationPicker$SavedState:BetterPickers.ExpirationPickers.ExpirationPicker/SavedState",
                    "com/zennovia/betterpickers/expirationpicker/ExpirationPickerBuilder:BetterPickers.ExpirationPickers.ExpirationPickerBuilder",
                    "com/zennovia/betterpickers/expirationpicker/ExpirationPickerDialogFragment:BetterPickers.ExpirationPickers.ExpirationPickerDialogFragment",
                    "com/zennovia/betterpickers/expirationpicker/ExpirationView:BetterPickers.ExpirationPickers.ExpirationView",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_expirationpicker_mappings, klass);
        }

        /// <summary>
        /// Five entries for the hmspicker package. HmsPicker has a nested SavedState entry but,
        /// unlike the date and expiration pickers, no KeyboardPagerAdapter.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_hmspicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_hmspicker_mappings == null) {
                package_com_zennovia_betterpickers_hmspicker_mappings = new string[] {
                    "com/zennovia/betterpickers/hmspicker/HmsPicker:BetterPickers.HmsPickers.HmsPicker",
                    "com/zennovia/betterpickers/hmspicker/HmsPicker$SavedState:BetterPickers.HmsPickers.HmsPicker/SavedState",
                    "com/zennovia/betterpickers/hmspicker/HmsPickerBuilder:BetterPickers.HmsPickers.HmsPickerBuilder",
                    "com/zennovia/betterpickers/hmspicker/HmsPickerDialogFragment:BetterPickers.HmsPickers.HmsPickerDialogFragment",
                    "com/zennovia/betterpickers/hmspicker/HmsView:BetterPickers.HmsPickers.HmsView",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_hmspicker_mappings, klass);
        }

        /// <summary>
        /// Six entries for the number picker package, including its nested SavedState class and
        /// NumberPickerErrorTextView.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_numberpicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_numberpicker_mappings == null) {
                package_com_zennovia_betterpickers_numberpicker_mappings = new string[] {
                    "com/zennovia/betterpickers/numberpicker/NumberPicker:BetterPickers.NumberPickers.NumberPicker",
                    "com/zennovia/betterpickers/numberpicker/NumberPicker$SavedState:BetterPickers.NumberPickers.NumberPicker/SavedState",
                    "com/zennovia/betterpickers/numberpicker/NumberPickerBuilder:BetterPickers.NumberPickers.NumberPickerBuilder",
                    "com/zennovia/betterpickers/numberpicker/NumberPickerDialogFragment:BetterPickers.NumberPickers.NumberPickerDialogFragment",
                    "com/zennovia/betterpickers/numberpicker/NumberPickerErrorTextView:BetterPickers.NumberPickers.NumberPickerErrorTextView",
                    "com/zennovia/betterpickers/numberpicker/NumberView:BetterPickers.NumberPickers.NumberView",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_numberpicker_mappings, klass);
        }

        /// <summary>
        /// Ten entries for the radial time picker package. RadialSelectorView and RadialTextsView
        /// each nest a class named InvalidateUpdateListener. The outer-class prefix in each key
        /// keeps the two apart, and they map to two different managed nested types.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_radialtimepicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_radialtimepicker_mappings == null) {
                package_com_zennovia_betterpickers_radialtimepicker_mappings = new string[] {
                    "com/zennovia/betterpickers/radialtimepicker/AmPmCirclesView:BetterPickers.RadialTimePickers.AmPmCirclesView",
                    "com/zennovia/betterpickers/radialtimepicker/CircleView:BetterPickers.RadialTimePickers.CircleView",
                    "com/zennovia/betterpickers/radialtimepicker/RadialPickerLayout:BetterPickers.RadialTimePickers.RadialPickerLayout",
                    "com/zennovia/betterpickers/radialtimepicker/RadialSelectorView:BetterPickers.RadialTimePickers.RadialSelectorView",
                    "com/zennovia/betterpickers/radialtimepicker/RadialSelectorView$InvalidateUpdateListener:BetterPickers.RadialTimePickers.RadialSelectorView/InvalidateUpdateListener",
                    "com/zennovia/betterpickers/radialtimepicker/RadialTextsView:BetterPickers.RadialTimePickers.RadialTextsView",
                    "com/zennovia/betterpickers/radialtimepicker/RadialTextsView$InvalidateUpdateListener:BetterPickers.RadialTimePickers.RadialTextsView/InvalidateUpdateListener",
                    "com/zennovia/betterpickers/radialtimepicker/RadialTimePickerDialog:BetterPickers.RadialTimePickers.RadialTimePickerDialog",
                    "com/zennovia/betterpickers/radialtimepicker/RadialTimePickerDialog$KeyboardListener:BetterPickers.RadialTimePickers.RadialTimePickerDialog/KeyboardListener",
                    "com/zennovia/betterpickers/radialtimepicker/RadialTimePickerDialog$Node:BetterPickers.RadialTimePickers.RadialTimePickerDialog/Node",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_radialtimepicker_mappings, klass);
        }

        /// <summary>
        /// The largest table, with twenty-five entries. Sixteen of them are classes nested in
        /// EventRecurrence, running from InvalidFormatException to PartParser.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_recurrencepicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_recurrencepicker_mappings == null) {
                // One key is the Java nested class minMaxTextWatcher, whose managed name is
                // MinMaxTextWatcher. The key keeps the Java spelling with its lowercase first
                // letter, so a lookup must pass the name exactly as Java reports it.
                package_com_zennovia_betterpickers_recurrencepicker_mappings = new string[] {
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence:BetterPickers.RecurrencePickers.EventRecurrence",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$InvalidFormatException:BetterPickers.RecurrencePickers.EventRecurrence/InvalidFormatException",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByDay:BetterPickers.RecurrencePickers.EventRecurrence/ParseByDay",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByHour:BetterPickers.RecurrencePickers.EventRecurrence/ParseByHour",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByMinute:BetterPickers.RecurrencePickers.EventRecurrence/ParseByMinute",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByMonth:BetterPickers.RecurrencePickers.EventRecurrence/ParseByMonth",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByMonthDay:BetterPickers.RecurrencePickers.EventRecurrence/ParseByMonthDay",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseBySecond:BetterPickers.RecurrencePickers.EventRecurrence/ParseBySecond",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseBySetPos:BetterPickers.RecurrencePickers.EventRecurrence/ParseBySetPos",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByWeekNo:BetterPickers.RecurrencePickers.EventRecurrence/ParseByWeekNo",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseByYearDay:BetterPickers.RecurrencePickers.EventRecurrence/ParseByYearDay",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseCount:BetterPickers.RecurrencePickers.EventRecurrence/ParseCount",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseFreq:BetterPickers.RecurrencePickers.EventRecurrence/ParseFreq",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseInterval:BetterPickers.RecurrencePickers.EventRecurrence/ParseInterval",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseUntil:BetterPickers.RecurrencePickers.EventRecurrence/ParseUntil",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$ParseWkst:BetterPickers.RecurrencePickers.EventRecurrence/ParseWkst",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrence$PartParser:BetterPickers.RecurrencePickers.EventRecurrence/PartParser",
                    "com/zennovia/betterpickers/recurrencepicker/EventRecurrenceFormatter:BetterPickers.RecurrencePickers.EventRecurrenceFormatter",
                    "com/zennovia/betterpickers/recurrencepicker/LinearLayoutWithMaxWidth:BetterPickers.RecurrencePickers.LinearLayoutWithMaxWidth",
                    "com/zennovia/betterpickers/recurrencepicker/RecurrencePickerDialog:BetterPickers.RecurrencePickers.RecurrencePickerDialog",
                    "com/zennovia/betterpickers/recurrencepicker/RecurrencePickerDialog$EndSpinnerAdapter:BetterPickers.RecurrencePickers.RecurrencePickerDialog/EndSpinnerAdapter",
                    "com/zennovia/betterpickers/recurrencepicker/RecurrencePickerDialog$minMaxTextWatcher:BetterPickers.RecurrencePickers.RecurrencePickerDialog/MinMaxTextWatcher",
                    "com/zennovia/betterpickers/recurrencepicker/RecurrencePickerDialog$RecurrenceModel:BetterPickers.RecurrencePickers.RecurrencePickerDialog/RecurrenceModel",
                    "com/zennovia/betterpickers/recurrencepicker/Utils:BetterPickers.RecurrencePickers.Utils",
                    "com/zennovia/betterpickers/recurrencepicker/WeekButton:BetterPickers.RecurrencePickers.WeekButton",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_recurrencepicker_mappings, klass);
        }

        /// <summary>
        /// Five entries for the time picker package: TimePicker, its nested SavedState, the
        /// builder, the dialog fragment and TimerView.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_timepicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_timepicker_mappings == null) {
                package_com_zennovia_betterpickers_timepicker_mappings = new string[] {
                    "com/zennovia/betterpickers/timepicker/TimePicker:BetterPickers.TimePickers.TimePicker",
                    "com/zennovia/betterpickers/timepicker/TimePicker$SavedState:BetterPickers.TimePickers.TimePicker/SavedState",
                    "com/zennovia/betterpickers/timepicker/TimePickerBuilder:BetterPickers.TimePickers.TimePickerBuilder",
                    "com/zennovia/betterpickers/timepicker/TimePickerDialogFragment:BetterPickers.TimePickers.TimePickerDialogFragment",
                    "com/zennovia/betterpickers/timepicker/TimerView:BetterPickers.TimePickers.TimerView",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_timepicker_mappings, klass);
        }

        /// <summary>
        /// Eleven entries for the time zone picker package. TimeZoneFilterTypeAdapter and
        /// TimeZoneResultAdapter both nest a class named ViewHolder, told apart by the outer-class
        /// prefix. The managed TimeZoneInfo here sits in the TimeZonePickers namespace, so it is a
        /// separate type from System.TimeZoneInfo.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_timezonepicker_package (string klass)
        {
            if (package_com_zennovia_betterpickers_timezonepicker_mappings == null) {
                package_com_zennovia_betterpickers_timezonepicker_mappings = new string[] {
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneData:BetterPickers.TimeZonePickers.TimeZoneData",
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneFilterTypeAdapter:BetterPickers.TimeZonePickers.TimeZoneFilterTypeAdapter",
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneFilterTypeAdapter$ArrayFilter:BetterPickers.TimeZonePickers.TimeZoneFilterTypeAdapter/ArrayFilter",
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneFilterTypeAdapter$FilterTypeResult:BetterPickers.TimeZonePickers.TimeZoneFilterTypeAdapter/FilterTypeResult",
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneFilterTypeAdapter$ViewHolder:BetterPickers.TimeZonePickers.TimeZoneFilterTypeAdapter/ViewHolder",
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneInfo:BetterPickers.TimeZonePickers.TimeZoneInfo",
                    "com/zennovia/betterpickers/timezonepicker/TimeZonePickerDialog:BetterPickers.TimeZonePickers.TimeZonePickerDialog",
                    "com/zennovia/betterpickers/timezonepicker/TimeZonePickerUtils:BetterPickers.TimeZonePickers.TimeZonePickerUtils",
                    "com/zennovia/betterpickers/timezonepicker/TimeZonePickerView:BetterPickers.TimeZonePickers.TimeZonePickerView",
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneResultAdapter:BetterPickers.TimeZonePickers.TimeZoneResultAdapter",
                    "com/zennovia/betterpickers/timezonepicker/TimeZoneResultAdapter$ViewHolder:BetterPickers.TimeZonePickers.TimeZoneResultAdapter/ViewHolder",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_timezonepicker_mappings, klass);
        }

        /// <summary>
        /// Seven entries for the widget package. UnderlinePageIndicatorPicker$SavedState is its
        /// only nested class.
        /// </summary>
        static System.Type lookup_com_zennovia_betterpickers_widget_package (string klass)
        {
            if (package_com_zennovia_betterpickers_widget_mappings == null) {
                package_com_zennovia_betterpickers_widget_mappings = new string[] {
                    "com/zennovia/betterpickers/widget/AccessibleLinearLayout:BetterPickers.Widgets.AccessibleLinearLayout",
                    "com/zennovia/betterpickers/widget/AccessibleTextView:BetterPickers.Widgets.AccessibleTextView",
                    "com/zennovia/betterpickers/widget/AutoScrollHorizontalScrollView:BetterPickers.Widgets.AutoScrollHorizontalScrollView",
                    "com/zennovia/betterpickers/widget/PickerLinearLayout:BetterPickers.Widgets.PickerLinearLayout",
                    "com/zennovia/betterpickers/widget/UnderlinePageIndicatorPicker:BetterPickers.Widgets.UnderlinePageIndicatorPicker",
                    "com/zennovia/betterpickers/widget/UnderlinePageIndicatorPicker$SavedState:BetterPickers.Widgets.UnderlinePageIndicatorPicker/SavedState",
                    "com/zennovia/betterpickers/widget/ZeroTopPaddingTextView:BetterPickers.Widgets.ZeroTopPaddingTextView",
                };
            }
            return Lookup (package_com_zennovia_betterpickers_widget_mappings, klass);
        }

    }
}
