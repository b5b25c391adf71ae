/*
 * Backs the page where the global information file for head/tail recreation is chosen, working on
 * the CreateHeadTailParameter found in DataContext. The path comes from a local file dialog or
 * from the server, depending on the file manager's reference location. Each validation pass makes
 * the path absolute, checks its form, and loads an existing file to confirm it is a global file,
 * keeping the last path and its error so an unchanged path is not reloaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.File.Data;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.File.UI.CreateHeadTailPages
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// Global.xaml の相互作用ロジック
	/// </summary>
	public partial class Global : LingualUserControl
	{
		#region ... ResourceKey ...

		/// <summary>
		/// Resource keys passed to GetString for the dialog, item name, message box and validation
		/// texts.
		/// </summary>
		private class Const
		{
			public struct ResourceKey
			{
				public struct FileDialog
				{
					public const string Title = @"FileDialog.Title";
					public const string Filter = @"FileDialog.Filter";
				}

				public struct ItemName
				{
					public const string GlobalInfoPath = @"ItemName.GlobalInfoPath";
				}

				public struct MessageBoxText
				{
					public const string W_NotInputGlobalInfoFilePath = @"MessageBoxText.W_NotInputGlobalInfoFilePath";
				}

				public struct Validate
				{
					public const string W_InvalidGlobalInfoFile = @"Validate.W_InvalidGlobalInfoFile";
				}
			}
		}

		#endregion

		#region ... Variables

		/// <summary>
		/// Holds the path type choices, filled once in the constructor from EnumPathType.
		/// </summary>
		private static readonly DependencyProperty DrpPathTypeItemsProperty
			= DependencyProperty.Register("DrpPathTypeItems", typeof(List<ComboBoxEditItem>), typeof(Global), new PropertyMetadata(null));

		/// <summary>
		/// Absolute path seen on the last validation pass; the next pass compares against it to
		/// decide whether the file must be reloaded.
		/// </summary>
		private string m_sOldFilePath = string.Empty;
		/// <summary>
		/// Error text from that pass; empty means the path was accepted.
		/// </summary>
		private string m_sOldFilePathValidationError = string.Empty;

		#endregion

		public Global()
		{
			InitializeComponent();

			// PathType
			DrpPathTypeItems = DisplayStringAttributeFile.CreateComboBoxEditItemsForEnum(typeof(EnumPathType));
		}

		#region ... Properties ...

		private CreateHeadTailParameter MyData => DataContext as CreateHeadTailParameter;

		private List<ComboBoxEditItem> DrpPathTypeItems
		{
			get { return (List<ComboBoxEditItem>)GetValue(DrpPathTypeItemsProperty); }
			set { SetValue(DrpPathTypeItemsProperty, value); }
		}

		#endregion

		#region ... Methods

		/// <summary>
		/// 画面表示中のデータのエラーチェックを行う
		/// </summary>
		/// <returns>エラーが発生したかどうか</returns>
		/// <remarks>エラーが発生している場合はメッセージボックスを表示する</remarks>
		public bool ShowMessageBox()
		{
			// Checks run only while IsGlobal is set; otherwise the page never reports an error.
			if (MyData.IsGlobal)
			{
				if (dxebedFilePath.ShowMessageBox())
				{
					dxebedFilePath.Focus();

					return true;
				}

				// An empty path is reported separately, with its own warning box and focus on the
				// editor.
				if (string.IsNullOrEmpty(MyData.GlobalFilePath))
				{
					MessageBoxBase.ShowWarnningLevelMessage(
						GetString(Const.ResourceKey.MessageBoxText.W_NotInputGlobalInfoFilePath));

					dxebedFilePath.Focus();

					return true;
				}
			}

			return false;
		}

		#endregion

		#region ... EventHandlers

		private void LingualUserControl_Loaded(
			object sender,
			RoutedEventArgs e)
		{
			if (chkGlobal.IsEnabled == true)
			{
				chkGlobal.Focus();
			}
		}

		private void dxebedFilePath_DefaultButtonClick(
			object sender,
			RoutedEventArgs e)
		{
			// The reference location decides the source: Local opens a file dialog seeded with the
			// current text, Server asks the file manager for a global file, and any other location
			// does nothing.
			Manager.File.GetFileReferenceLocation(out EnumFileReferenceLocation location);

			if (location == EnumFileReferenceLocation.Local)
			{
				var oDlg = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobal);
				oDlg.Title = GetString(Const.ResourceKey.FileDialog.Title);
				oDlg.Filter = GetString(Const.ResourceKey.FileDialog.Filter);
				oDlg.FileName = dxebedFilePath.Text;
				var eResult = oDlg.ShowDialog(System.Windows.Window.GetWindow(this));

				if (eResult == EnumResult.OK)
				{
					dxebedFilePath.EditValue = oDlg.FileName;
					// A chosen name is written to the editor and pushed to the binding; a
					// cancelled dialog leaves both unchanged.
					dxebedFilePath.UpdateSource(false, false);
				}
			}
			else if (location == EnumFileReferenceLocation.Server)
			{
				var ret = Manager.File.OpenFromServer(EnumFileType.Global, false, false);
				if (ret.Item1 == EnumResult.OK)
				{
					dxebedFilePath.EditValue = ret.Item2;
					dxebedFilePath.UpdateSource(false, false);
				}
			}
		}

		private void dxebedFilePath_Validate(
			object sender,
			ValidationEventArgs e)
		{
			// Validation is skipped before load, without a bound parameter, or while IsGlobal is
			// off.
			if (IsLoaded == false)
			{
				return;
			}

			if (MyData == null)
			{
				return;
			}

			if (MyData.IsGlobal == false)
			{
				return;
			}

			// Going to relative and back to absolute gives one form, so the comparison below works
			// on the same absolute form each time.
			string sFilePath = Manager.File.GetRelativeFilePath(e.Value as string);
			string sAbsoluteFilePath = Manager.File.GetAbsoluteFilePath(sFilePath);

			var isEqualsFilePath = Library.EqualsFilePath(sAbsoluteFilePath, m_sOldFilePath);
			// The previous path is replaced before the result is known, so the next pass compares
			// against this one even if it fails.
			m_sOldFilePath = sAbsoluteFilePath;

			var eValidateResult =
				LibUI.ValidateString(
					sAbsoluteFilePath,
					false,
					null,
					null,
					EnumValidateType.FilePath,
					GetString(Const.ResourceKey.ItemName.GlobalInfoPath),
					out string sError);

			switch (eValidateResult)
			{
				// ValidateString answers OK for any well-formed path. A path with no file behind it
				// is accepted here; an existing file is loaded and checked further down.
				case EnumValidateResult.OK when !System.IO.File.Exists(sAbsoluteFilePath):
					m_sOldFilePathValidationError = string.Empty;
					e.IsValid = true;
					break;
				case EnumValidateResult.OK_NotExistFile:
					m_sOldFilePathValidationError = string.Empty;
					e.IsValid = true;
					break;
				// An existing file is loaded here; when the path has not changed, the cached error
				// is reused so the file is not reloaded on every validation pass.
				case EnumValidateResult.OK:
				case EnumValidateResult.OK_EmptyText:
					if (isEqualsFilePath == true)
					{
						if (string.IsNullOrEmpty(m_sOldFilePathValidationError))
						{
							e.IsValid = true;
						}
						else
						{
							e.IsValid = false;
							e.SetError(m_sOldFilePathValidationError, ErrorType.Warning);
						}
					}
					else
					{
						m_sOldFilePathValidationError = string.Empty;

						// If the load fails or yields a non-global file type, the path is rejected
						// with a warning, and the message is cached for the same path.
						var oGlobalMLFile = Library.LoadMLFile(sAbsoluteFilePath, out _);
						if (oGlobalMLFile == null || oGlobalMLFile.FileType != EnumFileType.Global)
						{
							e.IsValid = false;
							m_sOldFilePathValidationError = GetString(Const.ResourceKey.Validate.W_InvalidGlobalInfoFile);
							e.SetError(m_sOldFilePathValidationError, ErrorType.Warning);
						}
					}

					break;
				// Any other result rejects the path with the validator's own error, which is
				// stored as well.
				default:
					e.IsValid = false;
					m_sOldFilePathValidationError = sError;
					e.SetError(m_sOldFilePathValidationError, ErrorType.Warning);
					break;

			}
		}

		private void chkGlobal_Updated(
			object sender,
			EventArgs e)
		{
			if (IsLoaded == false)
			{
				return;
			}

			if (MyData == null)
			{
				return;
			}

			// Re-runs path validation whenever the checkbox changes, since the outcome depends on
			// IsGlobal.
			dxebedFilePath.DoValidate();
		} 

		#endregion
	}
}
