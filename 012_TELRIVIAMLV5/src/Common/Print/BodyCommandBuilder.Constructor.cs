/*
 * Sets up a builder of printer body commands. It keeps the layout's sheet settings and
 * print-detail settings, the print operation settings and the sequence printer list, then fills
 * the command template tables. m_oBodyCommandFormatList maps a Type plus Subkey pair to a template
 * that mixes literal command text with three kinds of marker: &Name& tokens defined in
 * m_oReplaceFormatList, #Name# tokens defined in m_oReplaceAnyFormatList, and bracketed [Name]
 * fields. Five string arrays then group symbol types by the subkey families their rows use. The
 * base constructor runs first with the layout name and printer, and m_oPrinterEncoding, which is
 * read here but never assigned here, must be usable by the time MLEdit is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 本体コマンドクラス。
    /// </summary>
    public partial class BodyCommandBuilder : CommandBuilder
    {
        /// <summary>
        /// Body Commandの内容を設定、取得するプロパティ。<br />
        /// 本体コマンドの内容を設定、取得します。
        /// </summary>
        private List<byte[]> m_oBodyCommand = new List<byte[]>();

        /// <summary>
        /// SBPL Cacheファイルの内容に関するデータ構造体のオブジェクトリストの取得、及び設定
        /// </summary>
        private List<SBPLCacheData> m_lstSBPLCacheDataList = new List<SBPLCacheData>();

        /// <summary>
        /// RFID書き込み履歴を管理するオブジェクトリストの取得、及び設定
        /// </summary>
        private List<string> m_lstRFIDHistoryArray = new List<string>();

        /// <summary>
        /// Whether to use the text drawing implementing logic depending on GDI or not
        /// </summary>
        private bool m_bIsWinFontGDIDrawing = true;

        /// <summary>
        /// <see cref="BodyCommandBuilder"/>のインスタンスを初期化します。
        /// </summary>
        /// <param name="sLayoutName">レイアウト名</param>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        /// <param name="oPrinter">プリンタタイプ</param>
        /// <param name="oPrintOperationSettings">印刷操作設定</param>
        /// <param name="oSequencePrinterInfos">プリンタ情報のリスト</param>
        public BodyCommandBuilder(string sLayoutName, File.Data.MLFile oLayoutFile, Printer.Printer oPrinter, PrintOperationSettings oPrintOperationSettings, List<SequencePrinterInfo> oSequencePrinterInfos)
            : base(sLayoutName, oPrinter)
        {

            // The caller's list is held by reference rather than copied, so entries the caller
            // adds or removes afterwards are seen through m_oSequencePrinterInfos. Nothing here
            // checks the argument, so a null list is stored as it is and no exception is raised at
            // this point.
            m_oSequencePrinterInfos = oSequencePrinterInfos;
            // Set to true on every builder made through this constructor, whatever arguments are
            // passed. No argument or setting is consulted for it here.
            m_bIsA1Enabled = true;
            // oLayoutFile is first dereferenced here. A null layout file, or one whose
            // DesignSettings is null, throws NullReferenceException after m_oSequencePrinterInfos
            // and m_bIsA1Enabled have already been assigned, and before any template table exists.
            // Only the SheetSettings object is kept from the layout at this step, and the MLFile
            // itself is not stored by this constructor.
            m_oSheetSettings = oLayoutFile.DesignSettings.SheetSettings;
            // Read from the same DesignSettings object as the sheet settings on the line above.
            // Both fields therefore describe the one layout file passed in, and neither is re-read
            // from the file later in this constructor.
            m_oPrintDetailSettings = oLayoutFile.DesignSettings.PrintDetailSettings;
            // Stored exactly as given. Unlike the two layout-derived settings above, it comes
            // straight from the caller and not from oLayoutFile, so a null value is accepted here
            // without any check.
            m_oPrintOperationSettings = oPrintOperationSettings;

            // Encoding.WebName is the IANA name of the .NET encoding, for example utf-8 for a
            // UTF8Encoding, so MLEdit receives a name string rather than the Encoding object
            // itself. m_oPrinterEncoding and its Encoding have to be non-null once the base
            // constructor has returned. Otherwise this line throws NullReferenceException and none
            // of the tables below are built.
            m_oMLEdit = new MLEdit(m_oPrinterEncoding.Encoding.WebName);

            // These are shared fragments whose keys, wrapped in ampersands, appear inside
            // templates of m_oBodyCommandFormatList, and each has an empty subkey. Writing the
            // fragments in place of the tokens, the Type.U template starting &Locate&&PitchEtx&
            // begins ^%[Rotate]^V[Vertical]^H[Horizontal]^P[Pitch]^L[ExpandX][ExpandY], so
            // rotation, position, pitch and expansion fields all come before ^U[Data].
            // &Multilingual& and &Scalable& differ only in their second field,
            // [MultilingualCharacterSet] against [ScalableCharacterSet]. &Outline& produces
            // comma-separated width, height and decoration fields after the ^$B, ^$A, ^$L or ^$l
            // prefix in the outline rows.
            m_oReplaceFormatList = new ArrayOfBodyCommandFormat()
            {
                new BodyCommandFormat("&Locate&","",
                @"^%[Rotate]^V[Vertical]^H[Horizontal]"),
                new BodyCommandFormat("&PitchEtx&","",
                @"^P[Pitch]^L[ExpandX][ExpandY]"),
                new BodyCommandFormat("&Outline&","",
                @"[Width],[Height],[Decoration]"),
                new BodyCommandFormat("&Barcode&","",
                @"[BarExpand][BarHeight]"),
                new BodyCommandFormat("&BarRatio&","",
                @"[NarrowSpace][WideSpace][NarrowBar][WideBar]"),
                new BodyCommandFormat("&Multilingual&","",
                @"[InputCharacterCode],[MultilingualCharacterSet],[Modification],[MuliScalableWidth],[MuliScalableHeight]"),
                new BodyCommandFormat("&Scalable&","",
                @"[InputCharacterCode],[ScalableCharacterSet],[Modification],[MuliScalableWidth],[MuliScalableHeight]"),
            };

            // These optional fragments are marked with hashes, and each carries a Subkey besides
            // its key, unlike the empty subkeys above. Start and end markers share one subkey:
            // Subkey.Prop for ^PS and ^PR, and Subkey.TwoColor for ^2C1 and ^2C0. Every template
            // holding #PropStart# or #TwoColorStart# also holds the matching end marker later,
            // with the Prop pair nested inside the TwoColor pair. #MaxiMode2or3# begins with a
            // comma because it is spliced straight after [Mode] in the MaxiCode row. #Description#
            // appears only after [Data] in the four Guardbar rows.
            m_oReplaceAnyFormatList = new ArrayOfBodyCommandFormat()
            {
                new BodyCommandFormat("#Newline#", Subkey.Newline, @"^E[Newline]"),
                new BodyCommandFormat("#Counter#", Subkey.Counter, @"^F[SameSheet][CountValue],[CounterLength],[InvalidLength],[DecimalHex]"),
                new BodyCommandFormat("#PropStart#", Subkey.Prop, @"^PS"),
                new BodyCommandFormat("#PropEnd#", Subkey.Prop, @"^PR"),
                new BodyCommandFormat("#TwoColorStart#", Subkey.TwoColor, @"^2C1"),
                new BodyCommandFormat("#TwoColorEnd#", Subkey.TwoColor, @"^2C0"),
                new BodyCommandFormat("#Description#", Subkey.Description, @"^[Description][Explanation]"),
                new BodyCommandFormat("#SQRCipherManual#", Subkey.SQRCipherManual, @"^DR[CipherDataMode],[Cipher]"),
                new BodyCommandFormat("#SQRCipherAuto#", Subkey.SQRCipherAuto, @"^DJ[CipherLength],[Cipher]"),
                new BodyCommandFormat("#MaxiMode2or3#", Subkey.MaxiMode2or3, @",[ServiceClass],[CountryCode],[PostCode]"),
            };

            // This is the main template table, keyed by a Type constant and a Subkey; SatocCodabar
            // and IsGraphicCommandConvert are literal string keys, and the latter makes
            // Type.Graphic emit ^GD instead of ^GB. A type with several variants, such as Kanji16
            // with eight subkeys or RFID with dozens, gets one row per subkey. Kanji rows omit
            // #Counter#, and their vertical subkeys switch K to k. UpcA differs from UpcA_Printer
            // only by a literal 0 before [Data]. Composite GS1 DataBar rows reuse the ^EU01 to
            // ^EU06 codes of their plain counterparts. Gs1DataBar_Expanded puts a fixed 22 where
            // ExpandedStacked has [Segment]. RFID and RedArea rows carry no &Locate&.
            m_oBodyCommandFormatList = new ArrayOfBodyCommandFormat()
            {
                #region TEXT command pattern for PTHxxI

                new BodyCommandFormat(Type.SATOC_U   , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^U[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.SATOC_S   , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^S[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.SATOC_M   , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^M[Data]#TwoColorEnd#"),
                #endregion

                #region TEXT command pattern

                new BodyCommandFormat(Type.U         , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^U[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.S         , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^S[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.M         , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^M[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.WB        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^WB[Smoothing][Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.WL        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^WL[Smoothing][Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.X1        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X1,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X2        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X2,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X3        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X3,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X7        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline#^X7,[Data]"),
                new BodyCommandFormat(Type.X20       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X20,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X21       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X21,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X22       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X22,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X23       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X23,[Smoothing][Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X24       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X24,[Smoothing][Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.XU        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^XU[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.XS        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^XS[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.XM        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^XM[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.XB        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^XB[Smoothing][Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.XL        , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^XL[Smoothing][Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X70       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X70,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X71       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X71,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X72       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X72,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X73       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X73,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X74       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X74,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X75       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X75,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X76       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X76,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.X77       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^X77,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.POP       , Subkey.Empty    , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart##PropStart#^PP,0[Data]#PropEnd##TwoColorEnd#"),
                #endregion

                #region OCR TEXT command pattern

                new BodyCommandFormat(Type.OCR_A                   , Subkey.Empty                , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^OA[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.OCR_A_None_Description  , Subkey.Empty                , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^OA[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.OCR_B                   , Subkey.Empty                , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^OB[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.OCR_B_None_Description  , Subkey.Empty                , @"&Locate&&PitchEtx&#Counter##Newline##TwoColorStart#^OB[Data]#TwoColorEnd#"),
                #endregion

                #region KANJI TEXT command pattern

                new BodyCommandFormat(Type.Kanji16         , Subkey.Empty                , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K8B[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji16         , Subkey.Smoothing            , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K8C[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji16         , Subkey.Bold                 , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K8D[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji16         , Subkey.SmoothingBold        , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K8E[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji16         , Subkey.Vertical             , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k8B[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji16         , Subkey.VerticalSmoothing    , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k8C[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji16         , Subkey.VerticalBold         , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k8D[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji16         , Subkey.VerticalSmoothingBold, @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k8E[Data]#TwoColorEnd#"),

                new BodyCommandFormat(Type.Kanji22         , Subkey.Empty                , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KAB[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22         , Subkey.Smoothing            , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KAC[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22         , Subkey.Bold                 , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KAD[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22         , Subkey.SmoothingBold        , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KAE[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22         , Subkey.Vertical             , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kAB[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22         , Subkey.VerticalSmoothing    , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kAC[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22         , Subkey.VerticalBold         , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kAD[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22         , Subkey.VerticalSmoothingBold, @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kAE[Data]#TwoColorEnd#"),

                new BodyCommandFormat(Type.Kanji22MB       , Subkey.Empty                , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K3B[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22MB       , Subkey.Smoothing            , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K3C[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22MB       , Subkey.Bold                 , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K3D[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22MB       , Subkey.SmoothingBold        , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K3E[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22MB       , Subkey.Vertical             , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k3B[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22MB       , Subkey.VerticalSmoothing    , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k3C[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22MB       , Subkey.VerticalBold         , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k3D[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji22MB       , Subkey.VerticalSmoothingBold, @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k3E[Data]#TwoColorEnd#"),

                new BodyCommandFormat(Type.Kanji24         , Subkey.Empty                , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K9B[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji24         , Subkey.Smoothing            , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K9C[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji24         , Subkey.Bold                 , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K9D[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji24         , Subkey.SmoothingBold        , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^K9E[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji24         , Subkey.Vertical             , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k9B[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji24         , Subkey.VerticalSmoothing    , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k9C[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji24         , Subkey.VerticalBold         , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k9D[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji24         , Subkey.VerticalSmoothingBold, @"&Locate&&PitchEtx&#Newline##TwoColorStart#^k9E[Data]#TwoColorEnd#"),

                new BodyCommandFormat(Type.Kanji32         , Subkey.Empty                , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KBB[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji32         , Subkey.Smoothing            , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KBC[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji32         , Subkey.Bold                 , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KBD[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji32         , Subkey.SmoothingBold        , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KBE[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji32         , Subkey.Vertical             , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kBB[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji32         , Subkey.VerticalSmoothing    , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kBC[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji32         , Subkey.VerticalBold         , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kBD[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji32         , Subkey.VerticalSmoothingBold, @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kBE[Data]#TwoColorEnd#"),

                new BodyCommandFormat(Type.Kanji40         , Subkey.Empty                , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KDB[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji40         , Subkey.Smoothing            , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KDC[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji40         , Subkey.Bold                 , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KDD[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji40         , Subkey.SmoothingBold        , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^KDE[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji40         , Subkey.Vertical             , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kDB[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji40         , Subkey.VerticalSmoothing    , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kDC[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji40         , Subkey.VerticalBold         , @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kDD[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Kanji40         , Subkey.VerticalSmoothingBold, @"&Locate&&PitchEtx&#Newline##TwoColorStart#^kDE[Data]#TwoColorEnd#"),
                #endregion

                #region Outline TEXT command pattern
                new BodyCommandFormat(Type.Outline,Subkey.Empty ,@"&Locate&^P[Pitch]#Counter##Newline##TwoColorStart#^$B,&Outline&^$=[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Outline,Subkey.Proportional ,@"&Locate&^P[Pitch]#Counter##Newline##TwoColorStart#^$A,&Outline&^$=[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.OutlineKanji,Subkey.Empty ,@"&Locate&^P[Pitch]#Newline##TwoColorStart#^$L,&Outline&^$=[Data]#TwoColorEnd#"),
                new BodyCommandFormat(Type.OutlineKanji,Subkey.Vertical ,@"&Locate&^P[Pitch]#Newline##TwoColorStart#^$l,&Outline&^$=[Data]#TwoColorEnd#"),
                #endregion

                #region Multilingual , Scalable TEXT command pattern

                new BodyCommandFormat(Type.Multilingual   , Subkey.Empty    , @"&Locate&^P[Pitch]#Newline##TwoColorStart##PropStart#^RG&Multilingual&,[Data]#PropEnd##TwoColorEnd#"),
                new BodyCommandFormat(Type.Scalable       , Subkey.Empty    , @"&Locate&^P[Pitch]#Newline##TwoColorStart##PropStart#^RH&Scalable&,[Data]#PropEnd##TwoColorEnd#"),
                #endregion
                #region Barcode command pattern

                new BodyCommandFormat(Type.JanEan13                           , Subkey.Empty          , @"&Locate&#Counter#^B3&Barcode&[Data]"),
                new BodyCommandFormat(Type.JanEan13                           , Subkey.Guardbar       , @"&Locate&#Counter#^D3&Barcode&[Data]#Description#"),
                new BodyCommandFormat(Type.JanEan8                            , Subkey.Empty          , @"&Locate&#Counter#^B4&Barcode&[Data]"),
                new BodyCommandFormat(Type.JanEan8                            , Subkey.Guardbar       , @"&Locate&#Counter#^D4&Barcode&[Data]#Description#"),
                new BodyCommandFormat(Type.Codabar                            , Subkey.R1_2            , @"&Locate&#Counter#^D0&Barcode&[Data]"),
                new BodyCommandFormat(Type.Codabar                            , Subkey.R1_3            , @"&Locate&#Counter#^B0&Barcode&[Data]"),
                new BodyCommandFormat(Type.Codabar                            , Subkey.R2_5            , @"&Locate&#Counter#^BD0&Barcode&[Data]"),
                new BodyCommandFormat(Type.Codabar                            , Subkey.Free           , @"&Locate&#Counter#^BT0&BarRatio&^BW&Barcode&[Data]"),
                new BodyCommandFormat(Type.Code39                             , Subkey.R1_2            , @"&Locate&#Counter#^D1&Barcode&[Data]"),
                new BodyCommandFormat(Type.Code39                             , Subkey.R1_3            , @"&Locate&#Counter#^B1&Barcode&[Data]"),
                new BodyCommandFormat(Type.Code39                             , Subkey.R2_5            , @"&Locate&#Counter#^BD1&Barcode&[Data]"),
                new BodyCommandFormat(Type.Code39                             , Subkey.Free           , @"&Locate&#Counter#^BT1&BarRatio&^BW&Barcode&[Data]"),
                new BodyCommandFormat(Type.Itf                                , Subkey.R1_2            , @"&Locate&#Counter#^D2&Barcode&[Data]"),
                new BodyCommandFormat(Type.Itf                                , Subkey.R1_3            , @"&Locate&#Counter#^B2&Barcode&[Data]"),
                new BodyCommandFormat(Type.Itf                                , Subkey.R2_5            , @"&Locate&#Counter#^BD2&Barcode&[Data]"),
                new BodyCommandFormat(Type.Itf                                , Subkey.Free           , @"&Locate&#Counter#^BT2&BarRatio&^BW&Barcode&[Data]"),
                new BodyCommandFormat(Type.Industrial2of5                     , Subkey.R1_2            , @"&Locate&#Counter#^D5&Barcode&[Data]"),
                new BodyCommandFormat(Type.Industrial2of5                     , Subkey.R1_3            , @"&Locate&#Counter#^B5&Barcode&[Data]"),
                new BodyCommandFormat(Type.Industrial2of5                     , Subkey.R2_5            , @"&Locate&#Counter#^BD5&Barcode&[Data]"),
                new BodyCommandFormat(Type.Industrial2of5                     , Subkey.Free           , @"&Locate&#Counter#^BT5&BarRatio&^BW&Barcode&[Data]"),
                new BodyCommandFormat(Type.Matrix2of5                         , Subkey.R1_2            , @"&Locate&#Counter#^D6&Barcode&[Data]"),
                new BodyCommandFormat(Type.Matrix2of5                         , Subkey.R1_3            , @"&Locate&#Counter#^B6&Barcode&[Data]"),
                new BodyCommandFormat(Type.Matrix2of5                         , Subkey.R2_5            , @"&Locate&#Counter#^BD6&Barcode&[Data]"),
                new BodyCommandFormat(Type.Matrix2of5                         , Subkey.Free           , @"&Locate&#Counter#^BT6&BarRatio&^BW&Barcode&[Data]"),
                new BodyCommandFormat(Type.ShortCodabar                       , Subkey.Empty          , @"&Locate&#Counter#^D7&Barcode&[Data]"),
                new BodyCommandFormat("SatocCodabar"                          , Subkey.Empty          , @"&Locate&#Counter#^B7&Barcode&[Data]"),
                new BodyCommandFormat(Type.Code93                             , Subkey.Empty          , @"&Locate&#Counter#^BC&Barcode&[Code93DataLength][Data]"),
                new BodyCommandFormat(Type.Code128                            , Subkey.Empty          , @"&Locate&#Counter#^BG&Barcode&[StartCode][Data]"),
                new BodyCommandFormat(Type.UpcE                               , Subkey.Empty          , @"&Locate&#Counter#^BE&Barcode&[Data]"),
                new BodyCommandFormat(Type.StdCartonId_Gs1_128                , Subkey.Empty          , @"&Locate&#Counter#^BI&Barcode&[DescriptionPos][Data]"),
                new BodyCommandFormat(Type.UpcA_Printer                       , Subkey.Empty          , @"&Locate&#Counter#^BH&Barcode&[Data]"),
                new BodyCommandFormat(Type.UpcA_Printer                       , Subkey.Guardbar       , @"&Locate&#Counter#^DH&Barcode&[Data]#Description#"),
                new BodyCommandFormat(Type.UpcA                               , Subkey.Empty          , @"&Locate&#Counter#^BH&Barcode&0[Data]"),
                new BodyCommandFormat(Type.UpcA                               , Subkey.Guardbar       , @"&Locate&#Counter#^DH&Barcode&0[Data]#Description#"),
                new BodyCommandFormat(Type.Gs1_128                            , Subkey.Empty          , @"&Locate&#Counter#^BG&Barcode&[Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_Omnidirectional          , Subkey.Empty          , @"&Locate&#Counter#^EU01[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_Truncated                , Subkey.Empty          , @"&Locate&#Counter#^EU02[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_Stacked                  , Subkey.Empty          , @"&Locate&#Counter#^EU03[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_StackedOmnidirectional   , Subkey.Empty          , @"&Locate&#Counter#^EU04[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_Limited                  , Subkey.Empty          , @"&Locate&#Counter#^EU05[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_Expanded                 , Subkey.Empty          , @"&Locate&#Counter#^EU06[BarExpand]22[Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_ExpandedStacked          , Subkey.Empty          , @"&Locate&#Counter#^EU06[BarExpand][Segment][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_OmnidirectionalComposite , Subkey.Empty          , @"&Locate&#Counter#^EU01[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_TruncatedComposite       , Subkey.Empty          , @"&Locate&#Counter#^EU02[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_StackedComposite         , Subkey.Empty          , @"&Locate&#Counter#^EU03[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_StackedOmnidirectionalComposite , Subkey.Empty   , @"&Locate&#Counter#^EU04[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_LimitedComposite         , Subkey.Empty          , @"&Locate&#Counter#^EU05[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_ExpandedComposite        , Subkey.Empty          , @"&Locate&#Counter#^EU06[BarExpand]22[Data]"),
                new BodyCommandFormat(Type.Gs1DataBar_ExpandedStackedComposite , Subkey.Empty          , @"&Locate&#Counter#^EU06[BarExpand][Segment][Data]"),
                new BodyCommandFormat(Type.UpcA_Composite                      , Subkey.Empty          , @"&Locate&#Counter#^EU07[BarExpand][Data]"),
                new BodyCommandFormat(Type.UpcE_Composite                      , Subkey.Empty          , @"&Locate&#Counter#^EU08[BarExpand][Data]"),
                new BodyCommandFormat(Type.Ean13_Composite                     , Subkey.Empty          , @"&Locate&#Counter#^EU09[BarExpand][Data]"),
                new BodyCommandFormat(Type.Ean8_Composite                      , Subkey.Empty          , @"&Locate&#Counter#^EU10[BarExpand][Data]"),
                new BodyCommandFormat(Type.Gs1_128_CompositeCCAB               , Subkey.Empty          , @"&Locate&#Counter#^EU11&Barcode&[Data]"),
                new BodyCommandFormat(Type.Gs1_128_CompositeCCC                , Subkey.Empty          , @"&Locate&#Counter#^EU12&Barcode&[Data]"),
                new BodyCommandFormat(Type.Pdf417                             , Subkey.Empty          , @"&Locate&^2D10,[ModuleWidth],[ModuleHeight],[SecurityLevel],[DataCodeword],[SymbolLines],[Truncate]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.MicroPdf                           , Subkey.Standard       , @"&Locate&^2D12,[ModuleWidth],[ModuleHeight],[MicroPdfDataCodeword],[SymbolLines],0^DS[Data]"),
                new BodyCommandFormat(Type.MicroPdf                           , Subkey.Binary         , @"&Locate&^2D12,[ModuleWidth],[ModuleHeight],[MicroPdfDataCodeword],[SymbolLines],1^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.DataMatrix                         , Subkey.Empty          , @"&Locate&^2D50,[CellSizeX],[CellSizeY],[CellNumber],[CellLines]^DN[DataLengthDataMatrix],[Data]"),
                new BodyCommandFormat(Type.Gs1_DataMatrix                         , Subkey.Empty          , @"&Locate&^2D51,[CellSizeX],[CellSizeY],[CellNumber],[CellLines]^DN[DataLengthGS1DataMatrix],^1[Data]"),
                new BodyCommandFormat(Type.QrCode_Model1                      , Subkey.Manual         , @"&Locate&^2D31,[ErrorCollectionLevel],[CellSize],0,0^DS[DataMode],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model1                      , Subkey.Auto           , @"&Locate&^2D31,[ErrorCollectionLevel],[CellSize],1,0^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model1                      , Subkey.Binary         , @"&Locate&^2D31,[ErrorCollectionLevel],[CellSize],0,0^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model1                      , Subkey.ManualVersion  , @"&Locate&^2D31,[ErrorCollectionLevel],[CellSize],0,0^QV[Version]^DS[DataMode],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model1                      , Subkey.AutoVersion    , @"&Locate&^2D31,[ErrorCollectionLevel],[CellSize],1,0^QV[Version]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model1                      , Subkey.BinaryVersion  , @"&Locate&^2D31,[ErrorCollectionLevel],[CellSize],0,0^QV[Version]^DN[DataLength],[Data]"),

                new BodyCommandFormat(Type.QrCode_Model2                      , Subkey.Manual         , @"&Locate&^2D30,[ErrorCollectionLevel],[CellSize],0,0^DS[DataMode],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model2                      , Subkey.Auto           , @"&Locate&^2D30,[ErrorCollectionLevel],[CellSize],1,0^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model2                      , Subkey.Binary         , @"&Locate&^2D30,[ErrorCollectionLevel],[CellSize],0,0^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model2                      , Subkey.ManualVersion  , @"&Locate&^2D30,[ErrorCollectionLevel],[CellSize],0,0^QV[Version]^DS[DataMode],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model2                      , Subkey.AutoVersion    , @"&Locate&^2D30,[ErrorCollectionLevel],[CellSize],1,0^QV[Version]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.QrCode_Model2                      , Subkey.BinaryVersion  , @"&Locate&^2D30,[ErrorCollectionLevel],[CellSize],0,0^QV[Version]^DN[DataLength],[Data]"),

                new BodyCommandFormat(Type.Gs1_QrCode                         , Subkey.Auto           , @"&Locate&^2D34,[ErrorCollectionLevel],[CellSize]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.Gs1_QrCode                         , Subkey.AutoVersion    , @"&Locate&^2D34,[ErrorCollectionLevel],[CellSize]^QV[Version]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.SecurityQr                         , Subkey.Manual         , @"&Locate&^2D33,[ErrorCollectionLevel],[CellSize],0,0^DK[CipherKey]#SQRCipherManual#^DS[DataMode],[Data]"),
                new BodyCommandFormat(Type.SecurityQr                         , Subkey.Auto           , @"&Locate&^2D33,[ErrorCollectionLevel],[CellSize],1,0^DK[CipherKey]#SQRCipherAuto#^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.SecurityQr                         , Subkey.Binary         , @"&Locate&^2D33,[ErrorCollectionLevel],[CellSize],0,0^DK[CipherKey]#SQRCipherManual#^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.MicroQr                            , Subkey.Manual         , @"&Locate&^2D32,[MicroQRErrorCollectionLevel],[CellSize],0^DS[DataMode],[Data]"),
                new BodyCommandFormat(Type.MicroQr                            , Subkey.Auto           , @"&Locate&^2D32,[MicroQRErrorCollectionLevel],[CellSize],1^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.MicroQr                            , Subkey.Binary         , @"&Locate&^2D32,[MicroQRErrorCollectionLevel],[CellSize],0^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.MicroQr                            , Subkey.ManualVersion  , @"&Locate&^2D32,[MicroQRErrorCollectionLevel],[CellSize],0^QV[Version]^DS[DataMode],[Data]"),
                new BodyCommandFormat(Type.MicroQr                            , Subkey.AutoVersion    , @"&Locate&^2D32,[MicroQRErrorCollectionLevel],[CellSize],1^QV[Version]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.MicroQr                            , Subkey.BinaryVersion  , @"&Locate&^2D32,[MicroQRErrorCollectionLevel],[CellSize],0^QV[Version]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.RmQr                            , Subkey.Auto        , @"&Locate&^2D35,[RMQRErrorCollectionLevel],[CellSize],1,[Version]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.RmQr                            , Subkey.AutoRowFixed, @"&Locate&^2D35,[RMQRErrorCollectionLevel],[CellSize],1,[Version],[RowFixed]^DN[DataLength],[Data]"),
                new BodyCommandFormat(Type.MaxiCode                           , Subkey.Empty          , @"&Locate&^2D20,[Mode]#MaxiMode2or3#^DN[DataLength],[Data]"),
                #endregion

                #region Graphic command pattern

                new BodyCommandFormat(Type.Graphic                            , Subkey.Empty          , @"&Locate&#TwoColorStart#^GB[GraphicWidth][GraphicHeight][Bitmap]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Graphic                            , "IsGraphicCommandConvert", @"&Locate&#TwoColorStart#^GD[GraphicWidth][GraphicHeight][Bitmap]#TwoColorEnd#"),
                new BodyCommandFormat(Type.VerticalLine                           , Subkey.Empty          , @"&Locate&#TwoColorStart#^FW[LineWidth]V[LineLength]#TwoColorEnd#"),
                new BodyCommandFormat(Type.HorizontalLine                         , Subkey.Empty          , @"&Locate&#TwoColorStart#^FW[LineWidth]H[LineLength]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Rectangle                          , Subkey.Empty          , @"&Locate&#TwoColorStart#^FW[LineWidthY][LineWidthX]V[LineLengthY]H[LineLengthX]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Triangle                           , Subkey.Empty          , @"&Locate&#TwoColorStart#^FT,[SideLength],[TriangleLineWidth],[BaseLength],[TriangleGrayscale]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Arc                                , Subkey.Empty          , @"&Locate&#TwoColorStart#^FC,[Radius],[ArcLineWidth],[ArcType],[ArcGrayscale]#TwoColorEnd#"),
                new BodyCommandFormat(Type.Reverse                            , Subkey.Empty          , @"&Locate&^([ReverseWidth],[ReverseHeight]"),
                new BodyCommandFormat(Type.RedArea                            , Subkey.Empty          , @"^2S[HeadBlock]V[VerticalStart]Y[VerticalEnd]"),
                #endregion

                #region RF / UHF command pattern

                new BodyCommandFormat(Type.RFID                                                       , Subkey.Empty                          , @"^RK[InletType],[ErrorDisregard],D[RfidDataLength],[Data]"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.HEX                            , @"^RK[InletType],[ErrorDisregard],d[RfidDataLength],[Data]"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.ICT01                          , @"^RK[InletType],[ErrorDisregard],D[RfidDataLength],[Data],ict:01"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.HEX_ICT                          , @"^RK[InletType],[ErrorDisregard],d[RfidDataLength],[Data],ict:01"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None                       , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock                  , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock_Access           , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock_Access_Kill      , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],apw:[RfidApw],kpw:[RfidKpw],lc2:[RfidLc2];"),

                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock_Kill             , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],kpw:[RfidKpw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Fsw                   , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock_Fsw              , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock_Access_Fsw       , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock_Access_Kill_Fsw  , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],apw:[RfidApw],kpw:[RfidKpw],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_None_Lock_Kill_Fsw         , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],kpw:[RfidKpw],lc2:[RfidLc2],fsw:[RfidFsw];"),

                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None                   , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock              , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock_Access       , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock_Access_Kill  , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],apw:[RfidApw],kpw:[RfidKpw],lc2:[RfidLc2];"),

                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock_Kill         , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],kpw:[RfidKpw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Fsw               , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock_Fsw          , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock_Access_Fsw   , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock_Access_Kill_Fsw   , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],apw:[RfidApw],kpw:[RfidKpw],lc2:[RfidLc2],fsw:[RfidFsw];"),

                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_None_Lock_Kill_Fsw     , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],kpw:[RfidKpw],lc2:[RfidLc2],fsw:[RfidFsw];"),

                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_MonzaR6                    , @"^IP0[EPCEncode][RfidEpcData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_MonzaR6_Lock               , @"^IP0[EPCEncode][RfidEpcData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_MonzaR6_Fsw                , @"^IP0[EPCEncode][RfidEpcData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_MonzaR6_Lock_Fsw           , @"^IP0[EPCEncode][RfidEpcData],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_MonzaR6                , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_MonzaR6_Lock           , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_MonzaR6_Fsw            , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_MonzaR6_Lock_Fsw       , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],lc2:[RfidLc2],fsw:[RfidFsw];"),

                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M730                       , @"^IP0[EPCEncode][RfidEpcData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M730_Lock                  , @"^IP0[EPCEncode][RfidEpcData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M730_Lock_Access            , @"^IP0[EPCEncode][RfidEpcData],apw:[RfidApw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M730_Fsw                   , @"^IP0[EPCEncode][RfidEpcData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M730_Lock_Fsw             , @"^IP0[EPCEncode][RfidEpcData],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M730_Lock_Access_Fsw       , @"^IP0[EPCEncode][RfidEpcData],apw:[RfidApw],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M730                   , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M730_Lock              , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M730_Lock_Access        , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],apw:[RfidApw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M730_Fsw               , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M730_Lock_Fsw         , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M730_Lock_Access_Fsw   , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData],apw:[RfidApw],lc2:[RfidLc2],fsw:[RfidFsw];"),

                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M750                       , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M750_Lock                  , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M750_Lock_Access            , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M750_Fsw                   , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M750_Lock_Fsw             , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_M750_Lock_Access_Fsw       , @"^IP0[EPCEncode][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M750                   , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M750_Lock              , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M750_Lock_Access       , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M750_Fsw               , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M750_Lock_Fsw         , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],lc2:[RfidLc2],fsw:[RfidFsw];"),
                new BodyCommandFormat(Type.RFID                                                       , Subkey.UHF_WSB_M750_Lock_Access_Fsw   , @"^IP0[EPCEncode],wsb:[RfidWsb][RfidEpcData][RfidUsrData],apw:[RfidApw],lc2:[RfidLc2],fsw:[RfidFsw];"),

                #endregion
            };

            // These four types are exactly the ones with a Subkey.Guardbar row in
            // m_oBodyCommandFormatList. Each such row swaps the ^B prefix of the Subkey.Empty row
            // for ^D and appends #Description#; for example, JanEan13 goes from ^B3 to ^D3. Adding
            // a guardbar row for another type without listing that type here would leave this
            // array and the table out of step.
            m_oSubKeyGuardbarSymbol = new string[]
            {
                 Type.JanEan13
                ,Type.JanEan8
                ,Type.UpcA_Printer
                ,Type.UpcA
            };

            // Each of these five types has the four ratio subkeys R1_2, R1_3, R2_5 and Free in the
            // table. For every one, Free is the only variant that uses &BarRatio& with the ^BT and
            // ^BW pair. The three fixed ratios pick a command code directly instead; for example,
            // Code39 gives ^D1 for R1_2, ^B1 for R1_3 and ^BD1 for R2_5.
            m_oSubKeyRatioSymbol = new string[]
            {
                 Type.Codabar
                ,Type.Code39
                ,Type.Itf
                ,Type.Industrial2of5
                ,Type.Matrix2of5
            };

            // MicroPdf alone uses the Standard and Binary subkeys. Standard ends the ^2D12 header
            // with 0 and sends [Data] through ^DS. Binary ends it with 1 and sends [DataLength]
            // and [Data] through ^DN, so the header flag and the data command change together.
            m_oSubKeyDataSymbol = new string[]
            {
                Type.MicroPdf
            };

            // These are the types whose table rows include Subkey.Auto. In the QR model,
            // SecurityQr and MicroQr rows, Auto sets the flag after [CellSize] to 1 and sends data
            // with ^DN[DataLength], while Manual sets it to 0 and uses ^DS[DataMode]. Gs1_QrCode
            // has only Auto and AutoVersion rows and no such flag. SecurityQr has no Version
            // variants. RmQr also has an Auto row but is listed in m_oSubKeyRowFixedSymbol instead
            // of here.
            m_oSubKeyAutoSymbol = new string[]
            {
                 Type.QrCode_Model1
                ,Type.QrCode_Model2
                ,Type.SecurityQr
                ,Type.MicroQr
                ,Type.Gs1_QrCode
            };

            // RmQr is the only type with the Auto and AutoRowFixed pair. Its two rows differ only
            // by the trailing ,[RowFixed] field in the ^2D35 header. [Version] appears in both
            // rows rather than being chosen by a Version subkey, as it is for the QR types.
            m_oSubKeyRowFixedSymbol = new string[]
            {
                 Type.RmQr
            };

            // This is created last, after every table, as a new object for this builder alone, so
            // no two BodyCommandBuilder instances built here share one.
            m_oPregeneratedCommand = new GeneratedCommand();

        }

    }
}
