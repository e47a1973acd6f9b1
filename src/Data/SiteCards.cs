/*
 * Summarizes one card as listed for a site, keeping the raw card type text from the JSON
 * "cardType" field, and can fetch the full Card.
 */
using Evvovex.APIClient;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Evvovex.Data
{
    public class SiteCards
    {
        public string id { get; set; }
        [JsonProperty(PropertyName = "cardType")]
        public string cardTypeString { get; set; }
        /// <summary>
        /// Looked up by display name on every read, so "Punch List" maps to PunchList and an
        /// unmatched value gives null.
        /// </summary>
        public CardType CardType { get { return CardType.ByDisplay(cardTypeString); } }
        public string cardName { get; set; }
        public string cardDescription { get; set; }
        public string createdBy { get; set; }
        public DateTime createdDateTime { get; set; }
        public DateTime? updatedDateTime { get; set; }
        public DateTime? completedDateTime { get; set; }
        public bool isActive { get; set; }
        public string status { get; set; }

        /// <summary>
        /// Fetches the full card through EvvovexAPIAccess.GetCard using this summary's id.
        /// </summary>
        public async Task<Card> GetCardAsync()
        {
            return await EvvovexAPIAccess.GetCard(this.id);
        }
    }
}
