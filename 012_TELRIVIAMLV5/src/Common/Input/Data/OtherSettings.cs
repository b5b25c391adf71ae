/*
 * Holds the remaining operation flags, such as dialog display, history output and ejection
 * control. It also holds a FocusBehaviorAfterPrint object that says where focus goes after
 * printing. Nine flags start true, while IsFormOverlay, IsEjectionCut, IsGlobalSequenceShare,
 * IsLastLayoutEjectionCut and IsAutoLayoutJudge start false. Every setter stores and notifies only
 * on change. ShouldSerializeIsExcelDialog uses the XmlIgnore flag IsIgnoreSerializationMLV6Ver5
 * and the open MLFile's version to decide whether IsExcelDialog is written. Clone copies the flags
 * and deep-copies the focus object, whose own setter clears the target item ID unless the position
 * is MoveToSpecifiedItem.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// その他設定データ
    /// </summary>
    [Serializable]
    public class OtherSettings : MLDataBase
    {
        #region private添え字

        /// <summary>
        /// QA登録以外 * 印刷ダイアログ表示
        /// </summary>
        private bool m_bIsPrintDialog = true;

        /// <summary>
        /// QA登録以外 * ファイルダイアログ表示
        /// </summary>
        private bool m_bIsFileDialog = true;

        /// <summary>
        /// QA登録以外 * Excelダイアログ表示
        /// </summary>
        private bool m_bIsExcelDialog = true;

        /// <summary>
        /// QA登録以外 * 保存認証時メッセージ表示
        /// </summary>
        private bool m_bIsSaveMessage = true;

        /// <summary>
        /// QA登録以外 * 印刷履歴出力
        /// </summary>
        private bool m_bIsPrintHistory = true;

        /// <summary>
        /// QA登録以外 * 印刷入力情報記録
        /// </summary>
        private bool m_bIsPrintRecordCallKey = true;

        /// <summary>
        /// QA登録以外 * シーケンス登録管理
        /// </summary>
        private bool m_bIsSequenceHistory = true;

        /// <summary>
        /// QA登録以外 * COMMAND STOCK
        /// </summary>
        private bool m_bIsPregeneratedCommands = true;

        /// <summary>
        /// QA登録以外 * フォームの上書き制御
        /// </summary>
        private bool m_bIsFormOverlay;

        /// <summary>
        /// QA登録以外 * EJ出制御
        /// </summary>
        private bool m_bIsEjectionCut;

        /// <summary>
        /// QA登録以外 * グローバルシーケンス共有
        /// </summary>
        private bool m_bIsGlobalSequenceShare;

        /// <summary>
        /// QA登録以外 * 最終レイアウトEJ出制御
        /// </summary>
        private bool m_bIsLastLayoutEjectionCut;

        /// <summary>
        /// QA登録以外 * 帳票レイアウト自動判定機能 
        /// </summary>
        private bool m_bIsAutoLayoutJudge;
        
        /// <summary>
        /// MLV6.5のシリアライズ時にその他設定を無視するか
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver5 = false;

        /// <summary>
        /// QA登録以外 * フォーカス移動
        /// </summary>
        private FocusBehaviorAfterPrint m_oFocusBehaviorAfterPrint = new FocusBehaviorAfterPrint();

        /// <summary>
        /// QA登録以外 * 画像バイト数検知を行う
        /// </summary>
        private bool m_bIsDetectBadBitmap = true;

        #endregion

        #region プロパティ

        /// <summary>
        /// QA登録以外 * 印刷ダイアログ表示
        /// </summary>
        public bool IsPrintDialog
        {
            get
            {
                // Starts true through the field initializer.
                return m_bIsPrintDialog;
            }
            set
            {
                if (value != m_bIsPrintDialog)
                {
                    m_bIsPrintDialog = value;
                    this.NotifyPropertyChanged("IsPrintDialog");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * ファイルダイアログ表示
        /// </summary>
        public bool IsFileDialog
        {
            get
            {
                return m_bIsFileDialog;
            }
            set
            {
                if (value != m_bIsFileDialog)
                {
                    m_bIsFileDialog = value;
                    this.NotifyPropertyChanged("IsFileDialog");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * Excelダイアログ表示
        /// </summary>
        public bool IsExcelDialog
        {
            get
            {
                // Starts true; ShouldSerializeIsExcelDialog governs whether it reaches the XML.
                return m_bIsExcelDialog;
            }
            set
            {
                if (value != m_bIsExcelDialog)
                {
                    m_bIsExcelDialog = value;
                    this.NotifyPropertyChanged("IsExcelDialog");
                }
            }
        }

        /// <summary>
        /// IsExcelDialog is written in two cases: no MLFile is open and
        /// IsIgnoreSerializationMLV6Ver5 is clear, or an MLFile is open and
        /// Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6) holds. For example, an
        /// open file that fails the check returns false and the element is omitted. The ignore flag
        /// matters only when no file is open, and unlike the ErrorSettings rules, neither the
        /// application type nor a preset file is consulted.
        /// </summary>
        public bool ShouldSerializeIsExcelDialog()
        {
            //Mainアプリケーション(MLV6.5)として開いた
            // または
            //MLV6.5以上のファイルを開いた場合にYesを出力
            return ((!m_bIsIgnoreSerializationMLV6Ver5 && Manager.File.MLFile == null) || 
                ((Manager.File.MLFile != null) && Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6)));
        }

        /// <summary>
        /// QA登録以外 * 保存認証時メッセージ表示
        /// </summary>
        public bool IsSaveMessage
        {
            get
            {
                return m_bIsSaveMessage;
            }
            set
            {
                if (value != m_bIsSaveMessage)
                {
                    m_bIsSaveMessage = value;
                    this.NotifyPropertyChanged("IsSaveMessage");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * 印刷履歴出力
        /// </summary>
        public bool IsPrintHistory
        {
            get
            {
                return m_bIsPrintHistory;
            }
            set
            {
                if (value != m_bIsPrintHistory)
                {
                    m_bIsPrintHistory = value;
                    this.NotifyPropertyChanged("IsPrintHistory");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * 印刷入力情報記録
        /// </summary>
        public bool IsPrintRecordCallKey
        {
            get
            {
                return m_bIsPrintRecordCallKey;
            }
            set
            {
                if (value != m_bIsPrintRecordCallKey)
                {
                    m_bIsPrintRecordCallKey = value;
                    this.NotifyPropertyChanged("IsPrintRecordCallKey");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * シーケンス登録管理
        /// </summary>
        public bool IsSequenceHistory
        {
            get
            {
                return m_bIsSequenceHistory;
            }
            set
            {
                if (value != m_bIsSequenceHistory)
                {
                    m_bIsSequenceHistory = value;
                    this.NotifyPropertyChanged("IsSequenceHistory");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * フォームの上書き制御
        /// </summary>
        public bool IsFormOverlay
        {
            get
            {
                // Starts false, because the field has no initializer.
                return m_bIsFormOverlay;
            }
            set
            {
                if (value != m_bIsFormOverlay)
                {
                    m_bIsFormOverlay = value;
                    this.NotifyPropertyChanged("IsFormOverlay");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * COMMAND STOCK
        /// </summary>
        public bool IsPregeneratedCommands
        {
            get
            {
                // Starts true through the field initializer.
                return m_bIsPregeneratedCommands;
            }
            set
            {
                if (value != m_bIsPregeneratedCommands)
                {
                    m_bIsPregeneratedCommands = value;
                    this.NotifyPropertyChanged("IsPregeneratedCommands");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * EJ出制御
        /// </summary>
        public bool IsEjectionCut
        {
            get
            {
                // Starts false, like the other ejection and layout flags below.
                return m_bIsEjectionCut;
            }
            set
            {
                if (value != m_bIsEjectionCut)
                {
                    m_bIsEjectionCut = value;
                    this.NotifyPropertyChanged("IsEjectionCut");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * グローバルシーケンス共有
        /// </summary>
        public bool IsGlobalSequenceShare
        {
            get
            {
                return m_bIsGlobalSequenceShare;
            }
            set
            {
                if (value != m_bIsGlobalSequenceShare)
                {
                    m_bIsGlobalSequenceShare = value;
                    this.NotifyPropertyChanged("IsGlobalSequenceShare");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * 最終レイアウトEJ出制御
        /// </summary>
        public bool IsLastLayoutEjectionCut
        {
            get
            {
                return m_bIsLastLayoutEjectionCut;
            }
            set
            {
                if (value != m_bIsLastLayoutEjectionCut)
                {
                    m_bIsLastLayoutEjectionCut = value;
                    this.NotifyPropertyChanged("IsLastLayoutEjectionCut");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * 帳票レイアウト自動判定機能
        /// </summary>
        public bool IsAutoLayoutJudge
        {
            get
            {
                return m_bIsAutoLayoutJudge;
            }
            set
            {
                if (value != m_bIsAutoLayoutJudge)
                {
                    m_bIsAutoLayoutJudge = value;
                    this.NotifyPropertyChanged("IsAutoLayoutJudge");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * フォーカス移動
        /// </summary>
        public FocusBehaviorAfterPrint FocusBehaviorAfterPrint
        {
            // Returns the held instance itself, so a caller that changes TargetPosition on it
            // changes these settings directly.
            get { return m_oFocusBehaviorAfterPrint; }
            set
            {
                // Replacing the object notifies only under FocusBehaviorAfterPrint; edits made
                // inside the held instance are notified by that instance.
                if (value != m_oFocusBehaviorAfterPrint)
                {
                    m_oFocusBehaviorAfterPrint = value;
                    this.NotifyPropertyChanged("FocusBehaviorAfterPrint");
                }
            }
        }

        /// <summary>
        /// QA登録以外 * 画像バイト数検知を行う
        /// </summary>
        public bool IsDetectBadBitmap
        {
            get
            {
                // Starts true through the field initializer.
                return m_bIsDetectBadBitmap;
            }
            set
            {
                if (value != m_bIsDetectBadBitmap)
                {
                    m_bIsDetectBadBitmap = value;
                    this.NotifyPropertyChanged("IsDetectBadBitmap");
                }
            }
        }

        /// <summary>
        /// MLV6.5のシリアライズ時にその他設定を無視するか
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver5
        {
            // Not written to XML; only ShouldSerializeIsExcelDialog reads it, and only while no
            // MLFile is open.
            get { return m_bIsIgnoreSerializationMLV6Ver5; }
            set
            {
                if (this.m_bIsIgnoreSerializationMLV6Ver5 != value)
                {
                    this.m_bIsIgnoreSerializationMLV6Ver5 = value;
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver5");
                }
            }
        }
        #endregion

        #region ICloneable メンバー
        /// <summary>
        /// Copies the flags through their setters and clones FocusBehaviorAfterPrint, so the copy's
        /// focus settings can change without touching this instance. FocusBehaviorAfterPrint must
        /// be non-null, because its Clone is called without a check. IsIgnoreSerializationMLV6Ver5
        /// is not assigned and stays false on the copy.
        /// </summary>
        public override object Clone()
        {
            return new OtherSettings()
            {
                IsAutoLayoutJudge = this.IsAutoLayoutJudge,
                IsEjectionCut = this.IsEjectionCut,
                IsFileDialog = this.IsFileDialog,
                IsExcelDialog = this.IsExcelDialog,
                IsFormOverlay = this.IsFormOverlay,
                IsPregeneratedCommands = this.IsPregeneratedCommands,
                IsGlobalSequenceShare = this.IsGlobalSequenceShare,
                IsLastLayoutEjectionCut = this.IsLastLayoutEjectionCut,
                IsPrintDialog = this.IsPrintDialog,
                IsPrintHistory = this.IsPrintHistory,
                IsPrintRecordCallKey = this.IsPrintRecordCallKey,
                IsSaveMessage = this.IsSaveMessage,
                IsSequenceHistory = this.IsSequenceHistory,
                FocusBehaviorAfterPrint = (FocusBehaviorAfterPrint)this.FocusBehaviorAfterPrint.Clone(),
                IsDetectBadBitmap = this.IsDetectBadBitmap,
            };
        }

        #endregion
    }

    /// <summary>
    /// 印字後フォーカス移動の動作に関する情報
    /// </summary>
    [Serializable]
    public class FocusBehaviorAfterPrint : MLDataBase
    {
        /// <summary>
        /// Where focus moves after printing; the TargetPosition setter keeps it consistent with
        /// m_sTargetInputObjectID.
        /// </summary>
        private EnumFocusPositionAfterPrint m_eTargetPosition;
        /// <summary>
        /// ID of the input item to focus. It is meaningful only with MoveToSpecifiedItem, and
        /// TargetPosition clears it to null for any other position.
        /// </summary>
        private string m_sTargetInputObjectID;

        /// <summary>
        /// Starts at MoveToTop with no target item.
        /// </summary>
        public FocusBehaviorAfterPrint()
        {
            // Goes through the setter, so if MoveToTop differs from the enum's default value the
            // change is notified and the ID is cleared.
            this.TargetPosition = EnumFocusPositionAfterPrint.MoveToTop;
            // Leaves the ID null; it has not been assigned yet.
            this.TargetInputObjectID = null;
        }

        /// <summary>
        /// フォーカス移動先
        /// </summary>
        public EnumFocusPositionAfterPrint TargetPosition
        {
            get { return this.m_eTargetPosition; }
            set
            {
                if (m_eTargetPosition != value)
                {
                    m_eTargetPosition = value;
                    this.NotifyPropertyChanged("TargetPosition");
                    // Any position other than MoveToSpecifiedItem drops the item ID through its
                    // setter, which notifies if the ID was non-null. For example, switching from
                    // MoveToSpecifiedItem to MoveToTop clears a chosen ID.
                    if (value != EnumFocusPositionAfterPrint.MoveToSpecifiedItem)
                    {
                        this.TargetInputObjectID = null;
                    }
                }
            }
        }
        /// <summary>
        /// フォーカス移動先の入力項目ID
        /// </summary>
        public string TargetInputObjectID
        {
            get { return this.m_sTargetInputObjectID; }
            set
            {
                // Setting the ID never changes TargetPosition. An ID set while another position is
                // active is kept until TargetPosition is next changed to a value other than
                // MoveToSpecifiedItem.
                if (m_sTargetInputObjectID != value)
                {
                    m_sTargetInputObjectID = value;
                    this.NotifyPropertyChanged("TargetInputObjectID");
                }
            }
        }

        #region ICloneable メンバー

        public override object Clone()
        {
            // Initializers run in order, so TargetPosition is set before TargetInputObjectID; in
            // the reverse order the position setter could null the copied ID.
            return new FocusBehaviorAfterPrint()
            {
                TargetPosition = this.TargetPosition,
                TargetInputObjectID = this.TargetInputObjectID,
            };
        }

        #endregion

    }
}
