/*
 * Exposes the report type selection view model under a procedures-tab type, passing both
 * repositories to its base unchanged.
 */
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    public class ProceduresTabViewModel : ReportTypeSelectionViewModel
    {
        public ProceduresTabViewModel(IReportTypesRepository reportTypesRepository, IProceduresRepository proceduresRepository) : base (reportTypesRepository, proceduresRepository)
        {

        }
    }
}
