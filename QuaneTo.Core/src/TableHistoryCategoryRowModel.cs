/*
 * Builds the text for one history row from a date, using the current culture's formats.
 */
namespace QuaneTo.Core
{
  using System;

  public class TableHistoryCategoryRowModel
  {
    public string DayOfWeek { get; set; }

    public string Date { get; set; }

    public bool IsLast { get; set; }

    public TableHistoryCategoryRowModel(DateTime dateTime, bool isLast = false)
    {
      // Upper-cases the abbreviated day name and strips periods, so an abbreviation such as "ma."
      // becomes "MA".
      this.DayOfWeek = dateTime.ToString("ddd").ToUpper().Replace(".", string.Empty);
      this.Date = dateTime.ToString("dd.MM.yyyy");
      this.IsLast = isLast;
    }
  }
}
