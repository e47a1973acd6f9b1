/*
 * Copies a Card's id, site, type, name, description, completion time, active flag and status into
 * one object for an update.
 */
using Evvovex.Data;

namespace Evvovex.Data
{
    public class CardUpdate
    {
        public string cardId { get; set; }
        public string siteId { get; set; }
        public CardType cardType { get; set; }
        public string cardName { get; set; }
        public string cardDescription { get; set; }
        public System.DateTime? completedDateTime { get; set; }
        public bool? isActive { get; set; }
        public string status {get;set;}

        public CardUpdate(Card c)
        {
            cardId = c.id;
            siteId = c.siteId;
            cardType = c.CardType;
            // Double quotes are stripped from the name and description; either call throws if that
            // text is null.
            cardName = c.cardName.Replace("\"", "");
            cardDescription = c.cardDescription.Replace("\"", "");
            completedDateTime = c.completedDateTime;
            isActive = c.isActive;
            status = c.status;
        }
    }
}
