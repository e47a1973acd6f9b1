/*
 * Plain property bag naming a site, a user by id and email, an updatedBy value and a site role.
 */
namespace Evvovex.Data
{
    public class SiteUserMappingUpdate
    {
        public string siteId { get; set; }
        public string userId { get; set; }
        public string userEmail { get; set; }
        public string updatedBy { get; set; }
        public string siteRole { get; set; }
    }
}
