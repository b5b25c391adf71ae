/*
 * Holds the settings for a check-table validation: where the table is referenced from, a shared
 * spreadsheet file path, a table name and a condition column number. Each property raises a change
 * notification only when its value actually changes. The file path is kept once, in its stored
 * form, and exposed twice. GlobalCheckTableFile reads and writes it as is, while
 * BindGlobalCheckTableFile translates it to and from a display form through Manager.File, so
 * setting either one refreshes both. Clone builds a fresh instance and copies every value through
 * the setters.
 */
using System;

using TELRIVIA.MLV5.Common.CheckTable;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// CheckTable予約用設定クラス
    /// </summary>
    [Serializable]
    public class CheckTableSettings : MLDataBase
    {
        #region メンバ変数

        /// <summary>CheckTable参照先</summary>
        EnumCheckTableReference m_eCheckTableReference;

        /// <summary>全商品共通CheckTableEXCelファイル</summary>
        string m_sGlobalCheckTableFile = string.Empty;

        /// <summary>CheckTable名</summary>
        string m_sCheckTableName = string.Empty;

        /// <summary>検証列</summary>
        int m_nConditionNumber = 1;

        #endregion

        #region プロパティ

        /// <summary>
        /// CheckTable参照先
        /// </summary>
        public EnumCheckTableReference CheckTableReference
        {
            get
            {
                return m_eCheckTableReference;
            }
            set
            {
                // Only a differing value is stored and announced, so reassigning the current value
                // raises no notification.
                if (value != m_eCheckTableReference)
                {
                    m_eCheckTableReference = value;
                    NotifyPropertyChanged("CheckTableReference");
                }
            }
        }

        /// <summary>
        /// 全商品共通CheckTableEXCelファイル
        /// </summary>
        public string GlobalCheckTableFile
        {
            get
            {
                return m_sGlobalCheckTableFile;
            }
            set
            {
                if (value != m_sGlobalCheckTableFile)
                {
                    m_sGlobalCheckTableFile = value;
                    // Both names are raised because BindGlobalCheckTableFile is derived from the
                    // same field; without the second, anything bound to the display path would
                    // keep showing the old file.
                    NotifyPropertyChanged("GlobalCheckTableFile");
                    NotifyPropertyChanged("BindGlobalCheckTableFile"); // CheckTableSettingsViewで下記プロパティのバインド/表示に使用
                }
            }
        }

        /// <summary>
        /// 全商品共通CheckTableEXCelファイル（表示用のパス。格納時は保存用のパスに戻す）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string BindGlobalCheckTableFile
        {
            get
            {
                // The display path is computed from the stored path on every read; no display form
                // is kept.
                return Manager.File.GetDisplayFilePath(m_sGlobalCheckTableFile);
            }
            set
            {
                // The incoming display path is converted to its load/save form before the
                // comparison, so two display strings that map to the same stored path count as no
                // change.
                string sLoadSaveFilePath = Manager.File.GetLoadSaveFilePath(value);
                if (sLoadSaveFilePath != m_sGlobalCheckTableFile)
                {
                    m_sGlobalCheckTableFile = sLoadSaveFilePath;
                    NotifyPropertyChanged("GlobalCheckTableFile");
                    NotifyPropertyChanged("BindGlobalCheckTableFile");
                }
            }
        }

        /// <summary>
        /// CheckTable名
        /// </summary>
        public string CheckTableName
        {
            get
            {
                return m_sCheckTableName;
            }
            set
            {
                if (value != m_sCheckTableName)
                {
                    m_sCheckTableName = value;
                    NotifyPropertyChanged("CheckTableName");
                }
            }
        }

        /// <summary>
        /// 検証列
        /// </summary>
        public int ConditionNumber
        {
            get
            {
                return m_nConditionNumber;
            }
            set
            {
                if (value != m_nConditionNumber)
                {
                    m_nConditionNumber = value;
                    NotifyPropertyChanged("ConditionNumber");
                }
            }
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// クローンを生成します。
        /// </summary>
        /// <returns>クローンによって作られたオブジェクト</returns>
        public override object Clone()
        {
            // A new instance starts with ConditionNumber 1 and empty strings; each setter then
            // overwrites those values and fires notifications on the clone only where the copied
            // value differs.
            var oSerial = new CheckTableSettings()
            {
                CheckTableReference = this.CheckTableReference,
                GlobalCheckTableFile = this.GlobalCheckTableFile,
                CheckTableName = this.CheckTableName,
                ConditionNumber = this.ConditionNumber,
            };

            return oSerial;
        }
        #endregion
    }
}
