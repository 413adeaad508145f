using System;
using Microsoft.SharePoint;

namespace Valbetro.PPTshare.Core
{
    /// <summary>
    /// SharePoint look-ups of the pages: a list by the ListId of the request, its items by id, and an item's full URL.
    /// </summary>
    public class WSSUtil
    {
        public SPList GetSPList(SPWeb Web, string ListId)
        {
            return Web.GetList(ListId);
        }

        /// <summary>
        /// Throws when the list has no item of that id.
        /// </summary>
        public SPListItem GetSPListItem(SPWeb Web, string ListId, int ItemId)
        {
            SPListItem item = this.GetSPList(Web, ListId).GetItemById(ItemId);
            if (item == null)
            {
                throw new ArgumentException("Item " + ItemId + " not found in list " + ListId);
            }
            return item;
        }

        public string GetItemUrl(SPWeb Web, string ListId, int ItemId)
        {
            return this.GetItemUrl(Web, this.GetSPList(Web, ListId), this.GetSPListItem(Web, ListId, ItemId));
        }

        public string GetItemUrl(SPWeb Web, SPList List, SPListItem Item)
        {
            return Web.Url + "/" + Uri.EscapeUriString(Item.Url);
        }
    }
}
