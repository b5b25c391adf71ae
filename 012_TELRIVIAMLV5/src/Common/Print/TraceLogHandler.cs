/*
 * Writes per-object trace output for a print job: an XML file that serializes the handler's public
 * properties and a PNG of a stored bitmap, both into a folder unique to the job and page. The
 * constructor taking a folder fixes the job's start time and a new Guid, and UpdatePageNumber
 * builds the page subfolder, so it has to run before Output for each page. Between calls the
 * caller sets the sheet side, sub-sheet position and layout path, and per object the design
 * object, text trace data and bitmap, then calls Output; ClearTraceObject resets the object-level
 * state. Files are opened with CreateNew, so writing the same name twice in one folder throws.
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
	/// トレースログ出力用
	/// </summary>
	[XmlRoot( ElementName = "TraceLog" )]
	public class TraceLogHandler
	{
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
		/// 印刷順序
		/// </summary>
		private Int32 m_nPrintOrder;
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
		/// 印刷結果ビットマップ
		/// </summary>
		private BitmapSource m_oTextDrawingBitmap;

		#endregion

		#endregion フィールド

		/// <summary>
		///	初期化
		/// </summary>
		public TraceLogHandler ()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="FolderPath">ログを出力するフォルダのパス</param>
		public TraceLogHandler ( String FolderPath )
		{
			// Only this constructor sets the base folder, start time and Guid; an instance from
			// the parameterless constructor has a null base folder, which Path.Combine rejects in
			// Output.
			m_sBaseFolderPath = FolderPath;
			// Start time and Guid are fixed once per handler, so all pages of a job share one
			// 'yyyyMMddHHmmss_Guid' folder, and the Guid keeps two jobs started in the same second
			// apart.
			m_oJobStartDateTime = System.DateTime.Now;
			m_oGuid = Guid.NewGuid();
			// Starts at 0 so that the first UpdatePageNumber call gives page 1.
			m_nPageNumber = 0;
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
		/// 印刷順序
		/// </summary>
		public Int32 PrintOrder
		{
			get { return m_nPrintOrder; }
			set { m_nPrintOrder = value; }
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

		#endregion プロパティ

		#region 設定系

		/// <summary>
		/// ページ番号を更新し、ログ出力サブフォルダ名を設定
		/// 呼び出していないと親フォルダがなくなり記録ができません
		/// </summary>
		public void UpdatePageNumber ()
		{
			// The subfolder is the start time as yyyyMMddHHmmss, an underscore, the Guid, a
			// backslash and the page number, e.g. ending in '\3' after the third call; the
			// backslash nests each page folder under the job folder.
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
			// Stored 1-based: SetSheet(0, 0) records 1 and 1, which then appear in file names; the
			// SubSheetX and SubSheetY setters store their value with no +1.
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
			// Resets only object-level state; page, side, sub-sheet, layout path and
			// m_oTextDrawingBitmap keep their values.
			m_nPrintOrder = 0;
			m_oDesignObject = null;
			m_sObjectName = null;
			// -1 is cast to the enum to mark the cleared state.
			m_eObjectType = (EnumObjectType)( -1 );

			m_oTextDrawingTraceOffset = null;
			m_oTextDrawingTraceLogs = null;
		}

		/// <summary>
		/// オブジェクト情報を設定
		/// </summary>
		/// <param name="PrintOrder">印刷順序</param>
		/// <param name="DesignObject">印刷中のオブジェクト</param>
		public void SetDesingObject ( Int32 PrintOrder, DesignObject DesignObject )
		{
			// DesignObject must not be null, since its Name and ObjectType are read at once; the
			// object is also kept because GetTraceFileName reads its ObjectType again during
			// Output.
			m_nPrintOrder = PrintOrder;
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
			// The list is kept by reference and its items are changed in place, so the caller's
			// TextDrawingTraceData objects receive the offset too. The offset is applied only
			// here, so SetTextDrawingTraceDataOffset has to be called first.
			m_oTextDrawingTraceLogs = oTraceLogs;

			// nullならキャンセル
			if ( m_oTextDrawingTraceLogs == null ) { return; }
			// TraceLogHandlerにオフセット設定なしならキャンセル
			if ( m_oTextDrawingTraceOffset == null ) { return; }

			// 値の受け渡し
			IntPoint p = (IntPoint)m_oTextDrawingTraceOffset;
			// オフセット計算
			foreach ( TextDrawingTraceData n in m_oTextDrawingTraceLogs )
			{
				// Point is a struct, so the shift is made on a copy and written back; e.g. an
				// entry at (10, 5) with offset (100, 200) ends at (110, 205).
				Point temp = n.Offset;
				temp.Offset( p.X, p.Y );
				n.Offset = temp;
			}
		}

		/// <summary>
		/// 注釈ビットマップを設定
		/// </summary>
		/// <param name="Bitmap"></param>
		public void SetTextDrawingBitmap ( BitmapSource Bitmap )
		{
			m_oTextDrawingBitmap = Bitmap;
		}

		#endregion 設定系

		#region 出力

		/// <summary>
		/// 印刷対象情報の情報をログ出力します
		/// </summary>
		public void Output ()
		{
			// Requires UpdatePageNumber to have run, since the subfolder name is otherwise null
			// and Path.Combine throws.
			String sDirectoryPath = GetTraceLogDirectoryPath();

			// 文字列描画トレース情報
			String sTextDrawingTraceLogFilePath = Path.Combine( sDirectoryPath, GetTraceFileName( "xml" ) );
			// The XML is written before the PNG, so a failure in the bitmap step still leaves the
			// XML on disk.
			OutputTextDrawingTraceLogs( sTextDrawingTraceLogFilePath );

			// 印刷結果ビットマップファイル
			String sBitmapFilePath = Path.Combine( sDirectoryPath, GetTraceFileName( "png" ) );
			OutputTextDrawingBitmap( sBitmapFilePath );
		}

		/// <summary>
		/// 文字列描画トレース情報を出力
		/// </summary>
		/// <param name="FilePath"></param>
		private void OutputTextDrawingTraceLogs ( String FilePath )
		{
			// CreateNew throws an IOException if the file exists, e.g. when two objects on the
			// same side and sub-sheet share a print order and object type.
			using ( FileStream oStream = new FileStream( FilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.Read ) )
			{
				// Serializes the handler itself, so only its public read/write properties go into
				// the XML; XmlSerializer relies on the public parameterless constructor this class
				// declares.
				XmlSerializer oSerializer = new XmlSerializer( this.GetType() );
				oSerializer.Serialize( oStream, this );
			}
		}

		/// <summary>
		/// 印刷結果ビットマップファイルを出力
		/// </summary>
		/// <param name="FilePath"></param>
		private void OutputTextDrawingBitmap ( String FilePath )
		{
			PngBitmapEncoder oEncoder = new PngBitmapEncoder();

			// Uses the bitmap that SetTextDrawingBitmap last stored, written as a single PNG
			// frame.
			BitmapFrame oBitmapFrame = BitmapFrame.Create( m_oTextDrawingBitmap );
			oEncoder.Frames.Add( oBitmapFrame );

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
			// DirectoryInfo.Create also makes missing parent folders, so the first Output of a
			// page creates both the job and the page folder.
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
			// The side letter leads the name; e.g. FrontSide, SetSheet(0, 1) and print order 3
			// give 'F_1_2_3_', then the object type name and the extension.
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
					// Any other side value throws, so the side has to be one of these three before
					// Output.
					throw new InvalidEnumArgumentException( "SheetSide", (Int32)m_eSheetSide, m_eSheetSide.GetType() );
			}

			// The type comes from m_oDesignObject, not m_eObjectType, so a design object has to be
			// set. None of the parts can contain a dot, so ChangeExtension just appends '.xml' or
			// '.png'.
			return Path.ChangeExtension( String.Format( "{0}_{1}_{2}_{3}_{4}", sFileName, m_nSubSheetX, m_nSubSheetY, m_nPrintOrder, m_oDesignObject.ObjectType ), Extention );
		}
		#endregion パス
	}
}
