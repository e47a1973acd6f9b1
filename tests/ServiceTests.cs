using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Evvovex.APIClient;
using Evvovex.Data;
using Xunit;

namespace Evvovex.Tests
{
    /// <summary>
    /// Each client job through EvvovexAPIAccess, against the service stand-in.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// Runs before each test, as xUnit makes a new instance for each; StandIn starts the
        /// service only once and then signs in with a new store.
        /// </summary>
        public ServiceTests()
        {
            StandIn.SignIn();
        }

        [Fact]
        public async Task SitesAreCreatedListedUpdatedAndDeleted()
        {
            string siteId = StandIn.NewSite();
            Site site = await EvvovexAPIAccess.GetSite(siteId);
            // "Test site" is the description NewSite gives, and a new site is expected to be
            // active.
            Assert.Equal("Test site", site.siteDescription);
            Assert.True(site.isActive);

            site.siteName = "Depot";
            site.isArchive = true;
            // ToUpdate is taken after both changes, so the new name and archive flag go to the
            // service in one update.
            Assert.True(await EvvovexAPIAccess.UpdateSite(siteId, site.ToUpdate()));
            site = await EvvovexAPIAccess.GetSite(siteId);
            Assert.Equal("Depot", site.siteName);
            Assert.True(site.isArchive);
            Assert.NotNull(site.updatedDateTime);

            Assert.True(await EvvovexAPIAccess.DeleteSite(siteId));
            Assert.Null(await EvvovexAPIAccess.GetSite(siteId));
            // Once the site is deleted, a second delete and an update of the same id answer false
            // rather than throwing.
            Assert.False(await EvvovexAPIAccess.DeleteSite(siteId));
            Assert.False(await EvvovexAPIAccess.UpdateSite(siteId, site.ToUpdate()));
        }

        [Fact]
        public async Task MembersAreInvitedGivenRolesAndRemoved()
        {
            string siteId = StandIn.NewSite();
            Assert.True(await EvvovexAPIAccess.InviteUserToSite(new SiteUserMappingCreate { siteId = siteId, userEmail = "ann@site.test", createdBy = "u0", siteRole = "Viewer" }));
            Assert.Contains(await EvvovexAPIAccess.GetUserSites(), s => s.id.ToString() == siteId);

            var change = new SiteUserMappingUpdate { siteId = siteId, userEmail = "ann@site.test", updatedBy = "u0", siteRole = "Admin" };
            Assert.True(await EvvovexAPIAccess.UpdateUserSiteRole(change));
            // Exactly one member is expected: the invitee, now with the role from the update.
            Assert.Equal("Admin", Assert.Single(await EvvovexAPIAccess.GetSiteUsers(siteId)).siteRole);

            Assert.True(await EvvovexAPIAccess.RemoveUserFromSite(change));
            Assert.Empty(await EvvovexAPIAccess.GetSiteUsers(siteId));
            // The invitee is the signed-in user, so removal also drops the site from GetUserSites,
            // and a role change for a member no longer there answers false.
            Assert.DoesNotContain(await EvvovexAPIAccess.GetUserSites(), s => s.id.ToString() == siteId);
            Assert.False(await EvvovexAPIAccess.UpdateUserSiteRole(change));
        }

        [Fact]
        public async Task UsersAreFoundByEachKeyUpdatedAndDeleted()
        {
            Assert.True(await EvvovexAPIAccess.CreateUser(new UserCreate { email = "bob@site.test" }));
            Assert.False(await EvvovexAPIAccess.CreateUser(new UserCreate { email = "bob@site.test" }));
            // The lookup type names the key: "Email", "UserId" and "Id" each find this same user.
            User user = await EvvovexAPIAccess.GetUser("Email", "bob@site.test");

            Assert.True(await EvvovexAPIAccess.UpdateUser(new UserUpdate { id = user.id, userId = "acc-bob", firstName = "Bob", isActive = false }));
            Assert.Equal("Bob", (await EvvovexAPIAccess.GetUser("UserId", "acc-bob")).firstName);
            Assert.False((await EvvovexAPIAccess.GetUser("Id", user.id)).isActive);

            // DeleteUser takes the userId set by the update; the user is then gone by Id too, and
            // updating it answers false.
            Assert.True(await EvvovexAPIAccess.DeleteUser("acc-bob"));
            Assert.Null(await EvvovexAPIAccess.GetUser("Id", user.id));
            Assert.False(await EvvovexAPIAccess.UpdateUser(new UserUpdate { id = user.id }));
        }

        [Fact]
        public async Task CardsCarryTheirItemsFromCreationToDeletion()
        {
            string siteId = StandIn.NewSite();
            var items = new List<ListItemCreate> { new ListItemCreate("wall-1", "Roof"), new ListItemCreate("slab-2", "Roof") };
            Assert.True(await EvvovexAPIAccess.CreateCard(new CardCreate(siteId, CardType.PunchList, "Roof", items) { createdBy = "u0" }));

            SiteCards summary = Assert.Single(await EvvovexAPIAccess.GetSiteCards(siteId));
            Assert.Same(CardType.PunchList, summary.CardType);
            // The summary from GetSiteCards carries the card type; GetCardAsync loads the full
            // card with its list.
            Card card = await summary.GetCardAsync();
            // A new card is Open, its items keep the order given and all start Unchecked.
            Assert.Equal("Open", card.status);
            Assert.Equal(new[] { "wall-1", "slab-2" }, card.list.Select(i => i.elementId));
            Assert.All(card.list, i => Assert.Same(ListItemStatus.Unchecked, i.Status));

            card.status = "Closed";
            card.cardDescription = "Done";
            // The initializer runs after the copy constructor, so the card type sent is Issue
            // whatever the card held.
            Assert.True(await EvvovexAPIAccess.UpdateCard(new CardUpdate(card) { cardType = CardType.Issue }));
            card = await EvvovexAPIAccess.GetCard(card.id);
            Assert.Equal("Closed", card.status);
            Assert.Same(CardType.Issue, card.CardType);

            Assert.True(await EvvovexAPIAccess.DeleteCard(card.id));
            Assert.Null(await EvvovexAPIAccess.GetCard(card.id));
            Assert.Empty(await EvvovexAPIAccess.GetSiteCards(siteId));
        }

        [Fact]
        public async Task ListItemsAreAddedCheckedAndDeletedOneOrManyAtATime()
        {
            string siteId = StandIn.NewSite();
            await EvvovexAPIAccess.CreateCard(new CardCreate(siteId, CardType.QCWalk, "Walk") { createdBy = "u0" });
            string cardId = (await EvvovexAPIAccess.GetSiteCards(siteId))[0].id;
            // Each item gets an element id and description from its name, so items are told apart
            // by name alone.
            ListItemCreate Item(string name) => new ListItemCreate("e-" + name, name) { cardId = cardId, itemDescription = "Check " + name };

            // A single item and a list both go through CreateListItems; items are expected back in
            // the order they were added.
            Assert.True(await EvvovexAPIAccess.CreateListItems(Item("a")));
            Assert.True(await EvvovexAPIAccess.CreateListItems(new List<ListItemCreate> { Item("b"), Item("c") }));
            List<ListItem> list = (await EvvovexAPIAccess.GetCard(cardId)).list;
            Assert.Equal(new[] { "a", "b", "c" }, list.Select(i => i.itemName));

            list[0].Status = ListItemStatus.Pass;
            Assert.True(await EvvovexAPIAccess.UpdateListItems(list[0].ToUpdate()));
            list[1].Status = ListItemStatus.Fail;
            list[2].itemName = "c2";
            Assert.True(await EvvovexAPIAccess.UpdateListItems(new List<ListItemUpdate> { list[1].ToUpdate(), list[2].ToUpdate() }));
            list = (await EvvovexAPIAccess.GetCard(cardId)).list;
            // Only the renamed item keeps Unchecked; the Pass item is expected to carry a
            // completion time and the unchecked one none.
            Assert.Equal(new[] { "Pass", "Fail", "Unchecked" }, list.Select(i => i.Status.Code));
            Assert.NotNull(list[0].completedDateTime);
            Assert.Null(list[2].completedDateTime);
            Assert.Equal("c2", list[2].itemName);

            Assert.True(await EvvovexAPIAccess.DeleteListItem(list[0].id));
            Assert.False(await EvvovexAPIAccess.DeleteListItem(list[0].id));
            Assert.Equal(2, (await EvvovexAPIAccess.GetCard(cardId)).list.Count);
        }

        [Fact]
        public async Task FilesAreUploadedAndDownloadedByNameAndByUrl()
        {
            string siteId = StandIn.NewSite();
            byte[] content = Encoding.UTF8.GetBytes("{\"asset\":{}}");
            Assert.True(await EvvovexAPIAccess.UploadFile(siteId, "model.gltf", new MemoryStream(content)));

            var byName = new MemoryStream();
            // A file is found either by name within a site or by a URL ending in
            // sites/{siteId}/name, and both give back the bytes uploaded.
            Assert.True(await EvvovexAPIAccess.GetFile("model.gltf", siteId, byName));
            Assert.Equal(content, byName.ToArray());
            var byUrl = new MemoryStream();
            Assert.True(await EvvovexAPIAccess.GetFile($"https://files.example/sites/{siteId}/model.gltf", byUrl));
            Assert.Equal(content, byUrl.ToArray());

            Assert.False(await EvvovexAPIAccess.GetFile("other.gltf", siteId, new MemoryStream()));
            // An unknown file name, or a site id no site has, answers false.
            Assert.False(await EvvovexAPIAccess.UploadFile("999999", "model.gltf", new MemoryStream(content)));

            // The path and FileInfo uploads let go of the file, so it can be opened alone.
            string path = Path.Combine(Directory.CreateTempSubdirectory("evvovex").FullName, "model.gltf");
            File.WriteAllBytes(path, content);
            Assert.True(await EvvovexAPIAccess.UploadFile(siteId, "path.gltf", path));
            Assert.True(await EvvovexAPIAccess.UploadFile(siteId, "info.gltf", new FileInfo(path)));
            // FileShare.None makes Open throw while any other handle to the file is still open, so
            // getting past this line proves both uploads closed it.
            File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }
}
