/*
 * Configures the controls that InputView creates for header and row input objects, and finds those
 * controls again by object ID. For header input fields, the value, background and foreground are
 * bound to the slot of CurrentPageInfo.HeaderValues chosen by the field's FieldIndex, and event
 * handlers are attached. A popup template (calendar, graphic list or table list) and a mask are
 * added according to the input item. Header buttons get a command from
 * Manager.Window.MainViewModel or Manager.Input.ViewModel based on their EnumOperation. Row
 * columns get a cell template selector. The lookup methods search the header controls first and
 * the row controls after them, and a match counts only when exactly one control has the ID.
 */
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core.Commands;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Themes;
using DevExpress.Xpf.Ribbon;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLPrint.Input.Converters;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.Input.Data;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    /// <summary>滞留明細画面View</summary>
    public partial class InputView
    {
        #region イベント処理

        /// <summary>
        /// Header入力フィールド設定
        /// </summary>
        /// <param name="oInputControl"></param>
        private void SetHeaderInputFieldTemplate(HeaderInputControl oInputControl)
        {
            //---配置モデルによるものが入力単位で表示が見えてしまう事象があったため対応
            oInputControl.InputField.IsByteLengthLimit = true;

            // The length limit comes from the input item's InputLength. It is set right after
            // IsByteLengthLimit, so both length settings are in place before any handler or
            // binding is attached.
            oInputControl.InputField.MaxLength = oInputControl.InputItem.InputLength;

            //入力フィールド上で満桁を入力時の、イベント処理を追加
            oInputControl.InputField.InputFullLength += InputField_InputFullLength;

            //ポップアップの開閉イベントを追加する。
            oInputControl.InputField.PopupOpening += InputField_PopupOpening;
            // Each call adds these handlers again, so running this setup twice on the same control
            // would raise every handler twice.
            oInputControl.InputField.PopupClosed += InputField_PopupClosed;

            // The field info looked up by this control's ObjectID supplies FieldIndex. For
            // example, FieldIndex 3 binds this field to HeaderValues.Values[3] and its colours to
            // HasInputErrors[3].
            var oHeaderFieldInfo = this.ViewModel.CurrentFieldInfos[oInputControl.InputObject.ObjectID];

            // With UpdateSourceTrigger.Explicit, typing in the field does not write back to
            // HeaderValues. The source is updated only when UpdateSource is called on this
            // binding's expression. The TwoWay mode still lets changes in the source refresh the
            // field.
            System.Windows.Data.Binding oValueHeaderBinding = new System.Windows.Data.Binding()
            {
                Source = this.DataContext,
                Path = new System.Windows.PropertyPath(string.Format("CurrentPageInfo.HeaderValues.Values[{0}]", oHeaderFieldInfo.FieldIndex)),
                Mode = System.Windows.Data.BindingMode.TwoWay,
                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.Explicit,
            };

            // The binding targets EditValue, the DevExpress editor value, rather than any text
            // property, so it carries whatever value the editor holds.
            System.Windows.Data.BindingOperations.SetBinding(oInputControl.InputField, DevExpress.Xpf.Editors.BaseEdit.EditValueProperty, oValueHeaderBinding);

            // The Updated handler is attached after the value binding is in place, so the binding
            // already exists when the handler runs.
            oInputControl.InputField.Updated += InputField_Updated;

            //入力チェック結果設定

            //------[MA3.1-686]---
            Binding oHeadeBackgoundrBinding = new Binding()
            {
                Source = DataContext,
                Path = new PropertyPath(string.Format("CurrentPageInfo.HeaderValues.HasInputErrors[{0}]", oHeaderFieldInfo.FieldIndex)),
                Converter = new InputCheckHeaderBackgroundConverter(),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
                ConverterParameter = oInputControl.InputItem.BackColorAlphaDisable
            };
            // Background is derived from the field's error flag by
            // InputCheckHeaderBackgroundConverter. The item's BackColorAlphaDisable value is
            // passed as the converter parameter, so the converter receives both the flag and the
            // configured colour.
            BindingOperations.SetBinding(oInputControl.InputField, Control.BackgroundProperty, oHeadeBackgoundrBinding);

            Binding oHeadeForegroundBinding = new Binding()
            {
                Source = DataContext,
                Path = new PropertyPath(string.Format("CurrentPageInfo.HeaderValues.HasInputErrors[{0}]", oHeaderFieldInfo.FieldIndex)),
                Converter = new InputCheckHeaderForegroundConverter(),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
                ConverterParameter = oInputControl.InputItem.ForeColor
            };

            // Foreground follows the same error flag as the background, but uses
            // InputCheckHeaderForegroundConverter with the item's ForeColor as the parameter. Both
            // colour bindings therefore change together when HasInputErrors changes.
            BindingOperations.SetBinding(oInputControl.InputField, Control.ForegroundProperty, oHeadeForegroundBinding);
            //------[MA3.1-686]---

            //---カレンダー使用可能な場合のみ、プロパティ設定を行う。

            if (oInputControl.InputItem.IsShownCalendar(false) == true)
            {
                // Only calendar fields subscribe to PopupContentDataChanged. Graphic-list and
                // table-list fields skip this handler.
                oInputControl.InputField.PopupContentDataChanged += new CustomPopupBase.PopupContentDataChangedHandler(InputField_PopupContentDataChanged);

                // Because of the else-if chain, at most one popup type is configured. Calendar
                // takes priority over the graphic list, and the graphic list over the table list.
                this.SetPropertyForPopupCalendar(oInputControl.InputField, oInputControl.InputItem);
            }
            //---グラフィック機種依存文字の場合のみ、プロパティ設定を行う。
            else if (oInputControl.InputItem.IsShownGraphicList(false) == true)
            {
                // The graphic list is used only when the item does not show a calendar.
                this.SetPropertyForGraphicList(oInputControl.InputField, oInputControl.InputItem);
            }
            //---テーブル機種依存文字の場合のみ、プロパティ設定を行う。
            else if (oInputControl.InputItem.IsShownTableList(false) == true)
            {
                // The table list is used only when neither a calendar nor a graphic list is shown.
                this.SetPropertyForTableList(oInputControl.InputField, oInputControl.InputItem);
            }

            //使用される入力フィールドによって、プロパティ設定を行う
            if (oInputControl.InputItem.IsInputDateTime)
            {
                // This check is separate from the popup chain above. A date-time item gets the
                // mask settings even when a calendar popup has also been configured.
                this.SetPropertyForMask(oInputControl.InputField, oInputControl.InputItem);
            }


            if (oInputControl.InputItem.IsInsideEditDisplayFiled == true)
            {
                // The custom display-text handler is attached only for items whose
                // IsInsideEditDisplayFiled flag is true. Other fields show their value unchanged.
                oInputControl.InputField.CustomDisplayText += InputField_CustomDisplayText;
            }

            //---フォーカス変更通知
            oInputControl.IsKeyboardFocusWithinChanged += InputWindowControl_IsKeyboardFocusWithinChanged;
        }

        /// <summary>
        /// Header入力フィールド編集設定
        /// </summary>
        /// <param name="oEditControl"></param>
        private void SetHeaderEditFieldTemplate(HeaderInputEditControl oEditControl)
        {
            // The edit field starts with an empty string rather than null. This control gets no
            // value binding here, only the focus handler below.
            oEditControl.EditField.EditValue = string.Empty;
            //---フォーカス変更通知

            oEditControl.IsKeyboardFocusWithinChanged += InputWindowControl_IsKeyboardFocusWithinChanged;
        }

        /// <summary>
        /// Headerボタン設定
        /// </summary>
        /// <param name="oButtonControl"></param>
        private void SetHeaderButtonTemplate(HeaderButtonControl oButtonControl)
        {
            //---フォーカス変更通知
            oButtonControl.IsKeyboardFocusWithinChanged += InputWindowControl_IsKeyboardFocusWithinChanged;

            #region 機能を実行するコマンドをバインディング
            // Each operation maps to one command. Operations with no case here leave the button's
            // Command unset, so clicking it does nothing. Commands come either from the main
            // window's File/Home command sets or from the input view model.
            switch (oButtonControl.InputButton.Operation)
            {
                // ファイルオープン（フォーカスをラベル選択へ遷移させる）
                case EnumOperation.Open:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.FileCommand.FileOpenCommand;
                    break;

                // 印刷開始
                case EnumOperation.Print:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.PrintStartCommand;
                    break;

                // 印刷中止
                case EnumOperation.PrintCancel:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.PrintCancelCommand;
                    break;

                // プリンタ指定
                case EnumOperation.SelectPrinter:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SelectPrinterCommand;
                    break;

                // プレビュー
                case EnumOperation.Preview:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.PreviewCommand;
                    break;

                // 内部データ
                case EnumOperation.DataRead:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.ActivateInternalDataViewCommand;
                    break;

                // 外部演算ファイル読取
                case EnumOperation.FileRead:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.ReadExternalFileCommand;
                    break;

                // 次画面
                case EnumOperation.NextPage:
                    oButtonControl.ButtonControl.Command = Manager.Input.ViewModel.NextPageCommand;
                    break;

                // 前画面
                case EnumOperation.PreviousPage:
                    oButtonControl.ButtonControl.Command = Manager.Input.ViewModel.PrevPageCommand;
                    break;

                // 入力ヘルプ
                case EnumOperation.ListInput:
                    oButtonControl.ButtonControl.Command = Manager.Input.ViewModel.ListInputCommand;

                    break;

                // 印刷シーケンス設定
                case EnumOperation.SequenceSetting:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SetSequenceCommand;
                    break;

                // 印刷操作設定
                case EnumOperation.OperationSetting:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SetOperationCommand;
                    break;

                // 印刷設定（印刷詳細）
                case EnumOperation.PrintSetting:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SetPrintDetailCommand;
                    break;

                // 日時補正設定
                case EnumOperation.DateTimeSetting:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SetDateTimeCommand;
                    break;

                // アプリ終了
                case EnumOperation.ApplicationEnd:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.FileCommand.AppExitCommand;
                    break;

                // プリントイメージ取込
                case EnumOperation.ImagePrint:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.PrintImageCommand;
                    break;

                // 内部データ保存
                case EnumOperation.DataSave:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SaveInternalDataCommand;
                    break;

                // 外部演算ファイル運用
                case EnumOperation.FileSave:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SaveExternalFileCommand;
                    break;

                // ODBC読取
                case EnumOperation.OdbcRead:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.ReadOdbcCommand;
                    break;

                // Excel読取
                case EnumOperation.ExcelRead:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.ReadExcelCommand;
                    break;

                // 外部演算ファイル運用設定
                case EnumOperation.FileSetting:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SetExternalFileCommand;
                    break;

                // データ連携(ODBC)運用設定
                case EnumOperation.OdbcSetting:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SetOdbcCommand;
                    break;

                // データ連携(Excel)運用設定
                case EnumOperation.ExcelSetting:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.SetExcelCommand;
                    break;

                //外部アプリ起動ボタン
                case EnumOperation.ApplicationRun:
                    oButtonControl.ButtonControl.Command = Manager.Input.ViewModel.ApplicationRunCommand;

                    // The arguments are built once, when the template is set up. The executable
                    // path is resolved from the button's ApplicationName through
                    // Manager.File.GetLoadSaveFilePath, then passed through
                    // LibString.SurroundDoubleQuatation before it is stored.
                    ApplicationRunArgs oApplicationRunArgs = new ApplicationRunArgs();
                    //----実行ファイルのフルパス取得 
                    oApplicationRunArgs.ApplicationFullPath =
                        LibString.SurroundDoubleQuatation(
                            Manager.File.GetLoadSaveFilePath(oButtonControl.InputButton.ApplicationName));

                    //----引数
                    oApplicationRunArgs.CommandArguments = oButtonControl.InputButton.CommandArguments;

                    // The ApplicationRunArgs object is passed as CommandParameter, so
                    // ApplicationRunCommand receives the path and arguments fixed here rather than
                    // values read at click time.
                    oButtonControl.ButtonControl.CommandParameter = oApplicationRunArgs;
                    break;

                // 判定ボタン
                case EnumOperation.JudgeLayout:
                    oButtonControl.ButtonControl.Command = Manager.Window.MainViewModel.HomeCommand.JudgeCommand;
                    break;

                // データクリア
                case EnumOperation.DataClear:
                    oButtonControl.ButtonControl.Command = Manager.Input.ViewModel.DataClearCommand;
                    // DataClearCommand receives the button's DataClearTarget as its parameter.
                    // Different clear buttons can therefore share one command and still act on
                    // different targets.
                    oButtonControl.ButtonControl.CommandParameter = oButtonControl.InputButton.DataClearTarget;
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Row入力フィールド設定
        /// </summary>
        /// <param name="oInputControl"></param>
        private void SetRowInputFieldTemplate(ColumnInputControl oInputControl)
        {
            // Row columns are unbound grid columns. Their type is declared as String here.
            oInputControl.UnboundType = UnboundColumnType.String;

            // The tooltip is added only when the item enables it and has non-empty content. An
            // item with HasToolTip set but empty text gets no tooltip.
            if (oInputControl.InputItem.HasToolTip == true && !string.IsNullOrEmpty(oInputControl.InputItem.ToolTipContent))
            {
                // An existing CellStyle is kept and extended. A new style is created only when the
                // column has none.
                if (oInputControl.CellStyle == null)
                {
                    // The new style is based on the grid theme's default row resource, so the
                    // cells keep the theme's look. FindResource raises an exception if that key
                    // cannot be resolved.
                    oInputControl.CellStyle = new System.Windows.Style(typeof(CellContentPresenter), FindResource(new GridRowThemeKeyExtension() { ResourceKey = default(GridRowThemeKeys) }) as Style);
                }
                // ToolTipProperty is set on every cell of the column, so each cell shows the same
                // static text.
                oInputControl.CellStyle.Setters.Add(new Setter(ToolTipProperty, oInputControl.InputItem.ToolTipContent));
            }

            // Exactly one selector is assigned, in this priority order: calendar, graphic list,
            // table list, date-time mask, then plain edit. Unlike the header setup, a calendar
            // column does not also get the mask treatment.
            if (oInputControl.InputItem.IsShownCalendar(false) == true)
            {
                oInputControl.CellTemplateSelector = new RowCalendarCellTemplateSelector();
            }
            else if (oInputControl.InputItem.IsShownGraphicList(false) == true)
            {
                oInputControl.CellTemplateSelector = new RowGraphicListCellTemplateSelector();
            }
            else if (oInputControl.InputItem.IsShownTableList(false) == true)
            {
                oInputControl.CellTemplateSelector = new RowTableListCellTemplateSelector();
            }
            else if (oInputControl.InputItem.IsInputDateTime)
            {
                oInputControl.CellTemplateSelector = new RowMaskedEditCellTemplateSelector();
            }
            else
            {
                // Any item that needs none of the special editors falls back to the simple edit
                // cell template.
                oInputControl.CellTemplateSelector = new RowSimpleEditCellTemplateSelector();
            }
        }

        /// <summary>
        /// Row入力フィールド編集設定
        /// </summary>
        /// <param name="oEditControl"></param>
        private void SetRowEditFieldTemplate(ColumnInputEditControl oEditControl)
        {
            // Row edit columns are declared as String unbound columns, the same as row input
            // columns, and get no other setup here.
            oEditControl.UnboundType = UnboundColumnType.String;
        }
        #endregion
        /// <summary>
        /// IInputViewControl取得
        /// </summary>
        /// <param name="bIsRow"></param>
        /// <param name="nFieldIndex"></param>
        /// <param name="oControl"></param>
        /// <returns></returns>
        private bool GetInputObjectControl(bool bIsRow, int nFieldIndex, out IInputViewControl oControl)
        {
            // The out value is cleared first so that every false return leaves it null.
            oControl = null;

            // This finds the object IDs whose field info has the requested row/header flag and
            // FieldIndex. The query runs lazily, so Count() and First() below each enumerate
            // CurrentFieldInfos.
            var oObjectIDs = this.ViewModel.CurrentFieldInfos.Where(
                  oInfo => oInfo.Value.IsRow == bIsRow && oInfo.Value.FieldIndex == nFieldIndex).Select(oInfo => oInfo.Key);

            //nullチェック追加（nullの場合は以降の処理を実行しないよう、ifブロックから出てしまう様に変更）
            if (oObjectIDs == null || oObjectIDs.Count() != 1)
            {
                // The lookup succeeds only when exactly one ID matches. Zero matches or duplicate
                // FieldIndex values both return false.
                return false;
            }

            string sObjectID = oObjectIDs.First();
            // This delegates to the ID overload with bIncludesButton left false, so header buttons
            // are never returned through this path.
            return this.GetInputObjectControl(sObjectID, out oControl);
        }

        /// <summary>
        /// IInputViewControl取得
        /// </summary>
        /// <param name="sObjectID"></param>
        /// <param name="oControl"></param>
        /// <returns></returns>
        private bool GetInputObjectControl(string sObjectID, out IInputViewControl oControl, bool bIncludesButton = false)
        {
            // The out value starts as null so that the false return at the end leaves it unset.
            oControl = null;

            //---ヘッダエリア

            if (this.HeaderInputObjects != null && this.HeaderInputObjects.Count > 0)
            {
                // Header input controls are searched first. The `is` filter makes the `as` cast
                // non-null for every selected item.
                var oHeaderControl = from oItem in HeaderInputObjects
                                     where oItem is HeaderInputControl && oItem.InputObject.ObjectID == sObjectID
                                     select oItem as HeaderInputControl;

                // A match needs exactly one control with the ID. If two header controls share an
                // ID, neither is returned and the search goes on to the buttons or rows.
                if (oHeaderControl != null && oHeaderControl.Count() == 1)
                {
                    oControl = oHeaderControl.First();
                    return true;
                }
                else if (bIncludesButton == true)
                {
                    // Buttons are searched only when the caller asks for them, and only when no
                    // single header input control matched.
                    var oButtonControl = from oItem in HeaderInputObjects
                                         where oItem is HeaderButtonControl && oItem.InputObject.ObjectID == sObjectID
                                         select oItem as HeaderButtonControl;

                    if (oButtonControl != null && oButtonControl.Count() == 1)
                    {
                        oControl = oButtonControl.First();
                        return true;
                    }
                }
            }

            //---印字フィールドエリア

            if (this.RowInputObjects != null && this.RowInputObjects.Count > 0)
            {
                // Row columns are searched last. A row control is returned only if no header
                // control or included button matched first.
                var oColumnControl = from oItem in RowInputObjects
                                     where oItem is ColumnInputControl && oItem.InputObject.ObjectID == sObjectID
                                     select oItem as ColumnInputControl;

                if (oColumnControl != null && oColumnControl.Count() == 1)
                {
                    oControl = oColumnControl.First();
                    return true;
                }
            }

            // False means no area held exactly one control with this ID.
            return false;
        }

        /// <summary>
        /// IInputViewControl取得
        /// </summary>
        /// <param name="sObjectID"></param>
        /// <returns></returns>
        public IInputViewControl GetInputObjectControl(string sObjectID)
        {
            // This public overload includes buttons in the search and discards the bool result.
            // Callers get null when nothing or more than one control matches.
            IInputViewControl oInputControl = null;
            //入力項目インプットオブジェクト処理
            GetInputObjectControl(sObjectID, out oInputControl, true);
            return oInputControl;
        }
        #region 入力補正カレンダー対応

        /// <summary>
        /// 入力フィールドにカレンダーのプロパティ設定を行う。
        /// </summary>
        /// <param name="oInputField"></param>
        /// <param name="oInputItem"></param>
        private void SetPropertyForPopupCalendar(CustomPopupBase oInputField, Common.Input.Data.Input oInputItem)
        {
            // The factory builds a new PopupCalendarContent each time the popup template is
            // applied, not one shared instance.
            FrameworkElementFactory oMonthCalendarFactory = new FrameworkElementFactory(typeof(PopupCalendarContent));

            // カレンダーアイテムにカレンダー情報（CalendarInfo）をバインディング
            oMonthCalendarFactory.SetBinding(FrameworkElement.DataContextProperty, CreateBindingForPopupCalendarContentDataContext(oInputItem));

            //ポップアップコンテンツテンプレートを設定
            oInputField.PopupContentTemplate = new ControlTemplate();
            // The calendar becomes the whole visual tree of the popup's content template.
            oInputField.PopupContentTemplate.VisualTree = oMonthCalendarFactory;

            //ポップアップのボタン関連の設定
            oInputField.IsVisibleFooterArea = false;
            oInputField.AllowDefaultButton = false;
            // The footer and default button are turned off, and the popup button appears only on
            // hover.
            oInputField.ButtonShowMode = TELRIVIA.MLV5.Controls.CustomPopupBase.EnumButtonShowMode.Hover;
        }

        /// <summary>
        /// カレンダーを入力フィールドのポップアップにバインディングする
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        private System.Windows.Data.Binding CreateBindingForPopupCalendarContentDataContext(Common.Input.Data.Input oInput)
        {
            // The binding finds the nearest CustomPopupBase ancestor (level 1) of the generated
            // content and binds to its PopupContentData. TwoWay with PropertyChanged sends
            // calendar changes back to that data immediately. The oInput parameter does not affect
            // the binding.
            Binding oBinding = new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(CustomPopupBase), 1),
                Path = new PropertyPath(CustomPopupBase.PopupContentDataProperty),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            return oBinding;
        }
        #endregion
        #region 入力補正グラフィック版対応

        /// <summary>
        /// 入力フィールドにグラフィックリストのプロパティ設定を行う
        /// </summary>
        /// <param name="oInputField"></param>
        /// <param name="oInputItem"></param>
        private void SetPropertyForGraphicList(CustomPopupBase oInputField, Common.Input.Data.Input oInputItem)
        {
            // The graphic list gets three bindings to its host popup: the field's edit value, the
            // popup content data as DataContext, and the popup's input key.
            FrameworkElementFactory oGraphicListFactory = new FrameworkElementFactory(typeof(TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Graphic));

            // グラフィックリストアイテムにグラフィックリストの入力値（InputValue）、機種依存文字情報をバインディング
            oGraphicListFactory.SetBinding(TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Graphic.InputValueProperty, this.CreateBindingForGraphicListInputValue(oInputItem));
            oGraphicListFactory.SetBinding(FrameworkElement.DataContextProperty, this.CreateBindingForGraphicListDataContext(oInputItem));
            oGraphicListFactory.SetBinding(TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Graphic.InputKeyProperty, this.CreateBindingForGraphicInputKey(oInputItem));

            //ポップアップコンテンツテンプレートを設定
            oInputField.PopupContentTemplate = new ControlTemplate();
            oInputField.PopupContentTemplate.VisualTree = oGraphicListFactory;

            //ポップアップのボタン関連の設定
            oInputField.IsVisibleFooterArea = false;
            // The graphic and table lists use a fixed PopupWidth of 600. The calendar popup keeps
            // its default width.
            oInputField.PopupWidth = 600;
            oInputField.AllowDefaultButton = false;
            oInputField.ButtonShowMode = TELRIVIA.MLV5.Controls.CustomPopupBase.EnumButtonShowMode.Hover;
        }

        /// <summary>
        /// グラフィックリストの入力値を入力フィールドのポップアップにバインディングする
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        private System.Windows.Data.Binding CreateBindingForGraphicListInputValue(Common.Input.Data.Input oInput)
        {
            // Binding InputValue to the host field's EditValue two-way means a selection in the
            // list writes straight into the field's value, and the field's value is reflected back
            // into the list.
            Binding oBinding = new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(CustomPopupBase), 1),
                Path = new PropertyPath(BaseEdit.EditValueProperty),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            return oBinding;
        }

        /// <summary>
        /// グラフィックリストデータを入力フィールドのポップアップにバインディング
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        private System.Windows.Data.Binding CreateBindingForGraphicListDataContext(Common.Input.Data.Input oInput)
        {
            // No Mode or trigger is set here, so DataContext uses the property's default binding
            // behaviour. The list only reads the popup content data through this binding.
            Binding oBinding = new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(CustomPopupBase), 1),
                Path = new PropertyPath(CustomPopupBase.PopupContentDataProperty),
            };

            return oBinding;
        }

        /// <summary>
        /// Inputを入力フィールドのポップアップにバインディングする
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        private System.Windows.Data.Binding CreateBindingForGraphicInputKey(Common.Input.Data.Input oInput)
        {
            // The list's InputKey is kept in sync both ways with the popup's InputKeyProperty as
            // soon as either side changes.
            Binding oBinding = new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(CustomPopupBase), 1),
                Path = new PropertyPath(CustomPopupBase.InputKeyProperty),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged

            };

            return oBinding;
        }
        #endregion

        #region 入力補正テーブル版対応

        /// <summary>
        /// 入力フィールドにテーブルリストのプロパティ設定を行う
        /// </summary>
        /// <param name="oInputField"></param>
        /// <param name="oInputItem"></param>
        private void SetPropertyForTableList(CustomPopupBase oInputField, Common.Input.Data.Input oInputItem)
        {
            // The table list is configured the same way as the graphic list: the field value,
            // DataContext and input key are bound to the host popup, followed by the same button
            // and width settings.
            FrameworkElementFactory oTableListFactory = new FrameworkElementFactory(typeof(TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table));

            // テーブルリストアイテムにテーブルリストの入力値（InputValue）、機種依存文字情報をバインディング
            oTableListFactory.SetBinding(TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table.InputValueProperty, this.CreateBindingForTableListInputValue(oInputItem));
            oTableListFactory.SetBinding(FrameworkElement.DataContextProperty, this.CreateBindingForTableListDataContext(oInputItem));
            oTableListFactory.SetBinding(TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput.Table.InputKeyProperty, this.CreateBindingForTableListInputKey(oInputItem));

            //ポップアップコンテンツテンプレートを設定
            oInputField.PopupContentTemplate = new ControlTemplate();
            // The table list becomes the whole visual tree of the popup content.
            oInputField.PopupContentTemplate.VisualTree = oTableListFactory;

            //ポップアップのボタン関連の設定
            oInputField.IsVisibleFooterArea = false;
            oInputField.PopupWidth = 600;
            oInputField.AllowDefaultButton = false;
            // The footer and default button are turned off, and the popup button appears only on
            // hover.
            oInputField.ButtonShowMode = TELRIVIA.MLV5.Controls.CustomPopupBase.EnumButtonShowMode.Hover;
        }
        #endregion
    }
}
