/*
 * Builds and holds the group filter choices for the printer list. The list starts with an "All"
 * entry and has one entry per distinct pair of group id and display name. Both static builders
 * store their result in one static cache shared by every caller. CreateDefaultItem reuses that
 * cache, while AddItem always rebuilds it. Instance methods look up entries and list the group
 * names.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System;
using System.Linq;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.CloudPrinter.Data
{
    public class ArrayOfGroupFilterItem : MLDataCollectionBase<GroupFilterItem>
    {
        #region Field

        /// <summary>
        /// The static cache is shared process-wide. CreateDefaultItem reads it, and both builders
        /// overwrite it.
        /// </summary>
        private static ArrayOfGroupFilterItem GroupFilterItems;

        #endregion

        #region Method

        public override object Clone()
        {
            var oArrayOfGroupFilterItem = new ArrayOfGroupFilterItem();

            foreach (var oGroupFilterItem in this) {
                oArrayOfGroupFilterItem.Add(oGroupFilterItem.Clone() as GroupFilterItem);
            }

            return oArrayOfGroupFilterItem;
        }

        /// <summary>
        /// Both the id and the name must match exactly. The method returns null when no entry
        /// matches.
        /// </summary>
        public GroupFilterItem GetItem(string sGroupId, string sGroupName) {
            return this.Where(oItem => oItem.GroupId.Equals(sGroupId) && oItem.GroupName.Equals(sGroupName))
                       .FirstOrDefault();
        }

        public List<string> GetGroupNames() {
            return this.Select(oItem => oItem.GroupName).ToList();
        }

        /// <summary>
        /// When the cache already holds items, the argument is not read and a clone of the cache is
        /// returned. Otherwise a new list is built from oSASPrinterListInfo, stored as the cache
        /// and returned as that same instance. Passing null builds a list with only the "All"
        /// entry, which is then cached.
        /// </summary>
        public static ArrayOfGroupFilterItem CreateDefaultItem(SASPrinterListInfo oSASPrinterListInfo = null) {
            var oArrayOfGroupFilterItem = GroupFilterItems;
            if (oArrayOfGroupFilterItem != null && oArrayOfGroupFilterItem.Count > 0) {
                return GroupFilterItems.Clone() as ArrayOfGroupFilterItem;
            }

            GroupFilterItems = new ArrayOfGroupFilterItem();
            GroupFilterItems.Add(new GroupFilterItem("All", GroupFilterItem.Const.GroupFilter.AllGroups,
                                                     StringResource.Status.GroupFilterItemAll));
            if (oSASPrinterListInfo != null && oSASPrinterListInfo.PrinterList != null) {
                foreach (var oListItem in oSASPrinterListInfo.PrinterList) {
                    var sGroupName = oListItem.GroupName;
                    var sDisplayGropuName = sGroupName;
                    // A parent group gets the localized own-group suffix on its display name only.
                    // GroupName keeps the plain name.
                    if (oListItem.IsParentGroup) {
                        sDisplayGropuName = sGroupName + StringResource.Status.GroupFilterItemOwn;
                    }

                    // An entry is skipped when the list already has one with the same group id and
                    // display name. Many printers in one group therefore add a single entry.
                    if (GroupFilterItems.Where(oItem => oItem.GroupId.Equals(oListItem.GroupId) &&
                                                        oItem.DisplayGroupName.Equals(sDisplayGropuName))
                                        .FirstOrDefault() == null) {
                        GroupFilterItems.Add(new GroupFilterItem(oListItem.GroupId.ToString(), sGroupName,
                                                                 sDisplayGropuName));
                    }
                }
            }

            return GroupFilterItems;
        }

        /// <summary>
        /// Always replaces the cache with a freshly built list, whatever it held before. The group
        /// that matches both the given GroupId and GroupName is marked with the own-group suffix,
        /// as the parent group is in CreateDefaultItem.
        /// </summary>
        public static ArrayOfGroupFilterItem AddItem(List<SasClpDataPrinter> lstPrinter, string GroupId,
                                                     string GroupName) {
            GroupFilterItems = new ArrayOfGroupFilterItem();
            GroupFilterItems.Add(new GroupFilterItem("All", GroupFilterItem.Const.GroupFilter.AllGroups,
                                                     StringResource.Status.GroupFilterItemAll));
            // A null or empty printer list leaves only the "All" entry.
            if (lstPrinter != null && lstPrinter.Count > 0) {
                foreach (var oSasCplDataPrinter in lstPrinter) {
                    var sGroupName = oSasCplDataPrinter.GroupName;
                    var sDisplayGropuName = sGroupName;
                    if (oSasCplDataPrinter.GroupId.Equals(GroupId) &&
                        oSasCplDataPrinter.GroupName.Equals(GroupName)) {
                        sDisplayGropuName = sGroupName + StringResource.Status.GroupFilterItemOwn;
                    }

                    if (GroupFilterItems.Where(oItem => oItem.GroupId.Equals(oSasCplDataPrinter.GroupId) &&
                                                        oItem.DisplayGroupName.Equals(sDisplayGropuName))
                                        .FirstOrDefault() == null) {
                        GroupFilterItems.Add(new GroupFilterItem(oSasCplDataPrinter.GroupId.ToString(), sGroupName,
                                                                 sDisplayGropuName));
                    }
                }
            }

            return GroupFilterItems;
        }

        #endregion
    }
}
