/*
 * Holds the table-convert settings of a variable: enable flag, table reference kind, global table
 * file path, table name, table cell, key-item flag and the variable number used as the convert
 * key. The file path is stored in the form Manager.File uses for loading and saving.
 * BindGlobalTableFile converts it to and from display form for data binding, and both setters
 * raise notices for both properties. Clone copies the stored form of the path and deep-copies the
 * key.
 */
using TELRIVIA.MLV5.Common.Table;
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// テーブル変換の設定値データクラス
    /// </summary>
    [Serializable]
    public class TableConvertSettings : MLDataBase
    {
        #region Fields
        private bool m_bIsEnabled;
        private EnumTableReference m_eTableReference;
        /// <summary>
        /// Holds the load/save form of the path. This is the only form XmlSerializer writes, since
        /// the binding property is XmlIgnore.
        /// </summary>
        private string m_sGlobalTableFile = String.Empty;
        private string m_sTableName = String.Empty;
        private EnumTableCell m_eTableCell;
        private bool m_bIsKeyItemEnabled;
        /// <summary>
        /// A new convert key starts with Number and Child both 0.
        /// </summary>
        private VariableNumber m_oConvertKey = new VariableNumber { Number = 0, Child = 0 };
        #endregion

        #region Properties
        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return m_bIsEnabled;
            }
            set
            {
                if (value != m_bIsEnabled)
                {
                    m_bIsEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// テーブル参照設定
        /// </summary>
        public EnumTableReference TableReference
        {
            get
            {
                return m_eTableReference;
            }
            set
            {
                if (value != m_eTableReference)
                {
                    m_eTableReference = value;
                    NotifyPropertyChanged("TableReference");
                }
            }
        }
        /// <summary>
        /// グローバルテーブルファイル
        /// </summary>
        /// <remarks>
        ///  データ保持形式形式は選択ベースのパスを保持する
        /// </remarks>
        public string GlobalTableFile
        {
            get
            {
                return m_sGlobalTableFile;
            }
            set
            {
                if (value != m_sGlobalTableFile)
                {
                    m_sGlobalTableFile = value;
                    NotifyPropertyChanged("GlobalTableFile");
                    // BindGlobalTableFile is computed from this field, so its notice is raised
                    // here too. Bindings on either property refresh after a change made through
                    // either setter.
                    NotifyPropertyChanged("BindGlobalTableFile");
                }
            }
        }
        /// <summary>
        /// グローバルテーブルファイル
        /// </summary>
        /// <remarks>
        /// データバインディングとデータストレージを繋ぐ為のプロパティ。<br />
        /// 格納時には基本フォルダを削除し、復元時に基本フォルダを追加する。<br />
        /// => ラベルファイルは、同一箇所か下の階層までしか使用できない仕様のため
        /// </remarks>
        [XmlIgnore]
        public string BindGlobalTableFile
        {
            get
            {
                // The path is converted on every read with Manager.File.GetDisplayFilePath, so the
                // shown path follows what Manager.File holds at read time, not at assignment time.
                return Manager.File.GetDisplayFilePath(this.m_sGlobalTableFile);
            }
            set
            {
                // 空白の場合もあるので、以下の追加のみを行う
                string value2 = Manager.File.GetLoadSaveFilePath(value);
                // The incoming display path is converted first and compared in stored form, so a
                // value that converts to the current path raises no notice.
                if (value2 != m_sGlobalTableFile)
                {
                    m_sGlobalTableFile = value2;
                    NotifyPropertyChanged("GlobalTableFile");
                    NotifyPropertyChanged("BindGlobalTableFile");
                }
            }
        }
        /// <summary>
        /// テーブル名
        /// </summary>
        public string TableName
        {
            get
            {
                return m_sTableName;
            }
            set
            {
                if (value != m_sTableName)
                {
                    m_sTableName = value;
                    NotifyPropertyChanged("TableName");
                }
            }
        }
        /// <summary>
        /// テーブルセル名
        /// </summary>
        public EnumTableCell TableCell
        {
            get
            {
                return m_eTableCell;
            }
            set
            {
                if (value != m_eTableCell)
                {
                    m_eTableCell = value;
                    NotifyPropertyChanged("TableCell");
                }
            }
        }
        /// <summary>
        /// キー項目
        /// </summary>
        public bool IsKeyItemEnabled
        {
            get
            {
                return m_bIsKeyItemEnabled;
            }
            set
            {
                if (value != m_bIsKeyItemEnabled)
                {
                    m_bIsKeyItemEnabled = value;
                    NotifyPropertyChanged("IsKeyItemEnabled");
                }
            }
        }
        /// <summary>
        /// 変換キー
        /// </summary>
        public VariableNumber ConvertKey
        {
            get
            {
                return m_oConvertKey;
            }
            set
            {
                if (value != m_oConvertKey)
                {
                    m_oConvertKey = value;
                    NotifyPropertyChanged("ConvertKey");
                }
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
            // GlobalTableFile is copied in stored form rather than through BindGlobalTableFile, so
            // the copy skips Manager.File's path conversion.
            TableConvertSettings oClone = new TableConvertSettings()
            {
                GlobalTableFile = this.GlobalTableFile,
                IsEnabled = this.IsEnabled,
                IsKeyItemEnabled = this.IsKeyItemEnabled,
                TableCell = this.TableCell,
                TableName = this.TableName,
                TableReference = this.TableReference
            };

            if (this.ConvertKey != null)
            {
                // The key is cloned so the copy's key can change without changing this one. A null
                // key stays null instead of the constructor's key with Number and Child 0.
                oClone.ConvertKey = this.ConvertKey.Clone() as VariableNumber;
            }
            else
            {
                oClone.ConvertKey = null;
            }

            return oClone;
        }
        #endregion
    }
}
