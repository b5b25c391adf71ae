/*
 * Resolves each key-guidance operation to the ICommand that carries it out. GetCommand switches on
 * the operation and calls a private getter that reads shared state at call time. Help, exit,
 * printing and preview come from the ribbon command groups of Manager.Window.MainViewModel, while
 * commit, call, view switching, paging and delete come from Manager.Preset.PresetDataViewModel. A
 * null anywhere on those paths yields a null command instead of an exception, so callers must
 * accept null. The default function-key tables are built on first read and then cached.
 */
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Common.Windows.UI.View;
using TELRIVIA.MLV5.Common.Windows.UI;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// キーガイダンス ビューモデル。
    /// </summary>
    public
    partial class KeyGuidanceViewModel : KeyGuidanceViewModelBase
    {
        #region データメンバ

        /// <summary>
        /// Function Keysの初期値
        /// </summary>
        private
        TELRIVIA.MLV5.Common.Windows.EnumKeyOperation[]                             m_oFunctionKeysDefaultOperation;

        /// <summary>
        /// Function Keysの初期値（Shift-Key）
        /// </summary>
        protected
        TELRIVIA.MLV5.Common.Windows.EnumKeyOperation[]                             m_oShiftFunctionKeysDefaultOperation;

        #endregion

        /// <summary>
        /// Function Keysの初期値
        /// </summary>
        protected
        override
        TELRIVIA.MLV5.Common.Windows.EnumKeyOperation[]                             FunctionKeysDefaultOperation
        {
            get
            {
                // The table is filled on first read by InitializeFunctionKeysDefaultOperation and
                // reused afterward; if that call leaves the field null, it runs again on the next
                // read.
                if (m_oFunctionKeysDefaultOperation == null)
                {
                    this.InitializeFunctionKeysDefaultOperation();
                }
                return (m_oFunctionKeysDefaultOperation);
            }
        }

        /// <summary>
        /// Function Keysの初期値（Shift-Key）
        /// </summary>
        protected
        override
        TELRIVIA.MLV5.Common.Windows.EnumKeyOperation[]                             ShiftFunctionKeysDefaultOperation
        {
            get
            {
                // The Shift table follows the same lazy rule with its own field and initializer,
                // so reading one table never builds the other. This field is protected, so a
                // derived class that sets it first means the initializer is skipped.
                if (m_oShiftFunctionKeysDefaultOperation == null)
                {
                    this.InitializeShiftFunctionKeysDefaultOperation();
                }
                return (m_oShiftFunctionKeysDefaultOperation);
            }
        }

        #region プライベートメソッド

        /// <summary>
        /// コマンド取得（オブジェクト派生クラスで並び変え・追加を行います） 
        /// </summary>
        /// <param name="eKeyOperation">キー操作</param>
        /// <returns>コマンド</returns>
        protected
        override
        ICommand                                                                GetCommand(EnumKeyOperation eKeyOperation)
        {
            // Each case only looks a command up and runs nothing. The lookup repeats on every
            // call, so a command replaced in a view model is picked up the next time.
            switch(eKeyOperation)
            {
                // ﾍﾙﾌﾟ
                case EnumKeyOperation.Help:
                    {
                        return (this.GetHelpCommand());
                    }
                // 登録
                case EnumKeyOperation.Open:
                    {
                        // Open resolves to no command here, the same result as an operation
                        // without a case.
                        return (null);
                    }
                // 印刷（ﾀﾞﾝﾌﾟ）
                case EnumKeyOperation.PrintDump:
                    {
                        return (this.GetPrintDumpCommand());
                    }
                // 印刷（ﾃｽﾄ）
                case EnumKeyOperation.PrintTest:
                    {
                        return (this.GetPrintTestCommand());
                    }
                // ﾌﾟﾚﾋﾞｭｰ
                case EnumKeyOperation.Preview:
                    {
                        return (this.GetPreviewCommand());
                    }
                // 確定
                case EnumKeyOperation.CommitPresetData:
                    {
                        return (this.GetCommitPresetDataCommand());
                    }
                // 読込
                case EnumKeyOperation.CallPresetData:
                    {
                        return (this.GetCallPresetDataCommand());
                    }
                // 表示切替
                case EnumKeyOperation.ChangeViewType:
                    {
                        return (this.GetChangeViewTypeCommand());
                    }
                // 次ﾍﾟｰｼﾞ
                case EnumKeyOperation.NextPage:
                    {
                        return this.GetNextPageCommand();
                    }
                // 終了
                case EnumKeyOperation.ApplicationEnd:
                    {
                        return this.GetApplicationEndCommand();
                    }
                // ﾌﾟﾘﾝﾀ選択
                case EnumKeyOperation.SelectPrinter:
                    {
                        return this.GetSelectPrinterCommand();
                    }
                // 削除
                case EnumKeyOperation.DeletePresetData:
                    {
                        return this.GetDeletePresetDataCommand();
                    }
                // 前ﾍﾟｰｼﾞ
                case EnumKeyOperation.PreviousPage:
                    {
                        return this.GetPreviousPageCommand();
                    }
                // 印刷設定
                case EnumKeyOperation.PrintSetting:
                    {
                        return this.GetPrintSettingCommand();
                    }
            }
            // Any operation that has no case above resolves to null.
            return (null);
        }

        /// <summary>
        /// ビューモデルが有効かどうか
        /// </summary>
        /// <returns>true：有効　false：無効</returns>
        private
        bool                                                                    IsValidWindowsMainViewModel()
        {
            // This checks only the first two links of the Window path; each caller still checks
            // its own command group before reading a command from it.
            if (Manager.Window == null)
            {
                return (false);
            }
            if (Manager.Window.MainViewModel == null)
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// ビューモデルが有効かどうか
        /// </summary>
        /// <returns>true：有効　false：無効</returns>
        private
        bool                                                                    IsValidPresetDataViewModel()
        {
            // This checks the Preset path down to PresetDataViewModel, which is all the preset
            // getters need because they read a command property straight off it. That property may
            // itself be null and is then returned as is.
            if (Manager.Preset == null)
            {
                return (false);
            }
            if (Manager.Preset.PresetDataViewModel == null)
            {
                return (false);
            }
            return (true);
        }

        /// <summary>
        ///  ﾍﾙﾌﾟコマンドを取得します
        /// </summary>
        /// <returns>HELPコマンド</returns>
        private
        ICommand                                                                GetHelpCommand()
        {
            // Help comes from the File ribbon group as AppShowHelpCommand.
            if (this.IsValidWindowsMainViewModel() == false)
            {
                return (null);
            }

            // Help and exit both depend on FileCommand, so when it is null neither key gets a
            // command.
            if (Manager.Window.MainViewModel.FileCommand == null)
            {
                return (null);
            }

            return (Manager.Window.MainViewModel.FileCommand.AppShowHelpCommand);
        }

        /// <summary>
        ///  印刷（ﾀﾞﾝﾌﾟ）コマンドを取得します
        /// </summary>
        /// <returns>印刷（ﾀﾞﾝﾌﾟ）コマンド</returns>
        private
        ICommand                                                                GetPrintDumpCommand()
        {
            // Dump printing comes from the Home ribbon group.
            if (this.IsValidWindowsMainViewModel() == false)
            {
                return (null);
            }

            // HomeCommand is shared by dump printing, test printing, printer selection and print
            // adjustment, so a null group leaves all four keys without a command.
            if (Manager.Window.MainViewModel.HomeCommand == null)
            {
                return (null);
            }

            return (Manager.Window.MainViewModel.HomeCommand.PrintDumpCommand);
        }

        /// <summary>
        ///  印刷（ﾃｽﾄ）コマンドを取得します
        /// </summary>
        /// <returns>印刷（ﾃｽﾄ）コマンド</returns>
        private
        ICommand                                                                GetPrintTestCommand()
        {
            // This follows the same path as dump printing but returns PrintTestCommand instead.
            if (this.IsValidWindowsMainViewModel() == false)
            {
                return (null);
            }

            if (Manager.Window.MainViewModel.HomeCommand == null)
            {
                return (null);
            }

            return (Manager.Window.MainViewModel.HomeCommand.PrintTestCommand);
        }

        /// <summary>
        ///  ﾌﾟﾚﾋﾞｭｰコマンドを取得します
        /// </summary>
        /// <returns>ﾌﾟﾚﾋﾞｭｰコマンド</returns>
        private
        ICommand                                                                GetPreviewCommand()
        {
            // Preview is the only key served by the Edit ribbon group, and it maps to
            // PreviewManualCommand.
            if (this.IsValidWindowsMainViewModel() == false)
            {
                return (null);
            }

            if (Manager.Window.MainViewModel.EditCommand == null)
            {
                return (null);
            }

            return (Manager.Window.MainViewModel.EditCommand.PreviewManualCommand);
        }

        /// <summary>
        ///  プリセット確定コマンドを取得します
        /// </summary>
        /// <returns>プリセット確定コマンド</returns>
        private
        ICommand                                                                GetCommitPresetDataCommand()
        {
            // Commit reads from Manager.Preset.PresetDataViewModel, not from the object-typed
            // PresetDataViewModel property on the main window view model.
            if (this.IsValidPresetDataViewModel() == false)
            {
                return (null);
            }

            return (Manager.Preset.PresetDataViewModel.CommitCommand);
        }

        /// <summary>
        ///  プリセット呼出コマンドを取得します
        /// </summary>
        /// <returns>プリセット呼出コマンド</returns>
        private
        ICommand                                                                GetCallPresetDataCommand()
        {
            // The call key maps to CallCommand on the same preset view model.
            if (this.IsValidPresetDataViewModel() == false)
            {
                return (null);
            }

            return (Manager.Preset.PresetDataViewModel.CallCommand);
        }

        /// <summary>
        ///  表示切替コマンドを取得します
        /// </summary>
        /// <returns>表示切替コマンド</returns>
        private
        ICommand                                                                GetChangeViewTypeCommand()
        {
            // The view switch key maps to ChangeViewCommand on the preset view model.
            if (this.IsValidPresetDataViewModel() == false)
            {
                return (null);
            }

            return (Manager.Preset.PresetDataViewModel.ChangeViewCommand);
        }

        /// <summary>
        ///  次ﾍﾟｰｼﾞコマンドを取得します
        /// </summary>
        /// <returns>次ﾍﾟｰｼﾞコマンド</returns>
        private
        ICommand                                                                GetNextPageCommand()
        {
            // Next page reads NextPageCommand, which forms the paging pair together with
            // PrevPageCommand.
            if (this.IsValidPresetDataViewModel() == false)
            {
                return (null);
            }

            return (Manager.Preset.PresetDataViewModel.NextPageCommand);
        }

        /// <summary>
        ///  終了コマンドを取得します
        /// </summary>
        /// <returns>終了コマンド</returns>
        private
        ICommand                                                                GetApplicationEndCommand()
        {
            // The exit key takes AppExitCommand from the File group after the same three null
            // checks that Help uses.
            if (this.IsValidWindowsMainViewModel() == false)
            {
                return (null);
            }

            if (Manager.Window.MainViewModel.FileCommand == null)
            {
                return (null);
            }

            return (Manager.Window.MainViewModel.FileCommand.AppExitCommand);
        }

        /// <summary>
        ///  ﾌﾟﾘﾝﾀ選択コマンドを取得します
        /// </summary>
        /// <returns>ﾌﾟﾘﾝﾀ選択コマンド</returns>
        private
        ICommand                                                                GetSelectPrinterCommand()
        {
            // Printer selection takes SelectPrinterCommand from the Home group.
            if (this.IsValidWindowsMainViewModel() == false)
            {
                return (null);
            }

            if (Manager.Window.MainViewModel.HomeCommand == null)
            {
                return (null);
            }

            return (Manager.Window.MainViewModel.HomeCommand.SelectPrinterCommand);
        }

        /// <summary>
        ///  削除コマンドを取得します
        /// </summary>
        /// <returns>削除コマンド</returns>
        private
        ICommand                                                                GetDeletePresetDataCommand()
        {
            // Delete maps to DeleteCommand on the preset view model.
            if (this.IsValidPresetDataViewModel() == false)
            {
                return (null);
            }

            return (Manager.Preset.PresetDataViewModel.DeleteCommand);
        }

        /// <summary>
        ///  前ﾍﾟｰｼﾞコマンドを取得します
        /// </summary>
        /// <returns>前ﾍﾟｰｼﾞコマンド</returns>
        private
        ICommand                                                                GetPreviousPageCommand()
        {
            // Previous page maps to PrevPageCommand, the counterpart of NextPageCommand above.
            if (this.IsValidPresetDataViewModel() == false)
            {
                return (null);
            }

            return (Manager.Preset.PresetDataViewModel.PrevPageCommand);
        }

        /// <summary>
        ///  印刷調整コマンドを取得します
        /// </summary>
        /// <returns>印刷調整コマンド</returns>
        private
        ICommand                                                                GetPrintSettingCommand()
        {
            // The print setting key maps to SetPrintAdjustCommand, whose name differs from the
            // operation name, so search for that name when tracing the key.
            if (this.IsValidWindowsMainViewModel() == false)
            {
                return (null);
            }

            if (Manager.Window.MainViewModel.HomeCommand == null)
            {
                return (null);
            }

            return (Manager.Window.MainViewModel.HomeCommand.SetPrintAdjustCommand);
        }

        #endregion // プライベートメソッド
    }
}
