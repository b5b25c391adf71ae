/*
 * Represents one counter row for printing: a snapshot of a sequence variable's display value,
 * name, global flag and judge-value data, with a change notification on each property.
 * CounterItem.Create builds it from a VariableItem. It first prepares the variable's temporary and
 * judge values and may clear its sequence value, then stores a clone of the variable taken after
 * those changes. Setters raise NotifyPropertyChanged only when the new value differs; strings are
 * compared by value.
 */
namespace TELRIVIA.MLV5.Common.Print.Data
{
    using System;
    using System.Text;
    using System.Xml.Serialization;
    using TELRIVIA.MLV5.Common.Print;
    using TELRIVIA.MLV5.Common.Variable;
    using TELRIVIA.MLV5.Common.Variable.Data;

    public class CounterItem : MLDataBase
    {
        /// <summary>
        /// Holds the sequence value computed by GetInitSequenceValue at creation; SetMLFile copies
        /// it back into SaveValue.
        /// </summary>
        private string m_sValue = string.Empty;

        private string m_sName = string.Empty;

        private string m_sType = string.Empty;

        private string m_sReference = string.Empty;

        private string m_sDetail = string.Empty;

        /// <summary>
        /// Chooses which file SetMLFile looks the number up in: the global file when true, the
        /// layout otherwise.
        /// </summary>
        private bool m_bIsGlobal;

        /// <summary>
        /// Copies VariableItem.HasJudgeValue at creation; judge names, conditions and
        /// JudgeValueItems are filled only when it is true.
        /// </summary>
        private bool m_bCanJudgeValue;

        /// <summary>
        /// The default arrays have three slots. Clone copies conditions into the fixed condition
        /// array, so a condition array longer than three would fail to copy.
        /// </summary>
        private string[] m_sJudgeItemName = new string[3];

        /// <summary>
        /// Entries stay null unless Create blanks them for disabled judge items; index i matches
        /// judge item i.
        /// </summary>
        private string[] m_sJudgeItemCondition = new string[3];

        /// <summary>
        /// Null when the variable has no judge value; SetMLFile indexes into it only for variables
        /// that report HasJudgeValue.
        /// </summary>
        private ArrayOfJudgeValueItem m_oJudgeValueItems;

        /// <summary>
        /// A clone of the source variable; SetMLFile reads only its Number to find the variable in
        /// the file again.
        /// </summary>
        private VariableItem m_oVariableItem;

        public string Value
        {
            get
            {
                return this.m_sValue;
            }

            set
            {
                if (value != this.m_sValue)
                {
                    this.m_sValue = value;
                    this.NotifyPropertyChanged("Value");
                }
            }
        }

        public string Name
        {
            get
            {
                return this.m_sName;
            }

            set
            {
                if (value != this.m_sName)
                {
                    this.m_sName = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        public string Type
        {
            get
            {
                return this.m_sType;
            }

            set
            {
                if (value != this.m_sType)
                {
                    this.m_sType = value;
                    this.NotifyPropertyChanged("Type");
                }
            }
        }

        public string Reference
        {
            get
            {
                return this.m_sReference;
            }

            set
            {
                if (value != this.m_sReference)
                {
                    this.m_sReference = value;
                    this.NotifyPropertyChanged("Reference");
                }
            }
        }

        public string Detail
        {
            get
            {
                return this.m_sDetail;
            }

            set
            {
                if (value != this.m_sDetail)
                {
                    this.m_sDetail = value;
                    this.NotifyPropertyChanged("Detail");
                }
            }
        }

        public bool IsGlobal
        {
            get
            {
                return this.m_bIsGlobal;
            }

            set
            {
                if (value != this.m_bIsGlobal)
                {
                    this.m_bIsGlobal = value;
                    this.NotifyPropertyChanged("IsGlobal");
                }
            }
        }

        public bool CanJudgeValue
        {
            get
            {
                return this.m_bCanJudgeValue;
            }

            set
            {
                if (value != this.m_bCanJudgeValue)
                {
                    this.m_bCanJudgeValue = value;
                    this.NotifyPropertyChanged("CanJudgeValue");
                }
            }
        }

        /// <summary>
        /// After Create, this holds the array from GetJudgeItemName for judge-capable variables, so
        /// its length follows the judge item count rather than the default three.
        /// </summary>
        public string[] JudgeItemName
        {
            get
            {
                return this.m_sJudgeItemName;
            }

            set
            {
                if (value != this.m_sJudgeItemName)
                {
                    this.m_sJudgeItemName = value;
                    this.NotifyPropertyChanged("JudgeItemName");
                }
            }
        }

        public string[] JudgeItemCondition
        {
            get
            {
                return this.m_sJudgeItemCondition;
            }

            set
            {
                if (value != this.m_sJudgeItemCondition)
                {
                    this.m_sJudgeItemCondition = value;
                    this.NotifyPropertyChanged("JudgeItemCondition");
                }
            }
        }

        public ArrayOfJudgeValueItem JudgeValueItems
        {
            get
            {
                return this.m_oJudgeValueItems;
            }

            set
            {
                if (value != this.m_oJudgeValueItems)
                {
                    this.m_oJudgeValueItems = value;
                    this.NotifyPropertyChanged("JudgeValueItems");
                }
            }
        }

        public VariableItem VariableItem
        {
            get
            {
                return this.m_oVariableItem;
            }

            set
            {
                if (value != this.m_oVariableItem)
                {
                    this.m_oVariableItem = value;
                    this.NotifyPropertyChanged("VariableItem");
                }
            }
        }

        public static string GetDetailString(SequenceSettings oSequenceSettings, bool bIsExpansion)
        {
            StringBuilder sbDetailName = new StringBuilder();

            return sbDetailName.ToString();
        }

        /// <summary>
        /// Copies fields directly, bypassing the setters, so no change notifications fire. The name
        /// array is copied into a new array of the same length, JudgeValueItems is cloned when
        /// present, and VariableItem is cloned unconditionally, so VariableItem must not be null.
        /// </summary>
        public override object Clone()
        {
            CounterItem o = new CounterItem();

            o.m_sValue = this.Value;

            o.m_sName = this.Name;

            o.m_sType = this.Type;

            o.m_sReference = this.Reference;

            o.m_sDetail = this.Detail;

            o.m_bIsGlobal = this.IsGlobal;

            o.m_bCanJudgeValue = this.CanJudgeValue;

            o.m_sJudgeItemName = new string[this.JudgeItemName.Length];

            for (int i = 0; i < this.JudgeItemName.Length; i++)
            {
                o.m_sJudgeItemName[i] = this.JudgeItemName[i];
            }

            for (int i = 0; i < this.JudgeItemCondition.Length; i++)
            {
                o.m_sJudgeItemCondition[i] = this.JudgeItemCondition[i];
            }

            o.m_oJudgeValueItems = (this.JudgeValueItems != null) ? this.JudgeValueItems.Clone() as ArrayOfJudgeValueItem : null;

            o.m_oVariableItem = this.VariableItem.Clone() as VariableItem;

            return o;
        }

        /// <summary>
        /// Order matters here. The sequence's SaveValueTemp is set from SaveValue before any
        /// clearing, so the value held before a possible clear is kept there. When the variable is
        /// a saved sequence and CanClearSequenceValue allows a clear at the current time, the value
        /// is cleared and the judge values are then re-derived from the recomputed display value.
        /// sJudgeItems is stored as given, not copied.
        /// </summary>
        public static CounterItem Create(EnumVariableReference eVariableReference, VariableItem oVariableItem, string[] sJudgeItems, bool bIsExpansion)
        {
            oVariableItem.InitJudgeSequenceValue(false);

            CounterItem o = new CounterItem();

            o.m_sName = oVariableItem.Name;

            bool bRefreshSequenceValue = false;

            oVariableItem.SequenceSettings.SaveValueTemp = oVariableItem.SequenceSettings.SaveValue;

            if (oVariableItem.IsSaveSequenceItem(true) && oVariableItem.CanClearSequenceValue(DateTime.Now))
            {
                oVariableItem.ClearSequenceValue(true);

                bRefreshSequenceValue = true;
            }

            // Computed after the optional clear, so a cleared counter shows the value after
            // clearing rather than the old saved one.
            o.m_sValue = oVariableItem.GetInitSequenceValue(false, true, bIsExpansion);

            if (bRefreshSequenceValue)
            {
                oVariableItem.SetJudgeValueFromSequenceValue(true, o.m_sValue);
            }

            o.m_sDetail = GetDetailString(oVariableItem.SequenceSettings, bIsExpansion);

            o.m_bIsGlobal = eVariableReference == EnumVariableReference.Global;

            o.m_bCanJudgeValue = oVariableItem.HasJudgeValue;

            if (o.m_bCanJudgeValue)
            {
                o.m_sJudgeItemName = sJudgeItems;

                // Walks the variable's judge items against the three-slot condition array.
                // Disabled items get an empty condition; enabled ones keep null.
                for (int i = 0; i < oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems.Length; i++)
                {
                    if (!oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems[i].IsEnabled)
                    {
                        o.m_sJudgeItemCondition[i] = string.Empty;
                    }
                }

                // bTemp is true, so each judge item takes its judge value's SaveValueTemp.
                o.m_oJudgeValueItems = ArrayOfJudgeValueItem.Create(oVariableItem.SequenceSettings.GetBase(), oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues, true);
            }

            // Cloned last, so the stored copy includes SaveValueTemp and any clear done above.
            o.m_oVariableItem = oVariableItem.Clone() as VariableItem;

            return o;
        }
    }
}
