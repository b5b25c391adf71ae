/*
 * Represents one counter row: the current value, display texts for name, type, reference and
 * detail, the global flag, up to three judge item names and conditions, and their editable judge
 * values. Create derives all of these from a sequence VariableItem, clearing its stored value
 * first when the variable allows it, and keeps a clone of that variable so SetMLFile can later
 * find the live variable by number. GetDetailString builds the detail summary and is reused by
 * SetStrings. Every setter raises PropertyChanged only on a change.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// カウンタ項目データ
    /// </summary>
    public class CounterItem : MLDataBase
    {
        /// <summary> 値</summary>
        private String m_sValue = String.Empty;
        /// <summary> 項目名</summary>
        private String m_sName = String.Empty;
        /// <summary> 種別</summary>
        private String m_sType = String.Empty;
        /// <summary> 参照元</summary>
        private String m_sReference = String.Empty;
        /// <summary> 詳細</summary>
        private String m_sDetail = String.Empty;
        /// <summary> グローバルフラグ</summary>
        private bool m_bIsGlobal;
        /// <summary> 分岐値有効か</summary>
        private bool m_bCanJudgeValue;
        /// <summary> 分岐値項目名</summary>
        private String[] m_sJudgeItemName = new String[3];
        /// <summary> 分岐値条件</summary>
        private String[] m_sJudgeItemCondition = new String[3];
        /// <summary> 分岐値項目</summary>
        private ArrayOfJudgeValueItem m_oJudgeValueItems;
        /// <summary> 元情報</summary>
        private VariableItem m_oVariableItem;

        #region プロパティ

        /// <summary>
        /// 値
        /// </summary>
        public String Value
        {
            set 
            {
                // Strings compare by value, so setting an equal value raises no notification. This
                // is the text SetMLFile writes back as the variable's SaveValue.
                if (value != m_sValue)
                {
                    m_sValue = value;
                    NotifyPropertyChanged("Value");
                }
            }
            get { return m_sValue; }
        }

        /// <summary>
        /// 項目名
        /// </summary>
        public String Name
        {
            set 
            {
                if (value != m_sName)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }
            get { return m_sName; }
        }

        /// <summary>
        /// 種別
        /// </summary>
        public String Type
        {
            set 
            {
                if (value != m_sType)
                {
                    m_sType = value;
                    NotifyPropertyChanged("Type");
                }
            }
            get { return m_sType; }
        }

        /// <summary>
        /// 参照元
        /// </summary>
        public String Reference
        {
            set 
            {
                if (value != m_sReference)
                {
                    m_sReference = value;
                    NotifyPropertyChanged("Reference");
                }
            }
            get { return m_sReference; }
        }

        /// <summary>
        /// 詳細
        /// </summary>
        public String Detail
        {
            set 
            {
                if (value != m_sDetail)
                {
                    m_sDetail = value;
                    NotifyPropertyChanged("Detail");
                }
            }
            get { return m_sDetail; }
        }

        /// <summary>
        /// グローバルフラグ
        /// </summary>
        public bool IsGlobal
        {
            set 
            {
                // IsGlobal decides which file SetMLFile searches and which reference text
                // SetStrings shows.
                if (value != m_bIsGlobal)
                {
                    m_bIsGlobal = value;
                    NotifyPropertyChanged("IsGlobal");
                }
            }
            get { return m_bIsGlobal; }
        }

        /// <summary>
        /// 分岐値有効か
        /// </summary>
        public bool CanJudgeValue
        {
            set
            {
                if (value != m_bCanJudgeValue)
                {
                    m_bCanJudgeValue = value;
                    NotifyPropertyChanged("CanJudgeValue");
                }
            }
            get { return m_bCanJudgeValue; }
        }

        /// <summary>
        /// 分岐値項目名
        /// </summary>
        public String[] JudgeItemName
        {
            set 
            {
                // Arrays compare by reference, so a different array with the same names still
                // notifies, and editing single elements does not.
                if (value != m_sJudgeItemName)
                {
                    m_sJudgeItemName = value;
                    NotifyPropertyChanged("JudgeItemName");
                }
            }
            get { return m_sJudgeItemName; }
        }

        /// <summary>
        /// 分岐値項目条件
        /// </summary>
        public String[] JudgeItemCondition
        {
            set 
            {
                // SetStrings and Create fill this array element by element, bypassing this setter,
                // so those writes raise no notification.
                if (value != m_sJudgeItemCondition)
                {
                    m_sJudgeItemCondition = value;
                    NotifyPropertyChanged("JudgeItemCondition");
                }
            }
            get { return m_sJudgeItemCondition; }
        }

        /// <summary>
        /// 分岐値項目
        /// </summary>
        public ArrayOfJudgeValueItem JudgeValueItems
        {
            set 
            {
                // JudgeValueItems stays null for items without judge values, because Create builds
                // it only when CanJudgeValue is true.
                if (value != m_oJudgeValueItems)
                {
                    m_oJudgeValueItems = value;
                    NotifyPropertyChanged("JudgeValueItems");
                }
            }
            get { return m_oJudgeValueItems; }
        }

        /// <summary>
        /// 元情報
        /// </summary>
        public VariableItem VariableItem
        {
            set 
            {
                // This holds the copy taken in Create. SetMLFile reads its Number to find the live
                // variable and does not write through it.
                if (value != m_oVariableItem)
                {
                    m_oVariableItem = value;
                    NotifyPropertyChanged("VariableItem");
                }
            }
            get { return m_oVariableItem; }
        }

        #endregion

        /// <summary>
        /// 連番情報データ文字列取得
        /// </summary>
        /// <param name="oSequenceSettings">連番情報データ</param>
        public static String GetDetailString(SequenceSettings oSequenceSettings, bool bIsExpansion)
        {
            // Starts with the input enabled or disabled text, then appends the parts for the
            // sequence type, each preceded by Separator. For a Layout counter the result is input
            // text, Separator, base, Separator, "min-max", Separator, save method. A type outside
            // the three cases yields only the input text. The sub-settings for the type must be
            // non-null.
            StringBuilder oDetailStrings = new StringBuilder();

            if ((oSequenceSettings.IsInput == true))
            {
                oDetailStrings.Append(StringResource.CounterDetail.InputEnabled);
            }
            else
            {
                oDetailStrings.Append(StringResource.CounterDetail.InputDisabled);
            }

            switch (oSequenceSettings.SequenceType)
            {
                case EnumSequenceType.Layout:

                    SequenceLayoutSettings oLayoutSequenceSettings = oSequenceSettings.SequenceLayoutSettings;
                    SequenceDetailSettings oLayoutDetailSettings = oSequenceSettings.SequenceDetailSettings;

                    // ---
                    oDetailStrings.Append(StringResource.CounterDetail.Separator);
                    // 基数
                    if (oLayoutSequenceSettings.BaseType == EnumSequenceBaseType.Other)
                    {
                        oDetailStrings.Append(StringResource.CounterDetail.GetBaseTypeOther(oLayoutSequenceSettings.OtherBaseType));
                    }
                    else
                    {
                        oDetailStrings.Append(DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumSequenceBaseType), oLayoutSequenceSettings.BaseType));
                    }
                    // ---
                    oDetailStrings.Append(StringResource.CounterDetail.Separator);


                    String sMinValue;
                    String sMaxValue;

                    // bIsExpansion chooses the expansion string forms for the range. For example,
                    // a min of "1" and a max of "999" append "1-999".
                    if (bIsExpansion == true)
                    {
                        sMinValue = oSequenceSettings.GetExpansionMinValueString();
                        sMaxValue = oSequenceSettings.GetExpansionMaxValueString();
                    }
                    else
                    {
                        sMinValue = oSequenceSettings.GetMinValueString();
                        sMaxValue = oSequenceSettings.GetMaxValueString();
                    }

                    oDetailStrings.Append(String.Format("{0}-{1}", sMinValue, sMaxValue));
                    // ---
                    oDetailStrings.Append(StringResource.CounterDetail.Separator);
                    // 保存方法
                    oDetailStrings.Append(StringResource.CounterDetail.GetSaveMethod(oLayoutDetailSettings.SaveMethod));

                    break;
                case EnumSequenceType.Printer:

                    // Printer counters show only the base and the start value, with no range and
                    // no save method.
                    SequencePrinterSettings oPrinterSequenceSettings = oSequenceSettings.SequencePrinterSettings;
                    // ---
                    oDetailStrings.Append(StringResource.CounterDetail.Separator);
                    // 基数
                    oDetailStrings.Append(DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumSequenceBaseType), oPrinterSequenceSettings.BaseType));
                    // ---
                    oDetailStrings.Append(StringResource.CounterDetail.Separator);
                    // 開始値
                    oDetailStrings.Append(oPrinterSequenceSettings.StartValue);

                    break;
                case EnumSequenceType.Char:

                    SequenceCharSettings oCharSequenceSettings = oSequenceSettings.SequenceCharSettings;
                    SequenceDetailSettings oCharDetailSettings = oSequenceSettings.SequenceDetailSettings;
                    // ---
                    oDetailStrings.Append(StringResource.CounterDetail.Separator);
                    // The characters are joined with commas and no leading comma, for example
                    // "A,B,C"; an empty character list appends nothing between the two separators.
                    for (int nIndex = 0; nIndex < oCharSequenceSettings.SequenceChars.Count(); nIndex++)
                    {
                        if (nIndex > 0)
                        {
                            oDetailStrings.Append(",");

                        }
                        oDetailStrings.Append(oCharSequenceSettings.SequenceChars[nIndex]);
                    }
                    // ---
                    oDetailStrings.Append(StringResource.CounterDetail.Separator);
                    // 保存方法
                    oDetailStrings.Append(StringResource.CounterDetail.GetSaveMethod(oCharDetailSettings.SaveMethod));

                    break;
            }

            return oDetailStrings.ToString();
        }

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            // Fields are written directly, so the copy raises no PropertyChanged while it is
            // built. VariableItem must be non-null, because its Clone is called.
            CounterItem objMaster = new CounterItem();

            // 値
            objMaster.m_sValue = this.Value;
            // 項目名
            objMaster.m_sName = this.Name;
            // 種別
            objMaster.m_sType = this.Type;
            // 参照元
            objMaster.m_sReference = this.Reference;
            // 詳細
            objMaster.m_sDetail = this.Detail;
            // グローバルフラグ
            objMaster.m_bIsGlobal = this.IsGlobal;
            // CanJudgeValue is copied as is; it is not recomputed from the copied VariableItem.
            objMaster.m_bCanJudgeValue = this.CanJudgeValue;

            // The copy keeps its own three-element condition array; a longer source condition
            // array would overflow it.
            objMaster.m_sJudgeItemName = new String[this.JudgeItemName.Length];
            // The name array is sized to the source, so a JudgeItemName of any length is copied
            // whole into an array that is not shared.
            for(int nLoop = 0;nLoop < this.JudgeItemName.Length; nLoop++)
            {
                objMaster.m_sJudgeItemName[nLoop] = this.JudgeItemName[nLoop];
            }

            for (int nLoop = 0; nLoop < this.JudgeItemCondition.Length; nLoop++)
            {
                objMaster.m_sJudgeItemCondition[nLoop] = this.JudgeItemCondition[nLoop];
            }

            // JudgeValueItems is cloned rather than shared; null stays null.
            objMaster.m_oJudgeValueItems = (this.JudgeValueItems != null) ? this.JudgeValueItems.Clone() as ArrayOfJudgeValueItem : null;
            objMaster.m_oVariableItem = this.VariableItem.Clone() as VariableItem;
            return objMaster;
        }

        #region publicメソッド

        /// <summary>
        /// データ生成
        /// </summary>
        /// <param name="eVariableReference">参照区分</param>
        /// <param name="oVariableItem">元データ</param>
        /// <param name="sJudgeItems">分岐値項目名（3要素）</param>
        /// <returns>データ</returns>
        public static CounterItem Create(EnumVariableReference eVariableReference, VariableItem oVariableItem, String[] sJudgeItems, Boolean bIsExpansion)
        {
            // The order matters. Judge values are initialised first, then SaveValue is kept in
            // SaveValueTemp before any clear, so the pre-clear value survives there. Note that the
            // passed oVariableItem itself is modified by these steps.
            oVariableItem.InitJudgeSequenceValue(false);

            CounterItem objMaster = new CounterItem();

            objMaster.m_sName = oVariableItem.Name;

            bool bClear = false;
            oVariableItem.SequenceSettings.SaveValueTemp = oVariableItem.SequenceSettings.SaveValue;
            // The stored value is cleared only when the variable is a saved sequence item and
            // CanClearSequenceValue allows it for the current time.
            if ((oVariableItem.IsSaveSequenceItem(true) == true) && (oVariableItem.CanClearSequenceValue(DateTime.Now) == true))
            {
                oVariableItem.ClearSequenceValue(true);
                bClear = true;
            }

            // Value is computed after any clear, so a cleared counter shows the post-clear
            // starting value.
            objMaster.m_sValue = oVariableItem.GetInitSequenceValue(false, true, bIsExpansion);

            // After a clear, the judge values are re-derived from the new value so they stay
            // consistent with it.
            if (bClear == true)
            {
                oVariableItem.SetJudgeValueFromSequenceValue(true, objMaster.m_sValue);
            }

            // A sequence type outside these three cases leaves Type as an empty string.
            switch (oVariableItem.SequenceSettings.SequenceType)
            {
                case EnumSequenceType.Layout:            // レイアウト

                    objMaster.m_sType = StringResource.CounterType.Layout;

                    break;

                case EnumSequenceType.Printer:           // プリンタ

                    objMaster.m_sType = StringResource.CounterType.Printer;

                    break;

                case EnumSequenceType.Char:              // 記号

                    objMaster.m_sType = StringResource.CounterType.Char;

                    break;
            }

            objMaster.m_sReference = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableReference), eVariableReference);

            objMaster.m_sDetail = GetDetailString(oVariableItem.SequenceSettings, bIsExpansion);

            // IsGlobal follows the reference argument, the same flag SetStrings later uses to
            // rebuild Reference.
            objMaster.m_bIsGlobal = eVariableReference == EnumVariableReference.Global;

            objMaster.m_bCanJudgeValue = oVariableItem.HasJudgeValue;
            // sJudgeItems is stored as given, normally from GetJudgeItemName, with one slot per
            // judge item and null for a missing variable. Conditions are filled by position, and
            // disabled items get an empty string.
            if (objMaster.m_bCanJudgeValue == true)
            {
                objMaster.m_sJudgeItemName = sJudgeItems;
                for (int nLoop = 0; nLoop < oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems.Length; nLoop++)
                {
                    if (oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems[nLoop].IsEnabled == true)
                    {
                        objMaster.m_sJudgeItemCondition[nLoop] = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumJudgeCondition), oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems[nLoop].Condition);
                    }
                    else
                    {
                        objMaster.m_sJudgeItemCondition[nLoop] = String.Empty;
                    }
                }

                // Judge values are created with bTemp set to true and indexes matching their
                // JudgeValues positions, which SetMLFile relies on when writing them back by
                // index.
                objMaster.m_oJudgeValueItems = ArrayOfJudgeValueItem.Create(oVariableItem.SequenceSettings.GetBase(), oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeValues, true);
            }

            // The item stores the result of Clone rather than the passed reference, so the
            // variable's later state is not read from this field.
            objMaster.m_oVariableItem = oVariableItem.Clone() as VariableItem;

            return objMaster;
        }
        #endregion

    }
}
