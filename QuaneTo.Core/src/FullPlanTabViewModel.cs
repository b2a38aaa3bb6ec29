using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
    /// <summary>
    /// Class for the view model of the full plan tab
    /// </summary>
    public class FullPlanTabViewModel : FullPlanViewModel
    {
        /// <summary>
        /// Adds no behaviour; both dependencies go straight to the full plan view model.
        /// </summary>
        public FullPlanTabViewModel(IProceduresRepository proceduresRepository, IStoreFile storeFile) : base(proceduresRepository, storeFile)
        {
        }
    }
}
