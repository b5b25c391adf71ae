/*
 * Holds the group choices for a cloud printer group filter: a leading "All" entry, then one entry
 * per distinct group found in the printer data. A static cache keeps the last list built.
 * CreateDefaultItem reuses it once it holds items, while AddItem always rebuilds it. A group that
 * belongs to the user gets the GroupFilterItem_Own suffix in its display name only, so the same
 * group can appear twice, once plain and once marked.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.MLWatchUILibrary.Common.Common.CloudPrinter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Data
{
    public class ArrayOfGroupFilterItem : MLDataCollectionBase<GroupFilterItem>
    {
        /// <summary>
        /// Shared by every caller; after either builder runs it holds at least the "All" item.
        /// </summary>
        private static ArrayOfGroupFilterItem GroupFilterItems;

        /// <summary>
        /// Deep copy: each item is cloned, so edits to the copy do not reach the original items.
        /// </summary>
        public override object Clone()
        {
            var oClone = new ArrayOfGroupFilterItem();

            foreach (var current in this)
            {
                oClone.Add(current.Clone() as GroupFilterItem);
            }

            return oClone;
        }

        /// <summary>
        /// Returns the first item whose id and name both match, or null.
        /// </summary>
        public GroupFilterItem GetItem(string sGroupId, string sGroupName)
        {
            return this.Where(oItem => oItem.GroupId.Equals(sGroupId) && oItem.GroupName.Equals(sGroupName)).FirstOrDefault();
        }

        /// <summary>
        /// Names come back in list order and may repeat, since a group's plain entry and its marked
        /// entry share one GroupName.
        /// </summary>
        public List<string> GetGroupNames()
        {
            return this.Select(oItem => oItem.GroupName).ToList();
        }

        /// <summary>
        /// Once the cache has items, oSASPrinterListInfo is ignored and a clone is returned, until
        /// AddItem replaces the cache. The first build returns the cached instance itself, not a
        /// copy.
        /// </summary>
        public static ArrayOfGroupFilterItem CreateDefaultItem(SASPrinterListInfo oSASPrinterListInfo = null)
        {
            if (GroupFilterItems != null && GroupFilterItems.Count > 0)
            {
                return GroupFilterItems.Clone() as ArrayOfGroupFilterItem;
            }
            GroupFilterItems = new ArrayOfGroupFilterItem();
            GroupFilterItems.Add(new GroupFilterItem("All", "(ALL_Groups)", CloudPrinterStringResource.GroupFilterItem_All));

            if (oSASPrinterListInfo != null && oSASPrinterListInfo.PrinterList != null)
            {
                foreach (var oListItem in oSASPrinterListInfo.PrinterList)
                {
                    string sGroupName = oListItem.GroupName;
                    string sDisplayGropuName = sGroupName;
                    // A parent-group entry gets the suffix: group "Sales" displays as "Sales" plus
                    // GroupFilterItem_Own, while GroupName stays "Sales".
                    if (oListItem.IsParentGroup)
                    {
                        sDisplayGropuName = sGroupName + CloudPrinterStringResource.GroupFilterItem_Own;
                    }
                    // An item is added only when no existing item has an equal GroupId and the
                    // same display name; the "All" item is part of that check.
                    if (GroupFilterItems.Where(oItem => oItem.GroupId.Equals(oListItem.GroupId) && oItem.DisplayGroupName.Equals(sDisplayGropuName)).FirstOrDefault() == null)
                    {
                        GroupFilterItems.Add(new GroupFilterItem(oListItem.GroupId.ToString(), sGroupName, sDisplayGropuName));
                    }
                }
            }
            return GroupFilterItems;
        }

        /// <summary>
        /// Always discards the cache and rebuilds it from lstPrinter. The printer whose GroupId and
        /// GroupName equal the arguments is marked as the user's own group.
        /// </summary>
        public static ArrayOfGroupFilterItem AddItem(List<SasClpDataPrinter> lstPrinter, string GroupId, string GroupName)
        {
            GroupFilterItems = new ArrayOfGroupFilterItem();
            GroupFilterItems.Add(new GroupFilterItem("All", "(ALL_Groups)", CloudPrinterStringResource.GroupFilterItem_All));

            if (lstPrinter != null && lstPrinter.Count > 0)
            {
                foreach (var oSasCplDataPrinter in lstPrinter)
                {
                    string sGroupName = oSasCplDataPrinter.GroupName;
                    string sDisplayGropuName = sGroupName;
                    // Both id and name must match for the suffix; a printer whose group has the
                    // same name but a different id is listed plainly.
                    if (oSasCplDataPrinter.GroupId.Equals(GroupId) && oSasCplDataPrinter.GroupName.Equals(GroupName))
                    {
                        sDisplayGropuName = sGroupName + CloudPrinterStringResource.GroupFilterItem_Own;
                    }
                    if (GroupFilterItems.Where(oItem => oItem.GroupId.Equals(oSasCplDataPrinter.GroupId) && oItem.DisplayGroupName.Equals(sDisplayGropuName)).FirstOrDefault() == null)
                    {
                        GroupFilterItems.Add(new GroupFilterItem(oSasCplDataPrinter.GroupId.ToString(), sGroupName, sDisplayGropuName));
                    }
                }
            }
            return GroupFilterItems;
        }

    }
}
