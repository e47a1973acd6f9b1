/*
 * Checks the data classes' lookups and conversions without the service: card type and item status
 * lookups, and how a card, its items and a site become the bodies sent to create or update them.
 */
using System;
using System.Collections.Generic;
using Evvovex.Data;
using Xunit;

namespace Evvovex.Tests
{
    public class DataRulesTests
    {
        [Fact]
        public void CardTypeLooksUpByIdCodeAndDisplayName()
        {
            Assert.Same(CardType.PunchList, CardType.ByID(3));
            // ByID takes the id as a number or as its text.
            Assert.Same(CardType.RFI, CardType.ByID("2"));
            Assert.Same(CardType.ProjectJournal, CardType.ByCode("Project Journal"));
            Assert.Same(CardType.QCWalk, CardType.ByDisplay("QC Walk"));
            // "QC Walk" is only a display name, so ByCode misses it, and an unknown id also gives
            // null rather than throwing.
            Assert.Null(CardType.ByCode("QC Walk"));
            Assert.Null(CardType.ByID(9));
        }

        [Fact]
        public void ListItemStatusKnowsItsCodesAndSkipIsSentAsUnchecked()
        {
            Assert.Same(ListItemStatus.Fail, ListItemStatus.ByCode("Fail"));
            // Skip is a status of its own, yet ByCode does not accept its text, and an update body
            // sends a skipped item as Unchecked.
            Assert.Throws<Exception>(() => ListItemStatus.ByCode("Skip"));

            var item = new ListItem { id = "7", itemName = "Wall", itemDescription = "Check", Status = ListItemStatus.Skip };
            Assert.Equal("Unchecked", new ListItemUpdate(item).status);
            item.Status = ListItemStatus.Pass;
            Assert.Equal("Pass", item.ToUpdate().status);
        }

        [Fact]
        public void CardCreateCopiesTheCardAndItsItems()
        {
            var card = new Card
            {
                siteId = "4", cardTypeString = "Punch List", cardName = "Roof", cardDescription = "Before handover", createdBy = "u1",
                list = new List<ListItem> { new ListItem { cardId = "c1", elementId = "e1", itemName = "\"Slab\"", itemDescription = "Level" } }
            };

            var create = new CardCreate(card);

            Assert.Same(CardType.PunchList, create.cardType);
            Assert.Equal("Roof", create.cardName);
            Assert.Equal("e1", create.list[0].elementId);
            // The quotes around the item name are dropped in the copy.
            Assert.Equal("Slab", create.list[0].itemName);
            Assert.Null(new CardCreate(new Card { list = null, cardName = "x" }).list);
        }

        [Fact]
        public void SiteCreateNamesItsCreator()
        {
            var site = new Site { siteName = "Depot", siteDescription = "North" };

            Assert.Equal("Ann Lee", site.ToCreate(new User { firstName = "Ann", lastName = "Lee" }).createdBy);
            // createdBy joins first and last name with a space; without a user it stays null.
            Assert.Null(site.ToCreate().createdBy);
        }
    }
}
