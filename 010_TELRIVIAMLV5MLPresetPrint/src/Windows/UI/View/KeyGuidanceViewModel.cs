/*
 * Maps each key operation of this application's function-key guidance to an ICommand owned by
 * another view model. Help, exit, printing, preview, printer and setting commands come from the
 * ribbon command objects on Manager.Window.MainViewModel. Commit, call, delete, view change and
 * paging commands come from Manager.Preset.PresetDataViewModel. Each lookup checks every link of
 * its chain and returns null when one is missing, and None or an unlisted operation also yields
 * null. The two default key operation arrays are filled lazily, on first read, by their
 * initializer methods.
 */
using System.Windows.Input;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Common.Windows.UI.View;
using TELRIVIA.MLV5.MLPresetPrint.Windows.UI;

namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    public partial class KeyGuidanceViewModel : KeyGuidanceViewModelBase
    {
		#region メンバー変数...
		private EnumKeyOperation[] m_oFunctionKeysDefaultOperation;
		/// <summary>
		/// Protected, unlike the plain array above, so a derived class can read or set it without
		/// going through the lazy getter.
		/// </summary>
		protected EnumKeyOperation[] m_oShiftFunctionKeysDefaultOperation;
		#endregion ..メンバー変数

		#region プロパティ...
		/// <summary>
		/// 標準ファンクションキーのオペレーション配列
		/// </summary>
		protected override EnumKeyOperation[] FunctionKeysDefaultOperation
		{
			get
			{
				// The getter returns whatever the initializer leaves in the field; if that is
				// still null, the initializer runs again on the next read.
				if (null == m_oFunctionKeysDefaultOperation)
				{
					InitializeFunctionKeysDefaultOperation();
				}

				return m_oFunctionKeysDefaultOperation;
			}
		}

		/// <summary>
		/// シフトファンクションキーのオペレーション配列
		/// </summary>
		protected override EnumKeyOperation[] ShiftFunctionKeysDefaultOperation
		{
			get
			{
				// Same lazy pattern as the plain function-key array, using the shift initializer.
				if (null == m_oShiftFunctionKeysDefaultOperation)
				{
					InitializeShiftFunctionKeysDefaultOperation();
				}

				return m_oShiftFunctionKeysDefaultOperation;
			}
		}
		#endregion ..プロパティ

		/// <summary>
		/// コマンド取得
		/// </summary>
		/// <param name="eKeyOperation">キー操作</param>
		/// <returns>ICommandクラス</returns>
		protected override ICommand GetCommand(EnumKeyOperation eKeyOperation)
		{
			// Each case hands off to a getter that may itself return null when its owning view
			// model is not available yet.
			switch (eKeyOperation)
			{
				case EnumKeyOperation.Help:
					return GetHelpCommand();
				// None falls through to the shared null return below, just like any operation not
				// listed.
				case EnumKeyOperation.None:
					break;
				case EnumKeyOperation.PrintCall:
					return GetPrintCallCommand();
				case EnumKeyOperation.PrintReservation:
					return GetPrintReservationCommand();
				case EnumKeyOperation.Preview:
					return GetPreviewCommand();
				case EnumKeyOperation.CommitPresetData:
					return GetCommitPresetDataCommand();
				case EnumKeyOperation.CallPresetData:
					return GetCallPresetDataCommand();
				case EnumKeyOperation.ChangeViewType:
					return GetChangeViewTypeCommand();
				case EnumKeyOperation.NextPage:
					return GetNextPageCommand();
				case EnumKeyOperation.SequenceSetting:
					return GetSequenceSettingCommand();
				case EnumKeyOperation.OperationSetting:
					return GetOperationSettingCommand();
				case EnumKeyOperation.ApplicationEnd:
					return GetApplicationEndCommand();
				case EnumKeyOperation.SelectPrinter:
					return GetSelectPrinterCommand();
				case EnumKeyOperation.DeletePresetData:
					return GetDeletePresetDataCommand();
				case EnumKeyOperation.PreviousPage:
					return GetPreviousPageCommand();
				case EnumKeyOperation.PrintSetting:
					return GetPrintSettingCommand();
				case EnumKeyOperation.SortOperationSetting:
					return GetSortOperationSettingCommand();
			}

			return null;
		}

		/// <summary>
		/// ウィンドウメイン画面のビューモデルの有効性判定
		/// </summary>
		/// <returns>ウィンドウメイン画面のビューモデルの有効性判定</returns>
		private bool IsValidWindowsMainViewModel()
		{
			// Both Manager.Window and its MainViewModel must be non-null before a ribbon command
			// object is read. Each caller still checks FileCommand or HomeCommand on its own.
			if (Manager.Window == null)
			{
				return false;
			}
			if (Manager.Window.MainViewModel == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// プリセットデータビューモデルの有効性判定
		/// </summary>
		/// <returns>プリセットデータビューモデルの有効性判定</returns>
		private bool IsValidPresetDataViewModel()
		{
			// After this check, callers read the command straight off PresetDataViewModel with no
			// further null test.
			if (Manager.Preset == null)
			{
				return false;
			}
			if (Manager.Preset.PresetDataViewModel == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ヘルプコマンドを取得
		/// </summary>
		/// <returns>ヘルプコマンド</returns>
		private ICommand GetHelpCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			// Help and application end are the only two operations resolved through FileCommand;
			// every other window-side operation uses HomeCommand.
			if (Manager.Window.MainViewModel.FileCommand == null)
			{
				return null;
			}

			return Manager.Window.MainViewModel.FileCommand.AppShowHelpCommand;
		}

		/// <summary>
		/// 印刷コマンドを取得（コール）
		/// </summary>
		/// <returns>印刷コマンド（コール）</returns>
		private ICommand GetPrintCallCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			return Manager.Window.MainViewModel.HomeCommand.PrintCallCommand;
		}

		/// <summary>
		/// 印刷コマンドを取得（予約）
		/// </summary>
		/// <returns>印刷コマンド（予約）</returns>
		private ICommand GetPrintReservationCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			return Manager.Window.MainViewModel.HomeCommand.PrintReservationCommand;
		}

		/// <summary>
		/// プレビューコマンド
		/// </summary>
		/// <returns>プレビューコマンド</returns>
		private ICommand GetPreviewCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			// Checks HomeCommand before reading it, so a null HomeCommand here returns null.
			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			return Manager.Window.MainViewModel.HomeCommand.PreviewManualCommand;
		}

		/// <summary>
		/// 反映コマンド
		/// </summary>
		/// <returns>反映コマンド</returns>
		private ICommand GetCommitPresetDataCommand()
		{
			if (!IsValidPresetDataViewModel())
			{
				return null;
			}

			// Commit, call, view change, next and previous page and delete all resolve here, so
			// they return null until Manager.Preset holds a preset data view model.
			return Manager.Preset.PresetDataViewModel.CommitCommand;
		}

		/// <summary>
		/// 呼出コマンド
		/// </summary>
		/// <returns>呼出コマンド</returns>
		private ICommand GetCallPresetDataCommand()
		{
			if (!IsValidPresetDataViewModel())
			{
				return null;
			}

			return Manager.Preset.PresetDataViewModel.CallCommand;
		}

		/// <summary>
		/// ビュー変更コマンド
		/// </summary>
		/// <returns>ビュー変更コマンド</returns>
		private ICommand GetChangeViewTypeCommand()
		{
			if (!IsValidPresetDataViewModel())
			{
				return null;
			}

			return Manager.Preset.PresetDataViewModel.ChangeViewCommand;
		}

		/// <summary>
		/// 次へコマンド
		/// </summary>
		/// <returns>次へコマンド</returns>
		private ICommand GetNextPageCommand()
		{
			if (!IsValidPresetDataViewModel())
			{
				return null;
			}

			return Manager.Preset.PresetDataViewModel.NextPageCommand;
		}

		/// <summary>
		/// 印刷順選択コマンド
		/// </summary>
		/// <returns>印刷順選択コマンド</returns>
		private ICommand GetSequenceSettingCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			// SequenceSetting resolves to the ribbon's set-sequence command.
			return Manager.Window.MainViewModel.HomeCommand.SetSequenceCommand;
		}

		/// <summary>
		/// 印刷動作選択コマンド
		/// </summary>
		/// <returns>印刷動作選択コマンド</returns>
		private ICommand GetOperationSettingCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			// OperationSetting resolves to the layout print action command, while
			// SortOperationSetting below resolves to the sort print action command.
			return Manager.Window.MainViewModel.HomeCommand.SetLayoutPrintActionCommand;
		}

		/// <summary>
		/// アプリケーション終了コマンド
		/// </summary>
		/// <returns>アプリケーション終了コマンド</returns>
		private ICommand GetApplicationEndCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.FileCommand == null)
			{
				return null;
			}

			// The exit command comes from FileCommand, the same object that supplies help.
			return Manager.Window.MainViewModel.FileCommand.AppExitCommand;
		}

		/// <summary>
		/// プリンタ選択コマンド
		/// </summary>
		/// <returns>プリンタ選択コマンド</returns>
		private ICommand GetSelectPrinterCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			return Manager.Window.MainViewModel.HomeCommand.SelectPrinterCommand;
		}

		/// <summary>
		/// 呼出解説削除コマンド
		/// </summary>
		/// <returns>呼出解説削除コマンド</returns>
		private ICommand GetDeletePresetDataCommand()
		{
			if (!IsValidPresetDataViewModel())
			{
				return null;
			}

			return Manager.Preset.PresetDataViewModel.DeleteCommand;
		}

		/// <summary>
		/// 前へコマンド
		/// </summary>
		/// <returns>前へコマンド</returns>
		private ICommand GetPreviousPageCommand()
		{
			if (!IsValidPresetDataViewModel())
			{
				return null;
			}

			return Manager.Preset.PresetDataViewModel.PrevPageCommand;
		}

		/// <summary>
		/// 印刷調整設定コマンド
		/// </summary>
		/// <returns>印刷調整設定コマンド</returns>
		private ICommand GetPrintSettingCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			// PrintSetting resolves to the print-adjust command.
			return Manager.Window.MainViewModel.HomeCommand.SetPrintAdjustCommand;
		}

		/// <summary>
		/// ソート別印刷動作選択コマンド
		/// </summary>
		/// <returns>ソート別印刷動作選択コマンド</returns>
		private ICommand GetSortOperationSettingCommand()
		{
			if (!IsValidWindowsMainViewModel())
			{
				return null;
			}

			if (Manager.Window.MainViewModel.HomeCommand == null)
			{
				return null;
			}

			return Manager.Window.MainViewModel.HomeCommand.SetSortPrintActionCommand;
		}
	}
}
