/*
 * Holds a site's id, name, description, timestamps and active and archive flags.
 */
namespace Evvovex.Data
{
    public class Site
    {
        private static Site _currentSite;
        /// <summary>
        /// Reading this throws until a site has been assigned, and being private it can only be
        /// used inside Site.
        /// </summary>
        private static Site CurrentSite
        {
            get
            {
                if (_currentSite == null)
                {
                    throw new System.Exception("No current site set");
                }
                return _currentSite;
            }
            set
            {
                _currentSite = value;
            }
        }
        public int id { get; set; }
        public string siteName { get; set; }
        public string siteDescription { get; set; }
        public System.DateTime createdDateTime { get; set; }
        public System.DateTime? updatedDateTime { get; set; }
        public bool isActive { get; set; }
        public bool isArchive { get; set; }
    }
}
