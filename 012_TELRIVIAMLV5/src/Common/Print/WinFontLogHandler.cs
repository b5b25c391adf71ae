/*
 * Writes Windows-font trace output with the same job and page folder scheme as TraceLogHandler,
 * but its file names start with 'WF' and it can save any number of bitmaps per object. The
 * constructor taking a folder fixes the job start time and Guid, and UpdatePageNumber has to run
 * before Output to build the page subfolder. For each object the caller sets the design object and
 * create order, the text trace data (shifted by an offset set beforehand) and a list of bitmaps,
 * then calls Output, which writes one XML file and one PNG per bitmap, numbered from 0.
 * ClearTraceObject drops the object and its results but keeps the create order, which only
 * ClearCreateOrder and the setters change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Controls;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Print
{
	/// <summary>
	/// WindowsFontトレースログ出力用
	/// </summary>
	[XmlRoot( ElementName = "WindowsFontTraceLog" )]
	public class WinFontLogHandler
	{
		#region 定数
		/// <summary>
		/// Leads every file name, so these files read 'WF_...' where TraceLogHandler's start with
		/// the side letter.
		/// </summary>
		private const string ADD_WINDOWS_FONT_FILE_NAME = "WF";
		#endregion 定数

		#region フィールド

		/// <summary>
		/// ログ出力親フォルダパス
		/// </summary>
		private String m_sBaseFolderPath;
		/// <summary>
		/// ジョブ開始時刻
		/// </summary>
		private DateTime m_oJobStartDateTime;
		/// <summary>
		/// ジョブID
		/// </summary>
		private Guid m_oGuid;
		/// <summary>
		/// ページ番号
		/// </summary>
		private Int32 m_nPageNumber;
		/// <summary>
		/// ログ出力サブフォルダ名
		/// </summary>
		private String m_sSubFolderName;
		/// <summary>
		/// レイアウトファイルパス
		/// </summary>
		private String m_sLayoutPath;

		#region 印刷対象情報

		/// <summary>
		/// 印刷面
		/// </summary>
		private EnumTraceSheetSide m_eSheetSide;
		/// <summary>
		/// 面付方向ずらし位置（横）
		/// </summary>
		private Int32 m_nSubSheetX;
		/// <summary>
		/// 面付方向ずらし位置（縦）
		/// </summary>
		private Int32 m_nSubSheetY;
		/// <summary>
		/// 作成順序
		/// </summary>
		private Int32 m_nCreateOrder;
		/// <summary>
		/// 印刷中のオブジェクト
		/// </summary>
		private DesignObject m_oDesignObject;
		/// <summary>
		/// オブジェクト名
		/// </summary>
		private String m_sObjectName;
		/// <summary>
		/// オブジェクト種別
		/// </summary>
		private EnumObjectType m_eObjectType;
		/// <summary>
		/// オフセット
		/// </summary>
		private IntPoint? m_oTextDrawingTraceOffset;

		#endregion

		#region 結果情報

		/// <summary>
		/// 文字列描画トレース情報
		/// </summary>
		private List<TextDrawingTraceData> m_oTextDrawingTraceLogs;
		/// <summary>
		/// 描画後のビットマップデータ
		/// </summary>
		private List<BitmapSource> m_oBitmapTrace;
		#endregion

		#endregion フィールド

		/// <summary>
		///	初期化
		/// </summary>
		public WinFontLogHandler ()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="FolderPath">ログを出力するフォルダのパス</param>
		public WinFontLogHandler ( String FolderPath )
		{
			// As in TraceLogHandler, only this constructor sets the base folder, start time and
			// Guid; the parameterless one gives XmlSerializer something to construct.
			m_sBaseFolderPath = FolderPath;
			m_oJobStartDateTime = System.DateTime.Now;
			m_oGuid = Guid.NewGuid();
			m_nPageNumber = 0;
			// Create order starts at 0 and is reset by ClearCreateOrder, not by ClearTraceObject.
			m_nCreateOrder = 0;
		}

		#region プロパティ

		/// <summary>
		/// レイアウトファイルパス
		/// </summary>
		public String LayoutPath
		{
			get { return m_sLayoutPath; }
			set { m_sLayoutPath = value; }
		}
		/// <summary>
		/// 印刷面
		/// </summary>
		public EnumTraceSheetSide SheetSide
		{
			get { return m_eSheetSide; }
			set { m_eSheetSide = value; }
		}
		/// <summary>
		/// 面付方向ずらし位置（横）
		/// </summary>
		public Int32 SubSheetX
		{
			get { return m_nSubSheetX; }
			set { m_nSubSheetX = value; }
		}
		/// <summary>
		/// 面付方向ずらし位置（縦）
		/// </summary>
		public Int32 SubSheetY
		{
			get { return m_nSubSheetY; }
			set { m_nSubSheetY = value; }
		}
		/// <summary>
		/// 作成順序
		/// </summary>
		public Int32 CreateOrder
		{
			get { return m_nCreateOrder; }
			set { m_nCreateOrder = value; }
		}
		/// <summary>
		/// ブロック名
		/// </summary>
		public String ObjectName
		{
			get { return m_sObjectName; }
			set { m_sObjectName = value; }
		}
		/// <summary>
		/// ブロック種別
		/// </summary>
		public EnumObjectType ObjectType
		{
			get { return m_eObjectType; }
			set { m_eObjectType = value; }
		}

		/// <summary>
		/// 文字列描画トレース情報
		/// </summary>
		public List<TextDrawingTraceData> TextDrawingTraceLogs
		{
			get { return m_oTextDrawingTraceLogs; }
			set { m_oTextDrawingTraceLogs = value; }
		}

		/// <summary>
		/// 描画後のビットマップデータ
		/// </summary>
		[XmlIgnore]
		public List<BitmapSource> BitmapTrace
		{
			get { return m_oBitmapTrace; }
			set { m_oBitmapTrace = value; }
		}
		#endregion プロパティ

		#region 設定系

		/// <summary>
		/// ページ番号を更新し、ログ出力サブフォルダ名を設定
		/// 呼び出していないと親フォルダがなくなり記録ができません
		/// </summary>
		public void UpdatePageNumber ()
		{
			// Each call moves to the next page folder; the third call gives a subfolder ending in
			// '\3' under '<yyyyMMddHHmmss>_<Guid>'.
			m_nPageNumber++;

			m_sSubFolderName = String.Format( "{0:yyyyMMddHHmmss}_{1}\\{2}", m_oJobStartDateTime, m_oGuid, m_nPageNumber );
		}

		/// <summary>
		/// 印刷面を設定
		/// </summary>
		public void SetSheetSide ( EnumTraceSheetSide SheetSide )
		{
			m_eSheetSide = SheetSide;
		}

		/// <summary>
		/// 面付方向ずらし位置を設定
		/// </summary>
		public void SetSheet ( Int32 SubSheetX, Int32 SubSheetY )
		{
			// Stored 1-based: SetSheet(2, 0) records 3 and 1.
			m_nSubSheetX = SubSheetX + 1;
			m_nSubSheetY = SubSheetY + 1;
		}

		/// <summary>
		/// レイアウト情報を設定
		/// </summary>
		public void SetLayoutPath ( String LayoutPath )
		{
			m_sLayoutPath = LayoutPath;
		}

		/// <summary>
		/// 印刷対象情報のオブジェクト情報をクリア
		/// </summary>
		public void ClearTraceObject ()
		{
			// Unlike TraceLogHandler.ClearTraceObject this keeps the order value, so the
			// one-argument SetDesingObject reuses it for the next object.
			m_oDesignObject = null;
			m_sObjectName = null;
			m_eObjectType = (EnumObjectType)( -1 );

			m_oTextDrawingTraceOffset = null;
			m_oTextDrawingTraceLogs = null;
			// With the list cleared, Output writes no PNG for an object that sets no bitmaps.
			m_oBitmapTrace = null;
		}

		/// <summary>
		/// 作成順序をクリア
		/// </summary>
		public void ClearCreateOrder ()
		{
			m_nCreateOrder = 0;
		}

		/// <summary>
		/// オブジェクト情報を設定
		/// </summary>
		/// <param name="CreateOrder">作成順序</param>
		/// <param name="DesignObject">印刷中のオブジェクト</param>
		public void SetDesingObject ( Int32 CreateOrder, DesignObject DesignObject )
		{
			m_nCreateOrder = CreateOrder;
			m_oDesignObject = DesignObject;
			m_sObjectName = m_oDesignObject.Name;
			m_eObjectType = m_oDesignObject.ObjectType;
		}

		/// <summary>
		/// Sets the object without touching m_nCreateOrder, which keeps its last value from the
		/// two-argument overload, the CreateOrder setter or ClearCreateOrder; DesignObject must not
		/// be null.
		/// </summary>
		public void SetDesingObject ( DesignObject DesignObject )
		{
			m_oDesignObject = DesignObject;
			m_sObjectName = m_oDesignObject.Name;
			m_eObjectType = m_oDesignObject.ObjectType;
		}
		/// <summary>
		/// 文字列描画位置を設定
		/// </summary>
		/// <param name="OffsetX"></param>
		/// <param name="OffsetY"></param>
		public void SetTextDrawingTraceDataOffset ( Int32 OffsetX, Int32 OffsetY )
		{
			m_oTextDrawingTraceOffset = new IntPoint( OffsetX, OffsetY );
		}

		/// <summary>
		/// TextDrawingTraceDataにオフセット値をつけて保持します
		/// </summary>
		/// <param name="oTraceLogs"></param>
		public void SetTextDrawingTraceData ( List<TextDrawingTraceData> oTraceLogs )
		{
			// The list is kept by reference and its items are shifted in place, so
			// SetTextDrawingTraceDataOffset has to come first; a later offset is not applied to
			// it.
			m_oTextDrawingTraceLogs = oTraceLogs;

			// nullならキャンセル
			if ( m_oTextDrawingTraceLogs == null ) { return; }
			// オフセット設定なしならキャンセル
			if ( m_oTextDrawingTraceOffset == null ) { return; }

			// 値の受け渡し
			IntPoint p = (IntPoint)m_oTextDrawingTraceOffset;
			// オフセット計算
			foreach ( TextDrawingTraceData n in m_oTextDrawingTraceLogs )
			{
				// Point is a struct, so the shift is made on a copy and written back; e.g. (0, 12)
				// with offset (40, 8) becomes (40, 20).
				Point temp = n.Offset;
				temp.Offset( p.X, p.Y );
				n.Offset = temp;
			}
		}

		/// <summary>
		/// 下書きビットマップを設定
		/// </summary>
		public void SetTextDrawingTraceBitmap ( List<BitmapSource> BitmapTrace )
		{
			// The list is kept by reference; Output saves one PNG per entry, in list order.
			m_oBitmapTrace = BitmapTrace;
		}

		#endregion 設定系

		#region 出力

		/// <summary>
		/// 印刷対象情報の情報をログ出力します
		/// </summary>
		public void Output ()
		{
			// パス取得
			String sDirectoryPath = GetTraceLogDirectoryPath();

			// 文字列描画トレース情報
			String sTextDrawingTraceLogFilePath = Path.Combine( sDirectoryPath, GetTraceFileName( "xml" ) );
			// The XML is written first and always, and PNG output stops here when no bitmap list
			// is set.
			OutputTextDrawingTraceLogs( sTextDrawingTraceLogFilePath );

			// ビットマップトレースが存在しないならキャンセル
			if ( m_oBitmapTrace == null ) { return; }

			// 印刷結果ビットマップファイル
			Int32 nLoopNum = 0;

			// nLoopNum is both the index into m_oBitmapTrace and the last part of the file name,
			// so the bitmaps go to ..._0.png, ..._1.png and so on.
			foreach ( BitmapSource bitmap in m_oBitmapTrace )
			{
				// パス取得
				String sBitmapFilePath = Path.Combine( sDirectoryPath, GetTraceFileName( "png", nLoopNum ) );

				// 保存
				OutputTextDrawingBitmap( sBitmapFilePath, nLoopNum );
				nLoopNum++;
			}
		}

		/// <summary>
		/// 文字列描画トレース情報を出力
		/// </summary>
		/// <param name="FilePath"></param>
		private void OutputTextDrawingTraceLogs ( String FilePath )
		{
			// CreateNew throws an IOException if the file exists, e.g. when two objects share
			// side, sub-sheet, create order and object type in one page folder.
			using ( FileStream oStream = new FileStream( FilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read ) )
			{
				// BitmapTrace is marked XmlIgnore, so the bitmaps stay out of the XML and reach
				// disk only as PNG files.
				XmlSerializer oSerializer = new XmlSerializer( this.GetType() );
				// Xml形式で保存
				oSerializer.Serialize( oStream, this );
			}
		}

		/// <summary>
		/// 印刷結果ビットマップファイルを出力
		/// </summary>
		/// <param name="FilePath"></param>
		/// <param name="n"></param>
		private void OutputTextDrawingBitmap ( String FilePath, int n )
		{
			// 描画されたイメージのビットマップデータを作成
			PngBitmapEncoder oEncoder = new PngBitmapEncoder();
			// 実際に描画されたビットマップデータを作る
			BitmapFrame oBitmapFrame = BitmapFrame.Create( m_oBitmapTrace[ n ] );
			// 描画情報を保存
			oEncoder.Frames.Add( oBitmapFrame );

			// 実際に保存
			using ( FileStream oStream = new FileStream( FilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read ) )
			{
				oEncoder.Save( oStream );
			}
		}
		#endregion 出力

		#region パス

		/// <summary>
		/// 印刷対象情報ログ出力先のディレクトリを取得
		/// </summary>
		/// <returns></returns>
		private String GetTraceLogDirectoryPath ()
		{
			// DirectoryInfo.Create also makes missing parent folders, creating the job and page
			// folder together on first use.
			DirectoryInfo oDirectoryInfo = new DirectoryInfo( Path.Combine( m_sBaseFolderPath, m_sSubFolderName ) );

			if ( !oDirectoryInfo.Exists )
			{
				oDirectoryInfo.Create();
			}

			return oDirectoryInfo.FullName;
		}

		/// <summary>
		/// 印刷対象情報の保存ファイル名を取得
		/// </summary>
		/// <param name="Extention">拡張子</param>
		/// <returns></returns>
		private String GetTraceFileName ( String Extention )
		{
			String sFileName;
			// This overload names the XML file; e.g. BackSide, SetSheet(0, 0) and create order 2
			// give 'WF_B_1_1_2_', then the object type name and '.xml'.
			switch ( m_eSheetSide )
			{
				case EnumTraceSheetSide.FrontSide:
					sFileName = "F";
					break;
				case EnumTraceSheetSide.BackSide:
					sFileName = "B";
					break;
				case EnumTraceSheetSide.FormOverLay:
					sFileName = "O";
					break;
				default:
					// Any other side value throws, so the side has to be one of the three before
					// Output.
					throw new InvalidEnumArgumentException( "SheetSide", (Int32)m_eSheetSide, m_eSheetSide.GetType() );
			}

			// The type is read from m_oDesignObject, not m_eObjectType, so a design object has to
			// be set, and ChangeExtension appends the extension since no part contains a dot.
			return Path.ChangeExtension( String.Format( "{0}_{1}_{2}_{3}_{4}_{5}",
				ADD_WINDOWS_FONT_FILE_NAME, sFileName, m_nSubSheetX, m_nSubSheetY, m_nCreateOrder, m_oDesignObject.ObjectType ), Extention );
		}

		/// <summary>
		/// 印刷対象情報の保存ファイル名を取得
		/// </summary>
		/// <param name="Extention">拡張子</param>
		/// <param name="nNum">連番</param>
		/// <returns></returns>
		private String GetTraceFileName ( String Extention, int nNum )
		{
			// The numbered overload adds the bitmap index as a seventh part, so the second bitmap
			// of the example above becomes 'WF_B_1_1_2_<type>_1.png'.
			String sFileName;
			switch ( m_eSheetSide )
			{
				case EnumTraceSheetSide.FrontSide:
					sFileName = "F";
					break;
				case EnumTraceSheetSide.BackSide:
					sFileName = "B";
					break;
				case EnumTraceSheetSide.FormOverLay:
					sFileName = "O";
					break;
				default:
					throw new InvalidEnumArgumentException( "SheetSide", (Int32)m_eSheetSide, m_eSheetSide.GetType() );
			}

			return Path.ChangeExtension( String.Format( "{0}_{1}_{2}_{3}_{4}_{5}_{6}", ADD_WINDOWS_FONT_FILE_NAME, sFileName, m_nSubSheetX, m_nSubSheetY, m_nCreateOrder, m_oDesignObject.ObjectType, nNum ), Extention );
		}
		#endregion パス
	}
}
