/*
 * Holds a list of tab indices as one underscore-joined string, so it can travel as a single value.
 * Callers can read all the indices at once or consume them front to back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galnolio.MvvmCross.Core
{
  public class TabsObject
  {
    public const char SEPARATOR = '_';

    public string TabId { get; private set; }

    public List<int> IDs {
      get 
      {
        if (string.IsNullOrEmpty(TabId))
          return new List<int>();

        return TabId.Split(SEPARATOR).Select(x => {
          return int.Parse(x);
        }).ToList();
      }
    }

    public TabsObject(params int[] ids)
    {
      TabId = string.Join(SEPARATOR.ToString(), ids);
    }

    public TabsObject(string ids)
    {
      TabId = ids;
    }

    public bool IsCombinedTabs()
    {
      if (string.IsNullOrEmpty(TabId))
        return false;

      return TabId.Contains(SEPARATOR.ToString());
    }

    /// <summary>
    /// Removes and returns the first index: "3_1_4" yields 3 and leaves "1_4". Later calls yield 1,
    /// then 4, leaving an empty string, after which the method returns null.
    /// </summary>
    public int? PopId()
    {
      if (string.IsNullOrEmpty(TabId))
        return null;

      if (IsCombinedTabs())
      {
        var index = TabId.IndexOf(SEPARATOR);
        var data = int.Parse(TabId.Substring(0, index));

        TabId = TabId.Substring(index + 1);

        return data;
      }
      else
      {
        var result = int.Parse(TabId);
        TabId = string.Empty;

        return result;
      }
    }
  }
}
