/*
 * Keeps, synchronously, the checklists marked as required, grouped by location and parent control
 * id; counting, listing and clearing a group use that pair, and clearing one mark also needs
 * control and object ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the checklists marked as required.
    /// </summary>
    public interface IChecklistRepository
    {
        void MarkRequiredChecklist(Checklist checklist);
        int MarkedRequiredChecklistsCount(long locationId, long parentControlId);
        List<Checklist> MarkedRequiredChecklists(long locationId, long parentControlId);
        void ClearMarkedRequiredChecklists(long locationId, long parentControlId);
        void ClearMarkedRequiredChecklist(long locationId, long parentControlId, long controlId, long objectId);
    }
}
