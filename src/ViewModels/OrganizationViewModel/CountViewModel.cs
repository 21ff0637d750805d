/*
 * Carries six plain integer counts, split into pending and delete-request totals for three kinds
 * of records, and has no behavior beyond holding them.
 */
namespace Application.ViewModels.OrganizationViewModel
{
    public class CountViewModel
    {
        public int PendingOrganizations { get; set; }
        public int RequestDeleteOrganizations { get; set; }
        public int PendingUsersOrganizations { get; set; }
        public int RequestDeleteUsersOrganizations { get; set; }
        public int PendingUsers { get; set; }
        public int RequestDeleteUsers { get; set; }
    }
}
