/*
 * Copies a site's name and description, minus double quotes, plus its active and archive flags,
 * for an update; a null name or description throws.
 */
namespace Evvovex.Data
{
    public class SiteUpdate
    {
        public string siteName { get; set; }
        public string siteDescription { get; set; }
        public bool? isActive { get; set; }
        public bool? isArchive { get; set; }

        public SiteUpdate(Site site)
        {
            siteName = site.siteName.Replace("\"", "");
            siteDescription = site.siteDescription.Replace("\"", "");
            isActive = site.isActive;
            isArchive = site.isArchive;
        }
    }
}
