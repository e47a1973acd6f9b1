/*
 * Copies a ListItem into the fields for an update, including its id, and turns its status object
 * back into a code string.
 */
using Evvovex.Data;

namespace Evvovex.Data
{
    public class ListItemUpdate
    {
        public string listItemId { get; set; }
        public string cardId { get; set; }
        public string elementId { get; set; }
        public string itemName { get; set; }
        public string itemDescription { get; set; }
        public System.DateTime? completedDateTime { get; set; }
        public bool? isActive { get; set; }
        public string status { get; set; }

        public ListItemUpdate(ListItem listItem)
        {
            listItemId = listItem.id;
            cardId = listItem.cardId;
            elementId = listItem.elementId;
            // A null name or description throws here.
            itemName = listItem.itemName.Replace("\"", "");
            itemDescription = listItem.itemDescription.Replace("\"", "");
            completedDateTime = listItem.completedDateTime;
            isActive = listItem.isActive;
            // Reading Status may parse statusString and throw. Skip is sent as "Unchecked", and
            // any other status as its own Code, so Fail becomes "Fail".
            status = listItem.Status == ListItemStatus.Skip ? ListItemStatus.Unchecked.Code : listItem.Status.Code;
        }
    }
}
