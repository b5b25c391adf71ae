/*
 * Holds one page's header field values as two parallel string lists: Values, indexed by a field's
 * FieldIndex, and HasInputErrors, holding "1" or "0" per field and left out of XML.
 * CreateHeaderValues builds both lists at a given size, and Clone copies them element by element,
 * keeping a null list null.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Input.Data.InputData;

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>
    /// Values and HasInputErrors are kept the same length by CreateHeaderValues; the setters
    /// themselves do not compare their lengths.
    /// </summary>
    public class HeaderValues : MLDataBase
    {
        #region メンバ変数

        /// <summary>印刷を実行したかどうか</summary>
        private bool m_bIsPrintExecuted;

        /// <summary>項目の値コレクション</summary>
        private ObservableCollection<string> m_oValues = new ObservableCollection<string>();

        /// <summary>エラーの項目の状態コレクション</summary>
        private ObservableCollection<string> m_oHasInputErrors = new ObservableCollection<string>();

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
        /// 項目の値コレクション。
        /// </summary>
        public ObservableCollection<string> Values
        {
            get { return this.m_oValues; }
            set
            {
                // Compares by reference: assigning a different collection with the same contents
                // still replaces the list and notifies.
                if (value == this.m_oValues) { return; }
                this.m_oValues = value;
                this.NotifyPropertyChanged("Values");
            }
        }


        /// <summary>
        /// エラーの項目の状態コレクション。"1"のときはエラー、"0"のときはエラーなし。
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<string> HasInputErrors
        {
            // Not written to XML, so after loading a file this is the empty collection created by
            // the field initializer.
            get { return this.m_oHasInputErrors; }
            set
            {
                if (value == this.m_oHasInputErrors) { return; }
                this.m_oHasInputErrors = value;
                this.NotifyPropertyChanged("HasInputErrors");
            }
        }


        #endregion
        /// <summary>
        /// Names the two strings HasInputErrors uses; CreateHeaderValues writes the literal "0",
        /// the same value as NoError.
        /// </summary>
        public class Const
        {
            #region  データエラー状態

            /// <summary>
            /// データの状態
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
            var instance = new HeaderValues();
            instance.IsPrintExecuted = this.IsPrintExecuted;

            // Strings are copied into the clone's own collection, so adding or replacing entries
            // in either object does not affect the other.
            if (this.Values != null)
            {
                foreach (string itemValue in this.Values)
                {
                    instance.Values.Add(itemValue);
                }
            }
            else
            {
                // A null list on the source gives a null list on the clone, replacing the empty
                // one the constructor made.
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
        /// 引数から、まとめて値、エラー状態の項目を持つ
        /// インスタンスを作成する
        /// </summary>
        /// <param name="nHeaderItemsCount">生成する項目数(1未満の場合はnullを返す)</param>
        /// <returns>項目を持つインスタンス</returns>
        public static HeaderValues CreateHeaderValues(int nHeaderItemsCount)
        {
            // A zero or negative count gives null rather than an empty instance, so
            // PageInfo.CreateNewPageInfo with no header fields leaves the page without a header
            // object.
            if (nHeaderItemsCount < 1)
            {
                return null;
            }

            HeaderValues oResult = new HeaderValues();
            // For a count of 3, Values becomes three empty strings and HasInputErrors three "0"
            // entries.
            for (int i = 0; i < nHeaderItemsCount; i++)
            {
                oResult.Values.Add(string.Empty);
                oResult.HasInputErrors.Add("0");
            }
            return oResult;
        }

        #endregion

    }
}
