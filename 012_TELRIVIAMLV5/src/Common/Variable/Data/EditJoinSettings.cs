/*
 * Holds edit-join values and renumbers them. ArrayOfEditJoinItem is an ordered list of
 * EditJoinItem entries. Each entry carries a VariableItem for each kind (Fix, Variable, Character)
 * plus an OrgVariable, and ValueType picks which of the three is used for display, length and
 * renumbering. SetVariableNumber walks the list twice. The first pass moves each entry that has an
 * OrgVariable onto the given variable number while keeping its old child number; the second gives
 * fresh child numbers to entries whose selected item still has child 0. Clone on both types copies
 * deeply, item by item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    #region ArrayOfEditJoinItem
    /// <summary>
    /// 編集連結値リスト
    /// </summary>
    [Serializable]
    public class ArrayOfEditJoinItem : MLDataCollectionBase<EditJoinItem>
    {
        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // The copy keeps the same count and order. Null slots stay null and each non-null item
            // is replaced by its own deep Clone, so editing the copy's items never touches this
            // list's items.
            ArrayOfEditJoinItem oClone = new ArrayOfEditJoinItem();

            foreach (EditJoinItem oEditJoinItem in this)
            {
                if (oEditJoinItem == null)
                {
                    oClone.Add(null);
                }
                else
                {
                    oClone.Add(oEditJoinItem.Clone() as EditJoinItem);
                }
            }

            return oClone;
        }

        #endregion

        #region Method

        /// <summary>
        ///    連結編集の値に変数番号を設定する
        /// </summary>
        /// <param name="oVariableNumber">設定する変数番号</param>
        /// <returns>判定</returns>
        /// <remarks>
        /// 変数番号の小番を生成・設定を行う
        /// </remarks>
        public bool SetVariableNumber(VariableNumber oVariableNumber)
        {
            // Child numbers taken so far across both loops. The second loop hands it to LibNumber
            // so each generated child is requested against the children kept from OrgVariable and
            // those generated before it. It is only ever appended to.
            List<int> oUseChildNumber = new List<int>();

            // 編集用に指定された小番があるか検索する
            foreach (EditJoinItem oEditJoinValue in this)
            {
                // Only the VariableItem selected by ValueType is renumbered; the other two on the
                // entry are left as they are. Entries without an OrgVariable are skipped here and
                // are dealt with only by the second loop.
                switch (oEditJoinValue.ValueType)
                {
                    case EnumJoinValueType.Fixed:
                        if (oEditJoinValue.OrgVariable != null)
                        {
                            // A fixed value has no source variable to remember, so its original
                            // number is cleared before the item is moved to the new parent number.
                            oEditJoinValue.Fix.OriginalVariableNumber = null;
                            oEditJoinValue.Fix.Number = oVariableNumber.Clone() as VariableNumber;
                            // Number is a clone of the caller's argument, so setting Child changes
                            // only this entry. For example, an entry whose OrgVariable has child 3
                            // ends up with the given number and child 3.
                            oEditJoinValue.Fix.Number.Child = oEditJoinValue.OrgVariable.Number.Child;
                            // The kept child is recorded even when it is 0, here and in the other
                            // two cases. Such an item still has child 0 afterwards, so the second
                            // loop gives it a new one.
                            oUseChildNumber.Add(oEditJoinValue.Fix.Number.Child);
                        }
                        break;
                    case EnumJoinValueType.Variable:
                        if (oEditJoinValue.OrgVariable != null)
                        {
                            // OriginalVariableNumber must be set before Number is overwritten
                            // below, because the else branch reads the current Number.
                            if (oEditJoinValue.OrgVariable.Number.Equals(oEditJoinValue.Variable.Number))
                            {
                                // 変数変換を行わなかった場合は前回のオリジナル変数番号を引き継ぐ
                                oEditJoinValue.Variable.OriginalVariableNumber = oEditJoinValue.OrgVariable.OriginalVariableNumber.Clone() as VariableNumber;
                            }
                            else
                            {
                                // The variable was converted to a different number, so its current
                                // Number, taken before the overwrite, becomes the remembered
                                // original.
                                oEditJoinValue.Variable.OriginalVariableNumber = oEditJoinValue.Variable.Number.Clone() as VariableNumber;
                            }

                            oEditJoinValue.Variable.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditJoinValue.Variable.Number.Child = oEditJoinValue.OrgVariable.Number.Child;
                            oUseChildNumber.Add(oEditJoinValue.Variable.Number.Child);
                        }
                        break;
                    case EnumJoinValueType.Character:
                        if (oEditJoinValue.OrgVariable != null)
                        {
                            oEditJoinValue.Character.OriginalVariableNumber = null;
                            oEditJoinValue.Character.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditJoinValue.Character.Number.Child = oEditJoinValue.OrgVariable.Number.Child;
                            oUseChildNumber.Add(oEditJoinValue.Character.Number.Child);
                        }
                        break;
                }
            }

            int NewNumber;

            // 小番を生成し、変数を作成する
            foreach (EditJoinItem oEditJoinValue in this)
            {
                switch (oEditJoinValue.ValueType)
                {
                    case EnumJoinValueType.Fixed:
                        // Child 0 marks an item with no child number yet. That is either an entry
                        // skipped above for having no OrgVariable, or one whose OrgVariable had
                        // child 0. Items with a non-zero child and no OrgVariable pass through
                        // both loops unchanged.
                        if (oEditJoinValue.Fix.Number.Child == 0)
                        {
                            // 作成
                            if (LibNumber<int>.GetNewNumber(oUseChildNumber, out NewNumber, 1, int.MaxValue) == false)
                            {
                                // Returning false stops at the first entry that cannot get a
                                // number. Entries earlier in the list, and every entry touched by
                                // the first loop, have already been changed and are not restored.
                                return false;
                            }

                            oEditJoinValue.Fix.OriginalVariableNumber = null;
                            oEditJoinValue.Fix.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditJoinValue.Fix.Number.Child = NewNumber;
                            // The new child is added before the next entry asks for one, so each
                            // later request already sees it. For example, with used children {2},
                            // two entries with child 0 each get a number requested against a list
                            // holding 2 and any number given out before.
                            oUseChildNumber.Add(NewNumber);
                        }
                        break;
                    case EnumJoinValueType.Variable:
                        if (oEditJoinValue.Variable.Number.Child == 0)
                        {
                            // 作成
                            if (LibNumber<int>.GetNewNumber(oUseChildNumber, out NewNumber, 1, int.MaxValue) == false)
                            {
                                return false;
                            }

                            // Unlike Fixed and Character, a Variable entry keeps its Number from
                            // before the overwrite as the original before it is moved under the
                            // new parent number.
                            oEditJoinValue.Variable.OriginalVariableNumber = oEditJoinValue.Variable.Number.Clone() as VariableNumber;
                            oEditJoinValue.Variable.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditJoinValue.Variable.Number.Child = NewNumber;
                            oUseChildNumber.Add(NewNumber);
                        }
                        break;
                    case EnumJoinValueType.Character:
                        if (oEditJoinValue.Character.Number.Child == 0)
                        {
                            // 作成
                            if (LibNumber<int>.GetNewNumber(oUseChildNumber, out NewNumber, 1, int.MaxValue) == false)
                            {
                                return false;
                            }

                            oEditJoinValue.Character.OriginalVariableNumber = null;
                            oEditJoinValue.Character.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditJoinValue.Character.Number.Child = NewNumber;
                            oUseChildNumber.Add(NewNumber);
                        }
                        break;
                }
            }

            // Reached only when every entry of the three handled kinds has a non-zero child on its
            // selected item.
            return true;
        }

        #endregion
    }
    #endregion

    #region EditJoinItem
    /// <summary>
    /// 編集連結値の値
    /// </summary>
    /// <remarks>
    /// ValueType により各プロパティを選択して使用する
    /// </remarks>
    [Serializable]
    public class EditJoinItem : MLDataBase
    {
        #region Fields
        private EnumJoinValueType m_eValueType;
        /// <summary>
        /// Only Fix is created up front; Variable, Character and OrgVariable start null on a new
        /// entry.
        /// </summary>
        private VariableItem m_oFix = new VariableItem(EnumVariableType.Fix);
        private VariableItem m_oVariable;
        private VariableItem m_oCharacter;
        /// <summary>
        ///     編集連結前の変数
        /// </summary>
        private VariableItem m_oOrgVariable;
        #endregion

        #region Properties
        /// <summary>
        ///     値の種類
        /// </summary>
        public EnumJoinValueType ValueType
        {
            get
            {
                return m_eValueType;
            }
            set
            {
                if (value != m_eValueType)
                {
                    m_eValueType = value;
                    NotifyPropertyChanged("ValueType");

                    // バインドする表示用プロパティも変更させる
                    NotifyPropertyChanged("ValueTypeText");
                }
            }
        }
        /// <summary>
        /// 固定値変数オブジェクト
        /// </summary>
        public VariableItem Fix
        {
            get
            {
                return m_oFix;
            }
            set
            {
                if (value != m_oFix)
                {
                    m_oFix = value;
                    NotifyPropertyChanged("Fix");
                }
            }
        }
        /// <summary>
        /// 変数項目変数オブジェクト
        /// </summary>
        public VariableItem Variable
        {
            get
            {
                return m_oVariable;
            }
            set
            {
                if (value != m_oVariable)
                {
                    m_oVariable = value;
                    NotifyPropertyChanged("Variable");
                }
            }
        }
        /// <summary>
        /// キャラクタ変数オブジェクト
        /// </summary>
        public VariableItem Character
        {
            get
            {
                return m_oCharacter;
            }
            set
            {
                if (value != m_oCharacter)
                {
                    m_oCharacter = value;
                    NotifyPropertyChanged("Character");
                }
            }
        }
        /// <summary>
        /// 編集連結前の変数
        /// </summary>
        /// <remarks>
        ///     編集連結前の変数を一時的に保持する。
        /// </remarks>
        public VariableItem OrgVariable
        {
            get
            {
                return m_oOrgVariable;
            }
            set
            {
                if (value != m_oOrgVariable)
                {
                    m_oOrgVariable = value;
                    NotifyPropertyChanged("OrgVariable");
                }
            }
        }
        /// <summary>
        ///     データ
        /// </summary>
        /// <remarks>
        ///     編集連結変数一覧 で グリッドにバインドする用
        /// </remarks>
        [XmlIgnore]
        public string Data
        {
            get
            {
                string oData = null;
                // Returns only the value of the item that ValueType selects: the fixed data as
                // text, the variable's name, or for a character the ASCII char, the Code128 number
                // as text, or the symbol char. A missing object or settings anywhere along the way
                // leaves the result null instead of throwing.
                switch (ValueType)
                {
                    case EnumJoinValueType.Fixed:
                        if (this.Fix != null)
                        {
                            if (this.Fix.FixSettings != null)
                            {
                                oData = this.Fix.FixSettings.FixedData.ToString();
                            }
                        }
                        break;
                    case EnumJoinValueType.Variable:
                        if (this.Variable != null)
                        {
                            oData = this.Variable.Name;
                        }
                        break;
                    case EnumJoinValueType.Character:
                        if (this.Character != null)
                        {
                            if (this.Character.CharacterSettings != null)
                            {
                                // A character type other than Ascii, Code128 and Symbol matches no
                                // case and yields null.
                                switch (this.Character.CharacterSettings.CharacterType)
                                {
                                    case EnumCharacterType.Ascii:
                                        if (this.Character.CharacterSettings.CharacterAscii != null)
                                        {
                                            oData = this.Character.CharacterSettings.CharacterAscii.Char;
                                        }
                                        break;
                                    case EnumCharacterType.Code128:
                                        if (this.Character.CharacterSettings.CharacterCode128 != null)
                                        {
                                            oData = this.Character.CharacterSettings.CharacterCode128.Number.ToString();
                                        }
                                        break;
                                    case EnumCharacterType.Symbol:
                                        if (this.Character.CharacterSettings.CharacterSymbol != null)
                                        {
                                            oData = this.Character.CharacterSettings.CharacterSymbol.Char;
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }

                return oData;
            }
        }
        /// <summary>
        ///     桁数
        /// </summary>
        /// <remarks>
        ///     編集連結変数一覧 で グリッドにバインドする用
        /// </remarks>
        [XmlIgnore]
        public int Length
        {
            get
            {
                int nLength = 0;
                // 0 when the selected item is null; otherwise the length that VariableItem
                // reports.
                switch (ValueType)
                {
                    case EnumJoinValueType.Fixed:
                        if (this.Fix != null)
                        {
                            nLength = this.Fix.Length;
                        }
                        break;
                    case EnumJoinValueType.Variable:
                        if (this.Variable != null)
                        {
                            nLength = this.Variable.Length;
                        }
                        break;
                    case EnumJoinValueType.Character:
                        if (this.Character != null)
                        {
                            nLength = this.Character.Length;
                        }
                        break;
                }

                return nLength;
            }
        }
        #endregion

        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // ValueType is set through the initializer, so its setter raises notices on the new,
            // still unbound object.
            EditJoinItem oClone = new EditJoinItem()
            {
                ValueType = this.ValueType
            };

            if (this.Fix != null)
            {
                oClone.Fix = this.Fix.Clone() as VariableItem;
            }
            else
            {
                // This is needed because the constructor already gives the copy a new Fix item.
                // Without it, a source with a null Fix would clone to an entry that has one.
                oClone.Fix = null;
            }

            if (this.Variable != null)
            {
                oClone.Variable = this.Variable.Clone() as VariableItem;
            }
            else
            {
                oClone.Variable = null;
            }

            if (this.Character != null)
            {
                oClone.Character = this.Character.Clone() as VariableItem;
            }
            else
            {
                oClone.Character = null;
            }

            if (this.OrgVariable != null)
            {
                // OrgVariable is copied too, so a clone taken after OrgVariable is set is
                // renumbered by SetVariableNumber the same way as the source.
                oClone.OrgVariable = this.OrgVariable.Clone() as VariableItem;
            }
            else
            {
                oClone.OrgVariable = null;
            }

            return oClone;
        }
        #endregion
    }
    #endregion
}
