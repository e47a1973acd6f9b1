/*
 * Takes a site's name and description, with double quotes removed, for creating it; a null name or
 * description throws.
 */
namespace Evvovex.Data
{
    public class SiteCreate
    {
        public string siteName { get; set; }
        public string siteDescription { get; set; }
        public string createdBy { get; set; }

        public SiteCreate(Site site, User createdByUser = null)
        {
            siteName = site.siteName.Replace("\"", "");
            siteDescription = site.siteDescription.Replace("\"", "");
            // createdBy becomes first name, a space, then last name, so "A" and "B" give "A B".
            // Without a user it stays null.
            if (createdByUser != null)
            {
                createdBy = createdByUser.firstName + " " + createdByUser.lastName;
            }
        }
    }
}
