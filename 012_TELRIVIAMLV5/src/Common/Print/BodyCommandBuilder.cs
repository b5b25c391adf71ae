/*
 * Declares the state held by each instance of this CommandBuilder subclass, with fields only and
 * no methods. The state covers the layout and global MLFile inputs, the print settings, the
 * body-command offsets, the format lists, the symbol arrays, the logging and the caches of earlier
 * conversion results. The cache dictionaries come in two pairs. In each pair, one dictionary is
 * keyed by design object and then by string, and the other is keyed by string and then by design
 * object. The second pair is for reset bridge processing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using static TELRIVIA.MLV5.Common.Design.Data.DesignObject;
using Colors = System.Drawing.Color;
using Brush = System.Drawing.Brush;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;
using Size = System.Drawing.Size;
using Matrix = System.Drawing.Drawing2D.Matrix;
using PointF = System.Drawing.PointF;
using MLFile = TELRIVIA.MLV5.Common.File.Data.MLFile;
using FontStyle = System.Drawing.FontStyle;

namespace TELRIVIA.MLV5.Common.Print
{
	public partial class BodyCommandBuilder : CommandBuilder
	{
		/// <summary>
		/// This list has no initializer, so it is null until something assigns it.
		/// </summary>
		List<SequencePrinterInfo> m_oSequencePrinterInfos;

		/// <summary>
		/// レイアウトファイル
		/// </summary>
		private MLFile m_oLayoutFile;

		/// <summary>
		/// 共通ファイル
		/// </summary>
		private MLFile m_oGlobalFile;

		/// <summary>
		/// A1対応フラグ
		/// </summary>
		private bool m_bIsA1Enabled;

		/// <summary>
		/// シート設定
		/// </summary>
		private SheetSettings m_oSheetSettings;

		/// <summary>
		/// 詳細設定
		/// </summary>
		private PrintDetailSettings m_oPrintDetailSettings;

		/// <summary>
		/// 運用指定情報
		/// </summary>
		private PrintOperationSettings m_oPrintOperationSettings;

		/// <summary>
		/// ボディコマンド生成時のオフセット値(垂直方向)
		/// </summary>
		private int m_nOffsetV = default;

		/// <summary>
		/// ボディコマンド生成時のオフセット値(水平方向)
		/// </summary>
		private int m_nOffsetH = default;

		/// <summary>
		/// These three format lists are created with the instance, so they start out empty rather
		/// than null.
		/// </summary>
		private ArrayOfBodyCommandFormat m_oReplaceFormatList = new ArrayOfBodyCommandFormat();
		private ArrayOfBodyCommandFormat m_oReplaceAnyFormatList = new ArrayOfBodyCommandFormat();
		private ArrayOfBodyCommandFormat m_oBodyCommandFormatList = new ArrayOfBodyCommandFormat();

		/// <summary>
		/// None of these five arrays has an initializer, so each one is null until it is assigned.
		/// </summary>
		private string[] m_oSubKeyGuardbarSymbol;
		private string[] m_oSubKeyRatioSymbol;
		private string[] m_oSubKeyDataSymbol;
		private string[] m_oSubKeyAutoSymbol;
		private string[] m_oSubKeyRowFixedSymbol;

		private MLEdit m_oMLEdit;

		/// <summary>
		/// This field is null until assigned, like the other reference fields here that have no
		/// initializer.
		/// </summary>
		private GeneratedCommand m_oPregeneratedCommand;

		/// <summary>
		/// This trace log handler starts out null because it has no initializer.
		/// </summary>
		private TraceLogHandler m_oTraceLogHandler;

		/// <summary>
		/// WinFont出力ログ
		/// </summary>
		WinFontLogHandler m_oWinFontLogHandler;

		/// <summary>
		/// WinFont出力ログに出力する回数
		/// </summary>
		int m_nWinFontLogDrawingNumOfTimes = 0;

		/// <summary>
		/// 変換結果を保持する変数(描画オブジェクト)
		/// </summary>
		Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> m_oPreviousSBPLDictionary_object = new Dictionary<DesignObject, Dictionary<string, SBPLCacheData>>();

		/// <summary>
		/// リセット時ブリッジ処理の変換結果を保持する変数(描画オブジェクト)
		/// </summary>
		Dictionary<DesignObject, Dictionary<string, SBPLCacheData>> m_oDiversionSBPLDictionary_object = new Dictionary<DesignObject, Dictionary<string, SBPLCacheData>>();

		/// <summary>
		/// 変換結果を保持する変数(文字列)
		/// </summary>
		Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> m_oPreviousSBPLDictionary_string = new Dictionary<string, Dictionary<DesignObject, SBPLCacheData>>();

		/// <summary>
		/// リセット時ブリッジ処理の変換結果を保持する変数(文字列)
		/// </summary>
		Dictionary<string, Dictionary<DesignObject, SBPLCacheData>> m_oDiversionSBPLDictionary_string = new Dictionary<string, Dictionary<DesignObject, SBPLCacheData>>();

		/// <summary>
		/// BadBitmap対応確認フラグ。
		/// 一度OFFならSBP/SBPL/SBPLVでも対応しない。
		/// そのため必要なときに一度だけ対応確認して結果を記録する。
		/// </summary>
		bool m_bBadBitmapChecked;
	}
}
