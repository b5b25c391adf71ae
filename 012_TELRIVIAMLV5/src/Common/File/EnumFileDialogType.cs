using System;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Type of File dialog
    /// </summary>
    public enum EnumFileDialogType
    {
        /// <summary>
        /// Mould open
        /// </summary>
        OpenMLFile,

        /// <summary>
        /// Layout open
        /// </summary>
        OpenLayout,

        /// <summary>
        /// HeadTail open
        /// </summary>
        OpenHeadTail,

        /// <summary>
        /// Global open
        /// </summary>
        OpenGlobal,

        /// <summary>
        /// Global Table open
        /// </summary>
        OpenGlobalTable,

        /// <summary>
        /// Global check table open
        /// </summary>
        OpenGlobalCheckTable,

        /// <summary>
        /// Paste graphic open
        /// </summary>
        SelectPasteGraphic,

        /// <summary>
        /// Image file open
        /// </summary>
        SelectImage,

        /// <summary>
        /// Global open
        /// </summary>
        SelectGlobal,

        /// <summary>
        /// Application open
        /// </summary>
        SelectApplication,

        /// <summary>
        /// Global check table open
        /// </summary>
        SelectGlobalCheckTable,

        /// <summary>
        /// Head open
        /// </summary>
        SelectHead,

        /// <summary>
        /// Tail open
        /// </summary>
        SelectTail, 

        /// <summary>
        /// Global Table open
        /// </summary>
        SelectGlobalTable, 

        /// <summary>
        /// Table open
        /// </summary>
        SelectClassLibrary,

        /// <summary>
        /// Select input data
        /// </summary>
        SelectCsvOrTxt,

        /// <summary>
        /// Txt file open
        /// </summary>
        SelectTxt,

        /// <summary>
        /// Input data open
        /// </summary>
        SelectInputData,

        /// <summary>
        /// Sort open
        /// </summary>
        OpenSort,

        /// <summary>
        /// Select CSV File
        /// </summary>
        SelectCsv,

        /// <summary>
        /// Select layout file
        /// </summary>
        SelectLayout,

        /// <summary>
        /// Open sort or layout file
        /// </summary>
        OpenSortOrLayout,

        /// <summary>
        /// Open server ML file
        /// </summary>
        OpenServerMLFile,
        
        /// <summary>
        /// File search folder select
        /// </summary>
        SelectFileSearchFolder,

        /// <summary>
        /// File convert folder select
        /// </summary>
        SelectFileConvertFolder,

        /// <summary>
        /// Printer convert folder select
        /// </summary>
        SelectPrinterConvertFolder,

        /// <summary>
        /// 入力データ変更履歴リストから前回起動時以降の履歴を取得
        /// </summary>
        CallInputData,

        /// <summary>
        /// Save layout
        /// </summary>
        SaveLayout,

        /// <summary>
        /// Save headTail
        /// </summary>
        SaveHeadTail,

        /// <summary>
        /// Save global
        /// </summary>
        SaveGlobal,

        /// <summary>
        /// Save global table
        /// </summary>
        SaveGlobalTable,

        /// <summary>
        /// Save global check table
        /// </summary>
        SaveGlobalCheckTable,

        /// <summary>
        /// テスト印字値ファイル保存
        /// </summary>
        SaveTestPrintValue,

        /// <summary>
        /// 判定値ファイル保存
        /// </summary>
        SaveJudgeValue,

        /// <summary>
        /// テーブルデータ
        /// </summary>
        SaveTableData,

        /// <summary>
        /// チェックテーブルデータ
        /// </summary>
        SaveCheckTableData,
        
        /// <summary>
        /// Save graphic file
        /// </summary>
        SaveGraphic,

        /// <summary>
        /// 操作環境保存
        /// </summary>
        SaveOperatingEnvironment,

        /// <summary>
        /// Save File search Data
        /// </summary>
        SaveFileSearchResult,

        /// <summary>
        /// Save File convert Data
        /// </summary>
        SaveFileConvertResult,

        /// <summary>
        /// Save sort
        /// </summary>
        SaveSort,

        /// <summary>
        /// Save input data
        /// </summary>
        SaveInputData,

        /// <summary>
        /// Save log
        /// </summary>
        SaveLog,

        /// <summary>
        /// Save error history
        /// </summary>
        SaveError,

        /// <summary>
        /// Save printer
        /// </summary>
        SavePrinter,

        /// <summary>
        /// Save Print History
        /// </summary>
        SavePrintHistory,

        /// <summary>
        /// Layout Output History
        /// </summary>
        LayoutOutputHistory,

        /// <summary>
        /// Sort Output History
        /// </summary>
        SortOutputHistory,

        /// <summary>
        /// Sequence Output History
        /// </summary>
        SequenceOutputHistory,

        /// <summary>
        /// Select license file
        /// </summary>
        SelectLicenseFile,

        /// <summary>
        /// Select SBPL file
        /// </summary>
        SelectSBPLFile,

        /// <summary>
        /// Export environment settings
        /// </summary>
        ExportEnvironmentSettings,

        /// <summary>
        /// Import environment settings
        /// </summary>
        ImportEnvironmentSettings,

        /// <summary>
        /// Select Excel
        /// </summary>
        SelectExcel,
    }
}
