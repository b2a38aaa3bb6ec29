/*
 * Adapts a C# callback to the Java date-set handler interface, so a plain delegate can receive the
 * chosen reference, year, month and day.
 */
using System;
using Java.Interop;
using AndroidX.Fragment.App;

namespace BetterPickers.DatePickers {
	public class DatePickerDialogHandler : Java.Lang.Object, DatePickerDialogFragment.IDatePickerDialogHandler { 
		public delegate void DialogCompleteDelegate(int reference, int year, int monthOfYear, int dayOfMonth);
		public DialogCompleteDelegate DialogCompleteHandler { get; set; }
		
		public DatePickerDialogHandler (DialogCompleteDelegate dialogCompleteHandler)
		{
			DialogCompleteHandler = dialogCompleteHandler;
		}
		
		public void OnDialogDateSet (int reference, int year, int monthOfYear, int dayOfMonth)
		{
			// A null handler makes the callback do nothing instead of throwing.
			if (DialogCompleteHandler != null) { DialogCompleteHandler(reference, year, monthOfYear, dayOfMonth); }
		}
	
	}
}
