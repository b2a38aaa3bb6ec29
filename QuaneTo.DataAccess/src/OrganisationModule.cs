/*
 * Plain data holder for a module entry linked to an organisation, a user and a module id.
 */
namespace QuaneTo.DataAccess
{
    public class OrganisationModule
    {
        public long Organisation { get; set; }
        public long UserID { get; set; }
        public long ModuleID { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
