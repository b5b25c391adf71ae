/*
 * Keeps a flat list of design groups and treats it as a forest. Each DesignGroupItem holds a
 * positive GroupID, the item names placed directly in it, and the IDs of the groups nested inside
 * it. CreateGroup builds a new group from names: ungrouped names become its members, and names
 * that are already grouped pull in their whole top-level group, so nesting grows upward.
 * GetRootGroupId climbs parent links, and GetGroupAllIDs and GetGroupAllItems walk back down
 * through the private recursive helpers. Copy and CreateGroup take fresh IDs from CreateGroupId,
 * which returns the smallest positive ID not yet in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// A group is the child of whichever group lists its ID in Groups, and the parent lookups below
    /// use the first such group they find.
    /// </summary>
    [Serializable]
    public class ArrayOfDesignGroup : MLDataCollectionBase<DesignGroupItem>
    {
        #region Implementation of IClonable
        /// <summary>
        /// Clone Object
        /// </summary>
        public override object Clone()
        {
            // Each item is cloned through DesignGroupItem.Clone, so the copy's Items and Groups
            // lists can be changed without touching this collection.
            ArrayOfDesignGroup oClone = new ArrayOfDesignGroup();
            foreach (DesignGroupItem item in this)
                oClone.Add(item.Clone() as DesignGroupItem);
            return oClone;
        }
        #endregion //Implementation of IClonable

        #region Group Manipulation
        /// <summary>
        /// Copy Group collection with new Group ID
        /// </summary>
        public ArrayOfDesignGroup Copy(ArrayOfDesignGroup oTargetGroup)
        {
            //clone group for new
            ArrayOfDesignGroup oCopy = oTargetGroup.Clone() as ArrayOfDesignGroup;
            if (oCopy.Count > 0)
            {
                //refresh new group id
                List<int> lstUniqueId = new List<int>();
                // The argument is cloned, not this collection. New IDs must avoid the IDs already
                // in this collection, which CreateGroupId checks itself, and every ID of the
                // source. That way a renumbered item can never take an old ID that a later item in
                // the loop still has to rewrite.
                foreach (DesignGroupItem oTarget in oTargetGroup)
                    lstUniqueId.Add(oTarget.GroupID);
                foreach (DesignGroupItem oNewItem in oCopy)
                {
                    int nOldGroupId = oNewItem.GroupID;
                    // Example: this holds IDs 1 and 2 and the source holds 1 and 3. The first
                    // copied item gets 4, which is then added to the list, so the second gets 5.
                    int nNewId = CreateGroupId(lstUniqueId);
                    lstUniqueId.Add(nNewId);

                    oNewItem.GroupID = nNewId;
                    //refresh refer group id
                    IEnumerable<DesignGroupItem> oReferGroup = oCopy.Where(grp => grp.Groups.Contains(nOldGroupId));
                    if (oReferGroup != null && oReferGroup.Count() > 0)
                    {
                        foreach (DesignGroupItem refer in oReferGroup)
                            for (int i = 0; i < refer.Groups.Count; i++)
                            {
                                if (refer.Groups[i] == nOldGroupId)
                                    refer.Groups[i] = nNewId;
                            }
                    }
                }
            }
            return oCopy;
        }
        /// <summary>
        /// Add Group Range
        /// </summary>
        public void Add(ArrayOfDesignGroup oGroups, bool bCollectionChangedEvent = false)
        {
            if (oGroups == null)
                return;
            // Suppression is used only for a batch of two or more items and only when the caller
            // asks for it. Because == binds tighter than &, the test reads bChangeControlAtOnce &
            // (bCollectionChangedEvent == true).
            bool bChangeControlAtOnce = oGroups.Count > 1;
            try
            {
                if (bChangeControlAtOnce & bCollectionChangedEvent == true)
                    this.DisableCollectionChangedEvent();

                // Items are added as the same references, not clones, so both collections share
                // them.
                foreach (DesignGroupItem groupitem in oGroups)
                    base.Add(groupitem);
            }
            finally
            {
                // The restore runs in finally, so an exception from base.Add cannot leave events
                // disabled.
                if (bChangeControlAtOnce & bCollectionChangedEvent == true)
                    this.EnableCollectionChangedEvent(bCollectionChangedEvent);
            }
        }
        /// <summary>
        /// Remove Range
        /// </summary>
        public void Remove(ArrayOfDesignGroup oGroups)
        {
            if (oGroups == null)
                return;
            int nCount = oGroups.Count;
            bool bChangeControlAtOnce = nCount > 1;
            // Batch suppression is forced off, so each removal goes through base.Remove with
            // events left as they are.
            bChangeControlAtOnce = false;//disable due to sub-collection delete is separated from collection
            try
            {
                if (bChangeControlAtOnce)
                    this.DisableCollectionChangedEvent();
                // Walking from the last index down keeps the remaining indexes valid if removals
                // shrink oGroups itself, as happens when oGroups is this same collection.
                for (int i = nCount - 1; i >= 0; i--)
                {
                    // The check skips any index that lies past the current end of oGroups.
                    if (oGroups.Count >= i + 1)
                        base.Remove(oGroups[i]);
                }
            }
            finally
            {
                if (bChangeControlAtOnce)
                    this.EnableCollectionChangedEvent(true);
            }
        }

        /// <summary>
        /// Contains Group Item
        /// </summary>
        public bool ContainsGroup(String sName)
        {

            // Every group is searched, so a name is found in the group that holds it directly,
            // even when that group is nested.
            foreach (DesignGroupItem item in this)
            {
                if (item.Items.Contains(sName))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Contains Group Item, and return
        /// </summary>
        public bool ContainsGroup(String sName, out DesignGroupItem oItem)
        {
            // Returns the first group whose Items holds the name. oItem stays null when no group
            // does.
            oItem = null;
            foreach (DesignGroupItem item in this)
            {
                if (item.Items.Contains(sName))
                {
                    oItem = item;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Create New Group
        /// </summary>
        public int CreateGroup(ArrayOfDesignItem oItems)
        {
            // The new ID is checked against this collection only, so it is the smallest positive
            // ID not yet used here.
            int nGroupId = CreateGroupId();
            ArrayOfDesignItem oAvailableItems = new ArrayOfDesignItem();
            ArrayOfGroupItem oRefGroup = new ArrayOfGroupItem();
            foreach (String sName in oItems)
            {
                DesignGroupItem oItem = null;
                // A name that is already grouped is not moved. Instead its top-level group is
                // nested whole into the new group, once however many of its names are selected.
                // Example: group 1 holds group 2, and group 2 holds A. Selecting A and the
                // ungrouped B gives new group 3 with Groups [1] and Items [B].
                if (ContainsGroup(sName, out oItem))
                {
                    int nRootGroupId = GetRootGroupId(oItem.GroupID);
                    if (oRefGroup.Contains(nRootGroupId) == false)
                        oRefGroup.Add(nRootGroupId);
                }
                else
                {
                    if (oAvailableItems.Contains(sName) == false)
                        oAvailableItems.Add(sName);
                }
            }
            //add new group
            base.Add(new DesignGroupItem() { GroupID = nGroupId, Items = oAvailableItems, Groups = oRefGroup });
            return nGroupId;
        }
        /// <summary>
        /// Return All Group Ids from Group Id
        /// </summary>
        public List<int> GetGroupAllIDs(int nGroupId)
        {
            List<int> oGroups = new List<int>();
            //get root group id
            int nRootGrpId = GetRootGroupId(nGroupId);
            // The root comes first, followed by its descendants in the depth-first order that
            // GetSubGroupIDs returns.
            oGroups.Add(nRootGrpId);//root included
            foreach (int nSubGroupId in GetSubGroupIDs(nRootGrpId))
                oGroups.Add(nSubGroupId);
            return oGroups;
        }
        /// <summary>
        /// Return Group All Items
        /// </summary>
        public ArrayOfDesignItem GetGroupAllItems(int nGroupId)
        {
            // Starting from the root returns the names of the whole tree, whichever group in it
            // was asked for.
            int nRootId = GetRootGroupId(nGroupId);
            return GetSubGroupItems(nRootId);
        }
        /// <summary>
        /// Return Root GroupId
        /// </summary>
        public int GetRootGroupId(int nGroupId)
        {
            int nRoot = nGroupId;
            // The parent is the first group whose Groups lists this ID. An ID with no parent is
            // its own root.
            DesignGroupItem oGroup = this.FirstOrDefault(grp => grp.Groups.Contains(nGroupId));
            if (oGroup != null)
            {
                int nUpperRoot = GetRootGroupId(oGroup.GroupID);
                // Each call climbs one parent; for example, with 5 listed under 2 and 2 listed
                // under 1, the result is 1. A non-positive result from above is not taken, and the
                // starting ID is returned instead.
                if (nUpperRoot > 0)
                    nRoot = nUpperRoot;
            }

            return nRoot;
        }
        /// <summary>
        /// Return Sub Group all items
        /// </summary>
        private ArrayOfDesignItem GetSubGroupItems(int nGroupId)
        {
            ArrayOfDesignItem oDesignNames = new ArrayOfDesignItem();
            // An unknown ID yields an empty list. The group's own names come before those of its
            // nested groups, in depth-first order, and duplicates are not removed.
            DesignGroupItem oGroup = this.FirstOrDefault(grp => grp.GroupID == nGroupId);
            if (oGroup != null)
            {
                //add group cell list
                if (oGroup.Items != null)
                {
                    foreach (String item in oGroup.Items)
                        oDesignNames.Add(item);
                }
                //add sub-group
                if (oGroup.Groups != null)
                {
                    foreach (int nSubGroupId in oGroup.Groups)
                    {
                        foreach (String sSubItem in GetSubGroupItems(nSubGroupId))
                            oDesignNames.Add(sSubItem);
                    }
                }
            }
            return oDesignNames;
        }
        private List<int> GetSubGroupIDs(int nGroupId)
        {
            List<int> oIds = new List<int>();
            // Lists nested IDs in pre-order, with each child before its own descendants. The
            // starting group itself is not included.
            DesignGroupItem oGroup = this.FirstOrDefault(grp => grp.GroupID == nGroupId);
            if (oGroup != null)
            {
                //add sub-group
                if (oGroup.Groups != null)
                {
                    foreach (int nSubGroupId in oGroup.Groups)
                    {
                        oIds.Add(nSubGroupId);

                        foreach (int nNext in GetSubGroupIDs(nSubGroupId))
                            oIds.Add(nNext);
                    }
                }
            }

            return oIds;
        }
        /// <summary>
        /// Create new Group ID
        /// </summary>
        private int CreateGroupId(List<int> oExcludeList = null)
        {
            // Returns 1 when there are no positive IDs and no exclusions.
            int nResult = 1;
            //take out infinity id
            List<int> lstIds = this.Where(oGroup => oGroup.GroupID > 0).OrderBy(oGroup => oGroup.GroupID).Select(oGroup => oGroup.GroupID).ToList();
            //add extend id
            if (oExcludeList != null)
            {
                // Excluded IDs are simply joined to the used ones, so duplicates do no harm.
                foreach (int nExtendId in oExcludeList)
                    lstIds.Add(nExtendId);
            }
            //find out min available id
            if (lstIds.Count() > 0)
            {
                for (int i = 1; i <= Int32.MaxValue; i++)
                {
                    // Scanning up from 1 fills gaps first; for example, used IDs 1, 2 and 4 give
                    // 3.
                    if (lstIds.Contains(i) == false)
                    {
                        nResult = i;
                        break;
                    }
                }
            }

            return nResult;
        }
        #endregion //Group Manipulation
    }
}
