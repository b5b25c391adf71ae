/*
 * Holds the print options saved with a document: copy count, cut type between sets, which rows to
 * print, how data is split into jobs, job division, Windows font handling, and two flags,
 * DetachPrintingInfo and IsSASAPITASK. Those two flags have ShouldSerialize methods, which
 * XmlSerializer calls to decide whether to write each one; both apply the same rule based on the
 * relevant file's format and version. IsIgnoreSerializationMLV6Ver1 is not serialized and only
 * feeds that rule. Clone copies every property except IsIgnoreSerializationMLV6Ver1.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;

#region プロジェクト固有機能
#endregion

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 印刷設定を保持するクラス
    /// </summary>
    [Serializable]
    public class PrintSettings : MLDataBase
    {

        #region メンバ変数

        /// <summary>
        /// 印刷数
        /// </summary>
        private int m_nPrintNumber = 1;

        /// <summary>
        /// 部単位のカット入り方
        /// </summary>
        private EnumSortingMarkCutType m_eSortingMarkCutType;

        /// <summary>
        /// 印刷対象の行の範囲
        /// </summary>
        private EnumPrintDataType m_ePrintDataType;

        /// <summary>
        /// 何行で1ジョブに分けるか
        /// </summary>
        private EnumPrintDataUnit m_ePrintDataUnit = EnumPrintDataUnit.CurrentPage;

        /// <summary>
        /// Vectororで印刷する際のジョブ分け方法
        /// </summary>
        private EnumDividePrintJob m_eDividePrintJob;

        /// <summary>Windowsフォントをどのように印字するか</summary>
        private EnumWindowsFontPrintType m_eWindowsFontPrintType;

        /// <summary>印字情報を分離して印字するか</summary>
        private bool m_bDetachPrintingInfo;

        /// <summary>「SAS-API TASK」で使用するか</summary>
        private bool m_bIsSASAPITASK;

        /// <summary>MLV6 ver1のシリアライゼーションを無視するかどうか</summary>
        private bool m_bIsIgnoreSerializationMLV6Ver1;

        #endregion

        #region プロパティ

        /// <summary>
        /// 部単位のカット入り方
        /// </summary>
        public EnumSortingMarkCutType SortingMarkCutType
        {
            get { return this.m_eSortingMarkCutType; }
            set
            {
                if (value == m_eSortingMarkCutType) { return; }
                this.m_eSortingMarkCutType = value;
                this.NotifyPropertyChanged("SortingMarkCutType");
            }
        }

        /// <summary>
        /// 印刷数
        /// </summary>
        public int PrintNumber
        {
            // Starts at 1; there is no range check, so zero or negative counts are stored as
            // given.
            get { return this.m_nPrintNumber; }
            set
            {
                if (value == this.m_nPrintNumber) { return; }
                this.m_nPrintNumber = value;
                this.NotifyPropertyChanged("PrintNumber");
            }
        }

        /// <summary>
        /// 印刷範囲
        /// </summary>
        public EnumPrintDataType PrintDataType
        {
            get { return this.m_ePrintDataType; }
            set
            {
                if (value == m_ePrintDataType) { return; }
                this.m_ePrintDataType = value;
                this.NotifyPropertyChanged("PrintDataType");
            }
        }

        /// <summary>
        /// 印刷データの区切り単位
        /// </summary>
        public EnumPrintDataUnit PrintDataUnit
        {
            // Starts at CurrentPage, whereas the other enum options start at their zero value.
            get { return this.m_ePrintDataUnit; }
            set
            {
                if (value == this.m_ePrintDataUnit) { return; }
                this.m_ePrintDataUnit = value;
                this.NotifyPropertyChanged("PrintDataUnit");
            }
        }

        /// <summary>
        /// Vectorでの1ジョブ分けるときの区切り方
        /// </summary>
        public EnumDividePrintJob DividePrintJob
        {
            get { return this.m_eDividePrintJob; }
            set
            {
                if (value == this.m_eDividePrintJob) { return; }
                this.m_eDividePrintJob = value;
                this.NotifyPropertyChanged("DividePrintJob");
            }
        }

        /// <summary>Windowsフォントをどのように印字するか</summary>
        public EnumWindowsFontPrintType WindowsFontPrintType
        {
            get { return this.m_eWindowsFontPrintType; }
            set
            {
                if (value == this.m_eWindowsFontPrintType) { return; }
                this.m_eWindowsFontPrintType = value;
                this.NotifyPropertyChanged("WindowsFontPrintType");
            }
        }

        /// <summary>印字情報を分離して印字するか</summary>
        public bool DetachPrintingInfo
        {
            get { return this.m_bDetachPrintingInfo; }
            set
            {
                if (value == this.m_bDetachPrintingInfo) { return; }
                this.m_bDetachPrintingInfo = value;
                this.NotifyPropertyChanged("DetachPrintingInfo");
            }
        }
        /// <summary>
        /// 印字情報を分離して印字するかをシリアライズ対象とするかどうか。
        /// ※MLV6ファイル限定。(MLV5ではシリアライズ時に無視する)
        /// </summary>
        /// <returns>シリアライズ対象とするかどうか。</returns>
        public bool ShouldSerializeDetachPrintingInfo()
        {
            // When the ignore flag is clear and no document is open, the flag is written.
            // Otherwise it is written only if the relevant file passes IsFileVersionAtLeast(1,
            // MLV6, false): the preset-print file in the preset-print application, or the open
            // document elsewhere.
            if (this.IsIgnoreSerializationMLV6Ver1 || Manager.File.MLFile != null)
            {
                // Example: in the preset-print application, with a preset file that passes the
                // check, the flag is written whatever the open document's format.
                if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint
                    && Manager.File.MLPresetPrintMLFile != null
                    && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))
                {
                    return true;
                }
                // In the preset-print application, a failed check above ends here with false;
                // elsewhere the open document decides, and with the ignore flag set but no
                // document open the result is false.
                return Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint
                    && Manager.File.MLFile != null
                    && Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false);
            }
            return true;
        }

        /// <summary>「SAS-API TASK」で使用するかどうか</summary>
        public bool IsSASAPITASK
        {
            get { return this.m_bIsSASAPITASK; }
            set
            {
                if (value == this.m_bIsSASAPITASK) { return; }
                this.m_bIsSASAPITASK = value;
                this.NotifyPropertyChanged("IsSASAPITASK");
            }
        }
        /// <summary>
        /// 「SAS-API TASK」で使用するかどうかをシリアライズ対象とするかどうか。
        /// ※MLV6ファイル限定。(MLV5ではシリアライズ時に無視する)
        /// </summary>
        /// <returns>シリアライズ対象とするかどうか。</returns>
        public bool ShouldSerializeIsSASAPITASK()
        {
            // Identical to ShouldSerializeDetachPrintingInfo, so at any moment both flags are
            // either written or both omitted.
            if (this.IsIgnoreSerializationMLV6Ver1 || Manager.File.MLFile != null)
            {
                if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint
                    && Manager.File.MLPresetPrintMLFile != null
                    && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))
                {
                    return true;
                }
                return Manager.App.ApplicationType != EnumApplicationType.MLPresetPrint
                    && Manager.File.MLFile != null
                    && Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false);
            }
            return true;
        }

        /// <summary>MLV6 ver1のシリアライゼーションを無視するかどうか</summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver1
        {
            // Not serialized and not copied by Clone, so a clone starts with it false; it only
            // steers the two ShouldSerialize methods.
            get { return this.m_bIsIgnoreSerializationMLV6Ver1; }
            set
            {
                if (value == this.m_bIsIgnoreSerializationMLV6Ver1) { return; }
                this.m_bIsIgnoreSerializationMLV6Ver1 = value;
                this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver1");
            }
        }

        #endregion

        #region コンストラクタ

        #endregion

        #region メソッド

        /// <summary>
        /// クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // Values are assigned through the setters on a fresh instance, so values equal to a
            // field's default, such as PrintNumber 1, raise no notification.
            return new PrintSettings
            {
                PrintDataType = this.PrintDataType,
                PrintDataUnit = this.PrintDataUnit,
                PrintNumber = this.PrintNumber,
                SortingMarkCutType = this.SortingMarkCutType,
                DividePrintJob = this.DividePrintJob,
                WindowsFontPrintType = this.WindowsFontPrintType,
                DetachPrintingInfo = this.DetachPrintingInfo,
                IsSASAPITASK = this.IsSASAPITASK
            };
        }

        #endregion


    }
}
