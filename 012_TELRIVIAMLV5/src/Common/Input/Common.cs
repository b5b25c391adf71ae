/*
 * StaticConst holds shared limits and file-name patterns for planned input data. The rest of the
 * file defines the enums the input side uses for extraction operators, ODBC conditions, rotation,
 * lines, expression tokens, external files, validation results, operations, header and trailer
 * timing, and tax breakdown settings. StaticConst carries only compile-time constants inside
 * nested structs, so callers read them as StaticConst.InputData.X or StaticConst.PrintNumber.X and
 * never create an instance. Every enum member has an explicit number. Most members also carry a
 * DisplayString resource key, but the line directions, precedence levels, token classes, replace
 * types and print action types have none. Reordering members leaves their numbers unchanged, while
 * changing a number changes what any cast integer means.
 */
using System;
using System.Resources;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// A static class cannot be instantiated or inherited. It serves only as a holder for the
    /// nested constant structs.
    /// </summary>
    public static class StaticConst
    {
        /// <summary>
        /// Holds the limits and CSV settings for planned input data. Rows, pages and records share
        /// the limit 350000, and fields stop at 1998. Bases that contain {0} are composite format
        /// strings, so string.Format(PageHeaderFileNameBase, 3) gives Header_3.csv. The four Temp
        /// bases have no placeholder and each names one fixed file. Because these are const, their
        /// values are compiled into every assembly that reads them, and changing one requires those
        /// assemblies to be rebuilt.
        /// </summary>
        public struct InputData
        {
            /// <summary>
            /// 予定入力データで許容されるフィールドの最大数
            /// </summary>
            public const int MaxFieldCount = 1998;
            /// <summary>
            /// 予定入力データで許容される行の最大数
            /// </summary>
            public const int MaxRowCount = 350000;
            /// <summary>
            /// 予定入力データで許容されるページの最大数
            /// </summary>
            public const int MaxPageCount = 350000;
            /// <summary>
            /// ページ、行の分割モードと互換モードのレコードの最大数を決める定数          
            /// </summary>
            public const int MaxRecordCount = 350000;
            /// <summary>
            /// 指定枚数カットで許容される最大数
            /// </summary>         
            public const int MaxSpecifiedQtyCut = 9999;
            /// <summary>
            /// Csvファイルの区切り文字
            /// </summary>
            public const char DelimitedChar = ',';
            /// <summary>
            /// Csvファイルの括り文字
            /// </summary>
            public const char QuotedChar = '"';
            /// <summary>
            /// Csvファイルのフィールドに括り文字「"」を付ける条件
            /// </summary>
            public const bool HasFieldsEnclosedInQuotes = true;
            /// <summary>
            /// Csvファイルに出力する場合に、フィールドに括り文字を全フィールドに付ける
            /// </summary>
            public const bool AddQuateMarkAllField = true;
            /// <summary>
            /// 入力データの各フィールドの前後の空白(半角スペース、タブ)をトリムする場合TRUE
            /// </summary>
            public const bool IsTrimSpaceTab = false;
            /// <summary>
            /// ページ予定入力ファイル名称(見出しデータ)
            /// </summary>
            public const string PageHeaderFileNameBase = "Header_{0}.csv";
            /// <summary>
            /// ページ予定入力ファイル名称(行データ)
            /// </summary>
            public const string PageRowFileNameBase = "Row_{0}.csv";
            /// <summary>
            /// ページ予定入力ファイル名称
            /// </summary>
            public const string PageTempHeaderFileNameBase = "TempHeader.csv";
            /// <summary>
            /// ページ予定入力ファイル名称(行データ)
            /// </summary>
            public const string PageTempRowFileNameBase = "TempRow.csv";
            /// <summary>
            /// 入力チェック用のページ予定入力ファイル名称(見出しデータ)
            /// </summary>
            public const string PageInputCheckHeaderFileNameBase = "InputCheckHeader_{0}.csv";
            /// <summary>
            /// 入力チェック用のページ予定入力ファイル名称(行データ)
            /// </summary>
            public const string PageInputCheckRowFileNameBase = "InputCheckRow_{0}.csv";
            /// <summary>
            /// 入力チェック用のページ予定入力ページファイル名称
            /// </summary>
            public const string PageTempInputCheckHeaderFileNameBase = "TempInputCheckHeader.csv";
            /// <summary>
            /// 入力チェック用のページ予定入力ページファイル名称(行データ)
            /// </summary>
            public const string PageTempInputCheckRowFileNameBase = "TempInputCheckRow.csv";
        }

        /// <summary>
        /// A valid print count runs from MinValue 1 to MaxValue 999999 inclusive. CalculateError is
        /// 0, which lies below MinValue, so it never coincides with a valid count.
        /// </summary>
        public struct PrintNumber
        {
            /// <summary>
            /// 印字枚数の最小値
            /// </summary>
            public const int MinValue = 1;
            /// <summary>
            /// 印字枚数の最大値
            /// </summary>
            public const int MaxValue = 999999;
            /// <summary>
            /// 計算式のエラー
            /// </summary>
            public const int CalculateError = 0;
        }
    }

    /// <summary>
    /// 取出条件の演算子列挙体
    /// </summary>
    public enum EnumRelationalOperator
    {
        /// <summary>
        /// Equal is 0 and therefore the value of an unset operator field. The values run from 0 to
        /// 5 without gaps.
        /// </summary>
        [DisplayString(ResourceKey = "EnumRelationalOperator.Equal")]
        Equal = 0,
        [DisplayString(ResourceKey = "EnumRelationalOperator.LessThan")]
        LessThan = 1,
        [DisplayString(ResourceKey = "EnumRelationalOperator.LessThanOrEqual")]
        LessThanOrEqual = 2,
        [DisplayString(ResourceKey = "EnumRelationalOperator.GreaterThanOrEqual")]
        GreaterThanOrEqual = 3,
        [DisplayString(ResourceKey = "EnumRelationalOperator.GreaterThan")]
        GreaterThan = 4,
        [DisplayString(ResourceKey = "EnumRelationalOperator.Like")]
        Like = 5,
    }

    /// <summary>
    /// ODBCデータベースの条件属性列挙体
    /// </summary>
    public enum EnumOdbcFieldType
    {
        /// <summary>
        /// This enum has only two members: Numeric at 0, which is the default, and Char at 1.
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcFieldType.Numeric")]
        Numeric = 0,
        [DisplayString(ResourceKey = "EnumOdbcFieldType.Char")]
        Char = 1,
    }

    /// <summary>
    /// ODBCの比較対象列挙体
    /// </summary>
    public enum EnumOdbcCompareTarget
    {
        /// <summary>
        /// 入力
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcCompareTarget.Input")]
        Input = 0,
        /// <summary>
        /// 固定
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcCompareTarget.Fixed")]
        Fixed = 1,
    }

    /// <summary>
    /// ODBCの条件列挙体
    /// </summary>
    public enum EnumOdbcConditionType
    {
        /// <summary>
        /// AND
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcConditionType.AND")]
        AND = 0,
        /// <summary>
        /// OR
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcConditionType.OR")]
        OR = 1,
    }

    /// <summary>
    /// 姿勢列挙体
    /// </summary>
    /// <remarks>Its XML type stands in its own namespace: an input file also holds Design.EnumRotation (the preview's sheet rotation), and one XML type name may not stand for two enums.</remarks>
    [System.Xml.Serialization.XmlType(Namespace = "TELRIVIA.MLV5.Common.Input")]
    public enum EnumRotation
    {
        /// <summary>
        /// Each value times 90 gives the angle in its member name. For example, Rotation270 is 3,
        /// and 3 × 90 = 270.
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation0")]
        Rotation0 = 0,
        [DisplayString(ResourceKey = "EnumRotation.Rotation90")]
        Rotation90 = 1,
        [DisplayString(ResourceKey = "EnumRotation.Rotation180")]
        Rotation180 = 2,
        /// <summary>
        /// XmlSerializer writes enum members by name. Renaming a member here would therefore no
        /// longer match the text already stored in serialized input files.
        /// </summary>
        [DisplayString(ResourceKey = "EnumRotation.Rotation270")]
        Rotation270 = 3,
    }

    /// <summary>
    /// フォント印字種別列挙体
    /// </summary>
    public enum EnumWindowsFontPrintType
    {
        /// <summary>
        /// Text at 0 is the default, and Bitmap at 1 is the only alternative.
        /// </summary>
        [DisplayString(ResourceKey = "EnumWindowsFontPrintType.Text")]
        Text = 0,
        [DisplayString(ResourceKey = "EnumWindowsFontPrintType.Bitmap")]
        Bitmap = 1,
    }

    /// <summary>
    /// 日時加算先基準日時列挙体
    /// </summary>
    public enum EnumInputPastOrFuture
    {
        /// <summary>
        /// Past is 0 and Future is 1, so an unset field reads as Past.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputPastOrFuture.Past")]
        Past = 0,
        [DisplayString(ResourceKey = "EnumInputPastOrFuture.Future")]
        Future = 1,
    }

    /// <summary>
    /// 印字禁止禁止時の対象列挙体
    /// </summary>
    public enum EnumPrintDataType
    {
        /// <summary>
        /// All is 0 and so the default, followed by NoPrint at 1 and RePrint at 2.
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataType.All")]
        All = 0,
        [DisplayString(ResourceKey = "EnumPrintDataType.NoPrint")]
        NoPrint = 1,
        [DisplayString(ResourceKey = "EnumPrintDataType.RePrint")]
        RePrint = 2,
    }

    /// <summary>
    /// 線の水平方向列挙体
    /// </summary>
    public enum EnumLineHorizontalDirection
    {
        /// <summary>
        /// These members carry no DisplayString key, unlike most enums in this file. None, at 0, is
        /// the default.
        /// </summary>
        None = 0,
        LeftToRight = 1,
        RightToLeft = 2,
    }

    /// <summary>
    /// 線の垂直方向列挙体
    /// </summary>
    public enum EnumLineVerticalDirection
    {
        /// <summary>
        /// This enum uses the same layout as the horizontal one: None at 0, then the two directions
        /// at 1 and 2, also without DisplayString keys.
        /// </summary>
        None = 0,
        TopToBottom = 1,
        BottomToTop = 2,
    }

    /// <summary>
    /// 線種列挙体
    /// </summary>
    public enum EnumLineType
    {
        /// <summary>
        /// Solid is 0 and the default. The five line types run from 0 to 4.
        /// </summary>
        [DisplayString(ResourceKey = "EnumLineType.Solid")]
        Solid = 0,
        [DisplayString(ResourceKey = "EnumLineType.Dot")]
        Dot = 1,
        [DisplayString(ResourceKey = "EnumLineType.Dash")]
        Dash = 2,
        [DisplayString(ResourceKey = "EnumLineType.Chain")]
        Chain = 3,
        [DisplayString(ResourceKey = "EnumLineType.ChainDouble")]
        ChainDouble = 4,
    }

    /// <summary>
    /// 始点形状列挙体
    /// </summary>
    public enum EnumStartPointType
    {
        /// <summary>
        /// None, at 0, is the default start point shape.
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartPointType.None")]
        None = 0,
        [DisplayString(ResourceKey = "EnumStartPointType.Triangle")]
        Triangle = 1,
        [DisplayString(ResourceKey = "EnumStartPointType.Circle")]
        Circle = 2,
    }

    /// <summary>
    /// 始点指定方法列挙体
    /// </summary>
    public enum EnumStartMethod
    {
        /// <summary>
        /// Relative at 0 is the default, and Absolute is 1.
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartMethod.Relative")]
        Relative = 0,
        [DisplayString(ResourceKey = "EnumStartMethod.Absolute")]
        Absolute = 1,
    }

    /// <summary>
    /// 優先順位レベル
    /// </summary>
    public enum EnumPrecedence
    {
        /// <summary>
        /// Each LEVELn holds n + 1, so LEVEL0 is 1 and LEVEL7 is 8. This leaves 0 for NONE, which
        /// is also the default. LEVEL7 has the largest numeric value.
        /// </summary>
        NONE = 0,
        LEVEL0 = 1,
        LEVEL1 = 2,
        LEVEL2 = 3,
        LEVEL3 = 4,
        LEVEL4 = 5,
        LEVEL5 = 6,
        LEVEL6 = 7,
        LEVEL7 = 8,
    }

    /// <summary>
    /// トークン種別列挙体
    /// </summary>
    public enum EnumTokenClass
    {
        /// <summary>
        /// Values start at 1, and no member is 0. A field left at its default therefore holds 0,
        /// which matches none of the five names, and Enum.IsDefined returns false for it.
        /// </summary>
        KEYWORD = 1,
        NUMBER = 2,
        OPERATOR = 3,
        STRING = 4,
        VARIABLE = 5,
    }

    /// <summary>
    /// 入力ファイルタイプ列挙体
    /// </summary>
    public enum EnumExternalFileType
    {
        /// <summary>
        /// Variable at 0 is the default, and Fixed is 1.
        /// </summary>
        [DisplayString(ResourceKey = "EnumExternalFileType.Variable")]
        Variable = 0,
        [DisplayString(ResourceKey = "EnumExternalFileType.Fixed")]
        Fixed = 1,
    }

    /// <summary>
    /// 可変データファイルフォーマット列挙体
    /// </summary>
    public enum EnumVariableFileFormat
    {
        /// <summary>
        /// Csv at 0 is the default, and Other at 3 is the last value.
        /// </summary>
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Csv")]
        Csv = 0,
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Txt")]
        Txt = 1,
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Prn")]
        Prn = 2,
        [DisplayString(ResourceKey = "EnumVariableFileFormat.Other")]
        Other = 3,
    }

    /// <summary>
    /// 有効化条件の指定項目の不当性
    /// </summary>
    public enum EnumInvalidConditionItem
    {
        /// <summary>
        /// NullObject is 0 in each of the three invalid-item enums, so each one's default is its
        /// NullObject case. INvalidCompareData keeps its capitalisation in both the member name and
        /// its key string.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidConditionItem.NullObject")]
        NullObject = 0,
        [DisplayString(ResourceKey = "EnumInvalidConditionItem.InvalidInputItem")]
        InvalidInputItem = 1,
        [DisplayString(ResourceKey = "EnumInvalidConditionItem.INvalidCompareData")]
        INvalidCompareData = 2,
    }

    /// <summary>
    /// 入力の有効性の指定の不当性
    /// </summary>
    public enum EnumInvalidFixedFieldItem
    {
        /// <summary>
        /// There are five outcomes numbered 0 to 4, with NullObject first.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.NullObject")]
        NullObject = 0,
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.OutOfRangeOnStartPos")]
        OutOfRangeOnStartPos = 1,
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.StartPosOverEndPos")]
        StartPosOverEndPos = 2,
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.InvalidValueOnEndPos")]
        InvalidValueOnEndPos = 3,
        [DisplayString(ResourceKey = "EnumInvalidFixedFieldItem.OutOfRangeOnEndPos")]
        OutOfRangeOnEndPos = 4,
    }

    /// <summary>
    /// 指定項目の可変項目の不当性
    /// </summary>
    public enum EnumInvalidVariableFieldItem
    {
        /// <summary>
        /// This enum has only two members: NullObject at 0 and OutOfRangeOnFieldNumber at 1.
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidVariableFieldItem.NullObject")]
        NullObject = 0,
        [DisplayString(ResourceKey = "EnumInvalidVariableFieldItem.OutOfRangeOnFieldNumber")]
        OutOfRangeOnFieldNumber = 1,
    }

    /// <summary>
    /// 操作列挙体
    /// </summary>
    public enum EnumOperation
    {
        /// <summary>
        /// The 26 members run from 0 to 25 without gaps. Open is 0 and so the default. Because each
        /// number is written out, adding a member with a new number leaves the existing values
        /// unchanged.
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.Open")]
        Open = 0,
        [DisplayString(ResourceKey = "EnumOperation.Print")]
        Print = 1,
        [DisplayString(ResourceKey = "EnumOperation.PrintCancel")]
        PrintCancel = 2,
        [DisplayString(ResourceKey = "EnumOperation.SelectPrinter")]
        SelectPrinter = 3,
        [DisplayString(ResourceKey = "EnumOperation.Preview")]
        Preview = 4,
        [DisplayString(ResourceKey = "EnumOperation.DataRead")]
        DataRead = 5,
        [DisplayString(ResourceKey = "EnumOperation.FileRead")]
        FileRead = 6,
        [DisplayString(ResourceKey = "EnumOperation.NextPage")]
        NextPage = 7,
        [DisplayString(ResourceKey = "EnumOperation.PreviousPage")]
        PreviousPage = 8,
        [DisplayString(ResourceKey = "EnumOperation.ListInput")]
        ListInput = 9,
        [DisplayString(ResourceKey = "EnumOperation.SequenceSetting")]
        SequenceSetting = 10,
        [DisplayString(ResourceKey = "EnumOperation.OperationSetting")]
        OperationSetting = 11,
        [DisplayString(ResourceKey = "EnumOperation.PrintSetting")]
        PrintSetting = 12,
        [DisplayString(ResourceKey = "EnumOperation.DateTimeSetting")]
        DateTimeSetting = 13,
        [DisplayString(ResourceKey = "EnumOperation.ApplicationEnd")]
        ApplicationEnd = 14,
        [DisplayString(ResourceKey = "EnumOperation.ImagePrint")]
        ImagePrint = 15,
        [DisplayString(ResourceKey = "EnumOperation.DataSave")]
        DataSave = 16,
        [DisplayString(ResourceKey = "EnumOperation.FileSave")]
        FileSave = 17,
        [DisplayString(ResourceKey = "EnumOperation.OdbcRead")]
        OdbcRead = 18,
        [DisplayString(ResourceKey = "EnumOperation.ExcelRead")]
        ExcelRead = 19,
        [DisplayString(ResourceKey = "EnumOperation.FileSetting")]
        FileSetting = 20,
        [DisplayString(ResourceKey = "EnumOperation.OdbcSetting")]
        OdbcSetting = 21,
        [DisplayString(ResourceKey = "EnumOperation.ExcelSetting")]
        ExcelSetting = 22,
        [DisplayString(ResourceKey = "EnumOperation.ApplicationRun")]
        ApplicationRun = 23,
        [DisplayString(ResourceKey = "EnumOperation.JudgeLayout")]
        JudgeLayout = 24,
        /// <summary>
        /// DataClear, at 25, is the highest value.
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperation.DataClear")]
        DataClear = 25,
    }

    /// <summary>
    /// 印字データ出力単位列挙体
    /// </summary>
    public enum EnumPrintDataUnit
    {
        /// <summary>
        /// All at 0 is the default, followed by PageRange, CurrentPage and RowRange at 1 to 3.
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataUnit.All")]
        All = 0,
        [DisplayString(ResourceKey = "EnumPrintDataUnit.PageRange")]
        PageRange = 1,
        [DisplayString(ResourceKey = "EnumPrintDataUnit.CurrentPage")]
        CurrentPage = 2,
        [DisplayString(ResourceKey = "EnumPrintDataUnit.RowRange")]
        RowRange = 3,
    }

    /// <summary>
    /// The resource keys use the EnumSortOrder prefix rather than this type's own name, so the
    /// display text is looked up under EnumSortOrder.* entries. None is 2, not 0, so an unset field
    /// reads as Ascending rather than None.
    /// </summary>
    public enum EnumSortOrderInput
    {
        [DisplayString(ResourceKey = "EnumSortOrder.Ascending")]
        Ascending = 0,
        [DisplayString(ResourceKey = "EnumSortOrder.Descending")]
        Descending = 1,
        [DisplayString(ResourceKey = "EnumSortOrder.None")]
        None = 2,
    }

    /// <summary>
    /// 仕分けマークカット種別列挙体
    /// </summary>
    public enum EnumSortingMarkCutType
    {
        /// <summary>
        /// プリンタ
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Printer")]
        Printer = 0,
        /// <summary>
        /// In EnumSortingMarkCutType, Row, Page and ItemValue have the same numbers (2 to 4) as in
        /// the header and trailer timing enums. Operation, however, is 5 here and 0 there, so
        /// casting by number between these enums does not preserve Operation.
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Disable")]
        Disable = 1,
        /// <summary>
        /// 行
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Row")]
        Row = 2,
        /// <summary>
        /// ページ
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Page")]
        Page = 3,
        /// <summary>
        /// 項目値
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.ItemValue")]
        ItemValue = 4,
        /// <summary>
        /// 操作毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.Operation")]
        Operation = 5,
        /// <summary>
        /// 印字枚数
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortingMarkCutType.PrintNumber")]
        PrintNumber = 6,
    }

    /// <summary>
    /// ヘッダ動作列挙体
    /// </summary>
    public enum EnumHeaderOutputTiming
    {
        /// <summary>
        /// 操作毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.Operation")]
        Operation = 0,
        /// <summary>
        /// EnumHeaderOutputTiming and EnumTailOutputTiming use the same five names with the same
        /// numbers, 0 to 4. A value cast from one enum to the other therefore keeps its name.
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.SortingCut")]
        SortingCut = 1,
        /// <summary>
        /// 行
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.Row")]
        Row = 2,
        /// <summary>
        /// ページ
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.Page")]
        Page = 3,
        /// <summary>
        /// 項目値
        /// </summary>
        [DisplayString(ResourceKey = "EnumHeaderOutputTiming.ItemValue")]
        ItemValue = 4,
    }

    /// <summary>
    /// トレーラ動作列挙体
    /// </summary>
    public enum EnumTailOutputTiming
    {
        /// <summary>
        /// 操作毎
        /// </summary>
        [DisplayString(ResourceKey = "EnumTailOutputTiming.Operation")]
        Operation = 0,
        /// <summary>
        /// SortingCut is 1 here, matching EnumHeaderOutputTiming. Operation at 0 is the default in
        /// both enums.
        /// </summary>
        [DisplayString(ResourceKey = "EnumTailOutputTiming.SortingCut")]
        SortingCut = 1,
        /// <summary>
        /// 行
        /// </summary>
        [DisplayString(ResourceKey = "EnumTailOutputTiming.Row")]
        Row = 2,
        /// <summary>
        /// ページ
        /// </summary>
        [DisplayString(ResourceKey = "EnumTailOutputTiming.Page")]
        Page = 3,
        /// <summary>
        /// 項目値
        /// </summary>
        [DisplayString(ResourceKey = "EnumTailOutputTiming.ItemValue")]
        ItemValue = 4,
    }

    /// <summary>
    /// 消費税内訳のタイプ列挙体
    /// </summary>
    public enum EnumTaxSelectionType
    {
        /// <summary>
        /// User at 0 is the default, followed by Application at 1 and Variable at 2.
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxSelectionType.User")]
        User = 0,
        [DisplayString(ResourceKey = "EnumTaxSelectionType.Application")]
        Application = 1,
        [DisplayString(ResourceKey = "EnumTaxSelectionType.Variable")]
        Variable = 2,
    }

    /// <summary>
    /// 消費税内訳の日付対象列挙体
    /// </summary>
    public enum EnumTargetDate
    {
        /// <summary>
        /// Base is 1 and System is 2 here, but they are 2 and 3 in EnumTargetDateRange. Converting
        /// between the two enums by number shifts the meaning; for example, EnumTargetDate.System
        /// (2) cast to the range enum gives EnumTargetDateRange.Base.
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDate.Input")]
        Input = 0,
        [DisplayString(ResourceKey = "EnumTargetDate.Base")]
        Base = 1,
        [DisplayString(ResourceKey = "EnumTargetDate.System")]
        System = 2,
    }

    /// <summary>
    /// 消費税内訳の日付範囲対象列挙体
    /// </summary>
    public enum EnumTargetDateRange
    {
        /// <summary>
        /// InputBase, at 1, is the member that EnumTargetDate lacks. Input at 0 is the default in
        /// both enums.
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDateRange.Input")]
        Input = 0,
        [DisplayString(ResourceKey = "EnumTargetDateRange.InputBase")]
        InputBase = 1,
        [DisplayString(ResourceKey = "EnumTargetDateRange.Base")]
        Base = 2,
        [DisplayString(ResourceKey = "EnumTargetDateRange.System")]
        System = 3,
    }

    /// <summary>
    /// 消費税内訳の 外税/内税列挙体
    /// </summary>
    public enum EnumTaxType
    {
        /// <summary>
        /// There are four members numbered 0 to 3, and Included at 0 is the default.
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxType.Included")]
        Included = 0,
        [DisplayString(ResourceKey = "EnumTaxType.Excluded")]
        Excluded = 1,
        [DisplayString(ResourceKey = "EnumTaxType.Outside")]
        Outside = 2,
        [DisplayString(ResourceKey = "EnumTaxType.Inside")]
        Inside = 3,
    }

    /// <summary>
    /// 消費税内訳の税率計算処理桁数列挙体
    /// </summary>
    public enum EnumTaxRoundPoint
    {
        /// <summary>
        /// Seven members run from 0 to 6, with TwoDecimalPoints first and ThousandsPlace last.
        /// TwoDecimalPoints, at 0, is the default.
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.TwoDecimalPoints")]
        TwoDecimalPoints = 0,
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.OneDecimalPoint")]
        OneDecimalPoint = 1,
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.OnePlaceOfDecimals")]
        OnePlaceOfDecimals = 2,
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.OnesPlace")]
        OnesPlace = 3,
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.TensPlace")]
        TensPlace = 4,
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.HundredsPlace")]
        HundredsPlace = 5,
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.ThousandsPlace")]
        ThousandsPlace = 6,
    }

    /// <summary>
    /// 消費税内訳の端数処理設定列挙体
    /// </summary>
    public enum EnumTaxRoundType
    {
        /// <summary>
        /// There are four members numbered 0 to 3. RoundDown at 0 is the value of an unset rounding
        /// field.
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundDown")]
        RoundDown = 0,
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundUp")]
        RoundUp = 1,
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundedNearest")]
        RoundedNearest = 2,
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundedEnhance")]
        RoundedEnhance = 3,
    }

    /// <summary>
    /// Exponent at 0 is the default, and Digit at 1 is the only alternative.
    /// </summary>
    public enum EnumInputRoundType
    {
        /// <summary>
        /// 指数
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputRoundType.Exponent")]
        Exponent = 0,
        /// <summary>
        /// 桁数
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputRoundType.Digit")]
        Digit = 1,
    }

    /// <summary>
    /// 日時置換種別列挙体
    /// </summary>
    public enum EnumReplaceType
    {
        /// <summary>
        /// These three members carry no DisplayString key. None, at 0, is the default.
        /// </summary>
        None = 0,
        SystemDateTime = 1,
        BaseDateTime = 2,
    }

    /// <summary>
    /// 値切捨単位列挙体
    /// </summary>
    public enum EnumInputExponentPos
    {
        /// <summary>
        /// 桁上げ
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputExponentPos.Top")]
        Top = 0,
        /// <summary>
        /// 桁下げ
        /// </summary>
        [DisplayString(ResourceKey = "EnumInputExponentPos.End")]
        End = 1,
    }

    /// <summary>
    /// 桁操作(入力データLIST選択)列挙体
    /// </summary>
    public enum EnumGetInputItemsMask
    {
        /// <summary>
        /// ヘッド
        /// </summary>
        [DisplayString(ResourceKey = "EnumGetInputItemsMask.Head")]
        Head = 0,
        /// <summary>
        /// 行
        /// </summary>
        [DisplayString(ResourceKey = "EnumGetInputItemsMask.Row")]
        Row = 1,
        /// <summary>
        /// ヘッド・行
        /// </summary>
        [DisplayString(ResourceKey = "EnumGetInputItemsMask.All")]
        All = 2,
    }

    /// <summary>
    /// 共通利用部: 対象オブジェクト取得通知の取得対象列挙体
    /// </summary>
    public enum EnumGetObjectCondition
    {
        /// <summary>
        /// 全要素
        /// </summary>
        All = 0,
        /// <summary>
        /// 入力
        /// </summary>
        Input = 1,
        /// <summary>
        /// 入力 or ボタン
        /// </summary>
        InputOrButton = 2,
        /// <summary>
        /// 入力 以外
        /// </summary>
        ExceptForInput = 3,
        /// <summary>
        /// ヘッド
        /// </summary>
        Head = 4,
        /// <summary>
        /// 行
        /// </summary>
        Row = 5,
        /// <summary>
        /// ヘッド & 入力
        /// </summary>
        InputHead = 6,
        /// <summary>
        /// 行 & 入力
        /// </summary>
        InputRow = 7,
    }

    /// <summary>
    /// 姿勢保持列挙
    /// </summary>
    public enum EnumPosAndSizeType
    {
        /// <summary>
        /// 位置とサイズは配置したテキストオブジェクトのデータを採用します。
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Button")]
        Button = 0,

        /// <summary>
        /// 位置とサイズは矩形描画治具上のマウス左ボタン押下位置・マウス左ボタン解除位置とします。
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Arrange")]
        Arrange = 1,

        /// <summary>
        /// 位置とサイズは画面中央位置とします。 
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Center")]
        Center = 2,

        /// <summary>
        /// 位置とサイズは画面上のマウス左ボタン押下位置とします。
        /// </summary>
        [DisplayString(ResourceKey = "EnumPosAndSizeType.Custom")]
        Custom = 3,
    }

    /// <summary>
    /// 名称表示位置列挙体
    /// </summary>
    public enum EnumNameDisplayPos
    {
        /// <summary>
        /// Top, Bottom, Left and Right have the same numbers, 0 to 3, as in EnumImageAlignment,
        /// which adds Center at 4. Casting EnumImageAlignment.Center to this enum gives 4, which is
        /// not a named member here.
        /// </summary>
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Top")]
        Top = 0,
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Bottom")]
        Bottom = 1,
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Left")]
        Left = 2,
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Right")]
        Right = 3,
    }

    /// <summary>
    /// 印字動作種別列挙体
    /// </summary>
    public enum EnumSetPrintActionType
    {
        /// <summary>
        /// Seven members run from 0 to 6, with no DisplayString keys. MLDesign, at 0, is the
        /// default.
        /// </summary>
        MLDesign = 0,
        MLSort = 1,
        MLPrintLayout = 2,
        MLPrintSort = 3,
        MLPresetLayout = 4,
        MLPresetSortedLayout = 5,
        MLPresetSort = 6,
    }
}
