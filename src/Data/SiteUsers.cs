namespace Evvovex.Data
{
    /// <summary>
    /// A site member as listed for a site.
    /// </summary>
    public class SiteUsers
    {
        public string siteId { get; set; }
        public string userId { get; set; }
        public string userEmail { get; set; }
        public string siteRole { get; set; }
    }
}
