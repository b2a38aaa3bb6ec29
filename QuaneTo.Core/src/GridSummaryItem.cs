/*
 * Holds a named integer count as a bindable item; both setters go through SetProperty, so bound
 * views can observe changes.
 */
using MvvmCross.Core.ViewModels;

namespace QuaneTo.Core
{
	public class GridSummaryItem : BaseMvxNotifyPropertyChanged
	{
		string name;
		public string Name
		{
			get { return name; }
			set { SetProperty(ref name, value);  }
		}

		int quantity;
		public int Quantity 
		{
			get { return quantity; }
			set { SetProperty(ref quantity, value); }
		}

        /// <summary>
        /// Assigns through the properties, so the initial values also pass through SetProperty.
        /// </summary>
        public GridSummaryItem(string name, int quantity)
		{
            Name = name;
            Quantity = quantity;
        }
	}
}
