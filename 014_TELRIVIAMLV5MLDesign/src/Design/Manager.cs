/*
 * Manages the label design screen: it builds the front and back design and table views, turns the
 * current selection into the matching data panel, and creates unique object names. The constructor
 * loads display strings. Initialize must succeed before InitializeEvents, SelectedObjects or the
 * view-based queries are used, because it creates the four view fields they read. Each data panel
 * and the object bar is created on first use and then reused, so any input it holds survives
 * between selections. Name helpers check both the front and back design object lists, so a name is
 * unique across both sides.
 */
using System;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi;
using TELRIVIA.MLV5.MLDesign.Design.UI.ObjectBars;
using AppManager = TELRIVIA.MLV5.MLDesign.Manager;
using DesignBarcode = TELRIVIA.MLV5.Common.Design.Data.Barcode;
using DesignCircle = TELRIVIA.MLV5.Common.Design.Data.Circle;
using DesignCommand = TELRIVIA.MLV5.Common.Design.Data.Command;
using DesignCompositeSymbol = TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol;
using DesignGraphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
using DesignLine = TELRIVIA.MLV5.Common.Design.Data.Line;
using DesignRectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;
using DesignRedArea = TELRIVIA.MLV5.Common.Design.Data.RedArea;
using DesignReverse = TELRIVIA.MLV5.Common.Design.Data.Reverse;
using DesignRfid = TELRIVIA.MLV5.Common.Design.Data.Rfid;
using DesignTable = TELRIVIA.MLV5.Common.Design.Data.Table;
using DesignText = TELRIVIA.MLV5.Common.Design.Data.Text;
using DesignTriangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;
using DesignTwoDimensionCode = TELRIVIA.MLV5.Common.Design.Data.TwoDimensionCode;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	public partial class Manager : TELRIVIA.MLV5.Common.Design.ManagerBase
	{
		#region フィールド
		/// <summary>
		/// Front and back design views, created in Initialize; they stay null until Initialize has
		/// run.
		/// </summary>
		private UI.View.Design m_oDesignFrontView;
		private UI.View.Design m_oDesignBackView;
		/// <summary>
		/// Front and back table views, also created in Initialize; their view models supply the
		/// selection and the SelectedChangeEnd events.
		/// </summary>
		private UI.View.Table m_oTableFrontView;
		private UI.View.Table m_oTableBackView;
		/// <summary>
		/// Only stored and returned through MouseClickMode; nothing in this class reads it.
		/// </summary>
		private EnumMouseClickMode m_eMouseClickMode;
		/// <summary>
		/// Created the first time ShowObjectBar is asked to show it, then kept and reused.
		/// </summary>
		private ObjectBar m_oObjectBar;
		/// <summary>
		/// Shown when nothing is selected; after it is first created it is redisplayed without
		/// reloading its contents, so typed input is kept.
		/// </summary>
		private UI.DataPanels.Layout.Panel m_oLayoutDataPanel;
		/// <summary>
		/// One panel per object type, each built the first time ShowDataPanel meets that type and
		/// reused after that.
		/// </summary>
		private UI.DataPanels.Text.Panel m_oTextDataPanel;
		private UI.DataPanels.Barcode.Panel m_oBarcodeDataPanel;
		private UI.DataPanels.TwoDimensionCode.Panel m_oTwoDimensionCodeDataPanel;
		private UI.DataPanels.CompositeSymbol.Panel m_oCompositeSymbolDataPanel;
		private UI.DataPanels.Graphic.Panel m_oGraphicDataPanel;
		private UI.DataPanels.Line.Panel m_oLineDataPanel;
		private UI.DataPanels.Rectangle.Panel m_oRectangleDataPanel;
		private UI.DataPanels.Triangle.Panel m_oTriangleDataPanel;
		private UI.DataPanels.Circle.Panel m_oCircleDataPanel;
		private UI.DataPanels.Table.Panel m_oTableDataPanel;
		private UI.DataPanels.Reverse.Panel m_oReverseDataPanel;
		private UI.DataPanels.RedArea.Panel m_oRedAreaDataPanel;
		private UI.DataPanels.Command.Panel m_oCommandDataPanel;
		private UI.DataPanels.Rfid.Panel m_oRfidDataPanel;
		/// <summary>
		/// Used for multi-selection without any Text object.
		/// </summary>
		private UI.DataPanels.Multi.Panel m_oMultiDataPanel;
		/// <summary>
		/// Used for multi-selection that includes at least one Text object.
		/// </summary>
		private UI.DataPanels.Multi.PanelWithText m_oMultiTextDataPanel;
		#endregion

		#region 初期化

		/// <summary>
		/// A throwaway FrameworkElement carries the string resource dictionary into SetRecource.
		/// GetString calls elsewhere in this class resolve their message keys against these
		/// resources.
		/// </summary>
		public Manager()
		{
			//表示文字列をセット
			FrameworkElement oResourceHolder = new FrameworkElement();
			oResourceHolder.Resources = LibResource.GetDictionary("Design/String.xaml");
			SetRecource(oResourceHolder);
		}

		/// <summary>
		/// Uses the runtime type, so the text is the full name of whatever concrete type the
		/// instance is.
		/// </summary>
		private string TypeName
		{
			get { return GetType().ToString(); }
		}
		#endregion

		#region プロパティ
		/// <summary> デザイン（表）ビューを取得します。 </summary>
		public UI.View.Design DesignFrontView
		{
			get { return m_oDesignFrontView; }
		}
		/// <summary> デザイン（裏）ビューを取得します。 </summary>
		public UI.View.Design DesignBackView
		{
			get { return m_oDesignBackView; }
		}
		/// <summary> テーブル（表）ビューを取得します。 </summary>
		public UI.View.Table TableFrontView
		{
			get { return m_oTableFrontView; }
		}
		/// <summary> テーブル（裏）ビューを取得します。 </summary>
		public UI.View.Table TableBackView
		{
			get { return m_oTableBackView; }
		}
		/// <summary> 表示モードを取得または設定します。 </summary>
		public EnumMouseClickMode MouseClickMode
		{
			get { return m_eMouseClickMode; }
			set { m_eMouseClickMode = value; }
		}
		/// <summary> 選択されているオブジェクトを取得します。 </summary>
		public ArrayOfDesignObject SelectedObjects
		{
			// Builds a new collection on each call from the selections of both table views, so
			// changes to it do not alter the views. The table views must already exist, which
			// means Initialize must have run.
			get
			{
				return new ArrayOfDesignObject()
				{
					{ this.m_oTableFrontView.ViewModel.SelectedObjects ,false},
					{this.m_oTableBackView.ViewModel.SelectedObjects ,false},
				};
			}
		}
		/// <summary> AI入力 最大クリック回数 </summary>
		public int MaxAiItems
		{
			// Fixed limit; no setting changes it.
			get { return 100; }
		}
		/// <summary> AI入力 合成数 </summary>
		public int MaxAiComposition
		{
			get { return 100; }
		}
		#endregion

		#region イベント
		/// <summary> オブジェクト編集開始イベント </summary>
		public event EditingObjectsEventHandler EditingObjectsStarted;
		/// <summary> オブジェクト編集完了イベント </summary>
		public event EditingObjectsEventHandler EditingObjectsCompleted;
		#endregion

		#region パブリック メソッド
		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="sError"></param>
		/// <returns>成否</returns>
		public override bool Initialize(out string sError)
		{
			// If the base initialization fails, the method returns false with the base's error
			// text and creates no views.
			try
			{
				if (!base.Initialize(out sError))
				{
					return false;
				}
				// The constructor flag is false for the front views and true for the back views.
				m_oDesignFrontView = new UI.View.Design(false);
				m_oDesignBackView = new UI.View.Design(true);
				m_oTableFrontView = new UI.View.Table(false);
				m_oTableBackView = new UI.View.Table(true);

				// Routes string lookups made by the shared file library through this manager's
				// resources, so its messages use the same dictionary.
				TELRIVIA.MLV5.Common.File.Library.GetStringDelegete = this.GetString;

				// 初期化完了
				IsInitialized = true;
			}
			catch (Exception ex)
			{
				// An exception returns its message and false. Any views created before the
				// exception stay assigned.
				sError = ex.Message;
				return false;
			}

			return true;
		}

		/// <summary>
		/// イベントを初期化します。
		/// </summary>
		public void InitializeEvents()
		{
			// Must run after Initialize, because the last two subscriptions dereference the table
			// view fields that Initialize creates.
			AppManager.File.Created += File_Created;
			AppManager.File.Opened += File_Opened;
			AppManager.File.Saved += File_Saved;
			AppManager.File.SavedAs += File_SavedAs;
			AppManager.File.Closed += File_Closed;

			AppManager.Edit.Undo += UndoRedo_Undo;
			AppManager.Edit.Redo += UndoRedo_Redo;

			this.m_oTableFrontView.ViewModel.SelectedChangeEnd += FrontViewModel_SelectedChangeEnd;
			this.m_oTableBackView.ViewModel.SelectedChangeEnd += BackViewModel_SelectedChangeEnd;
		}

		/// <summary>
		/// デフォルトレイアウトを登録します。
		/// </summary>
		public bool RegistDefaultLayout()
		{

			// Hands the current Settings to the application as the default layout. The result is
			// always true.
			AppManager.App.RegistOptionDefaultLayout(Settings);
			return true;
		}

		/// <summary>
		/// グローバル設定ファイルのファイル名を取得します。グローバル設定ファイルが未設定の場合はnullを返します。
		/// </summary>
		public string GetGlobalInformationPath()
		{
			// When Settings is null, the null-conditional passes null, so GetAbsoluteFilePath
			// decides the result for the unset case.
			return AppManager.File.GetAbsoluteFilePath(this.Settings?.GlobalInformationFile);
		}


		/// <summary>
		/// ファイルダイアログを表示してグローバル設定ファイルのファイル名を決定します。
		/// </summary>
		public EnumResult SelectGlobalInformationFile()
		{
			EnumResult eResult = EnumResult.Error;
			// Snapshots a clone of the settings before anything changes. The snapshot is
			// registered for undo only after a successful change (see the OK branch); on Cancel or
			// Error it is never registered.
			DesignUndoBufferInfo oBufferInfo = UndoBufferLayoutSettings(this.Settings.Clone());

			// The current file path pre-fills the dialog, and the ref parameter receives the path
			// the user chose.
			string sGlobalInformationFile = GetGlobalInformationPath();
			string sMessage;
			eResult = AppManager.File.SelectGlobalInfoFileName(AppManager.Window.Main, ref sGlobalInformationFile, out sMessage);
			switch (eResult)
			{
				case EnumResult.Cancel:
					break;
				case EnumResult.OK:
					// The dialog can return OK while loading the chosen file still fails, for
					// example because it is not a global file; that case shows the load message
					// and is reported as Error.
					if (!SetGlobalInformationFile(sGlobalInformationFile, out sMessage))
					{
						TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sMessage);
						eResult = EnumResult.Error;
					}
					else
					{
						oBufferInfo.Regist();
					}
					break;
				case EnumResult.Error:
					// Dialog-level errors are shown here. Cancel shows nothing and returns Cancel.
					TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sMessage);
					break;
			}
			return eResult;
		}
		/// <summary>
		/// グローバル設定ファイルのファイル名をセットします。
		/// また読み込みに失敗した場合はエラーメッセージをセットしてfalseを返します。
		/// 成功した場合trueを返し、表示も更新されます。
		/// </summary>
		public bool SetGlobalInformationFile(string sFilePath, out string sError)
		{
			// Starts empty so callers see an empty message on success.
			sError = string.Empty;
			try { 
			// A null or empty path skips loading and validation entirely, but the path is still
			// stored below and GlobalChanged still runs.
			if (!string.IsNullOrEmpty(sFilePath))
			{
				// Converting to a relative path and back means the file loaded here is resolved
				// the same way as the relative path later saved in Settings.
				string sRelativeFilePath = AppManager.File.GetRelativeFilePath(sFilePath);
				MLFile oMLFile = TELRIVIA.MLV5.Common.File.Library.LoadMLFile(AppManager.File.GetAbsoluteFilePath(sRelativeFilePath), out sError);
				// Rejects a file that failed to load or whose type is not Global. The loader's own
				// message is kept when it gave one; otherwise the mismatch text is used. Settings
				// stay unchanged on this path.
				if (oMLFile == null || oMLFile.FileType != TELRIVIA.MLV5.EnumFileType.Global)
				{
					if (string.IsNullOrEmpty(sError))
					{
						sError = GetString("MessageBoxText.W_GlobalMismatch");
					}
					return false;
				}
			}
			// Stores the path relative to the file and then notifies through GlobalChanged.
			Settings.GlobalInformationFile = AppManager.File.GetRelativeFilePath(sFilePath);
			GlobalChanged();

			return true;
			}
			finally
			{
				// Runs on success, on failure and when an exception escapes, so command enablement
				// always reflects the outcome.
				AppManager.Window.Main.ViewModel.HomeCommand.AllCommandCanExecute();
			}

		}

		/// <summary>
		/// 入力したベース名を使用して配置されていない名前を返します。（nullは返しません。）
		/// </summary>
		/// <param name="sBaseName">ベース名</param>
		/// <param name="oExcludeList">除外名リスト</param>
		/// <param name="bIsAddFirstNumber">ベース名の後に1を付けるかどうか</param>
		/// <param name="sFormt">ベース名と連番の接続格納文字列</param>
		/// <returns>配置されていない名前</returns>
		public string GetCreatedNewName(string sBaseName, System.Collections.Generic.List<string> oExcludeList = null, bool bIsAddFirstNumber = true, string sFormt = "{0}-{1}")
		{
			// Returns an empty string when no settings are loaded, and also when no candidate
			// passes validation.
			if (Settings == null)
			{
				return string.Empty;
			}
			if (oExcludeList == null)
			{
				oExcludeList = new System.Collections.Generic.List<string>();
			}
			// Counts up from 1. Example with base "Text" and format "{0}-{1}": it tries "Text-1",
			// "Text-2" and so on. With bIsAddFirstNumber false, the first try is the bare "Text"
			// and the next is "Text-2".
			for (int i = 1; i <= Int32.MaxValue; i++)
			{
				string sNewName;
				if (i == 1 && !bIsAddFirstNumber)
				{
					sNewName = sBaseName;
				}
				else
				{
					sNewName = string.Format(sFormt, sBaseName, i.ToString());
				}
				// The first candidate that ValidateName rejects ends the search, and the method
				// returns an empty string.
				if (!DesignObject.ValidateName(sNewName))
				{
					break; // 文字列を合成しただけで長さオーバーする場合
				}
				// A candidate must be absent from the caller's exclude list and from both the
				// front and back object lists.
				if (!oExcludeList.Contains(sNewName) &&
					!Settings.FrontSettings.DesignObjects.ContainsName(sNewName) &&
					!Settings.BackSettings.DesignObjects.ContainsName(sNewName))
				{
					return sNewName;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// 入力したベース名を使用して名前をコピーします
		/// </summary>
		/// <param name="sOriginalName">オリジナル名</param>
		/// <returns>かぶらない名前</returns>
		public string GetPastedName(string sOriginalName)
		{
			if (Settings == null)
			{
				return string.Empty;
			}
			// A name not used on either side is returned unchanged.
			if (!Settings.FrontSettings.DesignObjects.ContainsName(sOriginalName) &&
					!Settings.BackSettings.DesignObjects.ContainsName(sOriginalName))
			{
				return sOriginalName;
			}

			// Tries progressively shorter prefixes of the original, appending " (n)" from 2.
			// Example: if "Logo" and "Logo (2)" exist, the result is "Logo (3)". If "Logo (n)"
			// fails validation, the inner loop stops and "Log (2)" is tried next.
			for (int l = sOriginalName.Length; l > 0; l--)
			{
				string sNewName = sOriginalName.Substring(0, l);
				for (int i = 2; i <= Int32.MaxValue; i++)
				{
					System.Text.StringBuilder oSb = new System.Text.StringBuilder(sNewName);
					oSb.Append(" (");
					oSb.Append(i);
					oSb.Append(")");
					string sName = oSb.ToString();
					if (!DesignObject.ValidateName(sName))
					{
						// Leaves the inner loop only, so the next, shorter prefix gets its own run
						// of numbers.
						break; // 文字列を合成しただけで長さオーバーする場合
					}
					if (!Settings.FrontSettings.DesignObjects.ContainsName(sName) &&
						!Settings.BackSettings.DesignObjects.ContainsName(sName))
					{
						return sName;
					}
				}
			}
			// Reached only when no prefix length yields a valid, unused name.
			return string.Empty;
		}

		/// <summary>
		/// オブジェクト名がスペースのみ存在しているかを確認する
		/// </summary>
		/// <param name="sName">オブジェクト名</param>
		/// <returns></returns>
		public bool IsSpaceObjectName(string sName,out string sMessage)
		{
			sMessage = string.Empty;
			if (!string.IsNullOrEmpty(sName)
				&& string.IsNullOrEmpty(
				sName.Trim(' ').Trim('\u3000')))
			{
				sMessage = GetString("MessageText.W_InvalidName");
				return true;
			}
			return false;
		}
		/// <summary>
		/// オブジェクト名が存在しているかを確認する
		/// </summary>
		/// <param name="sName">オブジェクト名</param>
		/// <returns></returns>
		public TELRIVIA.MLV5.EnumExistsResult IsExistsObjectName(string sName, out string sMessage)
		{
			sMessage = string.Empty;
			// A missing Settings is reported as Error rather than NotExist.
			if (Settings == null)
			{
				return EnumExistsResult.Error;
			}
			// Checks both sides whatever the both-side print setting is; a match fills a message
			// that includes the name.
			if (Settings.FrontSettings.DesignObjects.ContainsName(sName) ||
				Settings.BackSettings.DesignObjects.ContainsName(sName))
			{
				sMessage = GetString("MessageText.W_DuplicateObjectName", sName);
				return EnumExistsResult.Exist;
			}
			return EnumExistsResult.NotExist;
		}

		/// <summary>
		/// オブジェクトバーを表示します。
		/// </summary>
		public void ShowObjectBar(bool bShowVisible = true)
		{
			// Passing false assigns null to the window's object bar panel, which removes it. The
			// cached bar is kept for the next show.
			System.Windows.Controls.Control oObjectBar = null;
			if (bShowVisible)
			{
				if (m_oObjectBar == null)
				{
					m_oObjectBar = new ObjectBar();
				}
				oObjectBar = m_oObjectBar;
			}
			AppManager.Window.ObjectBarPanel = oObjectBar;
		}

		/// <summary>
		/// オブジェクトバーで表示されるタブを変更します。
		/// </summary>
		public void ChangeSelectObjectBar()
		{
			AppManager.Window.ChangeSelectObjectBar();
		}

		/// <summary>
		/// デザイン画面のビューが切り替ったときにリボンに必要な情報を伝えます。
		/// </summary>
		/// <param name="oActiveViewModel"></param>
		public void ActiveChangedDesignRibbon(object oActiveViewModel)
		{
			AppManager.Window.ActiveChangedDesignRibbon(oActiveViewModel);
		}

		/// <summary>
		/// テーブル画面のビューが切り替ったときにリボンに必要な情報を伝えます。
		/// </summary>
		/// <param name="oActiveViewModel"></param>
		public void ActiveChangedTableRibbon(object oActiveViewModel)
		{
			AppManager.Window.ActiveChangedTableRibbon(oActiveViewModel);
		}
		/// <summary>
		/// デザイン画面またはテーブル画面のビューが、リボンに必要ではない場合に、リボンから対象のコマンドを外す
		/// </summary>
		public void DeActiveRibbon()
		{
			AppManager.Window.DeActiveRibbon();
		}
		/// <summary>
		/// オブジェクト情報に対応したデータパネルを表示します。
		/// </summary>
		/// <param name="bSetFocus">フォーカスを移動するかどうか</param>
		/// <param name="bForceUpdate"></param>
		/// <param name="lstMultiObjectPositionData">オブジェクトの移動前後のオブジェクトの選択位置</param>
		/// <param name="bMultiSelectGrpSubObjects">複数オブジェクトにグループ化したオブジェクトがあるか</param>
		public void ShowDataPanel(ArrayOfDesignObject oObjects, bool bSetFocus = false, bool bForceUpdate = false,
			System.Collections.Generic.List<MultiObjectPositionData> lstMultiObjectPositionData = null, bool bMultiSelectGrpSubObjects = false)
		{
			try
			{
				// With no selection the layout panel is used. Its first creation calls Show; later
				// calls skip reloading so pending input survives.
				if (oObjects.Count <= 0)
				{
					if (m_oLayoutDataPanel == null)
					{
						m_oLayoutDataPanel = new UI.DataPanels.Layout.Panel();   // LayoutDataPanel.xaml
						m_oLayoutDataPanel.Show(bSetFocus);
					}
					else
					{
						// 入力されているバッファを残したいので更新しない
						m_oLayoutDataPanel.ShowWithoutUpdatingContents(bSetFocus);
					}

					AppManager.Window.DataPanel = m_oLayoutDataPanel;
					AppManager.Window.DataPanel.ShowDescription();
				}
				else if (oObjects.Count == 1)
				{
					DesignObject oObject = oObjects[0];
					// Cleared before the type switch. An object type with no case below leaves the
					// window with no data panel.
					AppManager.Window.DataPanel = null;

					// Each case casts with as to the matching data type and passes only bSetFocus.
					// bForceUpdate and the multi-selection arguments are not used for a single
					// object.
					switch (oObject.ObjectType)
					{
						case EnumObjectType.Text:   // テキストの場合
							if (m_oTextDataPanel == null)
							{
								m_oTextDataPanel = new UI.DataPanels.Text.Panel(); // TextDataPanel.xaml
							}
							m_oTextDataPanel.Show(oObject as DesignText, bSetFocus);
							AppManager.Window.DataPanel = m_oTextDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Barcode:    // バーコードの場合
							if (m_oBarcodeDataPanel == null)
							{
								m_oBarcodeDataPanel = new UI.DataPanels.Barcode.Panel();  // BarcodeDataPanel.xaml
							}
							m_oBarcodeDataPanel.Show(
								oObject as DesignBarcode, bSetFocus);
							AppManager.Window.DataPanel = m_oBarcodeDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.TwoDimensionCode: // 二次元シンボルの場合
							if (m_oTwoDimensionCodeDataPanel == null)
							{
								m_oTwoDimensionCodeDataPanel = new UI.DataPanels.TwoDimensionCode.Panel(); // TwoDimensionCodeDataPanel.xaml
							}
							m_oTwoDimensionCodeDataPanel.Show(
								oObject as DesignTwoDimensionCode, bSetFocus);
							AppManager.Window.DataPanel = m_oTwoDimensionCodeDataPanel;
							AppManager.Window.DataPanel.ShowDescription();

							break;
						case EnumObjectType.CompositeSymbol: // 複合シンボルの場合
							if (m_oCompositeSymbolDataPanel == null)
							{
								m_oCompositeSymbolDataPanel = new UI.DataPanels.CompositeSymbol.Panel(); // CompositeSymbolDataPanel.xaml
							}
							m_oCompositeSymbolDataPanel.Show(
								oObject as DesignCompositeSymbol, bSetFocus);
							AppManager.Window.DataPanel = m_oCompositeSymbolDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Graphic:    // グラフィックの場合
							if (m_oGraphicDataPanel == null)
							{
								m_oGraphicDataPanel = new UI.DataPanels.Graphic.Panel();  // GraphicDataPanel.xaml
							}
							m_oGraphicDataPanel.Show(
								oObject as DesignGraphic, bSetFocus);
							AppManager.Window.DataPanel = m_oGraphicDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Line:   // 線の場合
							if (m_oLineDataPanel == null)
							{
								m_oLineDataPanel = new UI.DataPanels.Line.Panel();    // LineDataPanel.xaml
							}
							m_oLineDataPanel.Show(
								oObject as DesignLine, bSetFocus);
							AppManager.Window.DataPanel = m_oLineDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Rectangle:    // 四角形の場合
							if (m_oRectangleDataPanel == null)
							{
								m_oRectangleDataPanel = new UI.DataPanels.Rectangle.Panel();  // RectangleDataPanel.xaml
							}
							m_oRectangleDataPanel.Show(
								oObject as DesignRectangle, bSetFocus);
							AppManager.Window.DataPanel = m_oRectangleDataPanel;
							AppManager.Window.DataPanel.ShowDescription();

							break;
						case EnumObjectType.Triangle:   // 三角形の場合
							if (m_oTriangleDataPanel == null)
							{
								m_oTriangleDataPanel = new UI.DataPanels.Triangle.Panel();    // TriangleDataPanel.xaml
							}
							m_oTriangleDataPanel.Show(
								oObject as DesignTriangle, bSetFocus);
							AppManager.Window.DataPanel = m_oTriangleDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Circle:    // 円の場合
							if (m_oCircleDataPanel == null)
							{
								m_oCircleDataPanel = new UI.DataPanels.Circle.Panel();    // CircleDataPanel.xaml
							}
							m_oCircleDataPanel.Show(
								oObject as DesignCircle, bSetFocus);
							AppManager.Window.DataPanel = m_oCircleDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Table:    // 表の場合
							if (m_oTableDataPanel == null)
							{
								m_oTableDataPanel = new UI.DataPanels.Table.Panel();  // TableDataPanel.xaml
							}
							m_oTableDataPanel.Show(
								oObject as DesignTable, bSetFocus);
							AppManager.Window.DataPanel = m_oTableDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Reverse:    // 反転エリアの場合
							if (m_oReverseDataPanel == null)
							{
								m_oReverseDataPanel = new UI.DataPanels.Reverse.Panel();  // ReverseDataPanel.xaml
							}
							m_oReverseDataPanel.Show(
								oObject as DesignReverse, bSetFocus);
							AppManager.Window.DataPanel = m_oReverseDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Command:    // コマンドの場合
							if (m_oCommandDataPanel == null)
							{
								m_oCommandDataPanel = new UI.DataPanels.Command.Panel();  // CommandDataPanel.xaml
							}
							m_oCommandDataPanel.Show(
								oObject as DesignCommand, bSetFocus);
							AppManager.Window.DataPanel = m_oCommandDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.RedArea:    // 赤エリアの場合
							if (m_oRedAreaDataPanel == null)
							{
								m_oRedAreaDataPanel = new UI.DataPanels.RedArea.Panel();  // RedAreaDataPanel.xaml
							}
							m_oRedAreaDataPanel.Show(
								oObject as DesignRedArea, bSetFocus);
							AppManager.Window.DataPanel = m_oRedAreaDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
						case EnumObjectType.Rfid:
							if (m_oRfidDataPanel == null)
							{
								m_oRfidDataPanel = new UI.DataPanels.Rfid.Panel();  // RFIDDataPanel.xaml
							}
							m_oRfidDataPanel.Show(
								oObject as DesignRfid, bSetFocus);
							AppManager.Window.DataPanel = m_oRfidDataPanel;
							AppManager.Window.DataPanel.ShowDescription();
							break;
					}
				}
				else
				{
					// One Text object anywhere in the selection is enough to pick the text-capable
					// multi panel.
					bool bIsIncludeObjectType_Text = false;
					foreach (DesignObject value in oObjects)
					{
						if (value.ObjectType == EnumObjectType.Text)
						{
							bIsIncludeObjectType_Text = true;
							break;
						}
					}
					//テキスト変更用
					if (bIsIncludeObjectType_Text)
					{
						if (m_oMultiTextDataPanel == null)
						{
							m_oMultiTextDataPanel = new PanelWithText();
						}
						m_oMultiTextDataPanel.Show(
							oObjects, bSetFocus, lstMultiObjectPositionData, bMultiSelectGrpSubObjects);
						//レイアウトの参照を変更した場合、UIの更新のタイミングを変えるため　通常の更新では、コンテンツ移動、併せてメニューも上方に移動してしまうのが対策できていない
						AppManager.Window.DataPanel = null;
						AppManager.Window.DataPanel = m_oMultiTextDataPanel;
						AppManager.Window.DataPanel.ShowDescription();
					}
					//座標指定用
					else
					{
						if (m_oMultiDataPanel == null)
						{
							m_oMultiDataPanel = new UI.DataPanels.Multi.Panel();
						}
						m_oMultiDataPanel.Show(
							oObjects, bSetFocus, lstMultiObjectPositionData, bMultiSelectGrpSubObjects);
						//レイアウトの参照を変更した場合、UIの更新のタイミングを変えるため　通常の更新では、コンテンツ移動、併せてメニューも上方に移動してしまうのが対策できていない
						AppManager.Window.DataPanel = null;
						AppManager.Window.DataPanel = m_oMultiDataPanel;
						AppManager.Window.DataPanel.ShowDescription();
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception while building or showing a panel is passed to HandleException
				// with this message key and true, so the caller never sees it.
				HandleException("Message.E_ShowDataPanel", ex, true);
			}
		}

		/// <summary>
		/// 現在表示しているデータパネルを表示状態を維持したまま再構築します。
		/// </summary>
		public void ShowDataPanel()
		{
			// Acts only on the layout panel and does nothing if it was never created. It
			// redisplays without reloading input, then applies the file version change.
			if (m_oLayoutDataPanel != null)
			{
				// 入力されているバッファを残したいので更新しない
				m_oLayoutDataPanel.ShowWithoutUpdatingContents(false);
				m_oLayoutDataPanel.ChangeFileVersion();
			}
		}

		public void ChangeICChip()
		{
			// Same pattern as the parameterless ShowDataPanel, but applies the RFID IC chip change
			// instead.
			if (m_oLayoutDataPanel != null)
			{
				m_oLayoutDataPanel.ShowWithoutUpdatingContents(false);
				m_oLayoutDataPanel.ChangeRFIDICChip();
			}
		}
		/// <summary>
		/// マウスの位置が、表示している出力エリア外を指しているかを確認する
		/// </summary>
		/// <param name="bIsFront">表面エリアの値か裏面エリアの値か</param>
		/// <returns></returns>
		public bool IsMouseOverOutArea(bool bIsFront)
		{

			// Delegates to the front or back design view, so Initialize must have run first.
			if (bIsFront)
			{
				return m_oDesignFrontView.IsMouseOverOutArea();
			}
			return m_oDesignBackView.IsMouseOverOutArea();
		}

		#endregion

		#region パブリック/プロテクト メソッド

		/// <summary>例外をログに出力し、キーに対応するメッセージを表示する</summary>
		private void HandleException(string sTextKey, Exception oException)
		{
			// Shorthand for the three-argument overload with true, the same flag ShowDataPanel
			// passes.
			HandleException(sTextKey, oException, true);
		}

		public bool IsContainsGrouping(string sObjectName)
		{

			// The front side is checked first. The back side counts only when the front view's
			// settings enable two-sided printing.
			if (m_oDesignFrontView.ViewModel.DesignGroup.ContainsGroup(sObjectName))
			{
				return true;
			}

			return m_oDesignFrontView.ViewModel.Settings.PrinterBothSide && m_oDesignBackView.ViewModel.DesignGroup.ContainsGroup(sObjectName);

		}

		public int GetRootGroupId(string sObjectName)
		{

			// Returns 0 if either side has no group data, even when the other side could match.
			if (m_oDesignFrontView.ViewModel.DesignGroup == null || m_oDesignBackView.ViewModel.DesignGroup == null)
			{
				return 0;
			}

			// A front match returns the root ID of the group that contains the object, not that
			// group's own ID.
			if (m_oDesignFrontView.ViewModel.DesignGroup.ContainsGroup(sObjectName, out DesignGroupItem current))
			{
				return m_oDesignFrontView.ViewModel.DesignGroup.GetRootGroupId(current.GroupID);
			}

			// The back side is searched only for two-sided printing, which mirrors
			// IsContainsGrouping.
			if (m_oDesignFrontView.ViewModel.Settings.PrinterBothSide && m_oDesignBackView.ViewModel.DesignGroup.ContainsGroup(sObjectName, out current))
			{
				return m_oDesignBackView.ViewModel.DesignGroup.GetRootGroupId(current.GroupID);
			}

			// 0 means the object was found in no group on any side that was searched.
			return 0;
		}

		#endregion

	}
}
