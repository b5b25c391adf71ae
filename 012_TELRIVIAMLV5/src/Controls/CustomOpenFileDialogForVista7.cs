/*
 * Wraps the Windows API Code Pack CommonOpenFileDialog behind the CustomOpenFileDialog base class.
 * The properties only store values in inherited fields; ShowDialog builds a fresh dialog from
 * them, shows it, and copies the results back. SetPropertyToFileDialog picks the start folder,
 * turns the pipe-separated filter into filter pairs, can add a grouped combo box for encoding or
 * image compensation, and derives the default extension. After OK, GetPropertyFromFileDialog reads
 * the chosen files and combo choice and stores the folder; the dialog reopens until validation
 * passes or the user cancels. Adding and reading the combo box both use the same name constant, so
 * the two must stay in step.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common.File;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace TELRIVIA.MLV5.Controls
{
	/// <summary>
	/// Windows Vista / Windows 7対応ダイアログの標準設定クラス
	/// </summary>
	public class CustomOpenFileDialogForVista7 : CustomOpenFileDialog
	{
		/// <summary>
		/// ファイルダイアログタイプ
		/// </summary>
		private EnumFileDialogType m_eFileDialogType;

		/// <summary>
		/// 定数
		/// </summary>
		private static class Const
		{
			/// <summary>
			/// ファイルダイアログに追加するコンボボックスの名称
			/// </summary>
			public static string CustomComboboxName = "cmbCustom";
		}

		/// <summary>
		/// ファイルダイアログ
		/// </summary>
		CommonOpenFileDialog m_FileDialog = new CommonOpenFileDialog();

		// Windows Vista / Windows 7 ユーザ追加用 コントロール情報
		private CommonFileDialogGroupBox m_CustomLabel = null;
		private CommonFileDialogComboBox m_CustomComboBox = null;

		#region Constructor

		/// <summary>
		/// ファイルダイアログをパラメータを指定して初期化します。
		/// </summary>
		/// <param name="eFileDialogType">
		/// ファイルダイアログタイプ
		/// </param>
		public CustomOpenFileDialogForVista7(EnumFileDialogType eFileDialogType)
		{
			// The dialog type is the key for the remembered-folder and default-folder lookups, and
			// for storing the folder after a successful pick.
			m_eFileDialogType = eFileDialogType;
		}

		#endregion

		#region Property

		/// <summary>
		/// 拡張子
		/// </summary>
		public override string DefaultExtension
		{
			get { return m_sDefaultExtension; }
			set { m_sDefaultExtension = value; }
		}

		/// <summary>
		/// フィルター
		/// </summary>
		public override string Filter
		{
			get { return m_sFilter; }
			set { m_sFilter = value; }
		}

		/// <summary>
		/// フィルター位置
		/// </summary>
		public override uint FilterIndex
		{
			get { return m_nFilterIndex; }
			set
			{
				// FilterIndex is 1-based, so values below 1 are raised to 1 (0 becomes 1).
				// SetDefaultExtensionToFileDialog subtracts one to get a list index.
				if (value < 1)
				{
					m_nFilterIndex = 1;
				}
				else
				{
					m_nFilterIndex = value;
				}
			}
		}

		/// <summary>
		/// ファイル名
		/// </summary>
		public override string FileName
		{
			get { return m_sFileName; }
			set { m_sFileName = value; }
		}

		/// <summary>
		/// ファイルダイアログで独自実装するファイル読み込みの追加機能
		/// </summary>
		public override EnumFileDialogCustomFuncion CustomFuncion
		{
			get { return m_eCustomFuncion; }
			set { m_eCustomFuncion = value; }
		}

		/// <summary>
		/// ファイル読み込み時のエンコーディングタイプ
		/// </summary>
		public override EnumEncodingType EncodeType
		{
			get { return m_eEncodingType; }
			set { m_eEncodingType = value; }
		}

		/// <summary>
		/// ファイル読み込み時の画像補正方式
		/// </summary>
		public override EnumImageCompensation ImageCompensation
		{
			get { return m_eImageCompensation; }
			set { m_eImageCompensation = value; }
		}

		/// <summary>
		/// ファイル読み込み時の画像補正無しの使用可否
		/// </summary>
		public override bool IsNoImageCompensation
		{
			get { return m_bIsNoImageCompensation; }
			set { m_bIsNoImageCompensation = value; }
		}

		/// <summary>
		/// タイトル バー
		/// </summary>
		public override string Title
		{
			get { return m_sTitle; }
			set { m_sTitle = value; }
		}

		/// <summary>
		/// 現在の編集対象フォルダへのパス
		/// </summary>
		public override string InitialDirectory
		{
			get { return m_sInitialDirectory; }
			set { m_sInitialDirectory = value; }
		}
		
		/// <summary>
		/// IsCheckPathExists
		/// </summary>
		public override bool IsCheckPathExists
		{
			get { return m_bIsCheckPathExists; }
			set { m_bIsCheckPathExists = value; }
		}

		/// <summary>
		/// IsCheckCreateFile
		/// </summary>
		public override bool IsCheckCreateFile
		{
			get { return m_bIsCheckCreateFile; }
			set { m_bIsCheckCreateFile = value; }
		}

		/// <summary>
		/// 複数ファイル名リスト
		/// </summary>
		public override IEnumerable<string> FileNames
		{
			get
			{
				// Lazily yields m_FileNames. After each OK, GetPropertyFromFileDialog clears and
				// refills that list, so an enumeration reflects the list as it is at iteration
				// time.
				foreach (string it in m_FileNames)
				{
					yield return it;
				}
			}
		}


		/// <summary>
		/// IsMultiSelect
		/// </summary>
		public override bool IsMultiSelect
		{
			get { return m_bIsMultiSelect; }
			set { m_bIsMultiSelect = value; }
		}

		/// <summary>
		/// IsCheckFileExists
		/// </summary>
		public override bool IsCheckFileExists
		{
			get { return m_bIsCheckFileExists; }
			set { m_bIsCheckFileExists = value; }
		}

		#endregion

		#region Function

		/// <summary>
		/// ファイルダイアログを表示する
		/// </summary>
		/// <param name="OwnerWindow">親ウィンドウ</param>
		/// <returns>結果</returns>
		public override EnumResult ShowDialog(Window OwnerWindow)
		{
			// プロパティを設定
			m_FileDialog.Dispose();
			// A new dialog is built on each call. Filters.Add and Controls.Add append, so reusing
			// the old instance would add the filters and custom controls a second time.
			m_FileDialog = new CommonOpenFileDialog();
			SetPropertyToFileDialog(m_FileDialog);

			// After a validation warning, the same dialog instance is shown again, until a
			// selection passes or the user cancels.
			while (true)
			{
				var dialogResult = m_FileDialog.ShowDialog(OwnerWindow);
				if (!dialogResult.Equals(CommonFileDialogResult.Ok))
				{
					// ユーザがキャンセルした場合
					return EnumResult.Cancel;
				}

				// ユーザがOKを押した場合

				// 結果を保持する
				GetPropertyFromFileDialog(m_FileDialog);

				// ファイル種で選択されたファイルが正しいかチェック
				string message;
				// Validation runs only after GetPropertyFromFileDialog has copied the selection
				// back, so it checks the files just chosen.
				if (IsValidFileNames(out message) == EnumValidateResult.OK)
				{
					// OKを返す
					return EnumResult.OK;
				}

				// 不正なファイルが入力された場合

				MessageBoxBase.ShowWarnningLevelMessage(
						 message,
						 MessageBoxButton.OK,
						 null,
						 "#AppName#");
			}
		}

		/// <summary>
		/// プロパティをファイルダイアログにセットする
		/// </summary>
		/// <param name="FileDialog">ファイルダイアログ</param>
		private void SetPropertyToFileDialog(CommonOpenFileDialog FileDialog)
		{
			//-------------------------------
			// Path
			//-------------------------------
			if (!string.IsNullOrEmpty(FileName))
			{
				try
				{
					// If FileName carries a folder, that folder overrides InitialDirectory. Path
					// exceptions, such as invalid characters, are logged and the current folder is
					// kept.
					string sDirectory = Path.GetDirectoryName(FileName);
					if (!string.IsNullOrEmpty(sDirectory))
					{
						this.InitialDirectory = sDirectory;
					}
				}
				catch (Exception exp)
				{
					Manager.App.OutputExceptionLog(exp);
				}
			}

			// 最後に開いたフォルダを取得する
			if (string.IsNullOrEmpty(this.InitialDirectory)
				&& !this.IgnoreInitialDirectory)
			{
				// The folder remembered for this dialog type is used only when no folder has been
				// set yet and IgnoreInitialDirectory is false.
				try
				{
					this.InitialDirectory = Manager.File.GetInitialFolder(
															m_eFileDialogType);
				}
				catch (Exception exp)
				{
					Manager.App.OutputExceptionLog(exp);
				}
			}

			// 最後に開いたフォルダがなければデフォルトフォルダを設定する
			if (!Directory.Exists(this.InitialDirectory))
			{
				// This also runs when InitialDirectory is null or empty, because Directory.Exists
				// returns false for those.
				try
				{
					this.InitialDirectory = Manager.File.GetDefaultFolder(
															m_eFileDialogType);
				}
				catch (Exception exp)
				{
					Manager.App.OutputExceptionLog(exp);
				}
			}

			if (!string.IsNullOrEmpty(FileName))
			{
				try
				{
					// FileName is cut down to the bare name, which the dialog shows as its default
					// name. For example, "C:\data\a.txt" gives the folder "C:\data" above and
					// "a.txt" here. This overwrites the caller's path until results are read back.
					FileName = Path.GetFileName(FileName);
				}
				catch (Exception exp)
				{
					Manager.App.OutputExceptionLog(exp);
					FileName = string.Empty;
				}
			}
			else
			{
				FileName = string.Empty;
			}

			//-------------------------------
			// Filter
			//-------------------------------
			if (!string.IsNullOrEmpty(Filter))
			{
				// With no filter, the dialog gets no filter entries, and
				// SetDefaultExtensionToFileDialog then uses DefaultExtension as it is.
				SetFilterToFileDialog(FileDialog);
			}

			//-------------------------------
			// 追加機能
			//-------------------------------
			switch (CustomFuncion)
			{
				case EnumFileDialogCustomFuncion.Encoding:
					// エンコーディングの設定
					AddEncodingControl(FileDialog);
					break;
				case EnumFileDialogCustomFuncion.ImageCompensation:
					// 画像補正方式の設定
					AddImageCompensationControl(FileDialog);
					break;
			}

            //-------------------------------
            // DefaultExtensionの設定
            //-------------------------------
            SetDefaultExtensionToFileDialog(FileDialog);

            FileDialog.DefaultFileName = FileName;
			FileDialog.Title = Title;
			FileDialog.InitialDirectory = InitialDirectory;
			FileDialog.EnsurePathExists = IsCheckPathExists;
			FileDialog.CreatePrompt = IsCheckCreateFile;
			FileDialog.EnsureFileExists = IsCheckFileExists;
			FileDialog.Multiselect = IsMultiSelect;
		}

		/// <summary>
		/// フィルターをファイルダイアログにセットする
		/// </summary>
		/// <param name="FileDialog">ファイルダイアログ</param>
		private void SetFilterToFileDialog(CommonOpenFileDialog FileDialog)
		{
			if (!string.IsNullOrEmpty(Filter))
			{
				// Entries are read in description/pattern pairs. For example, "Text|*.txt|All|*.*"
				// yields two filters, "Text" and "All".
				string[] sFilters = Filter.Split('|');

				for (int i = 0; i < sFilters.Count(); i += 2)
				{
					FileDialog.Filters.Add(
									new CommonFileDialogFilter(
											sFilters[i], sFilters[i + 1]));
				}

				// The 1-based index is passed straight to the dialog.
				FileDialog.FilterIndex = FilterIndex;
			}
		}

        /// <summary>
        /// DefaultExtensionをファイルダイアログにセットする
        /// </summary>
        /// <param name="FileDialog">ファイルダイアログ</param>
        private void SetDefaultExtensionToFileDialog(CommonOpenFileDialog FileDialog)
        {
            string sDefaultExtension = "";
            if(string.IsNullOrEmpty(DefaultExtension) &&
                FileDialog.Filters.Count != 0)
            {
                try
                {
                    // The 1-based FilterIndex becomes a list index clamped to the filters present.
                    // For example, FilterIndex 5 with two filters gives index 1, and FilterIndex 1
                    // gives 0. The first extension of that filter is used.
                    int nIndex = (int)FilterIndex - 1;
                    if(nIndex > FileDialog.Filters.Count-1)
                    {
                        nIndex = FileDialog.Filters.Count - 1; 
                    }
                    if(nIndex < 0)
                    {
                        nIndex = 0;
                    }

                    sDefaultExtension = FileDialog.Filters[nIndex].Extensions[0];
                }
                catch(Exception exp)
                {
                    Manager.App.OutputExceptionLog(exp);
                    // If the lookup fails, the first extension of the first filter is used
                    // instead.
                    sDefaultExtension = FileDialog.Filters[0].Extensions[0];
                }
            }
            else
            {
                sDefaultExtension = DefaultExtension;
            }

            // An extension containing "*", such as one taken from an all-files pattern, leaves the
            // dialog without a default extension.
            if(sDefaultExtension.Contains("*"))
            {
                sDefaultExtension = "";
            }

            FileDialog.DefaultExtension = sDefaultExtension;
        }

		/// <summary>
		/// ファイルダイアログから設定済みのプロパティを保持する
		/// </summary>
		/// <param name="FileDialog">ファイルダイアログ</param>
		private void GetPropertyFromFileDialog(CommonOpenFileDialog FileDialog)
		{
			//-------------------------------
			// 選択されているファイル名を取得
			//-------------------------------
			m_FileNames.Clear();
			if (this.IsMultiSelect)
			{
				foreach (var it in FileDialog.FileNames)
				{
					m_FileNames.Add(it);
				}
				// In multi-select mode, FileName becomes the first selected path, so single-file
				// callers still get a value.
				FileName = m_FileNames[0];
			}
			else
			{
				// In single-select mode, FileName is also added to m_FileNames, so FileNames holds
				// one entry either way.
				FileName = FileDialog.FileName;

				// 単一選択なので、
				// 複数ファイル取得用プロパティにもFileNameを設定しておく
				m_FileNames.Add(FileName);
			}

			//-------------------------------
			// 追加機能
			//-------------------------------
			switch (CustomFuncion)
			{
				case EnumFileDialogCustomFuncion.Encoding:
					// エンコーディングの取得
					this.EncodeType = GetSelectedEncodingType(FileDialog);
					break;
				case EnumFileDialogCustomFuncion.ImageCompensation:
					// 画像補正方式の取得
					this.ImageCompensation = 
										GetSelectedImageCompensation(FileDialog);
					break;
			}

			//-------------------------------
			// スタックフォルダ
			//-------------------------------
			if (!string.IsNullOrEmpty(FileName))
			{
				try
				{
					// The chosen file's folder becomes InitialDirectory and is stored for this
					// dialog type, so the next dialog of that type opens there through
					// GetInitialFolder.
					this.InitialDirectory = Path.GetDirectoryName(FileName);
					Manager.File.UpdateInitialFolder(m_eFileDialogType,
													 this.InitialDirectory);
				}
				catch (Exception exp)
				{
					Manager.App.OutputExceptionLog(exp);
				}
			}
		}

		/// <summary>
		/// 選択されたエンコーディングタイプの取得
		/// </summary>
		/// <param name="FileDialog">ファイルダイアログ</param>
		/// <returns>エンコーディングタイプ</returns>
		private EnumEncodingType GetSelectedEncodingType(CommonOpenFileDialog FileDialog)
		{
			// The combo's SelectedIndex is cast straight to EnumEncodingType. This relies on the
			// items having been added in the enum's numeric order, the same mapping that
			// AddEncodingControl uses in reverse.
			return (EnumEncodingType)(FileDialog.Controls[Const.CustomComboboxName]
										 as CommonFileDialogComboBox).SelectedIndex;
		}

		/// <summary>
		/// ユーザコントロール: エンコーディング
		/// </summary>
		/// <param name="FileDialog">ファイルダイアログ</param>
		private void AddEncodingControl(CommonOpenFileDialog FileDialog)
		{
			// The combo box is wrapped in a labelled group box, and only the group box is added to
			// the dialog's controls.
			m_CustomLabel = new CommonFileDialogGroupBox(
				CustomFileDialogBase.EncodingControlString.Label);

			m_CustomComboBox = new CommonFileDialogComboBox(
				Const.CustomComboboxName);

			// 追加する要素
			// Ansi
			m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(
				CustomFileDialogBase.EncodingControlString.Ansi));
			// Unicode
			m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(
				CustomFileDialogBase.EncodingControlString.Unicode));
			// Utf8
			m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(
				CustomFileDialogBase.EncodingControlString.Utf8));

			// 初期選択位置
			m_CustomComboBox.SelectedIndex = (int)EncodeType;

			m_CustomLabel.Items.Add(m_CustomComboBox);

			FileDialog.Controls.Add(m_CustomLabel);
		}

		/// <summary>
		/// 選択された画像補正方式の取得
		/// </summary>
		/// <param name="FileDialog">ファイルダイアログ</param>
		/// <returns>画像補正方式</returns>
		private EnumImageCompensation GetSelectedImageCompensation(
												CommonOpenFileDialog FileDialog)
		{
			CommonFileDialogComboBox cmb = FileDialog.Controls[
				Const.CustomComboboxName]
										   as CommonFileDialogComboBox;

			// The meaning of an index depends on whether the "None" item was added. With it,
			// indices 0, 1 and 2 map to None, SimpleBinarization and Halftone. Without it, 0 and 1
			// map to SimpleBinarization and Halftone, so index 1 gives Halftone.
			switch (cmb.SelectedIndex)
			{
				case 0:
					if (m_bIsNoImageCompensation)
					{
						return EnumImageCompensation.None;
					}
					else
					{
						return EnumImageCompensation.SimpleBinarization;
					}
				case 1:
					if (m_bIsNoImageCompensation)
					{
						return EnumImageCompensation.SimpleBinarization;
					}
					else
					{
						return EnumImageCompensation.Halftone;
					}
				case 2:
					return EnumImageCompensation.Halftone;
			}

			// Any other index, such as -1 when nothing is selected, is cast straight to the enum.
			return (EnumImageCompensation)cmb.SelectedIndex;
		}

		/// <summary>
		/// ユーザコントロール: 画像補正
		/// </summary>
		/// <param name="FileDialog">ファイルダイアログ</param>
		private void AddImageCompensationControl(CommonOpenFileDialog FileDialog)
		{
			m_CustomLabel = new CommonFileDialogGroupBox(
				CustomFileDialogBase.ImageCompensationControlString.Label);

			m_CustomComboBox = new CommonFileDialogComboBox(
				Const.CustomComboboxName);

			// 画像補正無しの使用可否
			if (m_bIsNoImageCompensation)
			{
				m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(
					CustomFileDialogBase.ImageCompensationControlString.None));
			}

			// 追加する要素
			// 簡易2値化
			m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(
				CustomFileDialogBase.ImageCompensationControlString.
										SimpleBinarization));
			// 中間調
			m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(
				CustomFileDialogBase.ImageCompensationControlString.Halftone));

			// 初期選択位置
			switch(ImageCompensation)
			{
				case EnumImageCompensation.None:
					m_CustomComboBox.SelectedIndex = 0;
					break;
				case EnumImageCompensation.SimpleBinarization:
					if(m_bIsNoImageCompensation)
					{
						m_CustomComboBox.SelectedIndex = 1;
					}
					else
					{
						m_CustomComboBox.SelectedIndex = 0;
					}
					break;
				case EnumImageCompensation.Halftone:
					if(m_bIsNoImageCompensation)
					{
						m_CustomComboBox.SelectedIndex = 2;
					}
					else
					{
						m_CustomComboBox.SelectedIndex = 1;
					}
					break;
				default:
					// Values outside the three known ones fall back to the first item.
					m_CustomComboBox.SelectedIndex = 0;
					break;
			}

			// The combo box is put inside the group box before the group box is added to the
			// dialog, so the pair appears as one labelled block.
			m_CustomLabel.Items.Add(m_CustomComboBox);

			FileDialog.Controls.Add(m_CustomLabel);
		}
		#endregion
	}
}
