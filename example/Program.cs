// Uses the client library as a caller would: sign in, then a user, a site, a checklist card and a
// file, printing what each step answered. EVVOVEX_API_URL points it at the service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Evvovex.APIClient;
using Evvovex.Data;
using Evvovex.Example;

// Built only for its constructor: the object is dropped and every call below is static. Its store
// is a folder under the temp path.
_ = new EvvovexAPIAccess(new ConsoleDialogue(), new FileSecureStore(Path.Combine(Path.GetTempPath(), "evvovex-example")));

// With true, the session is written into that folder. The line prints Success or the service's
// failure text.
Console.WriteLine("Sign in: " + await TokenHelper.LoginByEmailPassword("ann@example.test", "secret", true));
Console.WriteLine("Signed in as: " + await EvvovexAPIAccess.GetLoginEmail());

Console.WriteLine("Create user bob@example.test: " + await EvvovexAPIAccess.CreateUser(new UserCreate { email = "bob@example.test" }));
// The first argument names the field to match on. bob is null when no user matches, hence the ?.
// on the next line.
User bob = await EvvovexAPIAccess.GetUser("Email", "bob@example.test");
Console.WriteLine("User id: " + bob?.id);

// The time suffix, such as Depot 142503 at 14:25:03, gives each run a fresh name, because the site
// is then found again by this name.
string siteName = "Depot " + DateTime.Now.ToString("HHmmss");
Console.WriteLine("Create site: " + await EvvovexAPIAccess.CreateSite(new SiteCreate(new Site { siteName = siteName, siteDescription = "North yard" }) { createdBy = "Ann Lee" }));
string siteId = (await EvvovexAPIAccess.GetAllSites()).Find(s => s.siteName == siteName).id.ToString();
Console.WriteLine("Site id: " + siteId);

Console.WriteLine("Invite bob: " + await EvvovexAPIAccess.InviteUserToSite(new SiteUserMappingCreate { siteId = siteId, userEmail = bob.email, createdBy = bob.id, siteRole = "Editor" }));

var items = new List<ListItemCreate>
{
    new ListItemCreate("wall-1", "Roof") { itemDescription = "Flashing at the wall" },
    new ListItemCreate("slab-2", "Roof") { itemDescription = "Drains on the slab" }
};
Console.WriteLine("Create checklist: " + await EvvovexAPIAccess.CreateCard(new CardCreate(siteId, CardType.QCWalk, "Roof", items) { createdBy = bob.id }));

foreach (SiteCards summary in await EvvovexAPIAccess.GetSiteCards(siteId))
{
    Console.WriteLine($"Card {summary.cardName} ({summary.CardType.DisplayName}, {summary.status})");
    Card card = await summary.GetCardAsync();
    // Only the local copy changes here. ToUpdate turns the item into the request, and the card is
    // fetched again to show what was stored.
    card.list[0].Status = ListItemStatus.Pass;
    Console.WriteLine("Mark first item Pass: " + await EvvovexAPIAccess.UpdateListItems(card.list[0].ToUpdate()));
    card = await EvvovexAPIAccess.GetCard(card.id);
    Console.WriteLine("Items: " + string.Join(", ", card.list.Select(i => $"{i.elementId} {i.Status.Code}")));
}

byte[] content = Encoding.UTF8.GetBytes("{\"asset\":{\"version\":\"2.0\"}}");
// A new MemoryStream starts at position 0, so the whole content is sent.
Console.WriteLine("Upload model.gltf: " + await EvvovexAPIAccess.UploadFile(siteId, "model.gltf", new MemoryStream(content)));
var download = new MemoryStream();
Console.WriteLine("Download model.gltf: " + await EvvovexAPIAccess.GetFile("model.gltf", siteId, download));
// ToArray gives all of the stream's bytes whatever its position, so no rewind is needed after the
// download wrote into it.
Console.WriteLine("Downloaded: " + Encoding.UTF8.GetString(download.ToArray()));
