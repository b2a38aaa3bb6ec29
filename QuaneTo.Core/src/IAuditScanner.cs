/*
 * One method taking two callbacks, one for scan counting and one for manual counting.
 */
using System;

namespace QuaneTo.Core
{
    public interface IAuditScanner
    {
        void ShowScannerTypeChooser(Action countByScanAction, Action manualCountAction);
    }
}
