/*
 * Wraps a remote REST API for sites, users, site membership, cards, list items and files in static
 * async methods that callers use without holding an instance. Each data method first gets a
 * Firebase auth token through TokenHelper.GetAuthToken and returns null or false without
 * contacting the API when no token comes back. It then builds string dictionaries of query and
 * body values and passes them, with the token's FirebaseToken, to one shared
 * ProtectedApiCallHelper over a single static HttpClient. Readers turn the JSON reply into
 * Evvovex.Data objects with Newtonsoft.Json; writers return the bool the helper yields. Most
 * failures are printed to the console and become null or false, and the constructor must run first
 * to fill the shared dialogue and secure store.
 */
using Evvovex.Data;
using Firebase.Auth;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using User = Evvovex.Data.User;

namespace Evvovex.APIClient
{
    public class EvvovexAPIAccess
    {
        /// <summary>
        /// Base address for the Microsoft Graph paths built by WebApiUrlMe and WebApiUrlMyManager;
        /// it is protected and not readonly, so a subclass can move both paths to another host at
        /// once.
        /// </summary>
        protected static string microsoftGraphBaseEndpoint = "https://graph.microsoft.com";

        /// <summary>
        /// One HttpClient serves every call in the process. It must stay above
        /// protectedApiCallHelper because static fields initialize in textual order; moved below,
        /// it would still be null when the helper is constructed.
        /// </summary>
        private static HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// Every request in this class goes through this single helper, and the token is passed on
        /// each call, so the same instance serves all methods regardless of which user is logged
        /// in.
        /// </summary>
        protected static ProtectedApiCallHelper protectedApiCallHelper = new ProtectedApiCallHelper(_httpClient);

        /// <summary>
        /// Every endpoint below is this base URL plus an operation name, so changing the API
        /// version here moves all calls at once. The environment variable EVVOVEX_API_URL, when
        /// set, takes the place of the built-in address.
        /// </summary>
        static readonly string CurrentEnvirontment = Environment.GetEnvironmentVariable("EVVOVEX_API_URL") ?? "https://api-host.example/api/v0.3/";

        //Sites
        static readonly string EndpointGetAllSites = CurrentEnvirontment + "GetSites";
        /// <summary>
        /// These endpoint fields must stay below CurrentEnvirontment: static initializers run top
        /// to bottom, and one that ran first would join a null base with its suffix and yield only
        /// the bare operation name, for example GetSiteById, with no host.
        /// </summary>
        static readonly string EndpointGetSiteById = CurrentEnvirontment + "GetSiteById";
        static readonly string EndPointGetSiteCardsBySiteId = CurrentEnvirontment + "GetSiteCardsBySiteId";
        static readonly string EndPointGetSiteUsersBySiteId = CurrentEnvirontment + "GetSiteUsersBySiteId";
        static readonly string EndpointCreateSite = CurrentEnvirontment + "CreateSite";
        static readonly string EndpointUpdateSite = CurrentEnvirontment + "UpdateSite";
        static readonly string EndpointDeleteSite = CurrentEnvirontment + "DeleteSite";

        //Users
        static readonly string EndpointGetUserByDbId = CurrentEnvirontment + "GetUserById";
        /// <summary>
        /// GetUser chooses among these three lookups by its type argument, passing the search value
        /// under the Id, UserId or Email key respectively.
        /// </summary>
        static readonly string EndpointGetUserByUserId = CurrentEnvirontment + "GetUserByUserId";
        static readonly string EndpointGetUserByEmail = CurrentEnvirontment + "GetUserByEmail";
        static readonly string EndpointGetUserSitesByDbId = CurrentEnvirontment + "GetUserSitesById";
        static readonly string EndpointGetUserSitesByUserId = CurrentEnvirontment + "GetUserSitesByUserId";
        /// <summary>
        /// GetUserSites reaches this endpoint with the email taken from the current token, not from
        /// a caller-supplied argument.
        /// </summary>
        static readonly string EndpointGetUserSitesByEmail = CurrentEnvirontment + "GetUserSitesByEmail";
        static readonly string EndpointCreateUser = CurrentEnvirontment + "CreateUser";
        static readonly string EndpointUpdateUser = CurrentEnvirontment + "UpdateUser";
        static readonly string EndpointDeleteUser = CurrentEnvirontment + "DeleteUser";

        //User-Site Mapping
        static readonly string EndpointInviteUserToSite = CurrentEnvirontment + "InviteUserToSite";
        /// <summary>
        /// Role change and removal both reach the server as PUT requests through PutAsync; only the
        /// invitation goes out as a POST.
        /// </summary>
        static readonly string EndpointUpdateUserSiteRole = CurrentEnvirontment + "UpdateUserSiteRole";
        static readonly string EndpointRemoveUserFromSite = CurrentEnvirontment + "RemoveUserFromSite";

        //Cards
        static readonly string EndpointGetCardById = CurrentEnvirontment + "GetCardById";
        static readonly string EndpointCreateCard = CurrentEnvirontment + "CreateCard";
        static readonly string EndpointUpdateCard = CurrentEnvirontment + "UpdateCard";
        static readonly string EndpointDeleteCard = CurrentEnvirontment + "DeleteCard";

        //List Items
        static readonly string EndpointCreateListItems = CurrentEnvirontment + "CreateListItems";
        /// <summary>
        /// Both UpdateListItems overloads share this one endpoint; the body is either a single
        /// dictionary or a list of dictionaries depending on the overload.
        /// </summary>
        static readonly string EndpointUpdateListItems = CurrentEnvirontment + "UpdateListItems";
        static readonly string EndpointDeleteListItem = CurrentEnvirontment + "DeleteListItem";

        //AWS
        static readonly string EndpointGetFileByUrl = CurrentEnvirontment + "DownloadFileByURL";
        /// <summary>
        /// Download by name also needs a site id, while download by URL takes the URL alone; both
        /// write into a stream supplied by the caller.
        /// </summary>
        static readonly string EndpointGetFileByName = CurrentEnvirontment + "DownloadFileByName";
        static readonly string EndpointUploadFile = CurrentEnvirontment + "UploadFile";

        /// <summary>
        /// Built by the constructor from the same dialogue and secure store that it also keeps in
        /// the static fields below.
        /// </summary>
        private static TokenHelper _tokenAcquisitionHelper;

        /// <summary>
        /// Rebuilt from microsoftGraphBaseEndpoint on every read, so a subclass that changes the
        /// base sees the new address without re-initialization.
        /// </summary>
        private static string WebApiUrlMe
        {
            get { return microsoftGraphBaseEndpoint + "/v1.0/me"; }
        }

        private static string WebApiUrlMyManager
        {
            get { return microsoftGraphBaseEndpoint + "/v1.0/me/manager"; }
        }


        private static IDialogue _userFeedbackDialogue;
        /// <summary>
        /// Falls back lazily to a ConsoleDialogue when the constructor has not run or was given
        /// null, and reports the fallback once through that new dialogue; later reads reuse the
        /// same console instance until a constructor replaces it.
        /// </summary>
        public static IDialogue UserFeedbackDialogue
        {
            get
            {
                if (_userFeedbackDialogue == null)
                {
                    _userFeedbackDialogue = new ConsoleDialogue();
                    _userFeedbackDialogue.Show("No dialogue found. Defaulting to console.", false);
                }

                return _userFeedbackDialogue;
            }
        }

        private static ISecureStore _secureStore;
        /// <summary>
        /// Unlike the dialogue there is no default here: reading this before a constructor has
        /// stored a non-null store throws, so any code needing the store must create an
        /// EvvovexAPIAccess first.
        /// </summary>
        public static ISecureStore SecureStore
        {
            get
            {
                if (_secureStore == null)
                {
                    throw new Exception("Trying to store in secure store with uninitialized API Access settings.");
                }

                return _secureStore;
            }
        }


        /// <summary>
        /// Construction only writes static fields, so every instance and every static method share
        /// the values from the most recent call; creating a second instance replaces the dialogue,
        /// store and TokenHelper for all callers.
        /// </summary>
        public EvvovexAPIAccess(IDialogue userFeedbackDialogue, ISecureStore secureStore)
        {
            _userFeedbackDialogue = userFeedbackDialogue;
            _secureStore = secureStore;
            _tokenAcquisitionHelper = new TokenHelper(userFeedbackDialogue, secureStore);
        }

        #region Authentication
        /// <summary>
        /// Check if a user is authenticated.
        /// </summary>
        /// <returns>A boolean to indicate whether acquiring a token silently was successful.</returns>
        public async static Task<bool> IsLoggedIn()
        {
            // Logged in means only that GetAuthToken produced a token object; no request to the
            // API is made and nothing else about the token is checked here.
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to get user email from Logged In Firebase Auth token
        /// </summary>
        /// <returns></returns>
        public async static Task<string> GetLoginEmail()
        {
            // With no token the message goes through UserFeedbackDialogue, which may create the
            // console fallback if none was set, and the caller gets null instead of an exception.
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken == null)
            {
                UserFeedbackDialogue.Show("Cannot get login email. Not logged in. ", false);
                return null;
            }

            // This is the same Email value that GetUserSites sends to the server to find the
            // user's sites.
            return authToken.User.Email;
        }

        /// <summary>
        /// Method to get user ID from Logged In Firebase Auth token
        /// </summary>
        /// <returns></returns>
        public async static Task<string> GetLoginId()
        {
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken == null)
            {
                UserFeedbackDialogue.Show("Cannot get login ID. Not logged in. ", false);
                return null;
            }

            return authToken.User.LocalId;
        }

        #endregion Authentication

        #region Data Get
        /// <summary>
        /// Gets all the sites in the database
        /// </summary>
        /// <returns>List of sites</returns>
        public static async Task<List<Site>> GetAllSites()
        {
            // No parameters are needed, yet an empty dictionary is still built because GetAsync
            // takes one as its second argument.
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();

                System.Console.WriteLine(authToken);

                // Unlike the other readers, this request and the parse below have no try block, so
                // a failed call or malformed JSON reaches the caller as an exception rather than
                // as null.
                string httpResponse = await protectedApiCallHelper.GetAsync<string>(
                    EndpointGetAllSites, paramList, authToken.FirebaseToken);

                if (httpResponse != null)
                {
                    return JsonConvert.DeserializeObject<List<Site>>(httpResponse);
                }
                else
                {
                    System.Console.WriteLine("No sites retrieved");
                }
            }

            // If break through return
            return null;
        }

        /// <summary>
        /// Get details of a specific site
        /// </summary>
        /// <param name="siteId">Id of the site to get details of</param>
        /// <returns>Site with all details</returns>
        public static async Task<Site> GetSite(string siteId)
        {
            // Null comes back in four cases: no token, a null reply from the helper, a
            // JsonSerializationException, or any other exception from the request; the caller
            // cannot tell these apart, only the console output differs.
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("SiteId", siteId);

                try
                {
                    string httpResponse = await protectedApiCallHelper.GetAsync<string>(
                          EndpointGetSiteById, paramList, authToken.FirebaseToken);

                    if (httpResponse != null)
                    {
                        // Only JsonSerializationException is caught here; other parse failures
                        // such as malformed JSON text escape to the outer catch, which prints just
                        // the exception message rather than the whole exception.
                        try
                        {
                            return JsonConvert.DeserializeObject<Site>(httpResponse);
                        }
                        catch (JsonSerializationException e)
                        {
                            Console.WriteLine($"Exception caught: {e}");
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("No site retrieved");
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            // If break through return
            return null;
        }

        /// <summary>
        /// Same flow as GetSite, but the reply is a JSON array: a reply of [] yields an empty list,
        /// while a null reply or a failure yields null, so callers can tell no cards from no
        /// answer.
        /// </summary>
        public static async Task<List<SiteCards>> GetSiteCards(string siteId)
        {
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("SiteId", siteId);

                try
                {
                    string httpResponse = await protectedApiCallHelper.GetAsync<string>(
                          EndPointGetSiteCardsBySiteId, paramList, authToken.FirebaseToken);

                    if (httpResponse != null)
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<List<SiteCards>>(httpResponse);
                        }
                        catch (JsonSerializationException e)
                        {
                            Console.WriteLine($"Exception caught: {e}");
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("No cards retrieved");
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            // If break through return
            return null;
        }

        /// <summary>
        /// Members of one site as SiteUsers records, with the same empty-list versus null
        /// distinction as GetSiteCards.
        /// </summary>
        public static async Task<List<SiteUsers>> GetSiteUsers(string siteId)
        {
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("SiteId", siteId);

                try
                {
                    string httpResponse = await protectedApiCallHelper.GetAsync<string>(
                          EndPointGetSiteUsersBySiteId, paramList, authToken.FirebaseToken);

                    if (httpResponse != null)
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<List<SiteUsers>>(httpResponse);
                        }
                        catch (JsonSerializationException e)
                        {
                            Console.WriteLine($"Exception caught: {e}");
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("No users retrieved");
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            // If break through return
            return null;
        }

        /// <summary>
        /// siteName, siteDescription and createdBy must all be non-empty before a token is even
        /// requested; otherwise false is returned after a console line. A null site throws before
        /// any check, outside every try.
        /// </summary>
        public static async Task<bool> CreateSite(SiteCreate site)
        {
            bool isSiteCreated = false;
            if(!string.IsNullOrEmpty(site.siteName) && !string.IsNullOrEmpty(site.siteDescription) && !string.IsNullOrEmpty(site.createdBy))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();
                    paramList.Add("siteName", site.siteName);
                    paramList.Add("siteDescription", site.siteDescription);
                    paramList.Add("createdBy", site.createdBy);

                    try
                    {
                        // PostAsync takes the token before the dictionary, the reverse of
                        // GetAsync, PutAsync and DeleteAsync where the dictionary comes first, so
                        // check the argument order when adding calls.
                        isSiteCreated = await protectedApiCallHelper.PostAsync<bool>(
                            EndpointCreateSite, authToken.FirebaseToken, paramList);
                    }
                    catch (Exception e)
                    {
                        // An exception yields the same false as a request the server turned down,
                        // so callers get one failure signal and only the console shows the
                        // difference.
                        isSiteCreated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing in CreateSite object");
            }

            return isSiteCreated;
        }

        /// <summary>
        /// siteId is the only requirement; it names the target in the query string while the
        /// changed fields travel in the body. A null site passes the siteId check and then throws
        /// on site.siteName outside the try.
        /// </summary>
        public static async Task<bool> UpdateSite(string siteId, SiteUpdate site)
        {
            bool isSiteUpdated = false;
            if (!string.IsNullOrEmpty(siteId))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();
                    paramList.Add("SiteId", siteId);

                    Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                    // Empty or null text fields are left out of the body, so this call cannot
                    // blank a name or description; an empty string means leave the value as it is.
                    if (!string.IsNullOrEmpty(site.siteName))
                    {
                        bodyParams.Add("siteName", site.siteName);
                    }
                    if (!string.IsNullOrEmpty(site.siteDescription))
                    {
                        bodyParams.Add("siteDescription", site.siteDescription);
                    }
                    // isActive and isArchive are sent only when set, as their ToString text, so
                    // for a nullable bool true becomes True. Example: siteName Plant A, empty
                    // description, isActive false gives the body siteName=Plant A, isActive=False.
                    if (site.isActive != null)
                    {
                        bodyParams.Add("isActive", site.isActive.ToString());
                    }
                    if (site.isArchive != null)
                    {
                        bodyParams.Add("isArchive", site.isArchive.ToString());
                    }

                    try
                    {
                        isSiteUpdated = await protectedApiCallHelper.PutAsync<bool>(
                            EndpointUpdateSite, paramList, authToken.FirebaseToken, bodyParams);
                    }
                    catch (Exception e)
                    {
                        isSiteUpdated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing: siteId");
            }

            return isSiteUpdated;
        }

        /// <summary>
        /// siteId is not checked: a null or empty value is still added under SiteId and handed to
        /// the helper, and whatever bool comes back becomes the result.
        /// </summary>
        public static async Task<bool> DeleteSite(string siteId)
        {
            bool isSiteDeleted = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("SiteId", siteId);

                try
                {
                    isSiteDeleted = await protectedApiCallHelper.DeleteAsync<bool>(
                        EndpointDeleteSite, paramList, authToken.FirebaseToken);
                }
                catch (Exception e)
                {
                    isSiteDeleted = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isSiteDeleted;
        }

        /// <summary>
        /// type must be exactly Id, UserId or Email, compared case-sensitively; any other value
        /// leaves endpoint empty, so the check below skips the request and null is returned.
        /// Example: type email finds no match and returns null without contacting the API.
        /// </summary>
        public static async Task<User> GetUser(string type, string searchValue)
        {
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                string endpoint = "";

                // These are separate ifs rather than else-ifs, but the three literals differ, so
                // at most one branch runs and the dictionary holds a single key.
                if (type == "Id")
                {
                    paramList.Add("Id", searchValue);
                    endpoint = EndpointGetUserByDbId;
                }
                if (type == "UserId")
                {
                    paramList.Add("UserId", searchValue);
                    endpoint = EndpointGetUserByUserId;
                }
                if (type == "Email")
                {
                    paramList.Add("Email", searchValue);
                    endpoint = EndpointGetUserByEmail;
                }

                if (paramList != null && !string.IsNullOrEmpty(endpoint))
                {
                    try
                    {
                        string httpResponse = await protectedApiCallHelper.GetAsync<string>(
                            endpoint, paramList, authToken.FirebaseToken);

                        if (httpResponse != null)
                        {
                            try
                            {
                                return JsonConvert.DeserializeObject<User>(httpResponse);
                            }
                            catch (JsonSerializationException e)
                            {
                                Console.WriteLine($"Exception caught: {e}");
                            }
                        }
                        else
                        {
                            System.Console.WriteLine("No user retrieved");
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }

            // If break through return
            return null;
        }

        /// <summary>
        /// Sites for whoever GetAuthToken reports as logged in, looked up by that token's email, so
        /// the result follows the current login rather than any argument.
        /// </summary>
        public static async Task<List<Site>> GetUserSites()
        {
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                string email = authToken.User.Email;
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("Email", email);

                try
                {
                    string httpResponse = await protectedApiCallHelper.GetAsync<string>(
                          EndpointGetUserSitesByEmail, paramList, authToken.FirebaseToken);

                    if (httpResponse != null)
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<List<Site>>(httpResponse);
                        }
                        catch (JsonSerializationException e)
                        {
                            Console.WriteLine($"Exception caught: {e}");
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("No site list retrieved");
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            // If break through return
            return null;
        }

        /// <summary>
        /// Only email is required and only email is sent, in the POST body; every other user field
        /// has to be set later through UpdateUser.
        /// </summary>
        public static async Task<bool> CreateUser(UserCreate user)
        {
            bool isUserCreated = false;
            if(!string.IsNullOrEmpty(user.email))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();

                    Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                    if (!string.IsNullOrEmpty(user.email))
                    {
                        bodyParams.Add("email", user.email);
                    }

                    try
                    {
                        isUserCreated = await protectedApiCallHelper.PostAsync<bool>(
                            EndpointCreateUser, authToken.FirebaseToken, bodyParams);
                    }
                    catch (Exception e)
                    {
                        isUserCreated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing: email");
            }

            return isUserCreated;
        }

        /// <summary>
        /// The target user may be named by any non-empty mix of id, userId and email; each one
        /// present is placed in the query and also repeated in the body. If all three are empty,
        /// false is returned without a token request.
        /// </summary>
        public static async Task<bool> UpdateUser(UserUpdate user)
        {
            bool isUserUpdated = false;
            if (!string.IsNullOrEmpty(user.id) || !string.IsNullOrEmpty(user.userId) || !string.IsNullOrEmpty(user.email))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();
                    // Example: id empty, userId u1, email empty gives the query UserId=u1 and a
                    // body beginning userId=u1; when several keys are given, which one the server
                    // matches on is decided by the server.
                    if (!string.IsNullOrEmpty(user.id))
                    {
                        paramList.Add("Id", user.id);
                    }
                    if (!string.IsNullOrEmpty(user.userId))
                    {
                        paramList.Add("UserId", user.userId);
                    }
                    if (!string.IsNullOrEmpty(user.email))
                    {
                        paramList.Add("Email", user.email);
                    }

                    // Body fields follow the same rule as UpdateSite: empty strings are skipped,
                    // so no text field can be cleared through this method.
                    Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                    if (!string.IsNullOrEmpty(user.id))
                    {
                        bodyParams.Add("id", user.id);
                    }
                    if (!string.IsNullOrEmpty(user.userId))
                    {
                        bodyParams.Add("userId", user.userId);
                    }
                    if (!string.IsNullOrEmpty(user.tenantId))
                    {
                        bodyParams.Add("tenantId", user.tenantId);
                    }
                    if (!string.IsNullOrEmpty(user.email))
                    {
                        bodyParams.Add("email", user.email);
                    }
                    if (!string.IsNullOrEmpty(user.firstName))
                    {
                        bodyParams.Add("firstName", user.firstName);
                    }
                    if (!string.IsNullOrEmpty(user.middleName))
                    {
                        bodyParams.Add("middleName", user.middleName);
                    }
                    if (!string.IsNullOrEmpty(user.lastName))
                    {
                        bodyParams.Add("lastName", user.lastName);
                    }
                    if (user.isActive != null)
                    {
                        // isActive is sent only when it is set, as its ToString text rather than
                        // as a JSON literal.
                        bodyParams.Add("isActive", user.isActive.ToString());
                    }
                    if (!string.IsNullOrEmpty(user.phone))
                    {
                        bodyParams.Add("phone", user.phone);
                    }
                    if (!string.IsNullOrEmpty(user.address))
                    {
                        bodyParams.Add("address", user.address);
                    }
                    if (!string.IsNullOrEmpty(user.city))
                    {
                        bodyParams.Add("city", user.city);
                    }
                    if (!string.IsNullOrEmpty(user.state))
                    {
                        bodyParams.Add("state", user.state);
                    }
                    if (!string.IsNullOrEmpty(user.country))
                    {
                        bodyParams.Add("country", user.country);
                    }
                    if (!string.IsNullOrEmpty(user.zipCode))
                    {
                        bodyParams.Add("zipCode", user.zipCode);
                    }
                    if (!string.IsNullOrEmpty(user.userRole))
                    {
                        bodyParams.Add("userRole", user.userRole);
                    }

                    try
                    {
                        isUserUpdated = await protectedApiCallHelper.PutAsync<bool>(
                            EndpointUpdateUser, paramList, authToken.FirebaseToken, bodyParams);
                    }
                    catch (Exception e)
                    {
                        isUserUpdated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing: id");
            }

            return isUserUpdated;
        }

        /// <summary>
        /// Deletion is keyed by UserId, not by the database Id or the email that GetUser also
        /// accepts, and the value is passed on without any check.
        /// </summary>
        public static async Task<bool> DeleteUser(string userId)
        {
            bool isUserDeleted = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("UserId", userId);

                try
                {
                    isUserDeleted = await protectedApiCallHelper.DeleteAsync<bool>(
                        EndpointDeleteUser, paramList, authToken.FirebaseToken);
                }
                catch (Exception e)
                {
                    isUserDeleted = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isUserDeleted;
        }

        /// <summary>
        /// Checks run nested: siteId, then userEmail or userId, then createdBy and siteRole
        /// together. Any failure prints the same message and returns false, so the console output
        /// does not say which field was missing.
        /// </summary>
        public static async Task<bool> InviteUserToSite(SiteUserMappingCreate siteUserMapping)
        {
            bool isSiteUserMappingCreated = false;
            if(!string.IsNullOrEmpty(siteUserMapping.siteId))
            {
                if(!string.IsNullOrEmpty(siteUserMapping.userEmail) || !string.IsNullOrEmpty(siteUserMapping.userId))
                {
                    if (!string.IsNullOrEmpty(siteUserMapping.createdBy) && !string.IsNullOrEmpty(siteUserMapping.siteRole))
                    {
                        FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                        if (authToken != null)
                        {
                            Dictionary<string, string> paramList = new Dictionary<string, string>();

                            Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                            // siteId, createdBy and siteRole are already known to be non-empty
                            // here; the remaining checks decide whether userEmail, userId or both
                            // go out. Example: userEmail set and userId empty sends siteId,
                            // userEmail, createdBy and siteRole.
                            if (!string.IsNullOrEmpty(siteUserMapping.siteId))
                            {
                                bodyParams.Add("siteId", siteUserMapping.siteId);
                            }
                            if(!string.IsNullOrEmpty(siteUserMapping.userEmail))
                            {
                                bodyParams.Add("userEmail", siteUserMapping.userEmail);
                            }
                            if(!string.IsNullOrEmpty(siteUserMapping.userId))
                            {
                                bodyParams.Add("userId", siteUserMapping.userId);
                            }
                            if (!string.IsNullOrEmpty(siteUserMapping.createdBy))
                            {
                                bodyParams.Add("createdBy", siteUserMapping.createdBy);
                            }
                            if (!string.IsNullOrEmpty(siteUserMapping.siteRole))
                            {
                                bodyParams.Add("siteRole", siteUserMapping.siteRole);
                            }

                            try
                            {
                                // The empty query dictionary is never passed; PostAsync receives
                                // only the body, so every value travels in the POST.
                                isSiteUserMappingCreated = await protectedApiCallHelper.PostAsync<bool>(
                                    EndpointInviteUserToSite, authToken.FirebaseToken, bodyParams);
                            }
                            catch (Exception e)
                            {
                                isSiteUserMappingCreated = false;
                                System.Console.WriteLine("Exception caught: {0}", e.Message);
                            }
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("Required parameter missing");
                    }
                }
                else
                {
                    System.Console.WriteLine("Required parameter missing");
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing");
            }

            return isSiteUserMappingCreated;
        }

        /// <summary>
        /// Requires siteId, one of userId or userEmail, and both updatedBy and siteRole; which
        /// membership to change goes in the query, while the new role and the editor go in the
        /// body.
        /// </summary>
        public static async Task<bool> UpdateUserSiteRole(SiteUserMappingUpdate siteUserMapping)
        {
            bool isUserSiteRoleUpdated = false;
            if(!string.IsNullOrEmpty(siteUserMapping.siteId))
            {
                if(!string.IsNullOrEmpty(siteUserMapping.userId) || !string.IsNullOrEmpty(siteUserMapping.userEmail))
                {
                    if(!string.IsNullOrEmpty(siteUserMapping.updatedBy) && !string.IsNullOrEmpty(siteUserMapping.siteRole))
                    {
                        FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                        if (authToken != null)
                        {
                            Dictionary<string, string> paramList = new Dictionary<string, string>();
                            // SiteId plus whichever of UserId and UserEmail are non-empty form the
                            // query, so both user keys are sent when both are present.
                            if (!string.IsNullOrEmpty(siteUserMapping.siteId))
                            {
                                paramList.Add("SiteId", siteUserMapping.siteId);
                            }
                            if (!string.IsNullOrEmpty(siteUserMapping.userId))
                            {
                                paramList.Add("UserId", siteUserMapping.userId);
                            }
                            if (!string.IsNullOrEmpty(siteUserMapping.userEmail))
                            {
                                paramList.Add("UserEmail", siteUserMapping.userEmail);
                            }

                            Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(siteUserMapping.siteRole))
                            {
                                bodyParams.Add("siteRole", siteUserMapping.siteRole);
                            }
                            if (!string.IsNullOrEmpty(siteUserMapping.updatedBy))
                            {
                                bodyParams.Add("updatedBy", siteUserMapping.updatedBy);
                            }

                            try
                            {
                                isUserSiteRoleUpdated = await protectedApiCallHelper.PutAsync<bool>(
                                    EndpointUpdateUserSiteRole, paramList, authToken.FirebaseToken, bodyParams);
                            }
                            catch (Exception e)
                            {
                                isUserSiteRoleUpdated = false;
                                System.Console.WriteLine("Exception caught: {0}", e.Message);
                            }
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("Required parameter missing.");
                    }
                }
                else
                {
                    System.Console.WriteLine("Required parameter missing.");
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing.");
            }

            return isUserSiteRoleUpdated;
        }

        /// <summary>
        /// Removal is a PUT through PutAsync to its own endpoint rather than a DeleteAsync call,
        /// carrying updatedBy in the body; unlike UpdateUserSiteRole, siteRole is neither required
        /// nor sent.
        /// </summary>
        public static async Task<bool> RemoveUserFromSite(SiteUserMappingUpdate siteUserMapping)
        {
            bool isUserSiteMappingUpdated = false;
            if (!string.IsNullOrEmpty(siteUserMapping.siteId))
            {
                if (!string.IsNullOrEmpty(siteUserMapping.userId) || !string.IsNullOrEmpty(siteUserMapping.userEmail))
                {
                    if (!string.IsNullOrEmpty(siteUserMapping.updatedBy))
                    {
                        FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                        if (authToken != null)
                        {
                            Dictionary<string, string> paramList = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(siteUserMapping.siteId))
                            {
                                paramList.Add("SiteId", siteUserMapping.siteId);
                            }
                            if (!string.IsNullOrEmpty(siteUserMapping.userId))
                            {
                                paramList.Add("UserId", siteUserMapping.userId);
                            }
                            if (!string.IsNullOrEmpty(siteUserMapping.userEmail))
                            {
                                paramList.Add("UserEmail", siteUserMapping.userEmail);
                            }

                            Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(siteUserMapping.updatedBy))
                            {
                                bodyParams.Add("updatedBy", siteUserMapping.updatedBy);
                            }

                            try
                            {
                                isUserSiteMappingUpdated = await protectedApiCallHelper.PutAsync<bool>(
                                    EndpointRemoveUserFromSite, paramList, authToken.FirebaseToken, bodyParams);
                            }
                            catch (Exception e)
                            {
                                isUserSiteMappingUpdated = false;
                                System.Console.WriteLine("Exception caught: {0}", e.Message);
                            }
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("Required parameter missing.");
                    }
                }
                else
                {
                    System.Console.WriteLine("Required parameter missing.");
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing.");
            }

            return isUserSiteMappingUpdated;
        }

        /// <summary>
        /// A card is looked up under the Id key here, while UpdateCard and DeleteCard name the same
        /// card under CardId.
        /// </summary>
        public static async Task<Card> GetCard(string id)
        {
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("Id", id);

                try
                {
                    string httpResponse = await protectedApiCallHelper.GetAsync<string>(
                          EndpointGetCardById, paramList, authToken.FirebaseToken);

                    if (httpResponse != null)
                    {
                        try
                        {
                            return JsonConvert.DeserializeObject<Card>(httpResponse);
                        }
                        catch (JsonSerializationException e)
                        {
                            Console.WriteLine($"Exception caught: {e}");
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("No card retrieved");
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            // If break through return
            return null;
        }

        /// <summary>
        /// siteId, cardType, cardName and createdBy are required; cardDescription is optional yet
        /// always added below, so a null description is still passed in the dictionary.
        /// </summary>
        public static async Task<bool> CreateCard(CardCreate card)
        {
            bool isCardCreated = false;
            if (!string.IsNullOrEmpty(card.siteId) && card.cardType != null && 
                !string.IsNullOrEmpty(card.cardName) && !string.IsNullOrEmpty(card.createdBy))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();
                    paramList.Add("siteId", card.siteId);
                    // Only the card type's Code text is sent, not the whole cardType object.
                    paramList.Add("cardType", card.cardType.Code);
                    paramList.Add("cardName", card.cardName);
                    paramList.Add("cardDescription", card.cardDescription);
                    paramList.Add("createdBy", card.createdBy);
                    // The dictionary holds strings only, so the optional list is serialized to one
                    // JSON string and carried as the value of the list key; when list is null the
                    // key is omitted.
                    if (card.list != null)
                    {
                        paramList.Add("list", JsonConvert.SerializeObject(card.list));
                    }

                    try
                    {
                        isCardCreated = await protectedApiCallHelper.PostAsync<bool>(
                            EndpointCreateCard, authToken.FirebaseToken, paramList);
                    }
                    catch (Exception e)
                    {
                        isCardCreated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing in CardCreate object");
            }

            return isCardCreated;
        }

        /// <summary>
        /// cardId is the only requirement; it goes in the query as CardId and each other field is
        /// sent only when set, the same skip-if-empty rule as UpdateSite.
        /// </summary>
        public static async Task<bool> UpdateCard(CardUpdate card)
        {
            bool isCardUpdated = false;
            if (!string.IsNullOrEmpty(card.cardId))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();
                    paramList.Add("CardId", card.cardId);

                    Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                    if (!string.IsNullOrEmpty(card.siteId))
                    {
                        bodyParams.Add("siteId", card.siteId);
                    }
                    if (card.cardType != null)
                    {
                        bodyParams.Add("cardType", card.cardType.Code);
                    }
                    if (!string.IsNullOrEmpty(card.cardName))
                    {
                        bodyParams.Add("cardName", card.cardName);
                    }
                    if (!string.IsNullOrEmpty(card.cardDescription))
                    {
                        bodyParams.Add("cardDescription", card.cardDescription);
                    }
                    // completedDateTime and isActive are sent as their ToString text; for a
                    // DateTime that text follows the current culture's format, so the server
                    // receives whatever the client's culture settings produce.
                    if (card.completedDateTime != null)
                    {
                        bodyParams.Add("completedDateTime", card.completedDateTime.ToString());
                    }
                    if (card.isActive != null)
                    {
                        bodyParams.Add("isActive", card.isActive.ToString());
                    }
                    if (!string.IsNullOrEmpty(card.status))
                    {
                        bodyParams.Add("status", card.status);
                    }

                    try
                    {
                        isCardUpdated = await protectedApiCallHelper.PutAsync<bool>(
                            EndpointUpdateCard, paramList, authToken.FirebaseToken, bodyParams);
                    }
                    catch (Exception e)
                    {
                        isCardUpdated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing: cardId");
            }

            return isCardUpdated;
        }

        public static async Task<bool> DeleteCard(string cardId)
        {
            bool isCardDeleted = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("CardId", cardId);

                try
                {
                    isCardDeleted = await protectedApiCallHelper.DeleteAsync<bool>(
                        EndpointDeleteCard, paramList, authToken.FirebaseToken);
                }
                catch (Exception e)
                {
                    isCardDeleted = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isCardDeleted;
        }

        /// <summary>
        /// cardId, itemName and itemDescription are required, while elementId is added even when it
        /// is null or empty.
        /// </summary>
        public static async Task<bool> CreateListItems(ListItemCreate listItem)
        {
            bool isListItemCreated = false;
            if (!string.IsNullOrEmpty(listItem.cardId) && !string.IsNullOrEmpty(listItem.itemName) && !string.IsNullOrEmpty(listItem.itemDescription))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();
                    paramList.Add("cardId", listItem.cardId);
                    paramList.Add("elementId", listItem.elementId);
                    paramList.Add("itemName", listItem.itemName);
                    paramList.Add("itemDescription", listItem.itemDescription);

                    try
                    {
                        isListItemCreated = await protectedApiCallHelper.PostAsync<bool>(
                            EndpointCreateListItems, authToken.FirebaseToken, paramList);
                    }
                    catch (Exception e)
                    {
                        isListItemCreated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing in ListItemCreate object");
            }

            return isListItemCreated;
        }

        /// <summary>
        /// Every item is validated and converted before anything is sent, and all go out in one
        /// POST as a list of dictionaries. A null list makes the foreach throw outside the try, so
        /// that exception reaches the caller.
        /// </summary>
        public static async Task<bool> CreateListItems(List<ListItemCreate> listItems)
        {
            bool isListItemCreated = false;
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                List<Dictionary<string,string>> paramList = new List<Dictionary<string, string>>();
                foreach (ListItemCreate listItem in listItems)
                {
                    if (!string.IsNullOrEmpty(listItem.cardId) && !string.IsNullOrEmpty(listItem.itemName) && !string.IsNullOrEmpty(listItem.itemDescription))
                    {
                        Dictionary<string, string> item = new Dictionary<string, string>();
                        item.Add("cardId", listItem.cardId);
                        item.Add("elementId", listItem.elementId);
                        item.Add("itemName", listItem.itemName);
                        item.Add("itemDescription", listItem.itemDescription);

                        paramList.Add(item);
                    }
                    else
                    {
                        System.Console.WriteLine("Required parameter missing in ListItemCreate object");
                        // This throw sits outside the try below, so it reaches the caller instead
                        // of turning into false; because validation finishes before the post, one
                        // bad item means no items are sent.
                        throw new Exception("Missing required parameter in ListItemCreate object");
                    }

                }

                // Example: for items A, valid, and B, missing itemName, the loop builds A, then
                // throws on B and the POST never runs. An empty list passes the loop and posts an
                // empty list.
                try
                {
                    isListItemCreated = await protectedApiCallHelper.PostAsync<bool>(
                        EndpointCreateListItems, authToken.FirebaseToken, paramList);
                }
                catch (Exception e)
                {
                    isListItemCreated = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isListItemCreated;
        }

        /// <summary>
        /// listItemId is the only requirement; the other fields follow the skip-if-empty rule used
        /// by the other update methods.
        /// </summary>
        public static async Task<bool> UpdateListItems(ListItemUpdate listItem)
        {
            bool isListItemUpdated = false;
            if (!string.IsNullOrEmpty(listItem.listItemId))
            {
                FirebaseAuth authToken = await TokenHelper.GetAuthToken();
                if (authToken != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();

                    Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                    // The item's id travels in the body as id and the query stays empty, unlike
                    // UpdateCard, which names its target in the query.
                    bodyParams.Add("id", listItem.listItemId);
                    if (!string.IsNullOrEmpty(listItem.cardId))
                    {
                        bodyParams.Add("cardId", listItem.cardId);
                    }
                    if (!string.IsNullOrEmpty(listItem.elementId))
                    {
                        bodyParams.Add("elementId", listItem.elementId);
                    }
                    if (!string.IsNullOrEmpty(listItem.itemName))
                    {
                        bodyParams.Add("itemName", listItem.itemName);
                    }
                    if (!string.IsNullOrEmpty(listItem.itemDescription))
                    {
                        bodyParams.Add("itemDescription", listItem.itemDescription);
                    }
                    if (listItem.completedDateTime != null)
                    {
                        bodyParams.Add("completedDateTime", listItem.completedDateTime.ToString());
                    }
                    if (listItem.isActive != null)
                    {
                        bodyParams.Add("isActive", listItem.isActive.ToString());
                    }
                    if (!string.IsNullOrEmpty(listItem.status))
                    {
                        bodyParams.Add("status", listItem.status);
                    }

                    try
                    {
                        isListItemUpdated = await protectedApiCallHelper.PutAsync<bool>(
                            EndpointUpdateListItems, paramList, authToken.FirebaseToken, bodyParams);
                    }
                    catch (Exception e)
                    {
                        isListItemUpdated = false;
                        System.Console.WriteLine("Exception caught: {0}", e.Message);
                    }
                }
            }
            else
            {
                System.Console.WriteLine("Required parameter missing: id");
            }

            return isListItemUpdated;
        }

        /// <summary>
        /// Batch form of the update above: each item becomes one body dictionary and all go in a
        /// single PUT with an empty query. An item without listItemId throws before any request, so
        /// nothing is sent.
        /// </summary>
        public static async Task<bool> UpdateListItems(List<ListItemUpdate> listItems)
        {
            bool isListItemUpdated = false;
            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                List<Dictionary<string, string>> bodyParamsList = new List<Dictionary<string, string>>();
                Dictionary<string, string> paramList = new Dictionary<string, string>();

                foreach (ListItemUpdate listItem in listItems)
                {
                    if (!string.IsNullOrEmpty(listItem.listItemId))
                    {
                        Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(listItem.listItemId))
                        {
                            bodyParams.Add("id", listItem.listItemId);
                        }
                        if (!string.IsNullOrEmpty(listItem.cardId))
                        {
                            bodyParams.Add("cardId", listItem.cardId);
                        }
                        if (!string.IsNullOrEmpty(listItem.elementId))
                        {
                            bodyParams.Add("elementId", listItem.elementId);
                        }
                        if (!string.IsNullOrEmpty(listItem.itemName))
                        {
                            bodyParams.Add("itemName", listItem.itemName);
                        }
                        if (!string.IsNullOrEmpty(listItem.itemDescription))
                        {
                            bodyParams.Add("itemDescription", listItem.itemDescription);
                        }
                        if (listItem.completedDateTime != null)
                        {
                            bodyParams.Add("completedDateTime", listItem.completedDateTime.ToString());
                        }
                        if (listItem.isActive != null)
                        {
                            bodyParams.Add("isActive", listItem.isActive.ToString());
                        }
                        if (!string.IsNullOrEmpty(listItem.status))
                        {
                            bodyParams.Add("status", listItem.status);
                        }

                        bodyParamsList.Add(bodyParams);
                    }
                    else
                    {
                        System.Console.WriteLine("Required parameter missing: id");
                        // Thrown outside the try, so it reaches the caller rather than becoming
                        // false.
                        throw new Exception("Missing required parameter in ListItemCreate object");
                    }
                }

                try
                {
                    isListItemUpdated = await protectedApiCallHelper.PutAsync<bool>(
                        EndpointUpdateListItems, paramList, authToken.FirebaseToken, bodyParamsList);
                }
                catch (Exception e)
                {
                    isListItemUpdated = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isListItemUpdated;
        }

        /// <summary>
        /// List items are deleted under the Id key; the value is not checked before it is passed to
        /// the helper.
        /// </summary>
        public static async Task<bool> DeleteListItem(string id)
        {
            bool isListItemDeleted = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("Id", id);

                try
                {
                    isListItemDeleted = await protectedApiCallHelper.DeleteAsync<bool>(
                        EndpointDeleteListItem, paramList, authToken.FirebaseToken);
                }
                catch (Exception e)
                {
                    isListItemDeleted = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isListItemDeleted;
        }

        /// <summary>
        /// The helper writes the download into dataStream, which stays owned by the caller and is
        /// not closed here; the result is the helper's bool, or false on any exception.
        /// </summary>
        public static async Task<bool> GetFile(string filename, string siteId, Stream dataStream)
        {
            bool isFileWritten = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("Filename", filename);
                paramList.Add("SiteId", siteId);

                try
                {
                    isFileWritten = await protectedApiCallHelper.WriteFileToStreamAsync<bool>(
                        EndpointGetFileByName, paramList, authToken.FirebaseToken, dataStream);
                }
                catch (Exception e)
                {
                    isFileWritten = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isFileWritten;
        }
        /// <summary>
        /// Same as the name-based download but identified by the file's URL alone, with no site id.
        /// </summary>
        public static async Task<bool> GetFile(string fileUrl, Stream dataStream)
        {
            bool isFileWritten = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("FileUrl", fileUrl);

                try
                {
                    isFileWritten = await protectedApiCallHelper.WriteFileToStreamAsync<bool>(
                        EndpointGetFileByUrl, paramList, authToken.FirebaseToken, dataStream);
                }
                catch (Exception e)
                {
                    isFileWritten = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isFileWritten;
        }

        /// <summary>
        /// A null stream returns false without a request, although a token is still fetched first;
        /// the caller's stream is not closed here. fileName is sent as given and need not match any
        /// name the stream carries.
        /// </summary>
        public static async Task<bool> UploadFile(string siteId, string fileName, Stream fileStream)
        {
            bool isFileUploaded = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("SiteId", siteId);

                try
                {
                    if (fileStream != null)
                    {
                        isFileUploaded = await protectedApiCallHelper.UploadFileAsync<bool>(
                        EndpointUploadFile, paramList, authToken.FirebaseToken, fileName, fileStream);
                    }
                    else
                    {
                        isFileUploaded = false;
                        System.Console.WriteLine("File stream is empty. Check fileStream parameter.");
                    }
                }
                catch (Exception e)
                {
                    isFileUploaded = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isFileUploaded;
        }

        public static async Task<bool> UploadFile(string siteId, string fileName, FileInfo fileInfo)
        {
            bool isFileUploaded = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("SiteId", siteId);

                try
                {
                    // OpenRead runs inside the try, so a missing or locked file yields false
                    // rather than an exception; the using block closes the stream only after the
                    // awaited upload completes.
                    using (FileStream fileStream = fileInfo.OpenRead())
                    {
                        if (fileStream != null)
                        {
                            // The uploaded name is the fileName argument, not fileInfo.Name, so
                            // the two can differ.
                            isFileUploaded = await protectedApiCallHelper.UploadFileAsync<bool>(
                            EndpointUploadFile, paramList, authToken.FirebaseToken, fileName, fileStream);
                        }
                        else
                        {
                            isFileUploaded = false;
                            System.Console.WriteLine("File stream is empty. Check fileStream parameter.");
                        }
                    }
                }
                catch (Exception e)
                {
                    isFileUploaded = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isFileUploaded;
        }

        public static async Task<bool> UploadFile(string siteId, string fileName, string filePath)
        {
            bool isFileUploaded = false;

            FirebaseAuth authToken = await TokenHelper.GetAuthToken();
            if (authToken != null)
            {
                Dictionary<string, string> paramList = new Dictionary<string, string>();
                paramList.Add("SiteId", siteId);

                try
                {
                    // A missing path throws inside the try and becomes false; a relative path is
                    // resolved against the process's current directory. The stream is closed when
                    // the using block ends, after the awaited upload.
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
                    {
                        if (fileStream != null)
                        {
                            isFileUploaded = await protectedApiCallHelper.UploadFileAsync<bool>(
                            EndpointUploadFile, paramList, authToken.FirebaseToken, fileName, fileStream);
                        }
                        else
                        {
                            isFileUploaded = false;
                            System.Console.WriteLine("File stream is empty. Check fileStream parameter.");
                        }
                    }
                }
                catch (Exception e)
                {
                    isFileUploaded = false;
                    System.Console.WriteLine("Exception caught: {0}", e.Message);
                }
            }

            return isFileUploaded;
        }
        #endregion Data Get
    }
}
