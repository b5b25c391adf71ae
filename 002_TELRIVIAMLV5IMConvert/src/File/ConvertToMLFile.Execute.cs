using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.IMConvert.File
{
	/// <summary>
	/// .imファイルをMLファイルに変換するためのクラスです。（変換の実行と、変換できる値の一覧）
	/// </summary>
	public partial class ConvertToMLFile
	{
		#region 変換の実行
		/// <summary>
		/// Load で読み込んだ中間ファイルを、新しいレイアウトファイル（ConvertedMLFile）に変換します。
		/// </summary>
		/// <remarks>
		/// 既定値に置き換えた値は警告として ConvertedLogs に残ります。プリンタ機種が未対応・未登録の場合や、
		/// DPM がプリンタと一致しない場合は ArgumentException を投げます。
		/// </remarks>
		public void Execute()
		{
			// 変換先のレイアウトファイル（各設定は初期値で作成される）
			this.m_oMLFile = new MLFile(EnumFileType.Layout);
			// Logs are cleared and the layout file is rebuilt on every call, so running Execute
			// twice does not carry over warnings from the earlier run.
			this.m_oLogs.Clear();

			// Only the printer and code page are taken over directly; every other setting starts
			// at the MLFile initial value until a step below changes it.
			this.m_oMLFile.DefaultPrinter = this.m_oFormatIntermediateFile.DefaultPrinter;
			this.m_oMLFile.CodePageName = this.m_oFormatIntermediateFile.CodePageName;

			// ファイル情報
			ConvertToFileInfoSettings();
			// 外観設計情報（プリンタ、印字設定、シート、多面取り、デザインオブジェクト、表示設定）
			ConvertToDesignSettings();
			// 入力設定（印刷設定と印刷枚数の入力項目）
			ConvertInputSettings();
			// 更新履歴（ファイル情報を参照するので最後に作成する）
			CreateUpdateHistory();
		}
		#endregion

		#region 変換できる値
		/// <summary>
		/// バーコードとして変換できるシンボルの種類（複合シンボルと二次元コードを除く一次元シンボル）を取得します。
		/// </summary>
		private EnumSymbolTypes[] GetSupportedBarcodeTypes()
		{
			// A new array is built on each call, so a caller may change the result without
			// affecting later calls.
			return new[]
			{
				EnumSymbolTypes.JanEan13,
				EnumSymbolTypes.JanEan8,
				EnumSymbolTypes.Codabar,
				EnumSymbolTypes.Code39,
				EnumSymbolTypes.Itf,
				EnumSymbolTypes.Industrial2of5,
				EnumSymbolTypes.Matrix2of5,
				EnumSymbolTypes.ShortCodabar,
				EnumSymbolTypes.SatocCodabar,
				EnumSymbolTypes.Code93,
				EnumSymbolTypes.Code128,
				EnumSymbolTypes.UpcE,
				EnumSymbolTypes.UpcAddon,
				EnumSymbolTypes.StdCartonId_Gs1_128,
				EnumSymbolTypes.UpcA_Printer,
				EnumSymbolTypes.CustomerBarcode,
				EnumSymbolTypes.UpcA,
				EnumSymbolTypes.Gs1_128,
				EnumSymbolTypes.Gs1DataBar_Omnidirectional,
				EnumSymbolTypes.Gs1DataBar_Truncated,
				EnumSymbolTypes.Gs1DataBar_Stacked,
				EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional,
				EnumSymbolTypes.Gs1DataBar_Limited,
				EnumSymbolTypes.Gs1DataBar_Expanded,
				EnumSymbolTypes.Gs1DataBar_ExpandedStacked,
			};
		}

		/// <summary>
		/// バーコードの文字説明として変換できる値を取得します。先頭（なし）が既定値です。
		/// </summary>
		private EnumAddCharDescription[] GetSupportedBarcodeAddCharDescriptions()
		{
			// None must stay first because the first entry is treated as the default.
			return new[]
			{
				EnumAddCharDescription.None,
				EnumAddCharDescription.NoneGuardbarEnabled,
				EnumAddCharDescription.Exist,
				EnumAddCharDescription.GuardbarEnabled,
				EnumAddCharDescription.GuardbarDisabled,
				EnumAddCharDescription.Top,
				EnumAddCharDescription.Bottom,
			};
		}

		/// <summary>
		/// 円として変換できる弧の種類を取得します。
		/// </summary>
		private EnumArc[] GetSupportedArcs()
		{
			// Nine values: the full circle, four quadrants and four semicircles. Any other arc is
			// not convertible.
			return new[]
			{
				EnumArc.FullCircle,
				EnumArc.UpperRightQuadrant,
				EnumArc.LowerRightQuadrant,
				EnumArc.LowerLeftQuadrant,
				EnumArc.UpperLeftQuadrant,
				EnumArc.RightSemicircle,
				EnumArc.LowerSemicircle,
				EnumArc.LeftSemicircle,
				EnumArc.UpperSemicircle,
			};
		}

		/// <summary>
		/// 仕分けマーク・カットの種類として変換できる値（入力項目や行に依らないもの）を取得します。先頭（プリンタ設定）が既定値です。
		/// </summary>
		private EnumSortingMarkCutType[] GetSupportedSortingMarkCutTypes()
		{
			// Printer must stay first because it is the default; the types that depend on input
			// items or rows are left out on purpose.
			return new[]
			{
				EnumSortingMarkCutType.Printer,
				EnumSortingMarkCutType.Disable,
				EnumSortingMarkCutType.Page,
				EnumSortingMarkCutType.PrintNumber,
			};
		}
		#endregion
	}
}
