/*
 * Represents a checklist item with its ids, text, timestamps and a status kept as the raw JSON
 * "status" string. Status exposes that string as a ListItemStatus, and ToCreate and ToUpdate
 * convert the item to the create and update shapes.
 */
using Evvovex.APIClient;
using Newtonsoft.Json;
using Evvovex.Data;

namespace Evvovex.Data
{
    public class ListItem
    {
        private ListItemStatus _status;
        public string id { get; set; }
        public string cardId { get; set; }
        public string itemName { get; set; }
        public string itemDescription { get; set; }
        public string elementId { get; set; }
        public System.DateTime? createdDateTime { get; set; }
        public System.DateTime? updatedDateTime { get; set; }
        public System.DateTime? completedDateTime { get; set; }
        public bool? isActive { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string statusString { get; set; }

        /// <summary>
        /// Resolved from statusString on the first read and then cached, so later changes to
        /// statusString are not seen. Setting Status does not change statusString, and an unknown
        /// or null string makes ByCode throw.
        /// </summary>
        public ListItemStatus Status
        {
            get
            {
                if (_status == null)
                {
                    _status = ListItemStatus.ByCode(statusString);
                }
                return _status;
            }
            set { _status = value; }
        }

        public ListItemCreate ToCreate()
        {
            return new ListItemCreate(this);
        }

        public ListItemUpdate ToUpdate()
        {
            return new ListItemUpdate(this);
        }
    }
}
