/*
 * Holds the fields of a request body that updates a user, mirroring User's fields.
 */
namespace Evvovex.Data
{
    /// <summary>
    /// Request body updating a user, found by id, userId or email.
    /// </summary>
    public class UserUpdate
    {
        public string id { get; set; }
        public string userId { get; set; }
        public string tenantId { get; set; }
        public string email { get; set; }
        public string firstName { get; set; }
        public string middleName { get; set; }
        public string lastName { get; set; }
        /// <summary>
        /// Nullable, unlike User's flag, so null can stand for no value given, which a plain bool
        /// cannot.
        /// </summary>
        public bool? isActive { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string country { get; set; }
        public string zipCode { get; set; }
        public string userRole { get; set; }
    }
}
