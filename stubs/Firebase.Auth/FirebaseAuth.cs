// Stand-in for the sign-in service's client library (FirebaseAuthentication.net is not served
// here). It holds only what TokenHelper and EvvovexAPIAccess call. No service is asked: a sign-in
// gets a new random token, and the account id is derived from the email, so the same email always
// gives the same id. It refuses, with the service's kind of failure text, an email without '@' or
// an empty password; it keeps no passwords.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    /// <summary>
    /// A signed-in session: the token sent to the Evvovex service and the account it belongs to.
    /// </summary>
    public class FirebaseAuth
    {
        public string FirebaseToken { get; set; }
        public User User { get; set; }
    }

    public class User
    {
        public string Email { get; set; }
        public string LocalId { get; set; }
    }

    /// <summary>
    /// A refused sign-in; the message is the service's failure text, such as INVALID_EMAIL.
    /// </summary>
    public class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(string reason) : base(reason) { }
    }

    public class FirebaseAuthProvider
    {
        public Task<FirebaseAuth> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
            {
                throw new FirebaseAuthException("INVALID_EMAIL");
            }
            if (string.IsNullOrEmpty(password))
            {
                throw new FirebaseAuthException("MISSING_PASSWORD");
            }

            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(email.ToLowerInvariant()));
                string localId = BitConverter.ToString(hash, 0, 14).Replace("-", "");
                string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()) + Convert.ToBase64String(Guid.NewGuid().ToByteArray());
                return Task.FromResult(new FirebaseAuth
                {
                    FirebaseToken = token,
                    User = new User { Email = email, LocalId = localId }
                });
            }
        }
    }
}
