/*
 * Wraps a data-access Entry for list display. It has a helper that unwraps a list of cells back
 * into entries, and a shared translator resolved on first use.
 */
using System.Collections.Generic;
using QuaneTo.DataAccess;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Platform;

namespace QuaneTo.Core
{
	public class CellEntry
	{
        private static ITranslatePlugin translate;

		public static ITranslatePlugin Translate => translate ??
                                                      (translate = Mvx.Resolve<ITranslatePlugin>());

		public Entry Item { get; set; }

		/// <summary>
		/// False both when no Entry is attached and when the Entry's name is null or empty.
		/// </summary>
		public bool HasName {
			get { 
				if (Item == null)
					return false;
				else
					return !string.IsNullOrEmpty (Item.Name);
			}
		}

		public CellEntry(Entry entry)
		{
			this.Item = entry;
		}

		public CellEntry ()
		{
		}

		/// <summary>
		/// Returns null for null input. Otherwise it gives a new list with each cell's Item in the
		/// same order, an empty list for empty input.
		/// </summary>
		public static List<Entry> ToEntryList(List<CellEntry> input)
		{
			var output = new List<Entry>();

			if (input == null)
				return null;

			foreach (var i in input) {
				output.Add (i.Item);
			}

			return output;
		}
	}
}
