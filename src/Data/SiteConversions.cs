/*
 * Adds extension methods that turn a Site into its create or update shape; the second ToCreate
 * also records who created it.
 */
namespace Evvovex.Data
{
    public static class SiteConversions
    {
        public static SiteCreate ToCreate(this Site site)
        {
            return new SiteCreate(site);
        }
        public static SiteCreate ToCreate(this Site site, User createdByUser)
        {
            return new SiteCreate(site, createdByUser);
        }
        public static SiteUpdate ToUpdate(this Site site)
        {
            return new SiteUpdate(site);
        }
    }
}
