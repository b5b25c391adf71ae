/*
 * Holds the values of one detail row: Values, indexed by a row field's FieldIndex, and
 * HasInputErrors, holding "1" or "0" per field and left out of XML, both as ArrayOfString, plus
 * whether the row has been printed. CreateRowValueItem builds both lists at a given size, and
 * Clone copies them element by element.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>
    /// Same shape as HeaderValues, but for one row, with ArrayOfString in place of
    /// ObservableCollection.
    /// </summary>
    [Serializable]
    public class RowValueItem : MLDataBase
    {
        #region メンバ変数

        /// <summary>印刷を実行したかどうか</summary>
        private bool m_bIsPrintExecuted;

        /// <summary>項目の値</summary>
        private ArrayOfString m_oValues = new ArrayOfString();

        /// <summary>エラーの項目の状態</summary>
        private ArrayOfString m_oHasInputErrors = new ArrayOfString();

        #endregion

        #region プロパティ

        /// <summary>印刷を実行したかどうか</summary>
        public bool IsPrintExecuted
        {
            get { return this.m_bIsPrintExecuted; }
            set
            {
                if (value == this.m_bIsPrintExecuted) { return; }
                this.m_bIsPrintExecuted = value;
                this.NotifyPropertyChanged("IsPrintExecuted");
            }
        }

        /// <summary>
        /// 項目の値。
        /// </summary>
        public ArrayOfString Values
        {
            get { return this.m_oValues; }
            set
            {
                // The casts to object force a reference comparison, bypassing any == operator
                // ArrayOfString may define, so a different list with equal contents still replaces
                // the field.
                if ((object)value == (object)this.m_oValues) { return; }
                this.m_oValues = value;
                this.NotifyPropertyChanged("Values");
            }
        }

        /// <summary>
        /// エラーの項目の状態。"1"のときはエラー、"0"のときはエラーなし。
        /// </summary>
        [XmlIgnore]
        public ArrayOfString HasInputErrors
        {
            // XmlIgnore keeps the error flags out of saved XML, so a loaded row starts with the
            // empty list the field initializer creates.
            get { return this.m_oHasInputErrors; }
            set
            {
                if ((object)value == (object)this.m_oHasInputErrors) { return; }
                this.m_oHasInputErrors = value;
                this.NotifyPropertyChanged("HasInputErrors");
            }
        }
        #endregion
        /// <summary>
        /// 定数
        /// </summary>
        public class Const
        {
            #region  入力エラー

            /// <summary>
            /// 入力エラー
            /// </summary>
            public struct InputError
            {
                /// <summary>
                /// エラー
                /// </summary>
                public const string Error = "1";

                /// <summary>
                /// エラーなし
                /// </summary>
                public const string NoError = "0";
            }

            #endregion
        }
        #region メソッド

        /// <summary>クローンを作成する</summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            var instance = new RowValueItem();
            instance.IsPrintExecuted = this.IsPrintExecuted;

            if (this.Values != null)
            {
                // Each string is copied into the clone's own list, so later edits to either row do
                // not show in the other.
                foreach (string itemValue in this.Values)
                {
                    instance.Values.Add(itemValue);
                }
            }
            else
            {
                // A null list stays null on the clone instead of the empty list created by the
                // constructor.
                instance.Values = null;
            }

            if (this.HasInputErrors != null)
            {
                foreach (string hasError in this.HasInputErrors)
                {
                    instance.HasInputErrors.Add(hasError);
                }
            }
            else
            {
                instance.HasInputErrors = null;
            }
            return instance;
        }

        /// <summary>
        /// 引数から、まとめて値、エラー状態の明細項目を持つ
        /// ノードを作成する
        /// </summary>
        /// <param name="nRowItemsCount">生成する明細項目数(1未満の場合はnullを返す)</param>
        /// <returns>項目を持つノード</returns>
        public static RowValueItem CreateRowValueItem(int nRowItemsCount)
        {
            // A count below 1 returns null rather than an empty row.
            if (nRowItemsCount < 1)
            {
                return null;
            }
            RowValueItem oResult = new RowValueItem();
            // CreateRowValueItem(2) gives Values ["", ""] and HasInputErrors ["0", "0"].
            for (int i = 0; i < nRowItemsCount; i++)
            {
                oResult.Values.Add(string.Empty);
                oResult.HasInputErrors.Add("0");
            }
            return oResult;
        }

        #endregion
    }
}
