/*
 * Exposes the static EvvovexAPIAccess and TokenHelper calls as Task-returning methods. Creating or
 * disposing an instance builds an EvvovexAPIAccess object from a dialogue and the one static
 * SecureStorage, then discards it, so only what its constructor does remains. Login and logout run
 * on the thread pool, while the site, card and upload calls return the API tasks directly. A
 * failed email login leaves its reason in the static ErrorMessage, which every instance shares.
 */
using Evvovex.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Evvovex.APIClient.Revit
{
    /// <summary>
    /// Thin async wrapper over the static EvvovexAPIAccess calls, sharing one SecureStorage across
    /// all instances.
    /// </summary>
    class EvvovexCloud : IDisposable
    {
        /// <summary>
        /// Set only by a failed email login and never cleared by a later success, so it can hold an
        /// older message.
        /// </summary>
        public static string ErrorMessage { get; private set; } = null;
        static SecureStorage storage = new SecureStorage();

        public EvvovexCloud(IDialogue dialogHandler = null)
        {
            // A null dialogue falls back to a new console dialogue.
            _ = new EvvovexAPIAccess(dialogHandler ?? new ConsoleDialogue(), storage);
        }

        public Task<bool> IsLoggedIn()
        {
            return Task.Run(() => EvvovexAPIAccess.IsLoggedIn());
        }


        /// <summary>
        /// Completes at once with false and calls nothing.
        /// </summary>
        public Task<bool> LogIn()
        {
            return Task.FromResult(false);
        }

        public Task<bool> LogIn(string email, string password)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var result = await TokenHelper.LoginByEmailPassword(email, password, true);
                    // Only the exact text "Success" counts as logged in; any other returned text
                    // becomes ErrorMessage.
                    if (result == "Success")
                        return true;
                    else
                    {
                        ErrorMessage = result;
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are caught here, so the task completes with false rather than
                    // faulting.
                    ErrorMessage = e.Message;
                    return false;
                }
            });
        }


        public Task<bool> LogOut()
        {
            return Task.Run(() => TokenHelper.LogOut());
        }

        public static async Task<User> GetUser()
        {
            // Static, so it can be called without an instance; the user is looked up by the
            // "Email" field using the login email.
            var userEmail = await EvvovexAPIAccess.GetLoginEmail();

            return await EvvovexAPIAccess.GetUser("Email", userEmail);
        }


        public Task<List<Site>> GetAllSites()
        {
            return EvvovexAPIAccess.GetUserSites();
        }

        public Task<List<SiteCards>> GetSiteCards(Site site)
        {
            return EvvovexAPIAccess.GetSiteCards($"{site.id}");
        }

        public Task<Card> GetCard(SiteCards siteCard)
        {
            return EvvovexAPIAccess.GetCard(siteCard.id);
        }

        public Task<bool> CreateCard(Card card)
        {
            return EvvovexAPIAccess.CreateCard(new CardCreate(card));
        }

        public Task<bool> CreateCard(CardCreate card)
        {
            return EvvovexAPIAccess.CreateCard(card);
        }

        public Task<bool> UploadFile(int siteId, string filePath)
        {
            // The upload name is the last path segment, e.g. "C:\models\b.rvt" gives "b.rvt".
            return EvvovexAPIAccess.UploadFile($"{siteId}", Path.GetFileName(filePath), filePath);
        }

        public void Dispose()
        {
            // Builds the access object again with a new console dialogue and the shared storage,
            // so a dialogue passed to the constructor is not used here.
            _ = new EvvovexAPIAccess(new ConsoleDialogue(), storage);
        }
    }
}
