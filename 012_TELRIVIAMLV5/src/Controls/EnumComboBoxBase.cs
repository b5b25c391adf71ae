using System;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 列挙型の値を選ぶコンボボックスの基底
    ///   項目は列挙型の各値(Tag)と表示文字列(Content)。EditValueは選ばれた項目のTag。
    ///   同じ名前の列挙型がデザインと入力の両方にあるため、バインドされた値の型が
    ///   項目の型と違えば、その型で項目を作り直す。
    /// </summary>
    public abstract class EnumComboBoxBase : CustomComboBox
    {
        /// <summary>項目の列挙型</summary>
        private Type m_oEnumType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oEnumType">既定の列挙型</param>
        protected EnumComboBoxBase(Type oEnumType)
        {
            this.IsTextEditable = false;
            // EditValue is the Tag of the chosen item, so it holds the enum value itself, not its
            // display text.
            this.ValueMember = "Tag";
            this.DisplayMember = "Content";
            this.SetEnumType(oEnumType);
        }

        /// <summary>
        /// 項目を列挙型の値から作る
        /// </summary>
        private void SetEnumType(Type oEnumType)
        {
            m_oEnumType = oEnumType;
            this.ItemsSource = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(oEnumType);
        }

        /// <summary>
        /// 値の型が項目の型と違う列挙型なら、その型で項目を作り直す
        /// </summary>
        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            // Values that are not enums, null among them, keep the current items.
            if (newValue is Enum && newValue.GetType() != m_oEnumType)
            {
                // The items are rebuilt before the base handler runs, so the new value already has
                // a matching Tag in the items.
                this.SetEnumType(newValue.GetType());
            }
            base.OnEditValueChanged(oldValue, newValue);
        }
    }
}
