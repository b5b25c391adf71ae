/*
 * Shows and edits the attributes that a multi-object selection has in common: position, rotation,
 * print mode, history saving and mouse lock. Assigning MyData stores the MultiObject as
 * DataContext and runs ShowInitial. ShowInitial compares each attribute across the selected
 * DesignObjects and shows either the shared value or a blank or mixed state. Each user edit is
 * wrapped by SetUpdating, which takes an undo-ready snapshot from the design manager, and
 * SetUpdated, which registers that snapshot. The position and print-condition buttons open manager
 * dialogs and copy every non-null result field onto each selected object. Focus changes raise the
 * description events so the host can show help text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Helpers;
using MLDesignManager = TELRIVIA.MLV5.MLDesign.Manager;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.Data;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;
using static TELRIVIA.MLV5.MLDesign.Design.Manager;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.Base
{
    /// <summary>
    /// Attribute.xaml の相互作用ロジック
    /// </summary>
    public abstract partial class AttributeBase : LingualUserControl
    {
        #region define field

        /// <summary>
        /// Current mouse-lock value that the toggle writes to every selected object. It starts as
        /// true and is taken from the selection each time the panel is repainted.
        /// </summary>
        private bool m_bCanMouseOperation = true;
        /// <summary>
        /// マウス操作可能状態。
        /// </summary>
        private bool m_bIsMixCanMouseOperation;
        /// <summary>
        /// オブジェクトの設定エリアは専用アンドゥーバッファを使用する。
        /// </summary>
        private DesignUndoBufferInfo m_oUndoBufferReady;
        /// <summary>
        /// フォーカスがデータコンテキストの変更でなく、ユーザー操作で移ったことを調べる。
        /// </summary>
        private bool m_bDataContextChanged;
        #endregion

        /// <summary>
        /// Raised with a localized title and content when one of the attribute controls gains
        /// keyboard focus.
        /// </summary>
        public event onShowEventHandler OnShowDescription;
        /// <summary>
        /// Raised when focus leaves a control, and again each time ShowInitial finishes showing a
        /// selection, so the host can restore its default description.
        /// </summary>
        public event onDefaultEventHandler OnDefaultDescription;

        /// <summary>
        /// Combo items for EnumRotation, filled once in the constructor and read by the rotation
        /// drop-down.
        /// </summary>
        public static readonly DependencyProperty RotationItemsProperty = DependencyProperty.Register(
              "RotationItems", typeof(List<ComboBoxEditItem>), typeof(AttributeBase), new PropertyMetadata(null));

        /// <summary>
        /// Combo items for EnumPrintMode, filled once in the constructor for the print-condition
        /// drop-down.
        /// </summary>
        public static readonly DependencyProperty PrintConditionItemsProperty = DependencyProperty.Register(
            "PrintConditionItems", typeof(List<ComboBoxEditItem>), typeof(AttributeBase), new PropertyMetadata(null));

        /// <summary>
        /// MultiObject を取得または設定します。
        /// </summary>
        public MultiObject MyData
        {
            get
            {
                // Yields null when the DataContext is not a MultiObject.
                return this.DataContext as MultiObject;
            }

            set
            {
                this.DataContext = value;

                // ShowInitial runs after the assignment, so it reads the new context, and its
                // finally block marks the change as settled for the undo logic.
                this.ShowInitial();
            }
        }
        /// <summary>
        /// RotationItems を取得または設定します。
        /// </summary>
        public List<ComboBoxEditItem> RotationItems
        {
            get
            {
                // The `as` cast yields null if the property holds no list.
                return this.GetValue(AttributeBase.RotationItemsProperty) as List<ComboBoxEditItem>;
            }
            // Only the constructor sets this list.
            private set
            {
                this.SetValue(AttributeBase.RotationItemsProperty, value);
            }
        }
        /// <summary>
        /// 印字条件リストを取得します。
        /// </summary>
        public List<ComboBoxEditItem> PrintConditionItems
        {
            get
            {
                return (List<ComboBoxEditItem>)this.GetValue(PrintConditionItemsProperty);
            }
            // The protected setter lets derived panels replace the print-mode list.
            protected set
            {
                this.SetValue(PrintConditionItemsProperty, value);
            }
        }


        public AttributeBase()
        {
            // The spin edits and drop-downs are created by the XAML, so this call must come before
            // any of them is touched.
            this.InitializeComponent();

            // ShowInitial selects items by casting the enum value to int, so it relies on these
            // lists following the enum's numeric order.
            this.RotationItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumRotation));
            this.PrintConditionItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumPrintMode));

            // A null NullValue and an empty NullText let the spin edit show a blank when the
            // selected objects have different X values.
            this.spnPosX.NullValue = null;
            this.spnPosX.NullText = string.Empty;
            this.spnPosX.EditValue = null;

            this.spnPosY.NullValue = null;
            this.spnPosY.NullText = string.Empty;
            this.spnPosY.EditValue = null;

            // The custom validation events are hooked here in code, not in markup.
            this.spnPosX.OnValidate += this.spnPosX_OnValidate;
            this.spnPosY.OnValidate += this.spnPosY_OnValidate;
        }
        /// <summary>
        /// 画面を初期化する。
        /// </summary>
        protected virtual void ShowInitial()
        {
            // The finally block sets m_bDataContextChanged to true even when the method returns
            // early before the control is initialized.
            try
            {
                //ロード前。
                if (!this.IsInitialized)
                {
                    // Before initialization nothing is shown, but the finally block still runs.
                    return;
                }

                ArrayOfDesignObject oList = this.MyData.DesignObjects;

                //選択中のオブジェクト１つ以上
                if ((oList != null) && (oList.Count > 0))
                {
                    // The selection is copied to a List so that Exists and index zero can be used
                    // below.
                    List<DesignObject> lobjList = oList.ToList();
                    // The Exists lambdas below capture objCmp. The first placed object they visit
                    // becomes the reference for later comparisons, so objCmp is reset before each
                    // attribute is checked.
                    DesignObject objCmp = null;

                    // When composite position entries exist, X and Y are compared among those
                    // entries and the objects' own coordinates are ignored.
                    List<MultiObjectPositionData> multiObjectPositionData = this.MyData.MultiObjectPositionData;

                    // 座標単位
                    this.SetPropPosY();
                    this.SetPropPosX();
                    this.ShowUpdateUnitString();
                    //X座標
                    if (lobjList.Exists((DesignObject vm) =>
                                        {
                                            //複数オブジェクトの座標取得
                                            if (multiObjectPositionData != null && multiObjectPositionData.Count > 0)
                                            {
                                                // This branch ignores vm and gives the same answer
                                                // for every element, namely whether any entry's X
                                                // differs from entry zero.
                                                return multiObjectPositionData.Exists((MultiObjectPositionData data) => multiObjectPositionData[0].X != data.X);
                                            }
                                            else
                                            {
                                                if ((vm.PlaceOnSheet == true) && (objCmp == null))
                                                {
                                                    objCmp = vm;
                                                }
                                                return (objCmp != null) && (objCmp.X != vm.X) && (vm.PlaceOnSheet == true) && (vm.ObjectType != EnumObjectType.CharacterLayout);
                                            }
                                        }))
                    {
                        // A blank text marks X as mixed across the selection.
                        this.spnPosX.Text = string.Empty;
                    }
                    else if (multiObjectPositionData != null && multiObjectPositionData.Count > 0)
                    {
                        //プロパティパネル内の座標が0の場合,
                        //座標移動のために元の座標にプラス０するため +1 して格納後座標を再度格納をする。
                        if (this.spnPosX.DotValue == multiObjectPositionData[0].X && multiObjectPositionData[0].X == 0)
                        {
                            this.spnPosX.DotValue = 1;
                        }
                        // When the panel already shows 0 and the new value is 0, the value is
                        // first set to 1 so that this write is a real change. Non-zero equal
                        // values are written only once.
                        this.spnPosX.DotValue = multiObjectPositionData[0].X;
                    }
                    else if (objCmp != null)
                    {
                        //プロパティパネル内の座標が0の場合,
                        //座標移動のために元の座標にプラス０するため +1 して格納後座標を再度格納をする。
                        if (this.spnPosX.DotValue == objCmp.X && objCmp.X==0)
                        {
                            this.spnPosX.DotValue = 1;
                        }
                        this.spnPosX.DotValue = objCmp.X;
                    }

                    // The reference is cleared so the Y check picks its own first placed object.
                    objCmp = null;

                    //Y座標
                    if (lobjList.Exists((DesignObject vm) =>
                                        {
                                            //複数オブジェクトの座標取得
                                            if (multiObjectPositionData != null && multiObjectPositionData.Count > 0)
                                            {
                                                return multiObjectPositionData.Exists((MultiObjectPositionData data) => multiObjectPositionData[0].Y != data.Y);
                                            }
                                            else
                                            {
                                                if ((vm.PlaceOnSheet == true) && (objCmp == null))
                                                {
                                                    objCmp = vm;
                                                }
                                                // Unlike the X check, CharacterLayout objects take
                                                // part in the Y comparison.
                                                return (objCmp != null) && (objCmp.Y != vm.Y) && (vm.PlaceOnSheet == true);
                                            }
                                        }))
                    {
                        this.spnPosY.Text = string.Empty;

                    }
                    else if (multiObjectPositionData != null && multiObjectPositionData.Count > 0)
                    {
                        //プロパティパネル内の座標が0の場合,
                        //座標移動のために元の座標にプラス０するため +1 して格納後座標を再度格納をする。
                        if (this.spnPosY.DotValue == multiObjectPositionData[0].Y && multiObjectPositionData[0].Y == 0)
                        {
                            this.spnPosY.DotValue = 1;
                        }
                        this.spnPosY.DotValue = multiObjectPositionData[0].Y;
                    }
                    else if (objCmp != null)
                    {
                        //プロパティパネル内の座標が0の場合,
                        //座標移動のために元の座標にプラス０するため +1 して格納後座標を再度格納をする。
                        if (this.spnPosY.DotValue == objCmp.Y && objCmp.Y == 0)
                        {
                            this.spnPosY.DotValue = 1;
                        }
                        this.spnPosY.DotValue = objCmp.Y;
                    }

                    //回転
                    if (lobjList.Exists((DesignObject vm) => { return lobjList[0].Rotation != vm.Rotation; }))
                    {
                        // An index of -1 clears the drop-down to show mixed rotation.
                        this.drpRotation.SelectedIndex = -1;
                    }
                    else
                    {
                        this.drpRotation.SelectedIndex = (int)lobjList[0].Rotation;
                    }

                    //印字状態
                    if (lobjList.Exists((DesignObject vm) => { return lobjList[0].PrintMode != vm.PrintMode; }))
                    {
                        // With mixed print modes the detail button is disabled, because there is
                        // no single mode to edit.
                        this.drpPrintCondition.SelectedIndex = -1;
                        this.btnPrintDetail.IsEnabled = false;
                    }
                    else
                    {
                        this.drpPrintCondition.SelectedIndex = (int)lobjList[0].PrintMode;
                        // Detailed print conditions can only be edited when the shared mode is
                        // Condition.
                        this.btnPrintDetail.IsEnabled = (lobjList[0].PrintMode == EnumPrintMode.Condition);
                    }

                    // objCmp is cleared so the history-save comparison finds its own reference.
                    objCmp = null;

                    //発行履歴保存
                    if (lobjList.Exists((DesignObject vm) => { return vm.IsVisibleHistorySaveSetting; }))
                    {
                        this.chkIsHistorySave.Visibility = Visibility.Visible;

                        if (lobjList.Exists((DesignObject vm) =>
                           {
                               if ((vm.IsVisibleHistorySaveSetting))
                               {
                                   if (objCmp == null)
                                   {
                                       objCmp = vm;
                                   }
                               }
                               return ((objCmp != null) && (vm.IsVisibleHistorySaveSetting))
                                       && (objCmp.IsHistorySave != vm.IsHistorySave);
                           }))
                        {
                            // Mixed history-save values are shown as unchecked.
                            this.chkIsHistorySave.IsChecked = false;
                        }
                        else if (objCmp != null)
                        {
                            this.chkIsHistorySave.IsChecked = objCmp.IsHistorySave;
                        }
                    }
                    else
                    {
                        this.chkIsHistorySave.Visibility = Visibility.Collapsed;
                    }

                    //マウス操作可能状態。
                    if (lobjList.Exists((DesignObject vm) => { return lobjList[0].CanMouseOperation != vm.CanMouseOperation; }))
                    {
                        this.imgMouseOpe.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Const.Icon.MouseOpe.Mix, UriKind.Relative));
                        this.m_bIsMixCanMouseOperation = true;
                    }
                    else if (lobjList[0].CanMouseOperation == true)
                    {
                        this.imgMouseOpe.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Const.Icon.MouseOpe.OK, UriKind.Relative));
                        this.m_bIsMixCanMouseOperation = false;
                        this.m_bCanMouseOperation = true;
                    }
                    else
                    {
                        this.imgMouseOpe.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(Const.Icon.MouseOpe.NG, UriKind.Relative));
                        this.m_bIsMixCanMouseOperation = false;
                        this.m_bCanMouseOperation = false;
                    }
                }

                // This call sits outside the selection check, so it runs even when the selection
                // is null or empty.
                this.OnDefaultDescription();

                //可変印字設定画面の設定（複数選択時変数設定ボタンを選択できるように変更）
                if (MLDesignManager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel)
                {
                    this.btnPosDetail.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnPosDetail.Visibility = Visibility.Collapsed;
                }

                // グループ化したオブジェクトは、座標入力が無効。
                bool flag = this.MyData.MultiSelectGrpSubObjects;

                // 複合オブジェクトの座標入力は、無効。
                bool isEnablePosInput = (this.MyData.MultiObjectPositionData != null && this.MyData.MultiObjectPositionData.Count > 0);

                this.spnPosY.IsEnabled = !flag;
                this.spnPosX.IsEnabled = !flag;
                //可変編集エリア内に複合オブジェクトがある場合は「可変編集エリア」ボタンは無効
                this.btnPosDetail.IsEnabled = !(flag || isEnablePosInput);
                this.drpRotation.IsEnabled = !flag;
            }
            finally
            {
                //ロード時のデータコンテキスト変化を対象外する。
                this.m_bDataContextChanged = true;
            }
        }
        /// <summary>
        /// 設定のためのユーザー操作の開始
        /// </summary>
        private void SetUpdating()
        {
            //ロード前でない。
            if (this.IsLoaded == true)
            {
                // Takes the undo snapshot before the change. It replaces any earlier snapshot that
                // was never registered.
                this.m_oUndoBufferReady = MLDesignManager.Design.RegistSelectedObjectUndoReady();
            }
        }
        /// <summary>
        /// 設定のためのユーザー操作の終了
        /// </summary>
        private void SetUpdated()
        {
            //ロード前でない。
            //ユーザー操作によるデータコンテキストの変化。
            //データが変化している。
            if ((this.IsLoaded == true) && (this.m_bDataContextChanged == true) && (this.m_oUndoBufferReady != null))
            {
                // The snapshot is registered once and then cleared, so a second SetUpdated with no
                // new SetUpdating does nothing.
                this.m_oUndoBufferReady.Regist();
                this.m_oUndoBufferReady = null;
            }
        }
        /// <summary>
        /// グループエリアの表示文字列を更新します。
        /// </summary>
        //座標単位の表示文字列。
        private void ShowUpdateUnitString()
        {
            // The current unit text is inserted into the localized group header format.
            string sUnit = MLDesignManager.Design.CoordinateUnitString;
            string text = this.GetString(Const.GrpPosUnit.Header);

            this.grpPosition.Header = string.Format(text, sUnit);
        }
        /// <summary>
        /// Y属性を設定します。
        /// </summary>
        private void SetPropPosY()
        {
            // The limit of ±5000 dots is converted to millimetres at the printer's dots-per-mm
            // density. For example, at 8 dots per mm a dot-to-mm conversion gives ±625 mm.
            // SetDotRange then receives these limits together with the current unit.
            Common.Converters.UnitConverter oConverter = new Common.Converters.UnitConverter();
            var oConvertParam = new Common.Converters.UnitConverter.ConvertParam();

            oConvertParam.BaseUnit = EnumCoordinateUnit.Dot;
            oConvertParam.Unit = EnumCoordinateUnit.Mm;
            oConvertParam.Density = MLDesignManager.Design.PrinterInfo.Device.Dpm;

            //最小有効範囲
            decimal min = (decimal)oConverter.Convert(-5000, typeof(decimal), oConvertParam, System.Globalization.CultureInfo.CurrentCulture);
            //最大有効範囲
            decimal max = (decimal)oConverter.Convert(5000, typeof(decimal), oConvertParam, System.Globalization.CultureInfo.CurrentCulture);

            this.spnPosY.SetDotRange(MLDesignManager.Design.CoordinateUnit, oConvertParam.Density, min, max);
        }
        /// <summary>
        /// Ｘ属性を設定します。
        /// </summary>
        private void SetPropPosX()
        {
            // Same range logic as SetPropPosY. The two must be kept in step so that X and Y accept
            // the same span.
            Common.Converters.UnitConverter oConverter = new Common.Converters.UnitConverter();
            var oConvertParam = new Common.Converters.UnitConverter.ConvertParam();

            oConvertParam.BaseUnit = EnumCoordinateUnit.Dot;
            oConvertParam.Unit = EnumCoordinateUnit.Mm;
            oConvertParam.Density = MLDesignManager.Design.PrinterInfo.Device.Dpm;

            //最小有効範囲
            decimal min = (decimal)oConverter.Convert(-5000, typeof(decimal), oConvertParam, System.Globalization.CultureInfo.CurrentCulture);
            //最大有効範囲
            decimal max = (decimal)oConverter.Convert(5000, typeof(decimal), oConvertParam, System.Globalization.CultureInfo.CurrentCulture);

            this.spnPosX.SetDotRange(MLDesignManager.Design.CoordinateUnit, oConvertParam.Density, min, max);
        }
        /// <summary>
        /// 複数選択時座標調整確認ダイアログを表示。
        /// </summary>
        /// <returns></returns>
        private EnumResult SetMultiPrintPosition()
        {
            // The settings are passed by ref, so the dialog may hand back a different instance.
            PrintPositionData oPrintPosData = this.MyData.PrintPositionData;

            // The snapshot is taken before the dialog opens. On cancel SetUpdated is not called,
            // and the snapshot stays until the next SetUpdating replaces it.
            this.SetUpdating();

            EnumResult iRet = MLDesignManager.Design.SetMultiPrintPosition(this, ref oPrintPosData);

            if (iRet == EnumResult.OK)
            {
                // A null field in the dialog result means that attribute is left unchanged on
                // every object.
                foreach (DesignObject oDesignObj in this.MyData.DesignObjects)
                {
                    if (oPrintPosData.X != null)
                    {
                        oDesignObj.X = (int)oPrintPosData.X;
                    }

                    // If the chosen underlying object or distance differs from the object's own,
                    // the object is re-linked and its Y is derived from that object. Otherwise
                    // only the absolute Y is applied.
                    if ((oPrintPosData.UnderlyingObject != null &&
                         oPrintPosData.UnderlyingObject.Equals(oDesignObj.UnderlyingObject) == false) ||
                        (oPrintPosData.DistanceFromObject != null &&
                         oPrintPosData.DistanceFromObject != oDesignObj.DistanceFromObject))
                    {
                        oDesignObj.UnderlyingObject = oPrintPosData.UnderlyingObject;

                        // The underlying object is looked up after the link is set. A null result
                        // clears the relative settings through InitRelativeSettings.
                        DesignObject oUnderlyingObj = MLDesignManager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetUnderlyingObject(oDesignObj);
                        if (oUnderlyingObj != null)
                        {
                            if (oPrintPosData.DistanceFromObject != null)
                            {
                                // IsCalDistanceFromObj is switched off while the distance and
                                // relative Y are written, and switched back on afterwards.
                                oDesignObj.IsCalDistanceFromObj = false;
                                oDesignObj.DistanceFromObject = (int)oPrintPosData.DistanceFromObject;
                                oDesignObj.SetRelativeYDot(oUnderlyingObj, false);
                                oDesignObj.IsCalDistanceFromObj = true;
                            }
                        }
                        else
                        {
                            oDesignObj.InitRelativeSettings();
                        }
                    }
                    else
                    {
                        if (oPrintPosData.Y != null)
                        {
                            oDesignObj.Y = (int)oPrintPosData.Y;
                        }
                    }

                    // Y is refreshed for every object, whichever branch ran.
                    oDesignObj.UpdateY();
                }

                if (oPrintPosData.X != null)
                {
                    // When both the panel and the new value are 0, the text is set first so the
                    // following DotValue write is not a no-op.
                    if (this.spnPosX.DotValue == oPrintPosData.X && oPrintPosData.X == 0)
                    {
                        this.spnPosX.Text = "0";
                    }
                    this.spnPosX.DotValue = (int)oPrintPosData.X;
                }

                if (oPrintPosData.Y != null)
                {
                    if (this.spnPosY.DotValue == oPrintPosData.Y && oPrintPosData.Y == 0)
                    {
                        this.spnPosY.Text = "0";
                    }
                    this.spnPosY.DotValue = (int)oPrintPosData.Y;
                }

                // The fields are copied back one by one, so MyData keeps its own PrintPositionData
                // instance even if the dialog returned a new one.
                this.MyData.PrintPositionData.X = oPrintPosData.X;
                this.MyData.PrintPositionData.Y = oPrintPosData.Y;
                this.MyData.PrintPositionData.UnderlyingObject = oPrintPosData.UnderlyingObject;
                this.MyData.PrintPositionData.DistanceFromObject = oPrintPosData.DistanceFromObject;

                // Referenced files are reloaded before the undo entry is registered.
                MLDesignManager.File.LoadReferFiles();
                this.SetUpdated();
            }

            return iRet;
        }
        /// <summary>
        /// 印字条件設定ダイアログを表示。
        /// </summary>
        protected EnumResult SetPrintConditionDialog(bool bUndo = false)
        {
            // bUndo chooses whether this method brackets the change with its own undo snapshot.
            // The default false leaves undo to the caller.
            if (bUndo == true)
            {
                this.SetUpdating();
            }

            EnumResult iRet = EnumResult.Cancel;

            // With no stored multi-settings, an empty instance is passed so the dialog always gets
            // an object.
            PrintConditionSettings oPrintConditionSettings = this.MyData.MultiPrintConditionSettings;
            if (oPrintConditionSettings == null)
            {
                oPrintConditionSettings = new PrintConditionSettings();
            }

            // MultiPrint mode opens the dialog for a selection of several objects.
            iRet = MLDesignManager.Design.SetPrintCondition(this, ref oPrintConditionSettings, SetPrintCondition.EnumMode.MultiPrint);

            if (iRet == EnumResult.OK)
            {
                // Only the non-null fields of the dialog result are applied to each object. A null
                // field leaves that value unchanged.
                foreach (DesignObject oDesignObj in this.MyData.DesignObjects)
                {
                    //条件データタイプ
                    if (oPrintConditionSettings.ConditionDataType != null)
                    {
                        oDesignObj.PrintConditionSettings.ConditionDataType = oPrintConditionSettings.ConditionDataType;

                        //条件データタイプ：可変(0)
                        if (oPrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable &&
                            oPrintConditionSettings.VariableNumber.IsValid == true)
                        {
                            // Each object gets its own Clone() result, not the dialog's
                            // VariableNumber instance. The number is copied only when it is valid.
                            oDesignObj.PrintConditionSettings.VariableNumber = oPrintConditionSettings.VariableNumber.Clone() as Common.Variable.Data.VariableNumber;
                            oDesignObj.PrintConditionSettings.VariableReference = oPrintConditionSettings.VariableReference;
                        }
                    }

                    //条件タイプ
                    if (oPrintConditionSettings.ConditionType != null)
                    {
                        oDesignObj.PrintConditionSettings.ConditionType = oPrintConditionSettings.ConditionType;

                        // Exist, NotExist and ExpressionTrue carry no extra data beyond the condition
                        // type.
                        switch (oPrintConditionSettings.ConditionType)
                        {
                            //印字
                            case EnumConditionType.Exist:
                                break;
                            //非印字
                            case EnumConditionType.NotExist:
                                break;
                            //パーセント印字
                            case EnumConditionType.ExpressionTrue:
                                break;
                            //チェック印字
                            case EnumConditionType.LocalCheckTable:
                                // An empty table name or a null condition number leaves the
                                // object's existing value in place.
                                if (string.IsNullOrEmpty(oPrintConditionSettings.CheckTableName) == false)
                                {
                                    oDesignObj.PrintConditionSettings.CheckTableName = oPrintConditionSettings.CheckTableName;
                                }

                                if (oPrintConditionSettings.ConditionNumber != null)
                                {
                                    oDesignObj.PrintConditionSettings.ConditionNumber = oPrintConditionSettings.ConditionNumber;
                                }
                                break;
                            //グローバルチェック印字
                            case EnumConditionType.GlobalCheckTable:
                                // The global case can also set the file name, and each of its
                                // three fields is applied only when present.
                                if (string.IsNullOrEmpty(oPrintConditionSettings.GlobalCheckFileName) == false)
                                {
                                    oDesignObj.PrintConditionSettings.GlobalCheckFileName = oPrintConditionSettings.GlobalCheckFileName;
                                }
                                if (string.IsNullOrEmpty(oPrintConditionSettings.CheckTableName) == false)
                                {
                                    oDesignObj.PrintConditionSettings.CheckTableName = oPrintConditionSettings.CheckTableName;
                                }
                                if (oPrintConditionSettings.ConditionNumber != null)
                                {
                                    oDesignObj.PrintConditionSettings.ConditionNumber = oPrintConditionSettings.ConditionNumber;
                                }
                                break;
                        }
                    }
                }

                // The result is stored so that the next opening of the dialog starts from it.
                this.MyData.MultiPrintConditionSettings = oPrintConditionSettings;

                MLDesignManager.File.LoadReferFiles();
                //表示情報を更新する。
                this.MyData.UpdateShape();
            }

            // The undo snapshot is registered only when this method took it and the dialog
            // returned OK.
            if (bUndo == true && iRet == EnumResult.OK)
            {
                this.SetUpdated();
            }

            return iRet;
        }
        /// <summary>
        /// 印字条件の検証。
        /// </summary>
        /// <param name="oPrintConditionSettings"></param>
        /// <returns>
        /// true:エラー有り
        /// false:エラー無し
        /// </returns>
        protected bool CheckError(PrintConditionSettings oPrintConditionSettings)
        {
            //条件データタイプ
            //可変
            if (oPrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable)
            {
                //印字状態の可変へ変更時に未使用の場合
                if (oPrintConditionSettings.VariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local)
                {
                    // A local variable must exist in the design's variable list, or the settings
                    // count as having an error.
                    Common.Variable.Data.VariableItem oVariableItem;
                    if (MLDesignManager.Variable.GetVariable(oPrintConditionSettings.VariableNumber, out oVariableItem) == false)
                    {

                        return true;
                    }                    
                }
                else
                {
                    // A global reference needs a loaded global file that contains the variable
                    // number.
                    if (MLDesignManager.File.HasGlobal == false)
                    {
                        return true;
                    }
                    else if (MLDesignManager.File.GlobalFile.Variables.GetVariable(oPrintConditionSettings.VariableNumber)==null)
                    {
                        return true;
                    }
                }
            }

            //条件タイプ
            switch (oPrintConditionSettings.ConditionType)
            {
                //印字
                case EnumConditionType.Exist:
                    break;
                //非印字
                case EnumConditionType.NotExist:
                    break;
                //パーセント印字
                case EnumConditionType.ExpressionTrue:
                    break;
                //チェック印字
                case EnumConditionType.LocalCheckTable:
                    // A local check table must exist under the given name.
                    if (MLDesign.Manager.CheckTable.HasCheckTable(oPrintConditionSettings.CheckTableName) == false)
                    {
                        return true;
                    }
                    break;
                //グローバルチェック印字
                case EnumConditionType.GlobalCheckTable:
                    // The global check file is loaded on every call. If loading fails, or the
                    // named table is missing from it, the settings count as having an error.
                    MLFile oGlobalCheckFile;
                    string sMessage;

                    //チェック表データファイルを読み込む。
                    if (MLDesignManager.File.LoadGlobalCheckTableFile(oPrintConditionSettings.GlobalCheckFileName, out oGlobalCheckFile, out sMessage) != EnumResult.OK)
                    {
                        return true;
                    }

                    if (oGlobalCheckFile.CheckTables.GetCheckTable(oPrintConditionSettings.CheckTableName) == null)
                    {
                        return true;
                    }
                    break;
            }

            // Reached when every check passes. Exist, NotExist and ExpressionTrue add no checks of
            // their own.
            return false;
        }

        #region EventHandler(Control)

        /// <summary>
        /// Shared by the attribute controls. On focus entry it picks the description keys by
        /// sender; on focus exit it asks for the default text. The position edits are checked in a
        /// separate if-chain, so a spin edit sender also runs through the second chain without a
        /// match.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true) //フォーカスがあたった
            {
                if (sender == this.spnPosY)
                {
                    string title = this.GetString(Const.Description.PosY.Title);
                    string content = this.GetString(Const.Description.PosY.Content);
                    this.OnShowDescription(title, content);
                }
                else if (sender == this.spnPosX)
                {
                    string title = this.GetString(Const.Description.PosX.Title);
                    string content = this.GetString(Const.Description.PosX.Content);
                    this.OnShowDescription(title, content);
                }

                if (sender == this.drpRotation)
                {
                    if (this.OnShowDescription != null)
                    {
                        string title = this.GetString(Const.Description.Rotation.Title);
                        string content = this.GetString(Const.Description.Rotation.Content);
                        OnShowDescription(title, content);
                    }
                }
                else if (sender == this.drpPrintCondition) //印字条件をクリック
                {
                    if (this.OnShowDescription != null)
                    {
                        string title = this.GetString(Const.Description.Print.Title);
                        string content = this.GetString(Const.Description.Print.Content);
                        OnShowDescription(title, content);
                    }
                }
                else if (sender == this.chkIsHistorySave)
                {
                    string title = this.GetString(Const.Description.IsHistorySave.Title);
                    string content = this.GetString(Const.Description.IsHistorySave.Content);
                    OnShowDescription(title, content);
                }
                else if (sender == this.tglCanMouseOperation)
                {
                    if (this.OnShowDescription != null)
                    {
                        string title = this.GetString(Const.Description.CanMouseOperation.Title);
                        string content = this.GetString(Const.Description.CanMouseOperation.Content);
                        OnShowDescription(title, content);
                    }
                }
            }
            else
            {
                // Focus leaving any of these controls restores the default description.
                if (OnDefaultDescription != null)
                {
                    OnDefaultDescription();
                }
            }
        }
        //データコンテキストの変化。
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //何かの拍子でデータコンテキストが変更された。
            this.m_bDataContextChanged = false;
        }

        #endregion

        #region EventHander(spnPosition)

        /// <summary>
        /// Validates only while keyboard focus is inside the panel. An empty value passes, so a
        /// blank mixed field is accepted. The bounds come from the spin edit's own MinValue and
        /// MaxValue.
        /// </summary>
        private void spnPosY_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            try
            {
                if (this.IsKeyboardFocusWithin == false)
                {
                    return;
                }

                decimal iMax;
                decimal iMin;
                string sError = string.Empty;
                EnumValidateResult iRet;
                // If parsing fails, TryParse leaves the bound at 0.
                decimal.TryParse(this.spnPosY.MinValue.ToString(), out iMin);
                decimal.TryParse(this.spnPosY.MaxValue.ToString(), out iMax);
                //バリデーションを行わない条件を追加
                if (e.Value == null || (e.Value != null && String.IsNullOrEmpty(e.Value.ToString())))
                {
                    // Null or empty input is accepted without a range check.
                    iRet = EnumValidateResult.OK;
                }
                else
                {
                    iRet = LibUI.ValidateNumber(e.Value, null, null, iMin, iMax,
                                                this.GetString(Const.LblPosY.ValidateToolTip),
                                                out sError);
                }
                if (iRet != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sError);
                }
                else
                {
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are handled here and not rethrown, so a failure during validation
                // does not reach the editor.
                this.HandleException(ex, false);
            }
        }
        /// <summary>
        /// This Updating and Updated pair wraps a Y edit in a single undo entry.
        /// </summary>
        private void spnPosY_Updating(object sender, EventArgs e)
        {
            this.SetUpdating();
        }
        private void spnPosY_Updated(object sender, EventArgs e)
        {
            this.SetUpdated();
        }

        /// <summary>
        /// Mirrors the Y validation but uses the X control's range and tooltip key.
        /// </summary>
        private void spnPosX_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
        {
            try
            {
                if (this.IsKeyboardFocusWithin == false)
                {
                    return;
                }

                decimal iMax;
                decimal iMin;
                string sError = string.Empty;
                EnumValidateResult iRet;
                decimal.TryParse(this.spnPosX.MinValue.ToString(), out iMin);
                decimal.TryParse(this.spnPosX.MaxValue.ToString(), out iMax);
                //バリデーションを行わない条件を追加
                if (e.Value == null || (e.Value != null && String.IsNullOrEmpty(e.Value.ToString())))
                {
                    iRet = EnumValidateResult.OK;
                }
                else
                {
                    iRet = LibUI.ValidateNumber(e.Value, null, null, iMin, iMax,
                                                this.GetString(Const.LblPosX.ValidateToolTip),
                                                out sError);
                }
                if (iRet != EnumValidateResult.OK)
                {
                    e.IsValid = false;
                    e.SetError(sError);
                }
                else
                {
                    e.IsValid = true;
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex, false);
            }
        }
        /// <summary>
        /// This Updating and Updated pair wraps an X edit in a single undo entry.
        /// </summary>
        private void spnPosX_Updating(object sender, EventArgs e)
        {
            this.SetUpdating();
        }
        private void spnPosX_Updated(object sender, EventArgs e)
        {
            this.SetUpdated();
        }
        #endregion

        private void btnPosDetail_Click(object sender, RoutedEventArgs e)
        {
            // The dialog result is not used here, because SetMultiPrintPosition applies or skips
            // the changes itself.
            this.SetMultiPrintPosition();
        }
        private void drpRotation_Updating(object sender, EventArgs e)
        {
            // The snapshot is taken before the warning dialog, so any relative settings cleared
            // below are part of the same undo step.
            this.SetUpdating();

            //「回転」が「0度」から変更された場合
            string rotation0Name = DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumRotation), EnumRotation.Rotation0);
            // Only on variable label sheets, when the new rotation is not the zero-degree display
            // text, are objects that others use as their underlying object checked.
            if (MLDesignManager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel &&
                (rotation0Name.Equals(this.drpRotation.EditValue.ToString()) == false))
            {
                List<DesignObject> warnObjects = new List<DesignObject>();

                foreach (DesignObject oDesignObj in this.MyData.DesignObjects)
                {
                    // Lists the objects that use this object, by name, as their underlying object.
                    List<DesignObject> oDesignObjects = MLDesignManager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(oDesignObj.Name);
                    //相対位置設定されている場合
                    if (oDesignObjects.Count > 0)
                    {
                        warnObjects.Add(oDesignObj);
                    }
                }
                //警告メッセージを出す対象がある場合
                if (warnObjects.Count > 0)
                {
                    //メッセージ表示
                    string mesg = this.GetString(Const.Message.RotationWarn.RelativeSettingsText);

                    // The names are joined with "],[" to go inside the message's brackets. For
                    // example, names A and B give "A],[B".
                    List<string> name = warnObjects.Select(oObj => oObj.Name).ToList();

                    if (MessageBoxBase.ShowWarnningLevelMessage(string.Format(mesg, string.Join("],[", name)), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        foreach (DesignObject oObj in warnObjects)
                        {
                            // When the user confirms, the relative settings that other objects
                            // hold toward this one are cleared.
                            MLDesignManager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.InitOthersRelativeSettings(oObj);
                        }
                    }
                    else
                    {
                        // When the user cancels, the drop-down is set back to the zero-degree
                        // text.
                        this.drpRotation.EditValue = rotation0Name;
                    }
                }
            }
        }

        /// <summary>
        /// Generic Updating and Updated pair that wraps edits in the other attribute editors in one
        /// undo entry.
        /// </summary>
        private void Attribute_Updating(object sender, EventArgs e)
        {
            this.SetUpdating();
        }
        private void Attribute_Updated(object sender, EventArgs e)
        {
            this.SetUpdated();
        }

        private void btnPrintDetail_Click(object sender, RoutedEventArgs e)
        {
            // Passes true so the print-condition dialog manages its own undo entry.
            this.SetPrintConditionDialog(true);
        }
        /// <summary>
        /// Cycles the mouse lock: mixed goes to enabled, enabled to disabled, and disabled to
        /// enabled. The new value is written to every selected object inside one undo bracket.
        /// </summary>
        private void tglCanMouseOperation_Click(object sender, RoutedEventArgs e)
        {
            this.SetUpdating();

            Uri oUri;

            if (this.m_bIsMixCanMouseOperation == true)
            {
                oUri = new Uri(Const.Icon.MouseOpe.OK, UriKind.Relative);
                this.m_bCanMouseOperation = true;
            }
            else if (this.m_bCanMouseOperation == true)
            {
                oUri = new Uri(Const.Icon.MouseOpe.NG, UriKind.Relative);
                this.m_bCanMouseOperation = false;
            }
            else
            {
                oUri = new Uri(Const.Icon.MouseOpe.OK, UriKind.Relative);
                this.m_bCanMouseOperation = true;
            }

            this.imgMouseOpe.Source = new System.Windows.Media.Imaging.BitmapImage(oUri);
            // After a click the selection is uniform, so the mix flag is cleared.
            this.m_bIsMixCanMouseOperation = false;

            foreach (DesignObject oDesignObj in this.MyData.DesignObjects)
            {
                oDesignObj.CanMouseOperation = this.m_bCanMouseOperation;
            }

            this.SetUpdated();
        }
        private void tglCanMouseOperation_Updating(object sender, EventArgs e)
        {
            //ロード前でない。
            if (this.IsLoaded == true)
            {
                // Same snapshot step as SetUpdating, kept as a separate handler for the toggle.
                this.m_oUndoBufferReady = MLDesignManager.Design.RegistSelectedObjectUndoReady();
            }
        }
        private void tglCanMouseOperation_Updated(object sender, EventArgs e)
        {
            //ロード前でない。
            if (this.IsLoaded == true)
            {
                // Unlike SetUpdated, this registers whenever the control is loaded, with no check
                // of the data-context flag or of the snapshot.
                this.m_oUndoBufferReady.Regist();
                this.m_oUndoBufferReady = null;
            }
        }

        #region abstract method

        /// <summary>
        /// マネージモードのデータプロパティが変化した。
        /// </summary>
        /// <param name="sPropertyName"></param>
        public virtual void OnDataPropertyChanged(string sPropertyName)
        {
        }

        /// <summary>
        /// 設定値が変化した。
        /// </summary>
        /// <param name="sPropertyName"></param>
        public virtual void OnDesignSettingsChanged(string sPropertyName)
        {
            // On a coordinate unit change, the spin values are pushed to their sources first, and
            // then the ranges and the header are rebuilt for the new unit.
            if (sPropertyName == "CoordinateUnit")
            {
                this.spnPosX.UpdateSource(false, false);
                this.spnPosY.UpdateSource(false, false);
                this.SetPropPosX();
                this.SetPropPosY();
                this.ShowUpdateUnitString();
            }
        }

        #endregion

        #region const, definition delegete

        /// <summary>
        /// Holds the localization keys and icon pack paths used by this panel.
        /// </summary>
        private class Const
        {
            public Const() { }

            /// <summary>
            /// Title and content keys for each control's description, read through GetString.
            /// </summary>
            public struct Description
            {
                public struct PosX
                {
                    public const string Title = "PosX.DescriptionTitle";
                    public const string Content ="PosX.DescriptionContent";
                }
                public struct PosY
                {
                    public const string Title = "PosY.DescriptionTitle";
                    public const string Content = "PosY.DescriptionContent";
                }
                public struct Rotation
                {
                    public const string Title = "Rotation.DescriptionTitle";
                    public const string Content = "Rotation.DescriptionContent";
                }
                public struct Print
                {
                    public const string Title = "Print.DescriptionTitle";
                    public const string Content = "Print.DescriptionContent";
                }
                public struct IsHistorySave
                {
                    public const string Title = "IsHistorySave.DescriptionTitle";
                    public const string Content = "IsHistorySave.DescriptionContent";
                }
                public struct CanMouseOperation
                {
                    public const string Title = "CanMouseOperation.DescriptionTitle";
                    public const string Content = "CanMouseOperation.DescriptionContent";
                }
            }

            /// <summary>
            /// Format key for the position group header. Its placeholder receives the coordinate
            /// unit text.
            /// </summary>
            public struct GrpPosUnit
            {
                //Pos(Unit:mm)
                public const string Header = "GrpPosUnit.Header";
            }
            /// <summary>
            /// Pack URIs of the icons, relative to their resource assemblies.
            /// </summary>
            public struct Icon
            {
                public struct MouseOpe
                {
                    /// <summary>
                    /// These paths are loaded into imgMouseOpe according to the mouse-lock state.
                    /// </summary>
                    public const string OK = "/MLCommon;component/Images/View/MouseOK_24.png";
                    public const string NG = "/MLCommon;component/Images/View/MouseNG_24.png";
                    public const string Mix = "/MLCommon;component/Images/View/MouseMix_24.png";
                }
                public struct Print
                {
                    public const string OK = "/MLDesign;component/Images/Design/PrintOK_24.png";
                    public const string NotPrint = "/MLDesign;component/Images/Design/PrintNG_24.png";
                    public const string Mix = "/MLDesign;component/Images/Design/PrintMix_24.png";
                }
            }
            public struct LblPosX
            {
                public const string ValidateToolTip = "PosX.ValidateToolTip";
            }

            public struct LblPosY
            {
                public const string ValidateToolTip = "PosY.ValidateToolTip";
            }

            /// <summary>
            /// The key of the format used for the rotation warning. Its placeholder receives the
            /// joined object names.
            /// </summary>
            public struct Message
            {
                public struct RotationWarn
                {
                    //この指示子による相対位置の設定がされているレコード【{0}】が存在します{n}回転しますか？
                    public const string RelativeSettingsText = "RotationWarning.RelativeSettingsText";
                }
            }
        }

        /// <summary>
        /// 初期化またはダウン時のパネル表示を定期する。
        /// </summary>
        public delegate void onDefaultEventHandler();
        /// <summary>
        /// 詳細説明パネルを表示するイベントハンドラ。
        /// </summary>
        /// <param name="sTitle"></param>
        /// <param name="sDescription"></param>
        public delegate void onShowEventHandler(string sTitle, string sDescription);

        #endregion
    }
}
