/*
 * Plain property bag naming a site, a user by id and email, a createdBy value and a site role.
 */
namespace Evvovex.Data
{
    public class SiteUserMappingCreate
    {
        public string siteId { get; set; }
        public string userId { get; set; }
        public string userEmail { get; set; }
        public string createdBy { get; set; }
        public string siteRole { get; set; }
    }
}
