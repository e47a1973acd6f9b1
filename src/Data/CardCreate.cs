/*
 * Builds the fields for creating a card, either copied from an existing Card or from a site id,
 * type, name and optional list items.
 */
using Evvovex.Data;
using System.Collections.Generic;

namespace Evvovex.Data
{
    public class CardCreate
    {
        public string siteId { get; set; }
        public CardType cardType { get; set; }
        public string cardName { get; set; }
        public string cardDescription { get; set; }
        public string createdBy { get; set; }
        public List<ListItemCreate> list { get; set; }

        /// <summary>
        /// Copies the card's fields as given. The list stays null when the card has none; otherwise
        /// each ListItem becomes a ListItemCreate in the same order.
        /// </summary>
        public CardCreate(Card c)
        {
            siteId = c.siteId;
            cardType = c.CardType;
            cardName = c.cardName;
            cardDescription = c.cardDescription;
            createdBy = c.createdBy;
            if(c.list != null)
            {
                list = new List<ListItemCreate>();
                foreach(ListItem item in c.list)
                {
                    list.Add(new ListItemCreate(item));
                }
            }
        }

        /// <summary>
        /// Only the name is cleaned, so Level "2" becomes Level 2, and a null name throws.
        /// cardDescription and createdBy stay null on this path.
        /// </summary>
        public CardCreate(string siteId, CardType cardType, string cardName, List<ListItemCreate> list = null)
        {
            this.siteId = siteId;
            this.cardType = cardType;
            this.cardName = cardName.Replace("\"", "");
            this.list = list;
        }
    }
}
