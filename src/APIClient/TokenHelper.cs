using Firebase.Auth;
using System.Threading.Tasks;

namespace Evvovex.APIClient
{
    /// <summary>
    /// Signs in through the sign-in service and keeps the session in the secure store. The
    /// constructor only sets static state, like EvvovexAPIAccess, which makes one per instance.
    /// </summary>
    public class TokenHelper
    {
        private const string AuthFileName = "auth.json";

        private static ISecureStore _secureStore;

        /// <summary>
        /// The caller reports a failed sign-in itself, from the text it is answered, so the
        /// dialogue is not kept.
        /// </summary>
        public TokenHelper(IDialogue dialogue, ISecureStore secureStore)
        {
            _secureStore = secureStore;
        }

        /// <summary>
        /// The stored session, or null when none is stored.
        /// </summary>
        public static Task<FirebaseAuth> GetAuthToken()
        {
            if (_secureStore == null || !_secureStore.Exists(AuthFileName))
            {
                return Task.FromResult<FirebaseAuth>(null);
            }

            return Task.FromResult(_secureStore.Retrieve<FirebaseAuth>(AuthFileName));
        }

        /// <summary>
        /// Answers "Success", or the service's failure text. With storeToken the session is kept
        /// in the secure store, which is what GetAuthToken reads.
        /// </summary>
        public static async Task<string> LoginByEmailPassword(string email, string password, bool storeToken)
        {
            try
            {
                FirebaseAuth auth = await new FirebaseAuthProvider().SignInWithEmailAndPasswordAsync(email, password);
                if (storeToken)
                {
                    _secureStore.Store(auth, AuthFileName);
                }
                return "Success";
            }
            catch (FirebaseAuthException e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Deletes the stored session and answers whether that worked.
        /// </summary>
        public static bool LogOut()
        {
            return _secureStore != null && _secureStore.Delete(AuthFileName);
        }
    }
}
