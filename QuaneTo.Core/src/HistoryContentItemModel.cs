/*
 * Pairs a list of cell categories with a date; the constructor stores the given list reference
 * without copying it.
 */
using System;
using System.Collections.Generic;

namespace QuaneTo.Core
{
  public class HistoryContentItemModel
  {
    public List<ICellCategory> Categories { get; set; }

    public DateTime Date { get; set; }

    public HistoryContentItemModel(List<ICellCategory> categories, DateTime date)
    {
      this.Categories = categories;
      this.Date = date;
    }
  }
}
