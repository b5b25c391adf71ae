/*
 * Holds the settings for field-variable input: field items, a target selection, a condition
 * combination type that defaults to AND, condition items and sort items. Each setter stores a
 * value only when it differs from the current one and then raises NotifyPropertyChanged with the
 * property's name. Clone builds a copy whose collections come from their own Clone calls.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// フィールド可変設定
    /// </summary>
    [Serializable()]
    public class VariableFieldSettings : MLDataBase
    {
        #region フィールド

        /// <summary>フィールドアイテム配列</summary>
        private ArrayOfVariableFieldItem m_oFieldItems = new ArrayOfVariableFieldItem();

        /// <summary>フィールド可変対象取込選択</summary>
        private EnumExternalFileTargetSelection m_eTargetSelection;

        /// <summary>条件式の条件</summary>
        private EnumExternalFileConditionType m_eConditionType = EnumExternalFileConditionType.AND;

        /// <summary>条件式配列</summary>
        private ArrayOfConditionItem m_oConditionItems = new ArrayOfConditionItem();

        /// <summary>ソート配列</summary>
        private ArrayOfSortItem m_oSortItems = new ArrayOfSortItem();

        /// <summary>Ver6以降のプロパティ保存時にシリアライズする</summary>
        private bool m_bIsIgnoreSerializationMLV6Ver3 = false;

        #endregion

        #region プロパティ

        /// <summary>
        /// フィールドアイテム配列
        /// </summary>
        public ArrayOfVariableFieldItem FieldItems
        {
            get
            {
                return m_oFieldItems;
            }
            set
            {
                // Only a changed value is stored and reported, so assigning the current value
                // raises no notification; null is accepted like any other value.
                if (value != m_oFieldItems)
                {
                    m_oFieldItems = value;
                    this.NotifyPropertyChanged("FieldItems");
                }
            }
        }

        /// <summary>
        /// フィールド可変対象取込選択
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.EnumExternalFileTargetSelection TargetSelection
        {
            get
            {
                // The field has no initializer, so this returns the enum's zero value until
                // something is assigned.
                return m_eTargetSelection;
            }
            set
            {
                if (value != m_eTargetSelection)
                {
                    m_eTargetSelection = value;
                    this.NotifyPropertyChanged("TargetSelection");
                }
            }
        }

        /// <summary>
        /// 条件式の条件
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.EnumExternalFileConditionType ConditionType
        {
            get
            {
                // Starts as AND from the field initializer.
                return m_eConditionType;
            }
            set
            {
                if (value != m_eConditionType)
                {
                    m_eConditionType = value;
                    this.NotifyPropertyChanged("ConditionType");
                }
            }
        }

        /// <summary>
        /// 条件式配列
        /// </summary>
        public ArrayOfConditionItem ConditionItems
        {
            get
            {
                return m_oConditionItems;
            }
            set
            {
                if (value != m_oConditionItems)
                {
                    m_oConditionItems = value;
                    this.NotifyPropertyChanged("ConditionItems");
                }
            }
        }

        /// <summary>
        /// ソート配列
        /// </summary>
        public ArrayOfSortItem SortItems
        {
            get
            {
                return m_oSortItems;
            }
            set
            {
                if (value != m_oSortItems)
                {
                    m_oSortItems = value;
                    this.NotifyPropertyChanged("SortItems");
                }
            }
        }

        /// <summary>
        /// Ver6以降のプロパティ保存時にシリアライズする
        /// </summary>
        [XmlIgnore()]
        public bool IsIgnoreSerializationMLV6Ver3
        {
            // Marked XmlIgnore, so XmlSerializer neither writes nor reads it; Clone does not copy
            // it either, so the copy keeps false.
            get { return this.m_bIsIgnoreSerializationMLV6Ver3; }
            set
            {
                if (value != this.m_bIsIgnoreSerializationMLV6Ver3)
                {
                    this.m_bIsIgnoreSerializationMLV6Ver3 = value;
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver3");
                }
            }
        }
        #endregion

        #region クローン生成

        public override object Clone()
        {
            // The initializer goes through the setters, so TargetSelection and ConditionType are
            // stored on the copy and, when they differ from its defaults, reported through
            // NotifyPropertyChanged.
            VariableFieldSettings oSetting = new VariableFieldSettings()
            {
                TargetSelection = this.TargetSelection,

                ConditionType = this.ConditionType,
            };

            // Each collection is copied through its own Clone when present, and the three
            // collections follow the same rule.
            if(this.FieldItems != null)
            {
                oSetting.FieldItems = this.FieldItems.Clone() as ArrayOfVariableFieldItem;
            }
            else
            {
                // Assigning null is needed because the new object already holds an empty
                // collection from its field initializer; without this, the copy would not match a
                // source whose collection is null.
                oSetting.FieldItems = null;
            }

            if(this.ConditionItems != null)
            {
                oSetting.ConditionItems = this.ConditionItems.Clone() as ArrayOfConditionItem;
            }
            else
            {
                oSetting.ConditionItems = null;
            }

            if(this.SortItems != null)
            {
                oSetting.SortItems = this.SortItems.Clone() as ArrayOfSortItem;
            }
            else
            {
                oSetting.SortItems = null;
            }

            return oSetting;
        }
        #endregion
    }
}
