/*
 * Carries the list of field items that a value dialog edits. Create fills that list from
 * extraction items. Clone makes a separate copy of the list.
 */
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    public class SetExtractionConditionValueParam : MLDataBase
    {
        #region Fields

        /// <summary>
        /// Starts as an empty list rather than null, so Create can call Contains and Add right
        /// away.
        /// </summary>
        private ArrayOfEditFieldItem m_oEditFieldItems = new ArrayOfEditFieldItem();

        #endregion

        #region Properties

        public ArrayOfEditFieldItem EditFieldItems
        {
            get
            {
                return m_oEditFieldItems;
            }
            set
            {
                if (value != m_oEditFieldItems)
                {
                    m_oEditFieldItems = value;

                    NotifyPropertyChanged("EditFieldItems");
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null list is copied as null. Otherwise the copy holds its own cloned list.
        /// </summary>
        public override object Clone()
        {
            SetExtractionConditionValueParam oParam = new SetExtractionConditionValueParam();

            if (m_oEditFieldItems != null)
            {
                oParam.m_oEditFieldItems = m_oEditFieldItems.Clone() as ArrayOfEditFieldItem;
            }
            else
            {
                oParam.m_oEditFieldItems = null;
            }

            return oParam;
        }

        /// <summary>
        /// For each extraction item, looks up the field item with the same ObjectID. It adds that
        /// field item only if it is not already present. For example, ObjectIDs A, B, A give two
        /// entries, A then B, because the lookup for the second A returns the item already added.
        /// The list keeps the order in which items first appear.
        /// </summary>
        public static SetExtractionConditionValueParam Create(
            ArrayOfExtractionItem oExtractionItems, 
            ArrayOfEditFieldItem oEditFieldItems)
        {
            SetExtractionConditionValueParam oParam = new SetExtractionConditionValueParam();

            foreach (ExtractionItem oItem in oExtractionItems)
            {
                EditFieldItem oEditItem = oEditFieldItems.GetItem(oItem.ObjectID);

                if (oParam.EditFieldItems.Contains(oEditItem) == false)
                {
                    oParam.EditFieldItems.Add(oEditItem);
                }
            }

            return oParam;
        }

        #endregion
    }
}
