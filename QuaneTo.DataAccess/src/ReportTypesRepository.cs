using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace QuaneTo.DataAccess
{
    /// <summary>
    /// Contract for the procedure report types of an organisation.
    /// </summary>
    public interface IReportTypesRepository : IBaseRepository
    {
        Task FetchReportTypes(string appVersion, string organisationId);
        Task<List<ReportType>> GetReportTypes(long organisationId);
    }

    /// <summary>
    /// Fetches the report types into the local table and reads them from there.
    /// </summary>
    public class ReportTypesRepository : BaseRepository, IReportTypesRepository
    {
        private ReportTypesWebRepository webRepository;
        private ReportTypesDbRepository dbRepository;

        public ReportTypesRepository(SQLiteConnection connection, IAuthComponent authComponent) : base(connection, authComponent)
        {
            var apiType = GetSelectedApi();
            webRepository = new ReportTypesWebRepository(apiType);
            dbRepository = new ReportTypesDbRepository(connection);
        }

        /// <summary>
        /// Each fetched type is stamped with the organisation it was fetched for, which the local
        /// reads filter on; organisationId must parse as a long.
        /// </summary>
        public async Task FetchReportTypes(string appVersion, string organisationId)
        {
            await CheckTokenId();
            var reportTypes = await webRepository.FetchReportTypes(tokenId, appVersion, organisationId);
            var organisation = long.Parse(organisationId);
            foreach (var reportType in reportTypes)
            {
                reportType.Organisation = organisation;
            }
            dbRepository.ReplaceForOrganisation(organisation, reportTypes);
        }

        public Task<List<ReportType>> GetReportTypes(long organisationId)
        {
            return Task.FromResult(dbRepository.GetReportTypes(organisationId));
        }
    }
}
