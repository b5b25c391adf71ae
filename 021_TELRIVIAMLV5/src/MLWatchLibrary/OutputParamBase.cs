using System.Collections.Generic;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    /// <summary>
    /// クラス：出力パラメータ
    /// </summary>
    internal class OutputParamBase
    {
        /// <summary>
        /// ステータスID
        /// </summary>
        public int StatusID { get; set; }


        //--------------------------------------
        //出力パラメータ
        //--------------------------------------
        /// <summary>
        /// ジョブ名
        /// </summary>
        public string JobName { get; set; }

        /// <summary>
        /// レイアウトファイルパス
        /// </summary>
        public string LayoutPath { get; set; }

        /// <summary>
        /// レイアウトファイルデータ
        /// </summary>
        public TELRIVIA.MLV5.Common.File.Data.MLFile LayoutFile { get; set; }

        /// <summary>
        /// レイアウト印刷データ
        /// </summary>
        public string PrnData { get; set; }

        /// <summary>
        /// レイアウト印刷データ配列
        /// </summary>
        public string[] PrnDataArray { get; set; }

        /// <summary>
        /// 印刷濃度
        /// </summary>
        public string Darkness { get; set; }

        /// <summary>
        /// 印刷速度
        /// </summary>
        public string Speed { get; set; }

        /// <summary>
        /// 印字位置オフセット(文字列) 過去MLAtestでは設定できたが、今はADV以外は設定不可となっている。不要といえば不要。
        /// </summary>
        public string Offset { get; set; }   

        /// <summary>
        /// These are numeric offsets held alongside the string Offset. Nothing in this class keeps
        /// the two in step.
        /// </summary>
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        /// <summary>
        /// 複数枚切り取り
        /// </summary>
        public int MultiCut { get; set; }

        /// <summary>
        /// スリップ台紙マークの有無
        /// </summary>
        public bool SortMark { get; set; }

        /// <summary>
        /// 切り取りの有無
        /// </summary>
        public bool EjectCut { get; set; }

        /// <summary>
        /// ヘッダー・テールデータの利用有無
        /// </summary>
        public bool HeaderTailSetting { get; set; }

        /// <summary>
        /// ヘッダーファイル
        /// </summary>
        public string HeaderFile { get; set; }

        /// <summary>
        /// テールファイル
        /// </summary>
        public string TailFile { get; set; }

        /// <summary>
        /// レイアウト名
        /// </summary>
        public string LayoutNameCaption { get; set; }

        /// <summary>
        /// 合計数量
        /// </summary>
        public int TotalQtyCaption { get; set; }

        /// <summary>
        /// 消費税率
        /// </summary>
        public string TaxRate { get; set; }


        /// <summary>
        /// The global head/tail, table and check-table file lists are separate collections. Each
        /// may be null until a caller assigns it, since the constructor sets nothing.
        /// </summary>
        public TELRIVIA.MLV5.Common.Print.ArrayOfMLFileInfo GlobalHeadTailFileInfos { get; set; }

        public TELRIVIA.MLV5.Common.Print.ArrayOfMLFileInfo GlobalTableFileInfos { get; set; }

        public TELRIVIA.MLV5.Common.Print.ArrayOfMLFileInfo GlobalCheckTableFileInfos { get; set; }

        /// <summary>
        /// PrnDataList exists alongside PrnData and PrnDataArray. Which of them a consumer reads is
        /// decided outside this carrier.
        /// </summary>
        public System.Collections.Generic.List<string> PrnDataList { get; set; }

        /// <summary>
        /// 印刷データ分割の有無
        /// </summary>
        public TELRIVIA.MLV5.Common.Print.EnumMLWatchDividePrintJob MLWatchDividePrintJob { get; set; }

        /// <summary>
        /// All properties start at their type defaults: null strings and references, 0 for numbers,
        /// false for flags.
        /// </summary>
        public OutputParamBase()
        {
        }
    }
}
