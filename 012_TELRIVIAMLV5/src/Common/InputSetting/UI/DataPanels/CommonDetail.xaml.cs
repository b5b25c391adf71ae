/*
 * A WPF user control that edits the shared detail settings of either an input data item or a
 * button data item, decided by which constructor is used. Each constructor records the object
 * type, title and parent panel, then sets DataContext to the parent panel's Data. Every edit
 * follows a snapshot-then-report pair: a handler first clones the current data into an undo
 * buffer, and a later handler passes that buffer and the live data to
 * Manager.InputSetting.SettingChanged, but only once the first Loaded event has finished. Keyboard
 * focus shows a titled description in the parent panel. The input guide and tooltip popups edit
 * copies of the data's values and write them back only on a valid OK.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels
{
	/// <summary>
	/// CommonDetail.xaml の相互作用ロジック
	/// </summary>
	public partial class CommonDetail : DataPanelContentBase
	{

		#region 属性

		// データコンテキストの変更状態管理をするメンバ変数
		private bool m_bInitialLoad = false;
		/// <summary>
		/// Set to false whenever the data context changes and to true at the end of every Loaded
		/// event.
		/// </summary>
		private bool m_bDataContextChanged = false;
		// 入力データもしくはボタンデータのいずれかをとるかを示すメンバ変数
		private EnumInputObjectType m_eMyObjectType;
		// 入力の親パネルのデータモデル
		private TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.Panel m_oInputParentPanel;
		// アンドゥ用のバッファとして使用する入力データインスタンス
		private TELRIVIA.MLV5.Common.Input.Data.Input m_oInputUndoBuffer;
		// ボタンの親パネルのデータモデル
		private TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.Panel m_oButtonParentPanel;
		// アンドゥ用のバッファとして使用するボタンデータインスタンス
		private TELRIVIA.MLV5.Common.Input.Data.Button m_oButtonUndoBuffer;

		// ポップアップ内の検証済みフラグ
		private bool m_bIsPopupDataInvalid = false;

		/// <summary>
		/// タイトル（属性）
		/// </summary>
		private static readonly DependencyProperty PanelTitleProperty
			= DependencyProperty.Register("PanelTitle"
										, typeof(string)
										, typeof(CommonDetail)
										, new PropertyMetadata(string.Empty));

		/// <summary>
		/// リソースキー定数
		/// </summary>
		private class Const
		{
			/// <summary>
			/// Resource keys passed to GetString. Each nested struct is a Title/Content pair used
			/// for the description shown when one control gains keyboard focus.
			/// </summary>
			public struct ResourceKeys
			{
				public struct Description
				{
					public struct PrintAfterRemoved
					{
						public const string Title = "Description.PrintAfterRemoved.Title";
						public const string Content = "Description.PrintAfterRemoved.Content";
					}

					public struct HistorySave
					{
						public const string Title = "Description.HistorySave.Title";
						public const string Content = "Description.HistorySave.Content";
					}

					public struct IMEStart
					{
						public const string Title = "Description.IMEStart.Title";
						public const string Content = "Description.IMEStart.Content";
					}

					/// <summary>
					/// Used instead of the SortingCutHeaderTailKey pair when the design settings'
					/// device type is ColorPrinter.
					/// </summary>
					public struct HeaderTailKey
					{
						public const string Title = "Description.HeaderTailKey.Title";
						public const string Content = "Description.HeaderTailKey.Content";
					}

					public struct InputGuide
					{
						public const string Title = "Description.InputGuide.Title";
						public const string Content = "Description.InputGuide.Content";
					}

					public struct ToolTip
					{
						public const string Title = "Description.ToolTip.Title";
						public const string Content = "Description.ToolTip.Content";
					}

					/// <summary>
					/// Used for the same checkbox when the device type is not ColorPrinter or the
					/// file settings are missing.
					/// </summary>
					public struct SortingCutHeaderTailKey
					{
						public const string Title = "Description.SortingCutHeaderTailKey.Title";
						public const string Content = "Description.SortingCutHeaderTailKey.Content";
					}
				}
			}
		}

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 入力の基本設定コンテンツ生成入力データモデルの場合
		/// </summary>
		/// <param name="oParentPanel">入力パネルデータ</param>
		public CommonDetail(TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.Panel oParentPanel)
			: base(oParentPanel)
		{
			// InitializeComponent must run first because it creates the named controls the rest of
			// the class reads.
			InitializeComponent();
			this.m_eMyObjectType = oParentPanel.Data.InputObjectType;
			this.PanelTitle = oParentPanel.Title;
			this.m_oInputParentPanel = oParentPanel;
			// Assigned after the object type and parent panel are stored, so the data context
			// change handler sees the correct type when it clones the undo buffer.
			this.DataContext = oParentPanel.Data;
		}

		/// <summary>
		/// ボタンの基本設定コンテンツ生成ボタンデータモデルの場合
		/// </summary>
		/// <param name="oParentPanel">ボタンパネルデータ</param>
		public CommonDetail(TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.Panel oParentPanel)
			: base(oParentPanel)
		{
			InitializeComponent();
			// Runs before DataContext is set so that the four checkboxes and the input guide popup
			// are not bound against button data. The input guide popup handlers throw for the
			// Button type.
			ClearPrintAfterRemovedBinding();
			ClearHistorySaveBinding();
			ClearIMEStartBinding();
			ClearSortingCutHeaderTailKeyBinding();
			ClearInputGuidBinding();
			this.m_eMyObjectType = oParentPanel.Data.InputObjectType;
			this.PanelTitle = oParentPanel.Title;
			this.m_oButtonParentPanel = oParentPanel;
			this.DataContext = oParentPanel.Data;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 入力データにするかボタンにするかを示すプロパティ
		/// </summary>
		private EnumInputObjectType MyObjectType
		{
			// Fixed at construction. The switches in this class throw InvalidOperationException
			// for any value they do not handle.
			get { return this.m_eMyObjectType; }
		}

		/// <summary>
		/// タイトル
		/// </summary>
		private string PanelTitle
		{
			// The `as` cast gives null if the stored value is not a string. The registered default
			// is string.Empty.
			get { return this.GetValue(PanelTitleProperty) as string; }
			set { this.SetValue(PanelTitleProperty, value); }
		}

		/// <summary>
		/// 入力の親パネルモデル
		/// </summary>
		private TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.Panel InputParentPanel
		{
			get { return this.m_oInputParentPanel; }
		}

		/// <summary>
		/// このコントロールが処理する入力データ
		/// </summary>
		private TELRIVIA.MLV5.Common.Input.Data.Input MyInputData
		{
			get
			{
				// Null when DataContext is null or is a button. Every caller checks for null
				// before using the result.
				TELRIVIA.MLV5.Common.Input.Data.Input oInput = this.DataContext as TELRIVIA.MLV5.Common.Input.Data.Input;
				return oInput;
			}
		}

		/// <summary>
		/// ボタンの親パネルモデル
		/// </summary>
		private TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button.Panel ButtonParentPanel
		{
			get { return this.m_oButtonParentPanel; }
		}

		/// <summary>
		/// このコントロールが処理するボタンデータ
		/// </summary>
		private TELRIVIA.MLV5.Common.Input.Data.Button MyButtonData
		{
			get
			{
				TELRIVIA.MLV5.Common.Input.Data.Button oButton = this.DataContext as TELRIVIA.MLV5.Common.Input.Data.Button;
				return oButton;
			}
		}

		/// <summary>
		/// ポップアップ内の検証済みフラグ
		/// </summary>
		private bool IsPopupDataInvalid
		{
			// True only between an OK that failed validation and the next opening of a popup.
			// While it is set, the opening handler keeps the popup's current content instead of
			// reloading it from the data.
			get { return this.m_bIsPopupDataInvalid; }

			set
			{
				// The comparison only avoids a redundant write. Both values end up the same either
				// way.
				if (value != this.m_bIsPopupDataInvalid)
				{
					this.m_bIsPopupDataInvalid = value;
				}
			}
		}

		#endregion

		#region パネル操作

		/// <summary>
		/// Forwards to the parent panel matching the object type. Only one parent field is set by
		/// each constructor; a null parent is silently skipped.
		/// </summary>
		private void ShowDescription(string sTitle, string sDescription)
		{
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.InputParentPanel != null)
					{
						this.InputParentPanel.ShowDescription(sTitle, sDescription);
					}
					break;
				case EnumInputObjectType.Button:
					if (this.ButtonParentPanel != null)
					{
						this.ButtonParentPanel.ShowDescription(sTitle, sDescription);
					}
					break;
				default:
					throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// Called when focus leaves a control. Forwards to the parent's parameterless overload.
		/// </summary>
		private void ShowDescription()
		{
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.InputParentPanel != null)
					{
						this.InputParentPanel.ShowDescription();
					}
					break;
				case EnumInputObjectType.Button:
					if (this.ButtonParentPanel != null)
					{
						this.ButtonParentPanel.ShowDescription();
					}
					break;
				default:
					throw new System.InvalidOperationException();
			}
		}

		#endregion

		#region データ操作

		/// <summary>
		/// 入力データのアンドゥ用バッファ生成
		/// </summary>
		private void CloneToBuffer()
		{
			// Takes the snapshot that NotifySourceDataChanged later reports as the prior state.
			// The buffer keeps this value until the next clone. Because of the `as` cast, it
			// becomes null if Clone returns another type.
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.MyInputData != null)
					{
						this.m_oInputUndoBuffer = this.MyInputData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
					}
					break;
				case EnumInputObjectType.Button:
					if (this.MyButtonData != null)
					{
						this.m_oButtonUndoBuffer = this.MyButtonData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Button;
					}
					break;
				default:
					throw new System.InvalidOperationException();
			}
		}

		/// <summary>
		/// 入力データ/ボタンデータ変更通知
		/// </summary>
		private void NotifySourceDataChanged()
		{
			// Changes are not reported until UserControlLoaded has finished at least once.
			if (!this.m_bInitialLoad)
			{
				return;
			}
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					// Reporting is also suppressed while the parent panel is replacing the data
					// context.
					if (this.MyInputData != null &&
						this.InputParentPanel != null &&
						this.InputParentPanel.UpdatingDataContext == false)
					{
						// Passes the snapshot taken before the edit together with the live,
						// already-edited data object.
						Manager.InputSetting.SettingChanged(this.m_oInputUndoBuffer, this.MyInputData);
					}
					break;
				case EnumInputObjectType.Button:
					if (this.MyButtonData != null &&
						this.ButtonParentPanel != null &&
						this.ButtonParentPanel.UpdatingDataContext == false)
					{
						Manager.InputSetting.SettingChanged(this.m_oButtonUndoBuffer, this.MyButtonData);
					}
					break;
				default:
					throw new System.InvalidOperationException();
			}
		}

		#endregion

		#region バインディング操作

		/// <summary>
		/// 削除物の印刷についてバインディングクリア
		/// </summary>
		private void ClearPrintAfterRemovedBinding()
		{
			// Clears only an existing binding on IsChecked. The same pattern is repeated for each
			// control below.
			if (System.Windows.Data.BindingOperations.IsDataBound(this.chkPrintAfterRemoved, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)) { System.Windows.Data.BindingOperations.ClearBinding(this.chkPrintAfterRemoved, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty); }
		}

		/// <summary>
		/// 履歴保存についてバインディングクリア
		/// </summary>
		private void ClearHistorySaveBinding()
		{
			if (System.Windows.Data.BindingOperations.IsDataBound(this.chkHistorySave, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)) { System.Windows.Data.BindingOperations.ClearBinding(this.chkHistorySave, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty); }
		}

		/// <summary>
		/// IME起動の変更についてバインディングクリア
		/// </summary>
		private void ClearIMEStartBinding()
		{
			if (System.Windows.Data.BindingOperations.IsDataBound(this.chkIMEStart, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)) { System.Windows.Data.BindingOperations.ClearBinding(this.chkIMEStart, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty); }
		}

		/// <summary>
		/// 並べ替え削り・ヘッダーテールキーについてバインディングクリア
		/// </summary>
		private void ClearSortingCutHeaderTailKeyBinding()
		{
			if (System.Windows.Data.BindingOperations.IsDataBound(this.chkSortingCutHeaderTailKey, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)) { System.Windows.Data.BindingOperations.ClearBinding(this.chkSortingCutHeaderTailKey, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty); }
		}

		/// <summary>
		/// 入力ガイドについてバインディングクリア
		/// </summary>
		private void ClearInputGuidBinding()
		{
			// The input guide popup is a DevExpress editor, so its binding is on
			// BaseEdit.EditValueProperty rather than IsChecked.
			if (System.Windows.Data.BindingOperations.IsDataBound(this.popInputGuid, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty)) { System.Windows.Data.BindingOperations.ClearBinding(this.popInputGuid, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty); }
		}

		#endregion

		#region イベント：ページ自体

		// ページがロードされた時
		private void UserControlLoaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// On the first load, null data returns early. The finally block still runs, so the
				// load is marked done and only the caption update is skipped. On later loads the
				// check is skipped entirely.
				if (!this.m_bInitialLoad)
				{
					switch (this.MyObjectType)
					{
						case EnumInputObjectType.Input:
							if (this.MyInputData == null)
							{
								return;
							}
							break;

						case EnumInputObjectType.Button:
							if (this.MyButtonData == null)
							{
								return;
							}
							break;

						default:
							throw new System.InvalidOperationException();
					}
				}
				// If any link in the File/MLFile/DesignSettings chain is null, the
				// non-ColorPrinter caption is used.
				if (Manager.File != null && Manager.File.MLFile != null && Manager.File.MLFile.DesignSettings != null && Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
				{
					// 並べ替え削り・ヘッダーテールキーの文言を変更
					chkSortingCutHeaderTailKey.Content = GetString("ChkHeaderTailKey.Content");
				}
				else
				{
					// 並べ替え削り・ヘッダーテールキーの文言を変更
					chkSortingCutHeaderTailKey.Content = GetString("ChkSortingCutHeaderTailKey.Content");
				}
			}
			finally
			{
				// Runs even when an exception escapes, so change reporting is enabled after the
				// first load whatever happens.
				this.m_bInitialLoad = true;
				this.m_bDataContextChanged = true;
			}
		}

		// フォーカス移動
		private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
		{

			// NewValue is true when focus moves into the sender. Each branch fetches a title and a
			// content string, passing PanelTitle as an extra argument to GetString for the
			// content.
			if ((bool)e.NewValue)
			{
				if (sender == this.chkPrintAfterRemoved)
				{
					string sTitle = GetString(Const.ResourceKeys.Description.PrintAfterRemoved.Title);
					string sDescription = this.GetString(Const.ResourceKeys.Description.PrintAfterRemoved.Content, this.PanelTitle);
					this.ShowDescription(sTitle, sDescription);
				}
				else if (sender == this.chkHistorySave)
				{
					string sTitle = GetString(Const.ResourceKeys.Description.HistorySave.Title);
					string sDescription = this.GetString(Const.ResourceKeys.Description.HistorySave.Content, this.PanelTitle);
					this.ShowDescription(sTitle, sDescription);
				}
				else if (sender == this.chkIMEStart)
				{
					string sTitle = GetString(Const.ResourceKeys.Description.IMEStart.Title);
					string sDescription = this.GetString(Const.ResourceKeys.Description.IMEStart.Content, this.PanelTitle);
					this.ShowDescription(sTitle, sDescription);
				}
				else if (sender == this.chkSortingCutHeaderTailKey)
				{
					// Same device check as in UserControlLoaded, so the description matches the
					// caption shown on the checkbox.
					if (Manager.File != null && Manager.File.MLFile != null && Manager.File.MLFile.DesignSettings != null && Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
					{
						string sTitle = GetString(Const.ResourceKeys.Description.HeaderTailKey.Title);
						string sDescription = this.GetString(Const.ResourceKeys.Description.HeaderTailKey.Content, this.PanelTitle);
						this.ShowDescription(sTitle, sDescription);
					}
					else
					{
						string sTitle = GetString(Const.ResourceKeys.Description.SortingCutHeaderTailKey.Title);
						string sDescription = this.GetString(Const.ResourceKeys.Description.SortingCutHeaderTailKey.Content, this.PanelTitle);
						this.ShowDescription(sTitle, sDescription);
					}
				}
				else if (sender == this.popInputGuid)
				{
					string sTitle = GetString(Const.ResourceKeys.Description.InputGuide.Title);
					string sDescription = this.GetString(Const.ResourceKeys.Description.InputGuide.Content, this.PanelTitle);
					this.ShowDescription(sTitle, sDescription);
				}
				else if (sender == this.popToolTip)
				{
					string sTitle = GetString(Const.ResourceKeys.Description.ToolTip.Title);
					string sDescription = this.GetString(Const.ResourceKeys.Description.ToolTip.Content, this.PanelTitle);
					this.ShowDescription(sTitle, sDescription);
				}
			}
			else
			{
				// Any control losing focus restores the parent's default description, not only the
				// controls listed above.
				this.ShowDescription();
			}
		}

		#endregion

		#region イベント：データソース

		// データソースの変更が告知された
		private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Takes a fresh snapshot as soon as new data arrives, so the buffer never refers to
			// the previous data object. Null data leaves the old buffer in place.
			this.m_bDataContextChanged = false;
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.MyInputData == null)
					{
						return;
					}
					this.m_oInputUndoBuffer = this.MyInputData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Input;
					break;

				case EnumInputObjectType.Button:
					if (this.MyButtonData == null)
					{
						return;
					}
					this.m_oButtonUndoBuffer = this.MyButtonData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Button;
					break;

				default:
					throw new System.InvalidOperationException();
			}
		}

		#endregion

		#region イベント：入力規則以外

		/// <summary>
		/// The snapshot taken here is what the matching Updated handler reports as the prior state,
		/// so this must run before the bound value changes.
		/// </summary>
		private void chkPrintAfterRemovedUpdating(object sender, EventArgs e)
		{
			CloneToBuffer();
		}

		/// <summary>
		/// Pairs with the Updating handler above. Reports only if the first load has completed.
		/// </summary>
		private void chkPrintAfterRemovedUpdated(object sender, EventArgs e)
		{
			NotifySourceDataChanged();
		}

		/// <summary>
		/// Same snapshot-then-report pair for the history save checkbox.
		/// </summary>
		private void chkHistorySaveUpdating(object sender, EventArgs e)
		{
			CloneToBuffer();
		}

		private void chkHistorySaveUpdated(object sender, EventArgs e)
		{
			NotifySourceDataChanged();
		}

		/// <summary>
		/// Same snapshot-then-report pair for the IME start checkbox.
		/// </summary>
		private void chkIMEStartUpdating(object sender, EventArgs e)
		{
			CloneToBuffer();
		}

		private void chkIMEStartUpdated(object sender, EventArgs e)
		{
			NotifySourceDataChanged();
		}

		#endregion

		#region イベント：入力規則以外(並べ替え削り・ヘッダーテールキー)

		/// <summary>
		/// Same pair for the checkbox whose caption depends on the device type.
		/// </summary>
		private void chkSortingCutHeaderTailKeyUpdating(object sender, EventArgs e)
		{
			CloneToBuffer();
		}

		private void chkSortingCutHeaderTailKeyUpdated(object sender, EventArgs e)
		{
			NotifySourceDataChanged();
		}

		#endregion

		#region 入力ガイド

		/// <summary>
		/// ポップアップし始める時
		/// </summary>
		private void popInputGuidPopupOpening(object sender, OpenPopupEventArgs e)
		{
			// Only the Input type is handled. For a button control this throws
			// InvalidOperationException.
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.MyInputData == null)
					{
						return;
					}
					// Snapshots before the popup opens, so that OK can report the old and new
					// values.
					CloneToBuffer();
					// After a failed OK the popup keeps the user's pending edits instead of being
					// reset from the data.
					if (!this.IsPopupDataInvalid)
					{
						InputGuideSettings gs = new InputGuideSettings();
						gs.HasInputGuid = this.MyInputData.HasInputGuid;
						gs.InputGuidContent = this.MyInputData.InputGuidContent;
						// The popup edits this separate object, so the data changes only when OK
						// copies the values back.
						this.popInputGuid.PopupContentData = gs;
					}
					this.IsPopupDataInvalid = false;
					break;
				default:
					throw new System.InvalidOperationException();
			}
		}

		// OKボタンがクリックされた
		private void popInputGuidOnOK(object sender, System.EventArgs e)
		{
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.MyInputData == null)
					{
						return;
					}
					// Example: if the popup reports an error, a warning is shown, the flag is set
					// and the popup reopens. The opening handler then re-snapshots, keeps the
					// edits and clears the flag.
					if (!String.IsNullOrEmpty(this.popInputGuid.PopupContentError))
					{
						MessageBoxBase.ShowWarnningLevelMessage(this.popInputGuid.PopupContentError, MessageBoxButton.OK);
						this.IsPopupDataInvalid = true;
						this.popInputGuid.ShowPopup();
						return;
					}
					// If the content is not an InputGuideSettings, nothing is written and nothing
					// is reported, but the popup still closes.
					if (this.popInputGuid.PopupContentData is InputGuideSettings)
					{
						InputGuideSettings gs = this.popInputGuid.PopupContentData as InputGuideSettings;
						this.MyInputData.HasInputGuid = gs.HasInputGuid;
						this.MyInputData.InputGuidContent = gs.InputGuidContent;
						NotifySourceDataChanged();
					}
					this.IsPopupDataInvalid = false;
					this.popInputGuid.ClosePopup();
					break;
				default:
					throw new System.InvalidOperationException();
			}
		}

		#endregion


		#region ツールチップ

		/// <summary>
		/// ポップアップし始める時
		/// </summary>
		private void popToolTipPopupOpening(object sender, OpenPopupEventArgs e)
		{
			// Same flow as the input guide popup, but handled for both data types, each reading
			// its own data object.
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.MyInputData == null)
					{
						return;
					}
					CloneToBuffer();
					if (!this.IsPopupDataInvalid)
					{
						ToolTipSettings ts = new ToolTipSettings();
						ts.HasToolTip = this.MyInputData.HasToolTip;
						ts.ToolTipContent = this.MyInputData.ToolTipContent;
						this.popToolTip.PopupContentData = ts;
					}
					this.IsPopupDataInvalid = false;
					break;

				case EnumInputObjectType.Button:
					if (this.MyButtonData == null)
					{
						return;
					}
					CloneToBuffer();
					if (!this.IsPopupDataInvalid)
					{
						ToolTipSettings ts = new ToolTipSettings();
						ts.HasToolTip = this.MyButtonData.HasToolTip;
						ts.ToolTipContent = this.MyButtonData.ToolTipContent;
						this.popToolTip.PopupContentData = ts;
					}
					this.IsPopupDataInvalid = false;
					break;

				default:
					throw new System.InvalidOperationException();
			}
		}

		// OKボタンがクリックされた
		private void popToolTipOnOK(object sender, System.EventArgs e)
		{
			// Validates, writes the tooltip values back to the matching data object, reports the
			// change and closes. An error reopens the popup with its edits kept.
			switch (this.MyObjectType)
			{
				case EnumInputObjectType.Input:
					if (this.MyInputData == null)
					{
						return;
					}
					if (!String.IsNullOrEmpty(this.popToolTip.PopupContentError))
					{
						MessageBoxBase.ShowWarnningLevelMessage(this.popToolTip.PopupContentError, MessageBoxButton.OK);
						this.IsPopupDataInvalid = true;
						this.popToolTip.ShowPopup();
						return;
					}
					if (this.popToolTip.PopupContentData is ToolTipSettings)
					{
						ToolTipSettings ts = this.popToolTip.PopupContentData as ToolTipSettings;
						this.MyInputData.HasToolTip = ts.HasToolTip;
						this.MyInputData.ToolTipContent = ts.ToolTipContent;
						NotifySourceDataChanged();
					}
					this.IsPopupDataInvalid = false;
					this.popToolTip.ClosePopup();
					break;

				// The button branch repeats the input branch but targets MyButtonData.
				case EnumInputObjectType.Button:
					if (this.MyButtonData == null)
					{
						return;
					}
					if (!String.IsNullOrEmpty(this.popToolTip.PopupContentError))
					{
						MessageBoxBase.ShowWarnningLevelMessage(this.popToolTip.PopupContentError, MessageBoxButton.OK);
						this.IsPopupDataInvalid = true;
						this.popToolTip.ShowPopup();
						return;
					}
					if (this.popToolTip.PopupContentData is ToolTipSettings)
					{
						ToolTipSettings ts = this.popToolTip.PopupContentData as ToolTipSettings;
						this.MyButtonData.HasToolTip = ts.HasToolTip;
						this.MyButtonData.ToolTipContent = ts.ToolTipContent;
						NotifySourceDataChanged();
					}
					this.IsPopupDataInvalid = false;
					this.popToolTip.ClosePopup();
					break;

				default:
					throw new System.InvalidOperationException();
			}
		}

		#endregion

		#region CustomPopupBaseクラスで使用されるクラス

		/// <summary>
		/// 入力ガイド設定内容
		/// </summary>
		public class InputGuideSettings
		{
			/// <summary>
			/// 入力ガイドを持つかどうか
			/// </summary>
			public bool HasInputGuid
			{
				// Carried as the input guide popup's PopupContentData. It holds copies of the
				// data's two input guide values.
				get;
				set;
			}

			/// <summary>
			/// 入力ガイドの内容
			/// </summary>
			public string InputGuidContent
			{
				get;
				set;
			}
		}

		/// <summary>
		/// ツールチップ設定内容
		/// </summary>
		public class ToolTipSettings
		{
			/// <summary>
			/// ツールチップを持つかどうか
			/// </summary>
			public bool HasToolTip
			{
				// Carried as the tooltip popup's PopupContentData for both data types.
				get;
				set;
			}

			/// <summary>
			/// ツールチップの内容
			/// </summary>
			public string ToolTipContent
			{
				get;
				set;
			}
		}
		#endregion
	}
}
