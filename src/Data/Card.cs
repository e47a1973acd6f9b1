/*
 * Holds one card as read from JSON: its ids, type text, name, description, creator, timestamps,
 * status and list items. CardType is worked out from the type text on each read, and IsPopulated
 * only reports a private flag.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evvovex.Data
{
    public class Card
    {
        bool _isPopulated;

        public string id { get; set; }
        public string siteId { get; set; }

        // cardtype override to return CardType enum
        [JsonProperty(PropertyName = "cardType")]
        public string cardTypeString { get; set; }
        /// <summary>
        /// Has no setter and is recomputed from cardTypeString through CardType.ByDisplay on every
        /// get.
        /// </summary>
        public CardType CardType
        {
            get { return CardType.ByDisplay(cardTypeString); }
        }

        public string cardName { get; set; }
        public string cardDescription { get; set; }
        public string createdBy { get; set; }
        public DateTime createdDateTime { get; set; }
        public DateTime? updatedDateTime { get; set; }
        public DateTime? completedDateTime { get; set; }
        public bool isActive { get; set; }
        public string status { get; set; }

        /// <summary>
        /// Starts as an empty list, so a card built in code can be enumerated or added to at once.
        /// </summary>
        public List<ListItem> list { get; set; } = new List<ListItem>();

        public bool IsPopulated
        {
            get { return _isPopulated; }
        }
    }
}
