/*
 * Plain fields naming a site, a user by id and email, and an updatedBy value.
 */
namespace Evvovex.Data
{
    public class SiteUserRemove
    {
        public string siteId { get; set; }
        public string userId { get; set; }
        public string userEmail { get; set; }
        public string updatedBy { get; set; }
    }
}
