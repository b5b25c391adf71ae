/*
 * Groups the print, QA registration, header/tail, error-check and other settings as separate
 * MLDataBase objects, each created up front. It adds an XmlIgnore batch-mode flag, IsMultiple. The
 * sub-object setters replace the held object and notify under its property name. Clone builds a
 * deep copy by calling each sub-object's Clone and keeps any null slot null. CanMultiple decides
 * whether batch operation is allowed from the sorting-mark cut type of PrintSettings alone.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 印刷操作設定データ
    /// </summary>
    [Serializable]
    public class PrintOperationSettings : MLDataBase
    {
        /// <summary>
        /// 一括操作モードフラグ
        /// </summary>
        private bool m_bIsMultiple = false;

        #region private添え字

        /// <summary>
        /// 印刷設定
        /// </summary>
        private PrintSettings m_oPrintSettings = new PrintSettings();

        /// <summary>
        /// QA登録設定
        /// </summary>
        private InputOperationSettings m_oInputOperationSettings = new InputOperationSettings();

        /// <summary>
        /// ヘッダー&テイル設定
        /// </summary>
        private HeaderTailSettings m_oHeaderTailSettings = new HeaderTailSettings();

        /// <summary>
        /// エラーチェック設定
        /// </summary>
        private ErrorSettings m_oErrorSettings = new ErrorSettings();

        /// <summary>
        /// その他設定
        /// </summary>
        private OtherSettings m_oOtherSettings = new OtherSettings();

        #endregion

        #region プロパティ

        /// <summary>
        /// 印刷設定
        /// </summary>
        public PrintSettings PrintSettings
        {
            get
            {
                // Returns the held object itself, so callers edit it in place.
                return m_oPrintSettings;
            }
            set
            {
                // Only a different object replaces this one; changes inside the sub-object are not
                // notified under PrintSettings.
                if (value != m_oPrintSettings)
                {
                    m_oPrintSettings = value;
                    this.NotifyPropertyChanged("PrintSettings");
                }
            }
        }

        /// <summary>
        /// QA登録設定
        /// </summary>
        public InputOperationSettings InputOperationSettings
        {
            get
            {
                return m_oInputOperationSettings;
            }
            set
            {
                if (value != m_oInputOperationSettings)
                {
                    m_oInputOperationSettings = value;
                    this.NotifyPropertyChanged("InputOperationSettings");
                }
            }
        }

        /// <summary>
        /// ヘッダー&テイル設定
        /// </summary>
        public HeaderTailSettings HeaderTailSettings
        {
            get
            {
                return m_oHeaderTailSettings;
            }
            set
            {
                if (value != m_oHeaderTailSettings)
                {
                    m_oHeaderTailSettings = value;
                    this.NotifyPropertyChanged("HeaderTailSettings");
                }
            }
        }

        /// <summary>
        /// エラーチェック設定
        /// </summary>
        public ErrorSettings ErrorSettings
        {
            get
            {
                return m_oErrorSettings;
            }
            set
            {
                if (value != m_oErrorSettings)
                {
                    m_oErrorSettings = value;
                    this.NotifyPropertyChanged("ErrorSettings");
                }
            }
        }

        /// <summary>
        /// その他設定
        /// </summary>
        public OtherSettings OtherSettings
        {
            get
            {
                return m_oOtherSettings;
            }
            set
            {
                if (value != m_oOtherSettings)
                {
                    m_oOtherSettings = value;
                    this.NotifyPropertyChanged("OtherSettings");
                }
            }
        }

        /// <summary>
        /// 一括操作モードフラグ
        /// </summary>
        [XmlIgnore]
        public bool IsMultiple
        {
            get
            {
                // Not written to XML and starts false.
                return m_bIsMultiple;
            }
            set
            {
                if (value != m_bIsMultiple)
                {
                    m_bIsMultiple = value;
                    this.NotifyPropertyChanged("IsMultiple");
                }
            }
        }
        #endregion

        #region ICloneable メンバー
        public override object Clone()
        {
            // A fresh instance already holds default sub-objects; each one is replaced below by a
            // clone or by null.
            PrintOperationSettings sttClone = new PrintOperationSettings();

            // 印刷設定
            if (this.PrintSettings != null)
            {
                // The cast is needed because Clone returns object.
                sttClone.PrintSettings = (PrintSettings)this.PrintSettings.Clone();
            }
            else
            {
                // A null source stays null on the copy, instead of keeping the default object the
                // constructor created.
                sttClone.PrintSettings = null;
            }
            // QA登録設定
            if (this.InputOperationSettings != null)
            {
                sttClone.InputOperationSettings = (InputOperationSettings)this.InputOperationSettings.Clone();
            }
            else
            {
                sttClone.InputOperationSettings = null;
            }
            // ヘッダー&テイル設定
            if (this.HeaderTailSettings != null)
            {
                sttClone.HeaderTailSettings = (HeaderTailSettings)this.HeaderTailSettings.Clone();
            }
            else
            {
                sttClone.HeaderTailSettings = null;
            }
            // エラーチェック設定
            if (this.ErrorSettings != null)
            {
                sttClone.ErrorSettings = (ErrorSettings)this.ErrorSettings.Clone();
            }
            else
            {
                sttClone.ErrorSettings = null;
            }
            // その他設定
            if (this.OtherSettings != null)
            {
                // OtherSettings.Clone in turn deep-copies its FocusBehaviorAfterPrint.
                sttClone.OtherSettings = (OtherSettings)this.OtherSettings.Clone();
            }
            else
            {
                sttClone.OtherSettings = null;
            }

            // Copied even though XmlIgnore keeps it out of XML, so a clone keeps the batch-mode
            // state.
            sttClone.IsMultiple = this.IsMultiple;

            return sttClone;
        }
        #endregion

        /// <summary>
        /// 一括操作ＯＫ可否チェック
        /// </summary>
        /// <returns>
        /// true  ：ＯＫ
        /// false ：ＮＧ
        /// </returns>
        public bool CanMultiple()
        {
            // Batch operation is refused when sorting marks are cut by Row, Page, ItemValue or
            // Operation; for example, Page gives false. PrintSettings must be non-null, because it
            // is read here without a check.
            if (this.PrintSettings.SortingMarkCutType == EnumSortingMarkCutType.Row
                || this.PrintSettings.SortingMarkCutType == EnumSortingMarkCutType.Page
                || this.PrintSettings.SortingMarkCutType == EnumSortingMarkCutType.ItemValue
                || this.PrintSettings.SortingMarkCutType == EnumSortingMarkCutType.Operation)
            {
                return false;
            }

            // Any other SortingMarkCutType value allows batch operation.
            return true;
        }
    }
}
