/*
 * Edits, in a modal dialog, the file type of an ML file setting and the layout values used for
 * both that ML file and a destination output: a field number for variable-length files, or a start
 * and end position for fixed-length files. The constructor wraps the two settings objects it is
 * given in a private ViewModel set as DataContext, limits the spin editors, and hosts a
 * VariableFileSettings and a FixedFileSettings control built on sub-objects of the ML file
 * settings. Each editor's Validate handler passes the value to static checks on DataMLFileSettings
 * or DataDestinationSettings. The Updated handlers re-run the checks that depend on the changed
 * value: start against end, every editor after a file type change, and every position after the
 * fixed record size changes. OK checks the file type and then only the editors for the selected
 * type, and sets DialogResult to true when no editor reports an error; GetData then returns the
 * objects the dialog holds.
 */
namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Xpf.Editors;
    using DevExpress.XtraEditors.DXErrorProvider;

    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.Input;
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.MLWatchLibrary.Application;
    using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
    using TELRIVIA.MLV5.MLWatchLibrary.Incident;
    using TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.ExternalFileSettings;
    using TELRIVIA.MLV5.MLWatchUILibrary.Application;

    /// <summary>
    /// 判別MLファイル項目設定するダイアログ
    /// </summary>
    public partial class JudgeMLFileFieldSettings : ThemedWindowBase
    {
        // 可変長ファイル項目設定画面
        private VariableFileSettings m_oVariableFileSettingsControl = null;

        // 固定長ファイル項目設定画面
        private FixedFileSettings m_oFixedFileSettingsControl = null;

        // ファイルタイプのアイテムソース
        private static readonly DependencyProperty FileTypeItemsProperty =
            DependencyProperty.Register("FileTypeItems", typeof(List<ComboBoxEditItem>), typeof(JudgeMLFileFieldSettings), new PropertyMetadata(null));

        /// <summary>
        /// ビューモデルクラス
        /// </summary>
        private class ViewModel : MLDataBase
        {
            /// <summary>
            /// Both fields start as fresh empty instances in the constructor, but the dialog's
            /// object initializer replaces them with the caller's objects, which may be null.
            /// </summary>
            private DataMLFileSettings m_oDataMLFileSettings = null;
            private DestinationSettings m_oDestinationSettings = null;

            /// <summary>
            /// Because both properties are filled here, a ViewModel built with the parameterless
            /// constructor never starts with null settings.
            /// </summary>
            public ViewModel()
            {
                this.m_oDataMLFileSettings = new DataMLFileSettings();
                this.m_oDestinationSettings = new DestinationSettings();
            }

            /// <summary>
            /// Changes raise NotifyPropertyChanged so bindings whose path starts at
            /// DataMLFileSettings, such as the RecordSize bindings on the position editors, pick up
            /// a replaced object.
            /// </summary>
            public DataMLFileSettings DataMLFileSettings
            {
                get
                {
                    return this.m_oDataMLFileSettings;
                }

                set
                {
                    // Assigning a value that the == operator reports as equal to the current one
                    // does nothing and raises no notification.
                    if (this.m_oDataMLFileSettings == value)
                        return;

                    this.m_oDataMLFileSettings = value;
                    this.NotifyPropertyChanged("DataMLFileSettings");
                }
            }

            /// <summary>
            /// Same pattern as DataMLFileSettings: the object is stored as given, so edits made
            /// through it are made to the caller's instance.
            /// </summary>
            public DestinationSettings DestinationSettings
            {
                get
                {
                    return this.m_oDestinationSettings;
                }

                set
                {
                    // An equal value returns early, so assigning the same destination object twice
                    // notifies only once.
                    if (this.m_oDestinationSettings == value)
                        return;

                    this.m_oDestinationSettings = value;
                    this.NotifyPropertyChanged("DestinationSettings");
                }
            }

            /// <summary>
            /// インスタンスのクローンを戻します
            /// </summary>
            /// <returns>インスタンスのクローン</returns>
            public override object Clone()
            {
                // The new ViewModel already holds empty settings from its constructor, so when a
                // source property is null the clone keeps that empty instance rather than copying
                // the null.
                MLDataBase oResult = new ViewModel();
                // 項目を順次コピー
                if (this.DataMLFileSettings != null)
                    ((ViewModel)oResult).DataMLFileSettings = this.DataMLFileSettings.Clone() as DataMLFileSettings;

                // Each part is copied through its own Clone and cast with as, so a Clone returning
                // another type leaves the property null in the result.
                if (this.DestinationSettings != null)
                    ((ViewModel)oResult).DestinationSettings = this.DestinationSettings.Clone() as DestinationSettings;

                // Returned as object to match the MLDataBase override; callers cast it back to
                // ViewModel.
                return oResult;
            }
        }

        /// <summary>
        /// Every handler reads the data through this property, and the DataContext cast yields null
        /// if DataContext ever holds another type, which is why nearly every handler first returns
        /// on a null MyData.
        /// </summary>
        private ViewModel MyData
        {
            // The as cast returns null rather than throwing when DataContext is not a ViewModel.
            get { return DataContext as ViewModel; }
            // Setting DataContext also becomes the source of the RecordSize bindings set up in
            // SetFixedPositionSpinEditMaxValue, because those bindings have no explicit source.
            set { DataContext = value; }
        }

        /// <summary>
        /// ファイルタイプのアイテムソース
        /// </summary>
        private List<ComboBoxEditItem> FileTypeItems
        {
            // Stored as a dependency property so that XAML can bind the file type drop-down to it;
            // drpFileType_Validate also reads it to map a displayed text back to an enum value.
            get { return GetValue(FileTypeItemsProperty) as List<ComboBoxEditItem>; }
            set { SetValue(FileTypeItemsProperty, value); }
        }

        /// <summary>
        /// 判別MLファイル項目設定するダイアログ
        /// </summary>
        /// <param name="DataMLFileSettings">判別MLファイル項目設定情報</param>
        /// <param name="DestinationSettings">実送信出力情報</param>
        public JudgeMLFileFieldSettings(DataMLFileSettings DataMLFileSettings, DestinationSettings DestinationSettings)
        {
            // 渡された情報を画面で保持する形に変換
            this.MyData = new ViewModel()
            {
                DataMLFileSettings = DataMLFileSettings,
                DestinationSettings = DestinationSettings,
            };

            // 判別MLファイル項目テーブルの情報を実送信出力情報テーブルにも反映させておく
            if (this.MyData.DestinationSettings != null)
            {
                // DataDestinationSettings is dereferenced here whenever DestinationSettings is
                // non-null, and DataMLFileSettings must not be null, since its FileType is read
                // without a check.
                this.MyData.DestinationSettings.DataDestinationSettings.FileType = this.MyData.DataMLFileSettings.FileType;
            }

            // ダイアログのフィールドを初期化
            this.InitializeComponent();

            // These three steps come after InitializeComponent because they touch named controls,
            // and after MyData is set because SetEditorLimit binds to it and clamps its positions.
            this.SetUiString();
            // Sets minimum and maximum values and also clamps the stored fixed positions to the
            // record size, so the editors open on values inside their range.
            this.SetEditorLimit();
            // Must run before the user can pick a file type, since drpFileType_Validate looks up
            // the chosen text in FileTypeItems.
            this.CreateFileTypeItems();

            // 可変長ファイル項目設定画面ののインスタンスを生成
            this.m_oVariableFileSettingsControl = new VariableFileSettings(this.MyData.DataMLFileSettings.VariableFileSettings);

            // 固定長ファイル項目設定画面ののインスタンスを生成
            this.m_oFixedFileSettingsControl = new FixedFileSettings(this.MyData.DataMLFileSettings.FixedFileSettings);

            // 画面に初期表示
            // オプションに対応する設定画面に変更
            this.ctrlVariableFileSettings.Content = this.m_oVariableFileSettingsControl;
            // Both setting controls are built and hosted whatever the file type is; the file type
            // only decides which of them btnOK_Click validates.
            this.ctrlFixedFileSettings.Content = this.m_oFixedFileSettingsControl;

            // 固定長ファイル項目設定の項目数が変更されたとき
            this.m_oFixedFileSettingsControl.SpnRecordSize.Updated += SpnRecordSize_Updated;
        }

        /// <summary>
        /// 判別MLファイル項目設定情報を取得
        /// </summary>
        /// <param name="DataMLFileSettings">判別MLファイル項目設定情報</param>
        /// <param name="DestinationSettings">実送信出力情報</param>
        public void GetData(out DataMLFileSettings DataMLFileSettings, out DestinationSettings DestinationSettings)
        {
            // Returns the same object references held by MyData, which are the ones passed to the
            // constructor, so any change made by the dialog, including the clamping of positions,
            // is already in the caller's objects.
            DataMLFileSettings = this.MyData.DataMLFileSettings;
            DestinationSettings = this.MyData.DestinationSettings;
        }

        /// <summary>
        /// 文言を設定する
        /// </summary>
        private void SetUiString()
        {
            // ダイアログのタイトル
            this.Title = JudgeMLFileFieldSettingsString.Title;
            // ガイド文言
            this.ctlContent.GuideText = JudgeMLFileFieldSettingsString.GuideText;

            // ファイルタイプのラベル
            this.lblFileType.Content = JudgeMLFileFieldSettingsString.FileTypeLabel;

            // 判別レイアウト項目グループ
            this.GrpJudgeLayoutItem.Header = JudgeMLFileFieldSettingsString.JudgeLayoutFiledGroupHeader;
            // 可変長項目数
            this.LblLayoutVariableItemNumber.Content = JudgeMLFileFieldSettingsString.VariableFileFieldNumberLabel;
            // 固定長開始位置
            this.LblLayoutFixedStartPosition.Content = JudgeMLFileFieldSettingsString.FixedFileStartPositionLabel;
            // 固定長終了位置
            this.LblLayoutFixedEndPosition.Content = JudgeMLFileFieldSettingsString.FixedFileEndPositionLabel;

            // 判別実送信出力項目グループ
            this.GrpJudgeDestinationItem.Header = JudgeMLFileFieldSettingsString.JudgeDestinationFiledGroupHeader;
            // 可変長項目数
            this.LblDestinationVariableItemNumber.Content = JudgeMLFileFieldSettingsString.VariableFileFieldNumberLabel;
            // 固定長開始位置
            this.LblDestinationFixedStartPosition.Content = JudgeMLFileFieldSettingsString.FixedFileStartPositionLabel;
            // 固定長終了位置
            this.LblDestinationFixedEndPosition.Content = JudgeMLFileFieldSettingsString.FixedFileEndPositionLabel;

            // OKボタン
            this.btnOK.Content = JudgeMLFileFieldSettingsString.OkButtonContent;
            // Cancelボタン
            this.btnCancel.Content = JudgeMLFileFieldSettingsString.CancelButtonContent;

            // ヘルプボタンの遷移先を設定
            this.HelpId = HelpIdDictionary.JudgeMLFileFieldSettingsDialog;
        }

        /// <summary>
        /// ファイルタイプドロップダウンリストのリストを生成する
        /// </summary>
        private void CreateFileTypeItems()
        {
            // A new list is assigned first and filled afterwards, so the property holds the same
            // list instance that then receives the items.
            FileTypeItems = new List<ComboBoxEditItem>();

            // Each item shows a localized text and carries the enum value in Tag; the Validate
            // handler matches on Content, so the two texts must differ for the lookup to find a
            // single type.
            FileTypeItems.Add(new ComboBoxEditItem()
            {
                Content = JudgeMLFileFieldSettingsString.FileTypeDropDownListVariable,
                Tag = EnumExternalFileType.Variable
            });
            // Fixed is added second, so the drop-down lists Variable first and Fixed second.
            FileTypeItems.Add(new ComboBoxEditItem()
            {
                Content = JudgeMLFileFieldSettingsString.FileTypeDropDownListFixed,
                Tag = EnumExternalFileType.Fixed
            });
        }

        /// <summary>
        /// SpinEditの設定範囲を設定する
        /// </summary>
        private void SetEditorLimit()
        {
            // 判別MLファイル項目のレイアウトの可変長項目数の最小値
            this.SpnLayoutVariableItemNumber.MinValue = (decimal)DataMLFileSettings.VariableFileFieldMinValue;
            // 判別MLファイル項目のレイアウトの可変長項目数の最大値
            this.SpnLayoutVariableItemNumber.MaxValue = DataMLFileSettings.GetFileFieldNumberMaxValue();

            // 判別MLファイル項目のレイアウトの固定長開始位置の最小値
            this.SpnLayoutFixedStartPosition.MinValue = (decimal)DataMLFileSettings.FixedFileStartPositionMinValue;
            // The maximum is bound to the record size instead of being set once, so it follows
            // later changes to the fixed file settings without extra code.
            SetFixedPositionSpinEditMaxValue(this.SpnLayoutFixedStartPosition);

            // 判別MLファイル項目のレイアウトの固定長終了位置の最小値
            this.SpnLayoutFixedEndPosition.MinValue = (decimal)DataMLFileSettings.FixedFileEndPositionMinValue;
            // The end position shares the same bound maximum as the start position, the current
            // fixed record size.
            SetFixedPositionSpinEditMaxValue(this.SpnLayoutFixedEndPosition);

            // 判別MLファイル項目のレイアウトの固定長開始位置、終了位置の最大値を現在の値で丸めておく
            RoundLayoutStartEndPositionMaxValue();

            // 判別実送信ファイル項目のレイアウトの可変長項目数の最小値
            this.SpnDestinationVariableItemNumber.MinValue = (decimal)DataDestinationSettings.VariableFileFieldMinValue;
            // 判別実送信ファイル項目のレイアウトの可変長項目数の最大値
            this.SpnDestinationVariableItemNumber.MaxValue = DataDestinationSettings.GetFileFieldNumberMaxValue(EnumMLFileSettingType.Fixed, this.MyData.DataMLFileSettings.VariableFileSettings);

            // 判別実送信ファイル項目のレイアウトの固定長開始位置の最小値
            this.SpnDestinationFixedStartPosition.MinValue = (decimal)DataDestinationSettings.FixedFileStartPositionMinValue;
            // The binding path is always DataMLFileSettings.FixedFileSettings.RecordSize, so the
            // destination positions are also limited by the ML file's fixed record size and not by
            // any size held in the destination settings.
            SetFixedPositionSpinEditMaxValue(this.SpnDestinationFixedStartPosition);

            // 判別実送信ファイル項目のレイアウトの固定長終了位置の最小値
            this.SpnDestinationFixedEndPosition.MinValue = (decimal)DataDestinationSettings.FixedFileEndPositionMinValue;
            // As with the destination start position, the maximum follows the ML file's record
            // size.
            SetFixedPositionSpinEditMaxValue(this.SpnDestinationFixedEndPosition);

            // 判別実送信ファイル項目のレイアウトの固定長開始位置、終了位置の最大値を現在の値で丸めておく
            RoundDestinationStartEndPositionMaxValue();
        }

        /// <summary>
        /// 固定長開始位置、終了位置の入力欄にレイアウトの固定長のレコードサイズがバインドされるようにする
        /// </summary>
        /// <param name="BindTargetControl">固定長開始位置、終了位置の入力欄</param>
        private void SetFixedPositionSpinEditMaxValue(SpinEditBase BindTargetControl)
        {
            // The binding has no Source, so it resolves against the editor's DataContext, which
            // inherits the dialog's ViewModel.
            var oBindTarget = new System.Windows.Data.Binding();
            // If DataMLFileSettings or FixedFileSettings is null, the path cannot be resolved and
            // the binding supplies no value for MaxValue.
            oBindTarget.Path = new PropertyPath("DataMLFileSettings.FixedFileSettings.RecordSize");
            // OneWay lets record size changes flow into MaxValue, while a changed MaxValue is
            // never written back to the settings.
            oBindTarget.Mode = System.Windows.Data.BindingMode.OneWay;
            
            // SpinEdit.MaxValueProperty is bound on a SpinEditBase parameter, so any editor passed
            // here must support that property.
            BindTargetControl.SetBinding(SpinEdit.MaxValueProperty, oBindTarget);
            // Refreshes the target at once so the maximum reflects the current record size before
            // the rounding methods and the first validation run.
            BindTargetControl.UpdateTarget();
        }

        /// <summary>
        /// 固定長開始位置、終了位置の最大値をレコードサイズで丸める
        /// </summary>
        /// <remarks>
        /// 判別MLファイル項目のレイアウトが丸められる判定を実施しないのは、画面で亜入力検知を実施しないため
        /// </remarks>
        private void RoundLayoutStartEndPositionMaxValue()
        {
            // Returns without changing anything when data is missing or the file type is not
            // Fixed, so variable-length settings are never clamped.
            if (this.MyData == null)
                return;

            if (this.MyData.DataMLFileSettings == null)
                return;

            if (this.MyData.DataMLFileSettings.FileType != EnumExternalFileType.Fixed)
                return;

            // The limit comes from DataMLFileSettings.GetFixedFilePositionMaxValue for the current
            // fixed settings. If it returned 20 while start were 25 and end 30, both would become
            // 20.
            int iFixedPositionMaxValue = DataMLFileSettings.GetFixedFilePositionMaxValue(this.MyData.DataMLFileSettings.FixedFileSettings);
            // The values are only lowered to the limit; positions already at or below it, or below
            // the minimum, are left as they are.
            if (iFixedPositionMaxValue < this.MyData.DataMLFileSettings.FixedFileStartPosition)
            {
                this.MyData.DataMLFileSettings.FixedFileStartPosition = iFixedPositionMaxValue;
            }

            // Start and end are checked separately, so after clamping they can be equal, as in the
            // case where both exceed the limit.
            if (iFixedPositionMaxValue < this.MyData.DataMLFileSettings.FixedFileEndPosition)
            {
                this.MyData.DataMLFileSettings.FixedFileEndPosition = iFixedPositionMaxValue;
            }
        }

        /// <summary>
        /// 固定長開始位置、終了位置の最大値をレコードサイズで丸める
        /// </summary>
        /// <remarks>
        /// 判別実送信ファイル項目のレイアウトが丸められる判定を実施しないのは、画面で亜入力検知を実施しないため
        /// </remarks>
        private void RoundDestinationStartEndPositionMaxValue()
        {
            // The destination values are clamped only when the destination's own file type is
            // Fixed, regardless of the ML file's type.
            if (this.MyData == null)
                return;

            if (this.MyData.DataMLFileSettings == null)
                return;

            if (this.MyData.DestinationSettings == null)
                return;

            if (this.MyData.DestinationSettings.DataDestinationSettings == null)
                return;

            if (this.MyData.DestinationSettings.DataDestinationSettings.FileType != EnumExternalFileType.Fixed)
                return;

            // The destination limit is computed by DataDestinationSettings but from the ML file's
            // fixed settings, matching the RecordSize binding on the destination editors.
            int iFixedPositionMaxValue = DataDestinationSettings.GetFixedFilePositionMaxValue(this.MyData.DataMLFileSettings.FixedFileSettings);
            if (iFixedPositionMaxValue < this.MyData.DestinationSettings.DataDestinationSettings.FixedFileStartPosition)
            {
                // Writes directly into the destination settings object, which is the caller's
                // instance returned later by GetData.
                this.MyData.DestinationSettings.DataDestinationSettings.FixedFileStartPosition = iFixedPositionMaxValue;
            }

            if (iFixedPositionMaxValue < this.MyData.DestinationSettings.DataDestinationSettings.FixedFileEndPosition)
            {
                this.MyData.DestinationSettings.DataDestinationSettings.FixedFileEndPosition = iFixedPositionMaxValue;
            }
        }

        // OKボタンが押下された
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Any missing data or control makes the click a no-op with no message, so the dialog
            // stays open.
            if (this.MyData == null)
                return;

            if (this.MyData.DataMLFileSettings == null)
                return;

            if (this.m_oVariableFileSettingsControl == null)
                return;

            // Both setting controls are created in the constructor, so in practice this guard only
            // matters if that construction failed partway.
            if (this.m_oFixedFileSettingsControl == null)
                return;

            // ファイルタイプに誤入力があれば終了する
            if (this.drpFileType.ShowMessageBox())
            {
                // 不正な状態のメッセージを表示した場合は、そのコントロールにフォーカスを当てる
                this.drpFileType.Focus();
                // Checks stop at the first editor that shows a message, so the user sees one error
                // at a time.
                return;
            }

            // ファイルタイプに応じたチェックを実施
            switch (this.MyData.DataMLFileSettings.FileType)
            {
                // For variable-length files, only the variable-length control and the two field
                // number editors are checked; the fixed position editors may hold invalid values
                // without blocking OK.
                case EnumExternalFileType.Variable:
                    // 可変長の設定情報に入力誤りがあれば終了する
                    if (this.m_oVariableFileSettingsControl.ShowInvalidMessage())
                        return;

                    // 判別MLファイル項目のレイアウトの可変長項目数誤入力があれば終了する
                    if (this.SpnLayoutVariableItemNumber.ShowMessageBox())
                    {
                        // 不正な状態のメッセージを表示した場合は、そのコントロールにフォーカスを当てる
                        this.SpnLayoutVariableItemNumber.Focus();
                        return;
                    }

                    // The destination field number is checked after the layout one, so a layout
                    // error is reported first.
                    if (this.SpnDestinationVariableItemNumber.ShowMessageBox())
                    {
                        // 不正な状態のメッセージを表示した場合は、そのコントロールにフォーカスを当てる
                        this.SpnDestinationVariableItemNumber.Focus();
                        // Focus moves to the destination field number editor, in the same way as
                        // for the layout editor.
                        return;
                    }
                    // Leaving the switch here goes on to accept the dialog.
                    break;
                // For fixed-length files, the fixed settings control is checked first, then layout
                // start, layout end, destination start and destination end, in that order.
                case EnumExternalFileType.Fixed:
                    // 固定長の設定情報に入力誤りがあれば終了する
                    if (this.m_oFixedFileSettingsControl.ShowInvalidMessage())
                        return;

                    // 判別MLファイル項目のレイアウトの固定長開始位置に誤入力があれば終了する
                    if (this.SpnLayoutFixedStartPosition.ShowMessageBox())
                    {
                        // 不正な状態のメッセージを表示した場合は、そのコントロールにフォーカスを当てる
                        this.SpnLayoutFixedStartPosition.Focus();
                        return;
                    }

                    // 判別MLファイル項目のレイアウトの固定長終了位置に誤入力があれば終了する
                    if (this.SpnLayoutFixedEndPosition.ShowMessageBox())
                    {
                        // 不正な状態のメッセージを表示した場合は、そのコントロールにフォーカスを当てる
                        this.SpnLayoutFixedEndPosition.Focus();
                        return;
                    }

                    // 判別実送信ファイル項目のレイアウトの固定長開始位置に誤入力があれば終了する
                    if (this.SpnDestinationFixedStartPosition.ShowMessageBox())
                    {
                        // 不正な状態のメッセージを表示した場合は、そのコントロールにフォーカスを当てる
                        this.SpnDestinationFixedStartPosition.Focus();
                        return;
                    }

                    // 判別実送信ファイル項目のレイアウトの固定長終了位置に誤入力があれば終了する
                    if (this.SpnDestinationFixedEndPosition.ShowMessageBox())
                    {
                        // 不正な状態のメッセージを表示した場合は、そのコントロールにフォーカスを当てる
                        this.SpnDestinationFixedEndPosition.Focus();
                        return;
                    }
                    // The switch has no default case, so any other FileType value skips all
                    // per-type checks and the dialog is accepted.
                    break;
            }

            // With the window shown by ShowDialog, this value becomes its return value, telling
            // the opener that GetData holds accepted settings.
            this.DialogResult = true;
            // ダイアログを閉じる
            this.Close();
        }

        /// <summary>
        /// 前面に表示されたとき
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // BeginInvoke at Background priority runs the focus call after higher-priority queued
            // work such as layout and rendering, so the drop-down can take keyboard focus once it
            // is ready.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // ファイルタイプドロップダウンリストにフォーカスを設定する
                System.Windows.Input.Keyboard.Focus(this.drpFileType);
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// ファイルタイプドロップダウンリストで入力形式検証を実施
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">検証時に発生するイベントのデータ</param>
        private void drpFileType_Validate(object sender, ValidationEventArgs e)
        {
            // The result starts as valid; every early return in the try block still passes through
            // finally, but with bIsValid still true it leaves e untouched, so missing data or an
            // empty value counts as valid.
            bool bIsValid = true;
            // All errors from this handler are reported with the Warning error type.
            ErrorType errorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            // An exception thrown while checking is turned into a validation error carrying the
            // exception message, rather than escaping the handler.
            try
            {
                if (this.MyData == null)
                    return;

                if (this.MyData.DataMLFileSettings == null)
                    return;

                // An empty selection is accepted here; any check for a required file type is left
                // to DoValidateFileType when a value is present.
                if (e.Value == null)
                    return;

                // This value stays in place when no item's Content equals the chosen value, and it
                // is then what DoValidateFileType receives.
                EnumExternalFileType eFileType = (EnumExternalFileType)999;
                // The chosen text is compared with each item's Content and mapped back to the enum
                // stored in Tag; the query is lazy and is enumerated by both Count and First.
                var fileType = this.FileTypeItems
                    .Where(oItem => object.Equals(oItem.Content, e.Value))
                    .Select(oItem => (EnumExternalFileType)oItem.Tag);
                // When several items share the same Content, First takes the one listed earliest.
                if (fileType != null && fileType.Count() > 0)
                {
                    eFileType = fileType.First();
                }
                // errorMessages is filled by the validator and joined into one error text only on
                // failure.
                List<string> errorMessages;
                // Only the static DoValidateFileType decides validity; the handler itself holds no
                // rule about which types are allowed.
                if (!DataMLFileSettings.DoValidateFileType(eFileType, out errorMessages))
                {
                    bIsValid = false;
                    // Several messages are combined into a single string because the editor shows
                    // one ErrorContent.
                    strErrorContent = InvalidMessageFormat.Conbine(errorMessages);
                }
            }
            catch (Exception oexp)
            {
                // Any exception, including one from the cast of Tag, makes the value invalid.
                bIsValid = false;
                strErrorContent = oexp.Message;
            }
            finally
            {
                // e is written only on failure, so a valid result keeps whatever validity the
                // editor already set.
                if (!bIsValid)
                {
                    // Setting IsValid to false is what makes the editor's ShowMessageBox report an
                    // error later in btnOK_Click.
                    e.IsValid = bIsValid;
                    e.ErrorType = errorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// ファイルタイプドロップダウンリストの値が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void drpFileType_Updated(object sender, EventArgs e)
        {
            // Exceptions from mirroring or from any revalidation are shown as a warning, and the
            // remaining revalidations after the failing one are skipped.
            try
            {
                // The guards leave the editors' previous validation results unchanged when data is
                // missing.
                if (this.MyData == null)
                    return;

                // Without ML file settings there is no file type to mirror or validate against.
                if (this.MyData.DataMLFileSettings == null)
                    return;

                // The file type is mirrored into the destination only when the destination type is
                // MLFile. For other destination types their own file type is left unchanged, while
                // the constructor copied it regardless of type.
                if (this.MyData.DestinationSettings != null
                    && this.MyData.DestinationSettings.Type == EnumDestinationType.MLFile)
                {
                    // The destination type must be MLFile for the copy to happen;
                    // DataDestinationSettings is dereferenced without a separate null check.
                    this.MyData.DestinationSettings.DataDestinationSettings.FileType = this.MyData.DataMLFileSettings.FileType;
                }

                // 入力欄ごとに、入力体言を実施する
                // ファイルタイプによって最大最小値が変わるため

                // 判別MLファイル項目のレイアウトの可変長項目数幅
                this.SpnLayoutVariableItemNumber.DoValidate();

                // 判別MLファイル項目のレイアウトの固定長開始位置幅
                this.SpnLayoutFixedStartPosition.DoValidate();
                // 判別MLファイル項目のレイアウトの固定長終了位置幅
                this.SpnLayoutFixedEndPosition.DoValidate();


                // 判別実送信ファイル項目のレイアウトの可変長項目数幅
                this.SpnDestinationVariableItemNumber.DoValidate();

                // 判別実送信ファイル項目のレイアウトの固定長開始位置幅
                this.SpnDestinationFixedStartPosition.DoValidate();
                // 判別実送信ファイル項目のレイアウトの固定長終了位置幅
                this.SpnDestinationFixedEndPosition.DoValidate();
            }
            catch (Exception oexp)
            {
                // Failures are reported in a message box because an Updated event has no error
                // field to fill, unlike the Validate handlers.
                MessageBoxBase.ShowWarnningLevelMessage(oexp.Message);
            }
        }

        /// <summary>
        /// 判別MLファイル項目のレイアウトの可変長ファイルの項目数入力欄で入力形式検証を実施
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">検証時に発生するイベントのデータ</param>
        private void SpnLayoutVariableItemNumber_Validate(object sender, ValidationEventArgs e)
        {
            // Same result pattern as drpFileType_Validate: missing data or a null value passes,
            // failures and exceptions set a Warning error.
            bool bIsValid = true;
            ErrorType errorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            // The field number is checked against the current file type, so the same number can be
            // valid for one type and invalid for the other.
            try
            {
                if (this.MyData == null)
                    return;

                if (this.MyData.DataMLFileSettings == null)
                    return;

                // A null value counts as valid here.
                if (e.Value == null)
                    return;

                // Convert.ToInt32 throws for values that cannot be converted or do not fit an int;
                // the catch turns that into the error text.
                int iNumber = Convert.ToInt32(e.Value);
                List<string> errorMessages;
                // DoValidateVariableFileFieldNumber receives the file type stored in the model,
                // which drpFileType_Updated relies on when it re-runs this check after a type
                // change.
                if (!DataMLFileSettings.DoValidateVariableFileFieldNumber(this.MyData.DataMLFileSettings.FileType, iNumber, out errorMessages))
                {
                    bIsValid = false;
                    strErrorContent = InvalidMessageFormat.Conbine(errorMessages);
                }
            }
            catch (Exception oexp)
            {
                // Any exception from conversion or validation is reported as the error message.
                bIsValid = false;
                strErrorContent = oexp.Message;
            }
            finally
            {
                // Only a failed check writes to e.
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = errorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// 判別MLファイル項目のレイアウトの固定長開始位置入力欄で入力形式検証を実施
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">検証時に発生するイベントのデータ</param>
        private void SpnLayoutFixedStartPosition_Validate(object sender, ValidationEventArgs e)
        {
            // Same result pattern as the other Validate handlers, with Warning as the error type.
            bool bIsValid = true;
            ErrorType errorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            // The start position is the one check given both start and end, so the start-to-end
            // relation is enforced from this side.
            try
            {
                if (this.MyData == null)
                    return;

                if (this.MyData.DataMLFileSettings == null)
                    return;

                // A null value counts as valid.
                if (e.Value == null)
                    return;

                // The start is the value being edited, while the end comes from the model and not
                // from the end editor.
                int iStartPosition = Convert.ToInt32(e.Value);
                // Because the end is read from the model, this check compares against the last end
                // value stored there.
                int iEndPosition = this.MyData.DataMLFileSettings.FixedFileEndPosition;

                List<string> errorMessages;
                // The fixed settings are passed so the validator can compare the positions with
                // the record layout as well as with each other.
                if (!DataMLFileSettings.DoValidateFixedFileStartPosition(
                    this.MyData.DataMLFileSettings.FileType,
                    iStartPosition,
                    iEndPosition, 
                    this.MyData.DataMLFileSettings.FixedFileSettings,
                    out errorMessages))
                {
                    bIsValid = false;
                    strErrorContent = InvalidMessageFormat.Conbine(errorMessages);
                }
            }
            catch (Exception oexp)
            {
                // An exception becomes the error message shown for this editor.
                bIsValid = false;
                strErrorContent = oexp.Message;
            }
            finally
            {
                // Only a failed check writes to e.
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = errorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// 判別MLファイル項目のレイアウトの固定長開始位置の値が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void SpnLayoutFixedStartPosition_Updated(object sender, EventArgs e)
        {
            // Errors raised by the revalidation are shown as a warning message.
            try
            {
                // With no data there is nothing to revalidate.
                if (this.MyData == null)
                    return;

                // 開始位置が指定されたとき、終了位置の入力検証を実施することにより、開始位置が終了位置に依存するようにする
                this.SpnLayoutFixedEndPosition.DoValidate();
            }
            catch (Exception oexp)
            {
                MessageBoxBase.ShowWarnningLevelMessage(oexp.Message);
            }
        }

        /// <summary>
        /// 判別MLファイル項目のレイアウトの固定長終了位置入力欄で入力形式検証を実施
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">検証時に発生するイベントのデータ</param>
        private void SpnLayoutFixedEndPosition_Validate(object sender, ValidationEventArgs e)
        {
            // Same result pattern as the other Validate handlers.
            bool bIsValid = true;
            ErrorType errorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            // Unlike the start check, the end check is not given the start position, so a changed
            // end affects the start result only through SpnLayoutFixedEndPosition_Updated.
            try
            {
                if (this.MyData == null)
                    return;

                if (this.MyData.DataMLFileSettings == null)
                    return;

                // A null value counts as valid.
                if (e.Value == null)
                    return;

                // Values that cannot be converted to an int throw and are reported as the error.
                int iEndPosition = Convert.ToInt32(e.Value);
                List<string> errorMessages;
                // The end position is checked against the file type and the fixed settings only.
                if (!DataMLFileSettings.DoValidateFixedFileEndPosition(
                    this.MyData.DataMLFileSettings.FileType,
                    iEndPosition, 
                    this.MyData.DataMLFileSettings.FixedFileSettings,
                    out errorMessages))
                {
                    bIsValid = false;
                    strErrorContent = InvalidMessageFormat.Conbine(errorMessages);
                }
            }
            catch (Exception oexp)
            {
                // An exception becomes the error message shown for this editor.
                bIsValid = false;
                strErrorContent = oexp.Message;
            }
            finally
            {
                // Only a failed check writes to e.
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = errorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// 判別MLファイル項目のレイアウトの固定長終了位置の値が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void SpnLayoutFixedEndPosition_Updated(object sender, EventArgs e)
        {
            // Errors raised by the revalidation are shown as a warning message.
            try
            {
                // With no data there is nothing to revalidate.
                if (this.MyData == null)
                    return;

                // 終了位置が指定されたとき、開始位置の入力検証を実施することにより、終了位置が開始位置に依存するようにする
                this.SpnLayoutFixedStartPosition.DoValidate();
            }
            catch (Exception oexp)
            {
                MessageBoxBase.ShowWarnningLevelMessage(oexp.Message);
            }
        }

        /// <summary>
        /// 判別実送信ファイル項目のレイアウトの可変長ファイルの項目数入力欄で入力形式検証を実施
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">検証時に発生するイベントのデータ</param>
        private void SpnDestinationVariableItemNumber_Validate(object sender, ValidationEventArgs e)
        {
            // Same result pattern as the other Validate handlers, with additional guards for the
            // destination objects.
            bool bIsValid = true;
            ErrorType errorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            // This check needs the ML file settings as well as the destination settings, and
            // returns valid if any of them is missing.
            try
            {
                if (this.MyData == null)
                    return;

                if (this.MyData.DataMLFileSettings == null)
                    return;

                if (this.MyData.DestinationSettings == null)
                    return;

                if (this.MyData.DestinationSettings.DataDestinationSettings == null)
                    return;

                // A null value counts as valid.
                if (e.Value == null)
                    return;

                // Values that cannot be converted to an int throw and are reported as the error.
                int iNumber = Convert.ToInt32(e.Value);
                // 判別MLファイル項目の値は入力値、判別MLファイル項目の可変長ファイル項目は選択されている判別MLファイル項目の可変長ファイル項目
                List<string> errorMessages;
                // The setting type passed is always EnumMLFileSettingType.Fixed, and the file type
                // is the ML file's, not the destination's; the same constant is used for this
                // editor's maximum in SetEditorLimit.
                if (!DataDestinationSettings.DoValidateVariableFileFieldNumber(
                    EnumMLFileSettingType.Fixed,
                    this.MyData.DataMLFileSettings.FileType,
                    iNumber,
                    this.MyData.DataMLFileSettings.VariableFileSettings,
                    out errorMessages))
                {
                    bIsValid = false;
                    strErrorContent = InvalidMessageFormat.Conbine(errorMessages);
                }
            }
            catch (Exception oexp)
            {
                // An exception becomes the error message shown for this editor.
                bIsValid = false;
                strErrorContent = oexp.Message;
            }
            finally
            {
                // Only a failed check writes to e.
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = errorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// 判別実送信ファイル項目のレイアウトの固定長開始位置入力欄で入力形式検証を実施
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">検証時に発生するイベントのデータ</param>
        private void SpnDestinationFixedStartPosition_Validate(object sender, ValidationEventArgs e)
        {
            // Same result pattern as the other Validate handlers.
            bool bIsValid = true;
            ErrorType errorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            // The destination's own file type decides the rules, while the fixed layout passed to
            // the validator is the ML file's.
            try
            {
                if (this.MyData == null)
                    return;

                if (this.MyData.DestinationSettings == null)
                    return;

                if (this.MyData.DestinationSettings.DataDestinationSettings == null)
                    return;

                // A null value counts as valid.
                if (e.Value == null)
                    return;

                // The start is the edited value; the end is read from the destination settings in
                // the model.
                int iStartPosition = Convert.ToInt32(e.Value);
                // This is the model value, so the comparison uses the end stored in the
                // destination settings.
                int iEndPosition = this.MyData.DestinationSettings.DataDestinationSettings.FixedFileEndPosition;

                List<string> errorMessages;
                // The destination's file type and the ML file's fixed settings are combined here,
                // in the same way as in RoundDestinationStartEndPositionMaxValue.
                if (!DataDestinationSettings.DoValidateFixedFileStartPosition(
                    this.MyData.DestinationSettings.DataDestinationSettings.FileType,
                    iStartPosition,
                    iEndPosition,
                    this.MyData.DataMLFileSettings.FixedFileSettings,
                    out errorMessages))
                {
                    bIsValid = false;
                    strErrorContent = InvalidMessageFormat.Conbine(errorMessages);
                }
            }
            catch (Exception oexp)
            {
                // An exception becomes the error message shown for this editor.
                bIsValid = false;
                strErrorContent = oexp.Message;
            }
            finally
            {
                // Only a failed check writes to e.
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = errorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// 判別実送信ファイル項目のレイアウトの固定長開始位置の値が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void SpnDestinationFixedStartPosition_Updated(object sender, EventArgs e)
        {
            // Errors raised by the revalidation are shown as a warning message.
            try
            {
                // With no data there is nothing to revalidate.
                if (this.MyData == null)
                    return;

                // 開始位置が指定されたとき、終了位置の入力検証を実施することにより、開始位置が終了位置に依存するようにする
                this.SpnDestinationFixedEndPosition.DoValidate();
            }
            catch (Exception oexp)
            {
                MessageBoxBase.ShowWarnningLevelMessage(oexp.Message);
            }
        }

        /// <summary>
        /// 判別実送信ファイル項目のレイアウトの固定長終了位置入力欄で入力形式検証を実施
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">検証時に発生するイベントのデータ</param>
        private void SpnDestinationFixedEndPosition_Validate(object sender, ValidationEventArgs e)
        {
            // Same result pattern as the other Validate handlers.
            bool bIsValid = true;
            ErrorType errorType = ErrorType.Warning;
            string strErrorContent = string.Empty;

            // As with the layout end position, this check is not given the start position; the
            // start-to-end relation is checked from the start editor.
            try
            {
                if (this.MyData == null)
                    return;

                if (this.MyData.DestinationSettings == null)
                    return;

                if (this.MyData.DestinationSettings.DataDestinationSettings == null)
                    return;

                // A null value counts as valid.
                if (e.Value == null)
                    return;

                // Values that cannot be converted to an int throw and are reported as the error.
                int iEndPosition = Convert.ToInt32(e.Value);
                List<string> errorMessages;
                // The destination end is checked against the destination's file type and the ML
                // file's fixed settings.
                if (!DataDestinationSettings.DoValidateFixedFileEndPosition(
                    this.MyData.DestinationSettings.DataDestinationSettings.FileType,
                    iEndPosition,
                    this.MyData.DataMLFileSettings.FixedFileSettings,
                    out errorMessages))
                {
                    bIsValid = false;
                    strErrorContent = InvalidMessageFormat.Conbine(errorMessages);
                }
            }
            catch (Exception oexp)
            {
                // An exception becomes the error message shown for this editor.
                bIsValid = false;
                strErrorContent = oexp.Message;
            }
            finally
            {
                // Only a failed check writes to e.
                if (!bIsValid)
                {
                    e.IsValid = bIsValid;
                    e.ErrorType = errorType;
                    e.ErrorContent = strErrorContent;
                }
            }
        }

        /// <summary>
        /// 判別実送信ファイル項目のレイアウトの固定長終了位置の値が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void SpnDestinationFixedEndPosition_Updated(object sender, EventArgs e)
        {
            // Errors raised by the revalidation are shown as a warning message.
            try
            {
                // With no data there is nothing to revalidate.
                if (this.MyData == null)
                    return;

                // 終了位置が指定されたとき、開始位置の入力検証を実施することにより、終了位置が開始位置に依存するようにする
                this.SpnDestinationFixedStartPosition.DoValidate();
            }
            catch (Exception oexp)
            {
                MessageBoxBase.ShowWarnningLevelMessage(oexp.Message);
            }
        }

        /// <summary>
        /// 固定長長ファイルの項目数が変更されたとき
        /// </summary>
        /// <param name="sender">イベント発生元オブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void SpnRecordSize_Updated(object sender, EventArgs e)
        {
            // Subscribed in the constructor to the fixed settings control's record size editor, so
            // this runs whenever that size is updated inside the hosted control.
            try
            {
                // The rounding methods have their own guards, so only a missing MyData stops the
                // handler here.
                if (this.MyData == null)
                    return;

                // 判別MLファイル項目のレイアウトの固定長開始位置、終了位置の最大値を固定長の項目数で丸めておく
                RoundLayoutStartEndPositionMaxValue();

                // 判別実送信ファイル項目のレイアウトの固定長開始位置、終了位置の最大値を固定長の項目数で丸めておく
                RoundDestinationStartEndPositionMaxValue();

                // 判別MLファイル項目のレイアウトの固定長開始位置で、再度入力検証を行い、不当な値が残っていないか確認しておく
                this.SpnLayoutFixedStartPosition.DoValidate();

                // 判別MLファイル項目のレイアウトの固定長終了位置で、再度入力検証を行い、不当な値が残っていないか確認しておく
                this.SpnLayoutFixedEndPosition.DoValidate();

                // 判別実送信ファイル項目のレイアウトの固定長開始位置で、再度入力検証を行い、不当な値が残っていないか確認しておく
                this.SpnDestinationFixedStartPosition.DoValidate();

                // 判別実送信ファイル項目のレイアウトの固定長終了位置で、再度入力検証を行い、不当な値が残っていないか確認しておく
                this.SpnDestinationFixedEndPosition.DoValidate();
            }
            catch (Exception oexp)
            {
                // If rounding or any revalidation throws, the remaining steps are skipped and the
                // message is shown as a warning.
                MessageBoxBase.ShowWarnningLevelMessage(oexp.Message);
            }
        }

        // ヘルプボタンが押下された
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId was set in SetUiString during construction, so the help shown matches
                // this dialog.
                HelpInfo.ShowHelp(this.HelpId);
            }
            catch (Exception oexp)
            {
                // A failure to show help is reported as a warning and leaves the dialog open.
                MessageBoxBase.ShowWarnningLevelMessage(oexp.Message);
            }
        }
    }
}
