/*
 * Holds the fields for creating a list item, taken either from a ListItem or from an element id
 * and name, with double quotes removed from the text.
 */
using Evvovex.Data;

namespace Evvovex.Data
{
    public class ListItemCreate
    {
        public string cardId { get; set; }
        public string elementId { get; set; }
        public string itemName { get; set; }
        public string itemDescription { get; set; }

        public ListItemCreate(ListItem listItem)
        {
            cardId = listItem.cardId;
            elementId = listItem.elementId;
            itemName = listItem.itemName.Replace("\"","");
            itemDescription = listItem.itemDescription.Replace("\"","");
        }

        /// <summary>
        /// Leaves cardId and itemDescription null, and a null itemName throws.
        /// </summary>
        public ListItemCreate(string elementId, string itemName)
        {
            this.elementId = elementId;
            this.itemName = itemName.Replace("\"", "");
        }
    }
}
