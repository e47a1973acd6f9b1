// Stand-in for the Evvovex service, which can't be had here: an ASP.NET Core minimal API, kept in
// memory, serving under /api/v0.3/ each endpoint that EvvovexAPIAccess calls. It reads requests in
// the shape ProtectedApiCallHelper sends them and replies in the Data classes' JSON field names.
// It listens on http://localhost:7071 unless --urls (or ASPNETCORE_URLS) says otherwise.
using System.Globalization;
using API.Utility;
using Evvovex.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

BackEnd.Service.Build(args).Run();

namespace BackEnd
{
    public static class Service
    {
        /// <summary>
        /// Only the Data classes' lower-case properties are the service's JSON fields; their
        /// upper-case ones (CardType, Status) are the client's own lookups.
        /// </summary>
        private class JsonFieldsOnly : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization serialization)
            {
                return base.CreateProperties(type, serialization).Where(p => char.IsLower(p.PropertyName[0])).ToList();
            }
        }

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { ContractResolver = new JsonFieldsOnly() };

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://localhost:7071");
            }
            var app = builder.Build();

            var gate = new object();
            var sites = new List<Site>();
            var members = new List<SiteUsers>();
            var users = new List<User>();
            var cards = new List<Card>();
            var files = new Dictionary<(string, string), byte[]>();
            int nextSiteId = 1;

            IResult Locked(Func<IResult> handler)
            {
                lock (gate)
                {
                    return handler();
                }
            }
            Site FindSite(string id) => sites.FirstOrDefault(s => s.id.ToString() == id);
            Card FindCard(string id) => cards.FirstOrDefault(c => c.id == id);
            ListItem FindItem(string id) => cards.SelectMany(c => c.list).FirstOrDefault(i => i.id == id);
            SiteUsers FindMember(HttpRequest r) => members.FirstOrDefault(m => m.siteId == Query(r, "SiteId")
                && (m.userId != null && m.userId == Query(r, "UserId") || SameEmail(m.userEmail, Query(r, "UserEmail"))));
            ListItem NewItem(string cardId, Dictionary<string, string> fields) => new ListItem
            {
                id = NewId(), cardId = cardId, elementId = Field(fields, "elementId"), itemName = Field(fields, "itemName"),
                itemDescription = Field(fields, "itemDescription"), createdDateTime = DateTime.Now, isActive = true,
                statusString = ListItemStatus.Unchecked.Code
            };

            app.Use(async (context, next) =>
            {
                if (!context.Request.Headers.Authorization.ToString().StartsWith("Bearer "))
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });
            var api = app.MapGroup("/api/v0.3");

            // Sites
            api.MapGet("GetSites", () => Locked(() => Json(sites)));
            api.MapGet("GetSiteById", (HttpRequest r) => Locked(() => Found(FindSite(Query(r, "SiteId")))));
            api.MapGet("GetSiteCardsBySiteId", (HttpRequest r) => Locked(() =>
            {
                string siteId = Query(r, "SiteId");
                return FindSite(siteId) == null ? Results.NotFound() : Json(cards.Where(c => c.siteId == siteId).Select(c =>
                {
                    var summary = new SiteCards();
                    c.CopyPropertiesTo(summary);
                    return summary;
                }).ToList());
            }));
            api.MapGet("GetSiteUsersBySiteId", (HttpRequest r) => Locked(() =>
            {
                string siteId = Query(r, "SiteId");
                return FindSite(siteId) == null ? Results.NotFound() : Json(members.Where(m => m.siteId == siteId).ToList());
            }));
            api.MapPost("CreateSite", async (HttpRequest r) =>
            {
                var body = (await Body(r))[0];
                return Locked(() =>
                {
                    sites.Add(new Site
                    {
                        id = nextSiteId++, siteName = Field(body, "siteName"), siteDescription = Field(body, "siteDescription"),
                        createdDateTime = DateTime.Now, isActive = true
                    });
                    return Json(true);
                });
            });
            api.MapPut("UpdateSite", async (HttpRequest r) =>
            {
                var body = (await Body(r))[0];
                return Locked(() =>
                {
                    Site site = FindSite(Query(r, "SiteId"));
                    if (site == null)
                    {
                        return Json(false);
                    }
                    Apply(site, body, "siteName", "siteDescription", "isActive", "isArchive");
                    site.updatedDateTime = DateTime.Now;
                    return Json(true);
                });
            });
            api.MapDelete("DeleteSite", (HttpRequest r) => Locked(() => Json(sites.Remove(FindSite(Query(r, "SiteId"))))));

            // Users
            api.MapGet("GetUserById", (HttpRequest r) => Locked(() => Found(users.FirstOrDefault(u => u.id == Query(r, "Id")))));
            api.MapGet("GetUserByUserId", (HttpRequest r) => Locked(() => Found(users.FirstOrDefault(u => u.userId == Query(r, "UserId")))));
            api.MapGet("GetUserByEmail", (HttpRequest r) => Locked(() => Found(users.FirstOrDefault(u => SameEmail(u.email, Query(r, "Email"))))));
            api.MapGet("GetUserSitesByEmail", (HttpRequest r) => Locked(() =>
            {
                // A user's sites are those whose members name the user's email or userId.
                string email = Query(r, "Email");
                string userId = users.FirstOrDefault(u => SameEmail(u.email, email))?.userId;
                var siteIds = members.Where(m => SameEmail(m.userEmail, email) || userId != null && m.userId == userId).Select(m => m.siteId).ToList();
                return Json(sites.Where(s => siteIds.Contains(s.id.ToString())).ToList());
            }));
            api.MapPost("CreateUser", async (HttpRequest r) =>
            {
                string email = Field((await Body(r))[0], "email");
                return Locked(() =>
                {
                    if (users.Any(u => SameEmail(u.email, email)))
                    {
                        return Json(false);
                    }
                    users.Add(new User { id = NewId(), email = email, isActive = true });
                    return Json(true);
                });
            });
            api.MapPut("UpdateUser", async (HttpRequest r) =>
            {
                var body = (await Body(r))[0];
                return Locked(() =>
                {
                    User user = users.FirstOrDefault(u => u.id == Query(r, "Id")) ?? users.FirstOrDefault(u => u.userId == Query(r, "UserId"))
                        ?? users.FirstOrDefault(u => SameEmail(u.email, Query(r, "Email")));
                    if (user == null)
                    {
                        return Json(false);
                    }
                    Apply(user, body, "userId", "tenantId", "email", "firstName", "middleName", "lastName", "isActive",
                        "phone", "address", "city", "state", "country", "zipCode", "userRole");
                    return Json(true);
                });
            });
            api.MapDelete("DeleteUser", (HttpRequest r) => Locked(() => Json(users.RemoveAll(u => u.userId == Query(r, "UserId")) > 0)));

            // Site members
            api.MapPost("InviteUserToSite", async (HttpRequest r) =>
            {
                var body = (await Body(r))[0];
                return Locked(() =>
                {
                    if (FindSite(Field(body, "siteId")) == null)
                    {
                        return Json(false);
                    }
                    members.Add(new SiteUsers
                    {
                        siteId = Field(body, "siteId"), userId = Field(body, "userId"), userEmail = Field(body, "userEmail"),
                        siteRole = Field(body, "siteRole")
                    });
                    return Json(true);
                });
            });
            api.MapPut("UpdateUserSiteRole", async (HttpRequest r) =>
            {
                var body = (await Body(r))[0];
                return Locked(() =>
                {
                    SiteUsers member = FindMember(r);
                    if (member == null)
                    {
                        return Json(false);
                    }
                    member.siteRole = Field(body, "siteRole");
                    return Json(true);
                });
            });
            api.MapPut("RemoveUserFromSite", (HttpRequest r) => Locked(() => Json(members.Remove(FindMember(r)))));

            // Cards
            api.MapGet("GetCardById", (HttpRequest r) => Locked(() => Found(FindCard(Query(r, "Id")))));
            api.MapPost("CreateCard", async (HttpRequest r) =>
            {
                var body = (await Body(r))[0];
                return Locked(() =>
                {
                    CardType type = CardType.ByCode(Field(body, "cardType"));
                    if (type == null || FindSite(Field(body, "siteId")) == null)
                    {
                        return Json(false);
                    }
                    var card = new Card
                    {
                        id = NewId(), siteId = Field(body, "siteId"), cardTypeString = type.DisplayName, cardName = Field(body, "cardName"),
                        cardDescription = Field(body, "cardDescription"), createdBy = Field(body, "createdBy"),
                        createdDateTime = DateTime.Now, isActive = true, status = "Open"
                    };
                    // The items arrive as one JSON string, the way CreateCard sends them.
                    string list = Field(body, "list");
                    if (list != null)
                    {
                        card.list = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(list).Select(i => NewItem(card.id, i)).ToList();
                    }
                    cards.Add(card);
                    return Json(true);
                });
            });
            api.MapPut("UpdateCard", async (HttpRequest r) =>
            {
                var body = (await Body(r))[0];
                return Locked(() =>
                {
                    Card card = FindCard(Query(r, "CardId"));
                    CardType type = body.ContainsKey("cardType") ? CardType.ByCode(body["cardType"]) : card?.CardType;
                    if (card == null || type == null)
                    {
                        return Json(false);
                    }
                    Apply(card, body, "siteId", "cardName", "cardDescription", "completedDateTime", "isActive", "status");
                    card.cardTypeString = type.DisplayName;
                    card.updatedDateTime = DateTime.Now;
                    return Json(true);
                });
            });
            api.MapDelete("DeleteCard", (HttpRequest r) => Locked(() => Json(cards.Remove(FindCard(Query(r, "CardId"))))));

            // List items: one item as an object, a batch as a list; a batch is all or nothing.
            api.MapPost("CreateListItems", async (HttpRequest r) =>
            {
                var bodies = await Body(r);
                return Locked(() =>
                {
                    if (bodies.Any(b => FindCard(Field(b, "cardId")) == null))
                    {
                        return Json(false);
                    }
                    bodies.ForEach(b => FindCard(b["cardId"]).list.Add(NewItem(b["cardId"], b)));
                    return Json(true);
                });
            });
            api.MapPut("UpdateListItems", async (HttpRequest r) =>
            {
                var bodies = await Body(r);
                return Locked(() =>
                {
                    if (bodies.Any(b => FindItem(Field(b, "id")) == null || b.ContainsKey("status") && !ListItemStatus.AllStatuses.Any(s => s.Code == b["status"])))
                    {
                        return Json(false);
                    }
                    foreach (var body in bodies)
                    {
                        ListItem item = FindItem(body["id"]);
                        Apply(item, body, "elementId", "itemName", "itemDescription", "completedDateTime", "isActive");
                        item.updatedDateTime = DateTime.Now;
                        if (body.ContainsKey("status"))
                        {
                            item.statusString = body["status"];
                            // A checked item is completed now, unless the request says when.
                            if (item.statusString != ListItemStatus.Unchecked.Code && !body.ContainsKey("completedDateTime"))
                            {
                                item.completedDateTime = DateTime.Now;
                            }
                        }
                    }
                    return Json(true);
                });
            });
            api.MapDelete("DeleteListItem", (HttpRequest r) => Locked(() =>
                Json(cards.Any(c => c.list.RemoveAll(i => i.id == Query(r, "Id")) > 0))));

            // Files, kept by site and name
            api.MapGet("DownloadFileByName", (HttpRequest r) => Locked(() => FileReply(files, Query(r, "SiteId"), Query(r, "Filename"))));
            api.MapGet("DownloadFileByURL", (HttpRequest r) => Locked(() =>
            {
                // The URL's last two path segments are the site id and the file name.
                string[] segments = new Uri(Query(r, "FileUrl")).AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                return segments.Length < 2 ? Results.NotFound()
                    : FileReply(files, Uri.UnescapeDataString(segments[^2]), Uri.UnescapeDataString(segments[^1]));
            }));
            api.MapPost("UploadFile", async (HttpRequest r) =>
            {
                IFormFile file = (await r.ReadFormAsync()).Files.GetFile("file");
                var data = new MemoryStream();
                await file.CopyToAsync(data);
                return Locked(() =>
                {
                    if (FindSite(Query(r, "SiteId")) == null)
                    {
                        return Json(false);
                    }
                    files[(Query(r, "SiteId"), file.FileName)] = data.ToArray();
                    return Json(true);
                });
            });

            return app;
        }

        private static string NewId() => Guid.NewGuid().ToString("N");

        private static string Query(HttpRequest request, string name) => request.Query[name].ToString();

        private static string Field(Dictionary<string, string> fields, string key) => fields.TryGetValue(key, out string value) ? value : null;

        private static bool SameEmail(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value, JsonSettings), "application/json");

        private static IResult Found(object value) => value == null ? Results.NotFound() : Json(value);

        private static IResult FileReply(Dictionary<(string, string), byte[]> files, string siteId, string name)
        {
            return files.TryGetValue((siteId, name), out byte[] data) ? Results.Bytes(data, "application/octet-stream") : Results.NotFound();
        }

        /// <summary>
        /// The request body: a dictionary, or a list of them for the batch calls.
        /// </summary>
        private static async Task<List<Dictionary<string, string>>> Body(HttpRequest request)
        {
            JToken body = JToken.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            return body is JArray list ? list.ToObject<List<Dictionary<string, string>>>()
                : new List<Dictionary<string, string>> { body.ToObject<Dictionary<string, string>>() };
        }

        /// <summary>
        /// Sets each named property that the body holds, from its text: "True" for a flag, a date
        /// as the client's ToString writes it.
        /// </summary>
        private static void Apply(object target, Dictionary<string, string> body, params string[] keys)
        {
            foreach (string key in keys.Where(body.ContainsKey))
            {
                var property = target.GetType().GetProperty(key);
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(target, Convert.ChangeType(body[key], type, CultureInfo.CurrentCulture));
            }
        }
    }
}
