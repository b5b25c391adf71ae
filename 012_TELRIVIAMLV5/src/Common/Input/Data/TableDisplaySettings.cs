/*
 * Holds how an input object shows a table list: whether it is displayed, the TableReference
 * target, the table file, table name and cell, whether code conversion applies and to which
 * object, and the auto popup with its layout. Each setter raises NotifyPropertyChanged only on a
 * real change. The file path is kept in stored form in GlobalTableFile, while BindGlobalTableFile
 * converts it to and from display form through Manager.File and is not serialized. Clone copies
 * each value and clones the popup layout.
 */
using System;
using System.Windows;
using TELRIVIA.MLV5.Common.Table;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 一覧表示設定情報を定義します。
    /// </summary>
    [Serializable]
    public class TableDisplaySettings : MLDataBase
    {
        #region 初期化

        /// <summary>
        /// 一覧表示設定情報を定義します。
        /// </summary>
        public TableDisplaySettings()
        { }

        #endregion
        #region フィールド

        /// <summary>
        /// 一覧表示時:一覧表示の有無
        /// </summary>
        private bool m_bIsTableDisplay;

        /// <summary>
        /// 一覧表示時:反映先
        /// </summary>
        private EnumTableReference m_eTableReference;

        /// <summary>
        /// 一覧表示時:参照一覧
        /// </summary>
        private string m_sGlobalTableFile = string.Empty;

        /// <summary>
        /// 一覧表示時:テーブル名
        /// </summary>
        private string m_sTableName = string.Empty;

        /// <summary>
        /// 一覧表示時:参照セル
        /// </summary>
        private EnumTableCell m_nTableCell = EnumTableCell.A;

        /// <summary>
        /// 一覧表示時：印字時のコード変換設定から変換を行うか否か
        /// </summary>
        private bool m_bIsConverKey = false;

        /// <summary>
        /// 一覧表示時：コード変換 対象
        /// </summary>
        private string m_oConvertObjectID = string.Empty;

        /// <summary>
        /// 一覧表示時ののポップアップを表示するか否かを取得もしくは設定します。
        /// </summary>
        private bool m_bIsAutoPopup = false;       

        /// <summary>
        /// ポップアップに関する情報を取得もしくは設定します。
        /// </summary>
        private PopUpLayoutSettings m_oPopUpLayoutSettings = new PopUpLayoutSettings();

        #endregion
        #region プロパティ - XML を使用して逆シリアル化

        /// <summary>
        /// 一覧表示時の一覧表示の有無を取得もしくは設定します。
        /// </summary>
        public bool IsTableDisplay
        {
            get { return m_bIsTableDisplay; }
            set
            {
                // Turning this off does not clear the stored path, but it stops
                // BindGlobalTableFile from changing the path.
                if (value != m_bIsTableDisplay)
                {
                    m_bIsTableDisplay = value;
                    NotifyPropertyChanged("IsTableDisplay");
                }
            }
        }

        /// <summary>
        /// 一覧表示時の反映先を取得もしくは設定します。
        /// </summary>
        public EnumTableReference TableReference
        {
            get { return m_eTableReference; }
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
        /// ラベルに表示する一覧表示のファイルパスを取得もしくは設定します。
        /// </summary>
        public string GlobalTableFile
        {
            get { return m_sGlobalTableFile; }
            set
            {
                // Writing the stored path also notifies BindGlobalTableFile, because that
                // property's value is derived from this one.
                if (value != m_sGlobalTableFile)
                {
                    m_sGlobalTableFile = value;
                    this.NotifyPropertyChanged("GlobalTableFile");
                    this.NotifyPropertyChanged("BindGlobalTableFile");
                }
            }
        }

        /// <summary>
        /// 一覧表示時の参照一覧を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string BindGlobalTableFile
        {
            get
            {
                // The stored path is converted into its display form on each read; Manager.File
                // decides the format.
                return Manager.File.GetDisplayFilePath(m_sGlobalTableFile);
            }
            set
            {
                // The entered path is first converted back to stored form, so equality is tested
                // in stored form. The write happens only while IsTableDisplay is true; otherwise
                // the value is dropped without notification.
                string sDecodeFilePath = Manager.File.GetLoadSaveFilePath(value);

                if (sDecodeFilePath != m_sGlobalTableFile && m_bIsTableDisplay)
                {
                    m_sGlobalTableFile = sDecodeFilePath;

                    NotifyPropertyChanged("GlobalTableFile");
                    NotifyPropertyChanged("BindGlobalTableFile");
                }
            }
        }

        /// <summary>
        /// 一覧表示時のテーブル名を取得もしくは設定します。
        /// </summary>
        public string TableName
        {
            get { return m_sTableName; }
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
        /// 一覧表示時の参照セルを取得もしくは設定します。
        /// </summary>
        public EnumTableCell TableCell
        {
            get { return m_nTableCell; }
            set
            {
                if (value != m_nTableCell)
                {
                    m_nTableCell = value;
                    NotifyPropertyChanged("TableCell");
                }
            }
        }

        /// <summary>
        /// 印字時のコード変換設定から変換を行うか否かを取得もしくは設定します。
        /// </summary>
        public bool IsConverKey
        {
            get { return m_bIsConverKey; }
            set
            {
                if (value != m_bIsConverKey)
                {
                    m_bIsConverKey = value;
                    NotifyPropertyChanged("IsConverKey");
                }
            }
        }

        /// <summary>
        /// コード変換 対象を取得もしくは設定します。
        /// </summary>
        public string ConvertObjectID
        {
            get { return m_oConvertObjectID; }
            set
            {
                if (value != m_oConvertObjectID)
                {
                    m_oConvertObjectID = value;
                    NotifyPropertyChanged("ConvertObjectID");
                }
            }
        }

        /// <summary>
        /// 入力時のポップアップを表示するか否かを取得もしくは設定します。
        /// </summary>
        public bool IsAutoPopup
        {
            get
            {
                return m_bIsAutoPopup;
            }
            set
            {
                if (value != m_bIsAutoPopup)
                {
                    m_bIsAutoPopup = value;
                    this.NotifyPropertyChanged("IsAutoPopup");
                }
            }
        }

        /// <summary>
        /// ポップアップに関する情報を取得もしくは設定します。
        /// </summary>
        public PopUpLayoutSettings PopUpLayoutSettings
        {
            get
            {
                return m_oPopUpLayoutSettings;
            }
            set
            {
                // The layout is compared by reference, so changes inside the layout object are not
                // reported here.
                if (m_oPopUpLayoutSettings != value)
                {
                    m_oPopUpLayoutSettings = value;
                    NotifyPropertyChanged("PopUpLayoutSettings");
                }
            }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// オブジェクトの複製を作成します。
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            // プロパティ毎にコピーを行います。
            TableDisplaySettings obj = new TableDisplaySettings();

            // Each value goes through its setter, so the new object raises a notification for each
            // value that differs from its defaults.
            obj.ConvertObjectID = this.ConvertObjectID;
            obj.GlobalTableFile = this.GlobalTableFile;
            obj.TableReference = this.TableReference;
            obj.IsAutoPopup = this.IsAutoPopup;
            obj.IsConverKey = this.IsConverKey;
            // At this point the copy's IsTableDisplay is still false, so this assignment changes
            // nothing; the path was already copied through GlobalTableFile above.
            obj.BindGlobalTableFile = this.BindGlobalTableFile;
            obj.IsTableDisplay = this.IsTableDisplay;
            obj.TableCell = this.TableCell;
            obj.TableName = this.TableName;


            if (this.PopUpLayoutSettings != null)
            {
                // The layout is assigned the result of its own Clone instead of this object's
                // instance; null stays null.
                obj.PopUpLayoutSettings = this.PopUpLayoutSettings.Clone() as PopUpLayoutSettings;
            }
            else
            {
                obj.PopUpLayoutSettings = null;
            }

            return obj;
        }

        #endregion
    }
}
