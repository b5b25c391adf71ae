/*
 * Panel that edits the shared attributes of one canvas object: its Y and X position, display,
 * input, input order, tab stop and mouse operation. It works on the object held in DataContext,
 * and there is one constructor per parent panel kind. Each constructor records the object's kind
 * and parent, removes the bindings that kind does not use, and then sets DataContext. For each
 * edit, an Updating handler snapshots the object into a per-kind buffer, and an Updated handler
 * hands that snapshot and the live object to Manager.InputSetting.SettingChanged. Focus changes
 * send help text to the parent panel, and the numeric editors get their upper limits recomputed
 * before validation.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using DevExpress.Xpf.Editors;
    using DevExpress.XtraEditors.DXErrorProvider;
    using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Button;
    using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Image;
    using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input;
    using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Line;
    using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape;
    using TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text;
    using TELRIVIA.MLV5.Controls;

    /// <summary>
    /// CommonAttribute.xaml の相互作用ロジック
    /// </summary>
    public partial class CommonAttribute : DataPanelContentBase
    {
        #region 定数

        /// <summary>
        /// 定数値を保持します
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Keys passed to GetString. Each Description pair gives the title and the body shown
            /// in the parent's information view when a control gains focus. The ItemName values
            /// give the field name passed into validation messages.
            /// </summary>
            public struct ResourceKeys
            {
                #region 説明

                /// <summary>
                /// 説明リソースのキーを定義する構造体
                /// </summary>
                public struct Description
                {
                    /// <summary>
                    /// 表示リソースのキーを定義する構造体
                    /// </summary>
                    public struct CanDisplay
                    {
                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Title = "Description.CanDisplay.Title";

                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Content = "Description.CanDisplay.Content";
                    }

                    /// <summary>
                    /// 入力リソースのキーを定義する構造体
                    /// </summary>
                    public struct CanInput
                    {
                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Title = "Description.CanInput.Title";

                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Content = "Description.CanInput.Content";
                    }

                    /// <summary>
                    /// 可動リソースのキーを定義する構造体
                    /// </summary>
                    public struct CanMouseOperation
                    {
                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Title = "Description.CanMouseOperation.Title";

                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Content = "Description.CanMouseOperation.Content";
                    }

                    /// <summary>
                    /// Tabストップリソースのキーを定義する構造体
                    /// </summary>
                    public struct CanTabStop
                    {
                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Title = "Description.CanTabStop.Title";

                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Content = "Description.CanTabStop.Content";
                    }

                    /// <summary>
                    /// X座標リソースのキーを定義する構造体
                    /// </summary>
                    public struct HorizontalPos
                    {
                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Title = "Description.HorizontalPos.Title";

                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Content = "Description.HorizontalPos.Content";
                    }

                    /// <summary>
                    /// 入力順序リソースのキーを定義する構造体
                    /// </summary>
                    public struct InputOrder
                    {
                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Title = "Description.InputOrder.Title";

                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Content = "Description.InputOrder.Content";
                    }

                    /// <summary>
                    /// Y座標リソースのキーを定義する構造体
                    /// </summary>
                    public struct VerticalPos
                    {
                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Title = "Description.VerticalPos.Title";

                        /// <summary>
                        /// 処理名
                        /// </summary>
                        public const string Content = "Description.VerticalPos.Content";
                    }
                }
                #endregion

                #region 項目名

                /// <summary>
                /// 項目名称リソースのキーを定義する構造体
                /// </summary>
                public struct ItemName
                {
                    /// <summary>
                    /// Y座標
                    /// </summary>
                    public const string VerticalPos = "ItemName.VerticalPos";

                    /// <summary>
                    /// X座標
                    /// </summary>
                    public const string HorizontalPos = "ItemName.HorizontalPos";

                    /// <summary>
                    /// 入力順序
                    /// </summary>
                    public const string InputOrder = "ItemName.InputOrder";
                }
                #endregion
            }
        }
        #endregion

        #region メンバ変数

        /// <summary>
        /// PanelTitle プロパティの依存関係プロパティ
        /// </summary>
        private static readonly DependencyProperty PanelTitleProperty
            = DependencyProperty.Register("PanelTitle", typeof(string), typeof(CommonAttribute), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 初期ロード実施フラグ
        /// </summary>
        private bool m_bInitialLoad = false;

        /// <summary>
        /// データコンテキスト変更フラグ
        /// </summary>
        private bool m_bDataContextChanged = false;

        /// <summary>
        /// 入力オブジェクトタイプ
        /// </summary>
        private EnumInputObjectType m_eMyObjectType;

        /// <summary>
        /// 親パネル
        /// </summary>
        private Input.Panel m_oInputParentPanel;

        /// <summary>
        /// 入力オブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Input m_oInputUndoBuffer;

        /// <summary>
        /// 親パネル
        /// </summary>
        private Text.Panel m_oTextParentPanel;

        /// <summary>
        /// テキストオブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Text m_oTextUndoBuffer;

        /// <summary>
        /// 親パネル
        /// </summary>
        private Image.Panel m_oImageParentPanel;

        /// <summary>
        /// イメージオブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Image m_oImageUndoBuffer;

        /// <summary>
        /// 親パネル
        /// </summary>
        private Button.Panel m_oButtonParentPanel;

        /// <summary>
        /// ボタンオブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Button m_oButtonUndoBuffer;

        /// <summary>
        /// 親パネル
        /// </summary>
        private Line.Panel m_oLineParentPanel;

        /// <summary>
        /// 線オブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Line m_oLineUndoBuffer;

        /// <summary>
        /// 親パネル
        /// </summary>
        private Shape.Panel m_oShapeParentPanel;

        /// <summary>
        /// 三角形オブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Triangle m_oTriangleUndoBuffer;

        /// <summary>
        /// 長方形オブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Rectangle m_oRectangleUndoBuffer;

        /// <summary>
        /// 円オブジェクトの編集前情報
        /// </summary>
        private Common.Input.Data.Circle m_oCircleUndoBuffer;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 入力オブジェクトパネルのインスタンスを初期化します。
        /// </summary>
        /// <param name="oParentPanel">入力オブジェクトパネル</param>
        public CommonAttribute(Input.Panel oParentPanel)
        {
            // InitializeComponent must run before anything else, because the Clear...Binding
            // helpers and all handlers use the named controls it creates. This constructor clears
            // no bindings, so input objects keep every item bound.
            this.InitializeComponent();

            // インスタンスを取得する
            this.m_eMyObjectType = oParentPanel.Data.InputObjectType;

            // PanelTitle is passed to GetString along with each description content key when a
            // control gains focus.
            this.PanelTitle = oParentPanel.Title;

            // Only the parent field for this kind is filled; the other five stay null. That is why
            // ShowDescription tests the parent for null before forwarding, and
            // NotifySourceDataChanged does the same before reading UpdatingDataContext.
            this.m_oInputParentPanel = oParentPanel;

            // DataContext is assigned last, after the kind and parent are stored.
            // UserControlDataContextChanged, when raised for this change, calls
            // IsValidateDataContext and CloneToBuffer, and both switch on MyObjectType. Assigned
            // earlier, those switches would not yet see this object's kind.
            this.DataContext = oParentPanel.Data;
        }

        /// <summary>
        /// テキストオブジェクトパネルのインスタンスを初期化します
        /// </summary>
        /// <param name="oParentPanel">テキスオブジェクトパネル</param>
        public CommonAttribute(Text.Panel oParentPanel)
        {
            // Text objects lose the value and enabled bindings of display, input and input order,
            // plus the tab-stop value binding. After that, those controls no longer follow the
            // text object; the position editors and mouse operation keep their bindings.
            this.InitializeComponent();

            // テキストオブジェクトに対応していない項目は、バインドをクリアします。
            this.ClearCanDisplayBinding();
            // Value and enabled bindings are separate, so each must be cleared on its own;
            // clearing only the value binding would leave the enabled state still tracking the
            // data.
            this.ClearCanDisplayIsEnabledBinding();
            this.ClearCanInputBinding();
            this.ClearCanInputIsEnableBinding();
            this.ClearInputOrderBinding();
            this.ClearInputOrderIsEnableBinding();
            this.ClearTabStopBinding();

            // インスタンスを取得する
            this.m_eMyObjectType = oParentPanel.Data.InputObjectType;

            // m_oTextParentPanel is the field the Text branches of ShowDescription and
            // NotifySourceDataChanged read.
            this.PanelTitle = oParentPanel.Title;
            this.m_oTextParentPanel = oParentPanel;

            // Set last, as in the input constructor, so handlers reacting to the new DataContext
            // already see the Text kind.
            this.DataContext = oParentPanel.Data;
        }

        /// <summary>
        /// イメージオブジェクトパネルのインスタンスを初期化します
        /// </summary>
        /// <param name="oParentPanel">イメージオブジェクトパネル</param>
        public CommonAttribute(Image.Panel oParentPanel)
        {
            // Image objects lose everything text objects lose, plus the enabled binding of the
            // position group. The X and Y value bindings and mouse operation are left untouched.
            this.InitializeComponent();

            // イメージオブジェクトに対応していない項目は、バインドをクリアします。
            this.ClearPositionGroupIsEnableBinding();
            this.ClearCanDisplayBinding();
            this.ClearCanDisplayIsEnabledBinding();
            this.ClearCanInputBinding();
            this.ClearCanInputIsEnableBinding();
            this.ClearInputOrderBinding();
            this.ClearInputOrderIsEnableBinding();
            this.ClearTabStopBinding();

            // インスタンスを取得する
            this.m_eMyObjectType = oParentPanel.Data.InputObjectType;

            this.PanelTitle = oParentPanel.Title;
            // Only the image parent is stored, so the Image branches of ShowDescription and
            // NotifySourceDataChanged are the only ones that find a non-null parent.
            this.m_oImageParentPanel = oParentPanel;

            // Handed over after the kind is recorded, so MyImageData is the accessor the switches
            // read.
            this.DataContext = oParentPanel.Data;
        }

        /// <summary>
        /// ボタンオブジェクトパネルのインスタンスを初期化します
        /// </summary>
        /// <param name="oParentPanel">ボタンオブジェクトパネル</param>
        public CommonAttribute(Button.Panel oParentPanel)
        {
            // Button objects keep two bindings that text, image, line and shape objects lose: the
            // input-order value and the tab-stop value. They lose the position-group enabled
            // binding, the display value and enabled bindings, the input value and enabled
            // bindings, and the input-order enabled binding.
            this.InitializeComponent();

            // ボタンオブジェクトに対応していない項目は、バインドをクリアします。
            this.ClearPositionGroupIsEnableBinding();
            this.ClearCanDisplayBinding();
            this.ClearCanDisplayIsEnabledBinding();
            this.ClearCanInputBinding();
            // Only the enabled side of input order is cleared here; the spin editor still shows
            // and writes the button's input order, and SetInputOrderRange still sets its limit.
            this.ClearInputOrderIsEnableBinding();
            this.ClearCanInputIsEnableBinding();

            // インスタンスを取得する
            this.m_eMyObjectType = oParentPanel.Data.InputObjectType;

            this.PanelTitle = oParentPanel.Title;
            // Stored for the Button branches of ShowDescription and NotifySourceDataChanged.
            this.m_oButtonParentPanel = oParentPanel;

            this.DataContext = oParentPanel.Data;
        }

        /// <summary>
        /// 線オブジェクトパネルのインスタンスを初期化します
        /// </summary>
        /// <param name="oParentPanel">線オブジェクトパネル</param>
        public CommonAttribute(Line.Panel oParentPanel)
        {
            // Line objects lose the most bindings. On top of what image objects lose, the Y and X
            // value bindings are removed, so the position spin editors no longer follow the line's
            // coordinates.
            this.InitializeComponent();

            // 線オブジェクトに対応していない項目は、バインドをクリアします。
            this.ClearPositionGroupIsEnableBinding();
            // These two value clears are made only for lines; every other kind keeps its position
            // editors bound.
            this.ClearVerticalPosBinding();
            this.ClearHorizontalPosBinding();
            this.ClearCanDisplayBinding();
            this.ClearCanDisplayIsEnabledBinding();
            this.ClearCanInputBinding();
            this.ClearCanInputIsEnableBinding();
            this.ClearInputOrderBinding();
            this.ClearInputOrderIsEnableBinding();
            this.ClearTabStopBinding();

            // インスタンスを取得する
            this.m_eMyObjectType = oParentPanel.Data.InputObjectType;

            this.PanelTitle = oParentPanel.Title;
            // Stored for the Line branches; the Line kind reads RotatedWidth and RotatedHeight
            // from MyLineData when the position ranges are computed.
            this.m_oLineParentPanel = oParentPanel;

            this.DataContext = oParentPanel.Data;
        }

        /// <summary>
        /// 図形オブジェクトパネルのインスタンスを初期化します
        /// </summary>
        /// <param name="oParentPanel">図形オブジェクトパネル</param>
        public CommonAttribute(Shape.Panel oParentPanel)
        {
            // Shape objects (triangle, rectangle and circle) lose the same bindings as image
            // objects.
            this.InitializeComponent();

            // 図形オブジェクトに対応していない項目は、バインドをクリアします。
            this.ClearPositionGroupIsEnableBinding();
            this.ClearCanDisplayBinding();
            this.ClearCanDisplayIsEnabledBinding();
            this.ClearCanInputBinding();
            this.ClearCanInputIsEnableBinding();
            this.ClearInputOrderBinding();
            this.ClearInputOrderIsEnableBinding();
            this.ClearTabStopBinding();

            // DataContextの生成時点ではオブジェクトタイプの指定ができないので
            // コンストラクタ内でオブジェクトタイプを指定します
            if (oParentPanel.Data is Common.Input.Data.InputObject s_InputObject)
            {
                // Unlike the other constructors, the kind is read through a type test. If Data is
                // not an InputObject, m_eMyObjectType keeps its default enum value. Every switch
                // then takes whichever case that value matches, or throws
                // InvalidOperationException.
                this.m_eMyObjectType = s_InputObject.InputObjectType;
            }
            this.PanelTitle = oParentPanel.Title;
            // This one parent serves all three shape kinds: ShowDescription routes Triangle,
            // Rectangle and Circle to it, and NotifySourceDataChanged checks its
            // UpdatingDataContext for each of them.
            this.m_oShapeParentPanel = oParentPanel;

            // Assigned last, as in the other constructors, so any handler reacting to the new
            // DataContext already sees the shape kind.
            this.DataContext = oParentPanel.Data;
        }

        /// <summary>
        /// パネル名
        /// </summary>
        private string PanelTitle
        {
            // Backed by the registered PanelTitle dependency property, whose default is an empty
            // string, so the getter returns empty text until a constructor assigns the parent's
            // Title.
            get { return this.GetValue(PanelTitleProperty) as string; }
            set { this.SetValue(PanelTitleProperty, value); }
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 入力オブジェクトタイプ
        /// </summary>
        private EnumInputObjectType MyObjectType
        {
            // Fixed at construction; nothing changes it when DataContext changes. If a later
            // DataContext is of another class, the typed accessors return null and
            // IsValidateDataContext reports false.
            get { return this.m_eMyObjectType; }
        }

        /// <summary>
        /// 親パネル（入力）
        /// </summary>
        private Input.Panel InputParentPanel
        {
            get { return this.m_oInputParentPanel; }
        }

        /// <summary>
        /// 対象の入力オブジェクト
        /// </summary>
        private Common.Input.Data.Input MyInputData
        {
            // The as-cast gives null when DataContext is missing or not an Input.
            // IsValidateDataContext, CloneToBuffer and NotifySourceDataChanged rely on this null
            // to detect an unusable DataContext.
            get { return this.DataContext as Common.Input.Data.Input; }
        }

        /// <summary>
        /// 親パネル（テキスト）
        /// </summary>
        private Text.Panel TextParentPanel
        {
            get { return this.m_oTextParentPanel; }
        }
        /// <summary>
        /// 対象のテキストオブジェクト
        /// </summary>
        private Common.Input.Data.Text MyTextData
        {
            // Null unless DataContext is a Text; read only when MyObjectType is Text.
            get { return this.DataContext as Common.Input.Data.Text; }
        }

        /// <summary>
        /// 親パネル（イメージ）
        /// </summary>
        private Image.Panel ImageParentPanel
        {
            get { return this.m_oImageParentPanel; }
        }
        /// <summary>
        /// 対象のイメージオブジェクト
        /// </summary>
        private Common.Input.Data.Image MyImageData
        {
            get { return this.DataContext as Common.Input.Data.Image; }
        }

        /// <summary>
        /// 親パネル（ボタン）
        /// </summary>
        private Button.Panel ButtonParentPanel
        {
            get { return this.m_oButtonParentPanel; }
        }
        /// <summary>
        /// 対象のボタンオブジェクト
        /// </summary>
        private Common.Input.Data.Button MyButtonData
        {
            // Null unless DataContext is a Button; read only in the Button branches.
            get { return this.DataContext as Common.Input.Data.Button; }
        }

        /// <summary>
        /// 親パネル（線）
        /// </summary>
        private Line.Panel LineParentPanel
        {
            get { return this.m_oLineParentPanel; }
        }
        /// <summary>
        /// 対象の線オブジェクト
        /// </summary>
        private Common.Input.Data.Line MyLineData
        {
            get { return this.DataContext as Common.Input.Data.Line; }
        }

        /// <summary>
        /// 親パネル（図形）
        /// </summary>
        private Shape.Panel ShapeParentPanel
        {
            get { return this.m_oShapeParentPanel; }
        }
        /// <summary>
        /// 対象の三角形オブジェクト
        /// </summary>
        private Common.Input.Data.Triangle MyTriangleData
        {
            // The three shape accessors are read one at a time, chosen by MyObjectType. Each
            // returns null when DataContext is not of its class.
            get { return this.DataContext as Common.Input.Data.Triangle; }
        }

        /// <summary>
        /// 対象の長方形オブジェクト
        /// </summary>
        private Common.Input.Data.Rectangle MyRectangleData
        {
            get { return this.DataContext as Common.Input.Data.Rectangle; }
        }

        /// <summary>
        /// 対象の円オブジェクト
        /// </summary>
        private Common.Input.Data.Circle MyCircleData
        {
            get { return this.DataContext as Common.Input.Data.Circle; }
        }
        #endregion

        #region メソッド

        #region 説明関係

        /// <summary>
        /// 項目独自の説明を表示します
        /// </summary>
        /// <param name="sTitle">説明タイトル</param>
        /// <param name="sDescription">説明内容</param>
        private void ShowDescription(string sTitle, string sDescription)
        {
            // 上位クラスの処理を呼び出す
            switch (this.MyObjectType)
            {
                // Each case forwards to the parent stored for that kind. The constructor filled
                // only one parent field, so if the kind and parent do not match, the null check
                // skips the call and nothing is shown.
                case EnumInputObjectType.Input:
                    if (this.InputParentPanel != null)
                    {
                        this.InputParentPanel.ShowDescription(sTitle, sDescription);
                    }
                    break;
                case EnumInputObjectType.Text:
                    if (this.TextParentPanel != null)
                    {
                        this.TextParentPanel.ShowDescription(sTitle, sDescription);
                    }
                    break;
                case EnumInputObjectType.Image:
                    if (this.ImageParentPanel != null)
                    {
                        this.ImageParentPanel.ShowDescription(sTitle, sDescription);
                    }
                    break;
                case EnumInputObjectType.Button:
                    if (this.ButtonParentPanel != null)
                    {
                        this.ButtonParentPanel.ShowDescription(sTitle, sDescription);
                    }
                    break;
                case EnumInputObjectType.Line:
                    if (this.LineParentPanel != null)
                    {
                        this.LineParentPanel.ShowDescription(sTitle, sDescription);
                    }
                    break;
                // The three shape kinds fall through to one branch because they share
                // ShapeParentPanel.
                case EnumInputObjectType.Triangle:
                case EnumInputObjectType.Rectangle:
                case EnumInputObjectType.Circle:
                    if (this.ShapeParentPanel != null)
                    {
                        this.ShapeParentPanel.ShowDescription(sTitle, sDescription);
                    }
                    break;
                default:
                    // Any kind without a case here raises an exception rather than dropping the
                    // help text silently.
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 項目独自の説明を非表示にします
        /// </summary>
        private void ShowDescription()
        {
            // 上位クラスの処理を呼び出す
            switch (this.MyObjectType)
            {
                // Mirrors the showing overload case for case; it runs whenever keyboard focus
                // leaves a control.
                case EnumInputObjectType.Input:
                    if (this.InputParentPanel != null)
                    {
                        this.InputParentPanel.ShowDescription();
                    }
                    break;
                case EnumInputObjectType.Text:
                    if (this.TextParentPanel != null)
                    {
                        this.TextParentPanel.ShowDescription();
                    }
                    break;
                case EnumInputObjectType.Image:
                    if (this.ImageParentPanel != null)
                    {
                        this.ImageParentPanel.ShowDescription();
                    }
                    break;
                case EnumInputObjectType.Button:
                    if (this.ButtonParentPanel != null)
                    {
                        this.ButtonParentPanel.ShowDescription();
                    }
                    break;
                case EnumInputObjectType.Line:
                    if (this.LineParentPanel != null)
                    {
                        this.LineParentPanel.ShowDescription();
                    }
                    break;
                // The shape kinds again share one branch and the shape parent.
                case EnumInputObjectType.Triangle:
                case EnumInputObjectType.Rectangle:
                case EnumInputObjectType.Circle:
                    if (this.ShapeParentPanel != null)
                    {
                        this.ShapeParentPanel.ShowDescription();
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }
        #endregion

        #region 上書き操作記録

        /// <summary>
        /// オブジェクトの内容を上書き復元用の変数へコピーします。
        /// </summary>
        private void CloneToBuffer()
        {
            // 入力パターンによって構造が決まっているのでそれに対応する
            // 復元バッファオブジェクトに値を保存する
            switch (this.MyObjectType)
            {
                // The snapshot goes into the buffer field for the current kind only. If
                // DataContext is not of the expected class, the previous snapshot is kept, not
                // cleared.
                case EnumInputObjectType.Input:
                    if (this.MyInputData != null)
                    {
                        // Clone() is used so that the buffer holds a separate object from the one
                        // the bindings are about to change. The as-cast would store null if Clone
                        // returned another class.
                        this.m_oInputUndoBuffer = this.MyInputData.Clone() as Common.Input.Data.Input;
                    }
                    break;
                case EnumInputObjectType.Text:
                    if (this.MyTextData != null)
                    {
                        this.m_oTextUndoBuffer = this.MyTextData.Clone() as Common.Input.Data.Text;
                    }
                    break;
                case EnumInputObjectType.Image:
                    if (this.MyImageData != null)
                    {
                        this.m_oImageUndoBuffer = this.MyImageData.Clone() as Common.Input.Data.Image;
                    }
                    break;
                case EnumInputObjectType.Button:
                    if (this.MyButtonData != null)
                    {
                        this.m_oButtonUndoBuffer = this.MyButtonData.Clone() as Common.Input.Data.Button;
                    }
                    break;
                case EnumInputObjectType.Line:
                    if (this.MyLineData != null)
                    {
                        this.m_oLineUndoBuffer = this.MyLineData.Clone() as Common.Input.Data.Line;
                    }
                    break;
                // Each shape kind has its own buffer, unlike ShowDescription which groups them,
                // because the snapshot has to keep the concrete class of the object.
                case EnumInputObjectType.Triangle:
                    if (this.MyTriangleData != null)
                    {
                        this.m_oTriangleUndoBuffer = this.MyTriangleData.Clone() as Common.Input.Data.Triangle;
                    }
                    break;
                case EnumInputObjectType.Rectangle:
                    if (this.MyRectangleData != null)
                    {
                        this.m_oRectangleUndoBuffer = this.MyRectangleData.Clone() as Common.Input.Data.Rectangle;
                    }
                    break;
                case EnumInputObjectType.Circle:
                    if (this.MyCircleData != null)
                    {
                        this.m_oCircleUndoBuffer = this.MyCircleData.Clone() as Common.Input.Data.Circle;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 上書き操作を記録にオブジェクトの変更情報を通知します。
        /// </summary>
        private void NotifySourceDataChanged()
        {
            // Until the first Loaded event sets m_bInitialLoad, nothing is recorded, so binding
            // updates made while the control is built and first bound never reach SettingChanged.
            if (!this.m_bInitialLoad)
            {
                return;
            }

            // 入力パターンによって構造が決まっているのでそれに対応する
            // 復元バッファオブジェクトの値と現在の値を通知する
            switch (this.MyObjectType)
            {
                case EnumInputObjectType.Input:
                    // The call is skipped while the parent panel reports UpdatingDataContext, so
                    // values pushed into the controls while the parent swaps its data are not
                    // recorded as edits.
                    if (this.MyInputData != null && this.InputParentPanel != null && !this.InputParentPanel.UpdatingDataContext)
                    {
                        // The buffer holds what CloneToBuffer copied in the matching Updating
                        // handler, or on the last DataContext change. Together with the live
                        // object, it gives the before and after state of this one edit.
                        Manager.InputSetting.SettingChanged(this.m_oInputUndoBuffer, this.MyInputData);
                    }
                    break;
                case EnumInputObjectType.Text:
                    if (this.MyTextData != null && this.TextParentPanel != null && !this.TextParentPanel.UpdatingDataContext)
                    {
                        Manager.InputSetting.SettingChanged(this.m_oTextUndoBuffer, this.MyTextData);
                    }
                    break;
                case EnumInputObjectType.Image:
                    if (this.MyImageData != null && this.ImageParentPanel != null && !this.ImageParentPanel.UpdatingDataContext)
                    {
                        Manager.InputSetting.SettingChanged(this.m_oImageUndoBuffer, this.MyImageData);
                    }
                    break;
                case EnumInputObjectType.Button:
                    if (this.MyButtonData != null && this.ButtonParentPanel != null && !this.ButtonParentPanel.UpdatingDataContext)
                    {
                        Manager.InputSetting.SettingChanged(this.m_oButtonUndoBuffer, this.MyButtonData);
                    }
                    break;
                case EnumInputObjectType.Line:
                    if (this.MyLineData != null && this.LineParentPanel != null && !this.LineParentPanel.UpdatingDataContext)
                    {
                        Manager.InputSetting.SettingChanged(this.m_oLineUndoBuffer, this.MyLineData);
                    }
                    break;
                // Each shape kind checks its own typed data and buffer but reads the shared
                // ShapeParentPanel for the UpdatingDataContext test.
                case EnumInputObjectType.Triangle:
                    if (this.MyTriangleData != null && this.ShapeParentPanel != null && !this.ShapeParentPanel.UpdatingDataContext)
                    {
                        Manager.InputSetting.SettingChanged(this.m_oTriangleUndoBuffer, this.MyTriangleData);
                    }
                    break;
                case EnumInputObjectType.Rectangle:
                    if (this.MyRectangleData != null && this.ShapeParentPanel != null && !this.ShapeParentPanel.UpdatingDataContext)
                    {
                        Manager.InputSetting.SettingChanged(this.m_oRectangleUndoBuffer, this.MyRectangleData);
                    }
                    break;
                case EnumInputObjectType.Circle:
                    if (this.MyCircleData != null && this.ShapeParentPanel != null && !this.ShapeParentPanel.UpdatingDataContext)
                    {
                        Manager.InputSetting.SettingChanged(this.m_oCircleUndoBuffer, this.MyCircleData);
                    }
                    break;
                default:
                    // An unlisted kind throws here as in the other switches; this only happens
                    // after the load check has passed.
                    throw new InvalidOperationException();
            }
        }
        #endregion

        #region 値の検証

        /// <summary>
        /// 対象オブジェクトが利用可能な状態であるか判定します。
        /// </summary>
        /// <returns>True:利用可能 False:利用不可</returns>
        private bool IsValidateDataContext()
        {
            // Returns true only when DataContext is an instance of the class that matches the
            // stored kind. A null DataContext, or one of another class, gives false; an unknown
            // kind throws instead of returning false.
            switch (this.MyObjectType)
            {
                case EnumInputObjectType.Input:
                    if (this.MyInputData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Text:
                    if (this.MyTextData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Image:
                    if (this.MyImageData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Button:
                    if (this.MyButtonData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Line:
                    if (this.MyLineData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Triangle:
                    if (this.MyTriangleData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Rectangle:
                    if (this.MyRectangleData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Circle:
                    if (this.MyCircleData == null)
                    {
                        return false;
                    }
                    break;

                // The range setters call this before switching on the kind themselves, so an
                // unknown kind already throws here.
                default:
                    throw new InvalidOperationException();
            }

            return true;
        }

        /// <summary>
        /// Y座標の範囲を設定します。
        /// </summary>
        private void SetVerticalPosRange()
        {
            // dMax receives the object's RotatedHeight, and dMin receives the largest Y the object
            // may take.
            decimal dMin, dMax;
            // The initial value only satisfies definite assignment; the switch either overwrites
            // it or throws before it is read.
            dMax = default(decimal);

            // 範囲の設定はロードが完了してから行う
            if (!this.IsLoaded)
            {
                // Before the control is loaded nothing is changed; the calls from GotFocus, the
                // Validate handler and DataContextChanged recompute the limit later.
                return;
            }

            // 対象オブジェクトが利用可能な時
            if (this.IsValidateDataContext())
            {
                // 対象オブジェクトの高さを取得します。
                switch (this.MyObjectType)
                {
                    // The height is always taken from the typed accessor of the stored kind;
                    // IsValidateDataContext has already shown it is non-null.
                    case EnumInputObjectType.Input:
                        dMax = this.MyInputData.RotatedHeight;
                        break;
                    case EnumInputObjectType.Text:
                        dMax = this.MyTextData.RotatedHeight;
                        break;
                    case EnumInputObjectType.Image:
                        dMax = this.MyImageData.RotatedHeight;
                        break;
                    case EnumInputObjectType.Button:
                        dMax = this.MyButtonData.RotatedHeight;
                        break;
                    case EnumInputObjectType.Line:
                        dMax = this.MyLineData.RotatedHeight;
                        break;
                    case EnumInputObjectType.Triangle:
                        dMax = this.MyTriangleData.RotatedHeight;
                        break;
                    case EnumInputObjectType.Rectangle:
                        dMax = this.MyRectangleData.RotatedHeight;
                        break;
                    case EnumInputObjectType.Circle:
                        dMax = this.MyCircleData.RotatedHeight;
                        break;

                    default:
                        throw new InvalidOperationException();
                }

                // The largest Y is the canvas height minus the object's height, so Y plus the
                // height cannot pass the canvas height. Example: MaxCanvasHeight 1000 and
                // RotatedHeight 250 give 750.
                dMin = (decimal)Manager.InputSetting.MaxCanvasHeight - dMax;
                // If the limit is unchanged, the method returns early, so MaxValue is not
                // rewritten on every focus or validation.
                if (this.spnVerticalPos.MaxValue == dMin)
                {
                    return;
                }

                // 設定する値がY座標の最小値を下回っていない場合
                if (dMin >= this.spnVerticalPos.MinValue)
                {
                    // Y座標の範囲を設定します。
                    this.spnVerticalPos.MaxValue = dMin;
                    // Returning here skips the collapse below. That collapse applies only to an
                    // unusable DataContext, or to an object taller than the canvas, whose limit
                    // falls under MinValue. Example: canvas 1000 and height 1200 give -200; with
                    // MinValue 0, MaxValue becomes 0 and only Y 0 is allowed.
                    return;
                }
            }

            // 対象のオブジェクトが利用できない状態の場合は、補正をかけます。
            this.spnVerticalPos.MaxValue = this.spnVerticalPos.MinValue;
        }


        /// <summary>
        /// X座標の範囲を設定します。
        /// </summary>
        private void SetHorizontalPosRange()
        {
            // Same layout as the Y setter: dMax gets RotatedWidth, and dMin gets the largest
            // allowed X.
            decimal dMin, dMax;
            dMax = default(decimal);

            // 範囲の設定はロードが完了してから行う
            if (!this.IsLoaded)
            {
                // Skipped before load for the same reason as the Y range.
                return;
            }

            // 対象オブジェクトが利用可能な時
            if (this.IsValidateDataContext())
            {
                // 対象オブジェクトの幅を取得します。
                switch (this.MyObjectType)
                {
                    // The width is read from the typed accessor chosen by the stored kind, already
                    // checked non-null.
                    case EnumInputObjectType.Input:
                        dMax = this.MyInputData.RotatedWidth;
                        break;
                    case EnumInputObjectType.Text:
                        dMax = this.MyTextData.RotatedWidth;
                        break;
                    case EnumInputObjectType.Image:
                        dMax = this.MyImageData.RotatedWidth;
                        break;
                    case EnumInputObjectType.Button:
                        dMax = this.MyButtonData.RotatedWidth;
                        break;
                    case EnumInputObjectType.Line:
                        dMax = this.MyLineData.RotatedWidth;
                        break;
                    case EnumInputObjectType.Triangle:
                        dMax = this.MyTriangleData.RotatedWidth;
                        break;
                    case EnumInputObjectType.Rectangle:
                        dMax = this.MyRectangleData.RotatedWidth;
                        break;
                    case EnumInputObjectType.Circle:
                        dMax = this.MyCircleData.RotatedWidth;
                        break;

                    default:
                        throw new InvalidOperationException();
                }

                // The largest X is the canvas width minus the object's width. Example:
                // MaxCanvasWidth 800 and RotatedWidth 120 give 680.
                dMin = (decimal)Manager.InputSetting.MaxCanvasWidth - dMax;
                // An unchanged limit returns early, leaving the editor as it is.
                if (this.spnHorizontalPos.MaxValue == dMin)
                {
                    return;
                }

                // 設定する値がX座標の最小値を下回っていない場合
                if (dMin >= this.spnHorizontalPos.MinValue)
                {
                    // X座標の範囲を設定します。
                    this.spnHorizontalPos.MaxValue = dMin;
                    // If the result is below MinValue, or the DataContext is unusable, execution
                    // falls through. MaxValue is then set equal to MinValue, leaving a single
                    // allowed X.
                    return;
                }
            }

            // 対象のオブジェクトが利用できない状態の場合は、補正をかけます。
            this.spnHorizontalPos.MaxValue = this.spnHorizontalPos.MinValue;
        }

        /// <summary>
        /// 入力順序の範囲を設定します。
        /// </summary>
        private void SetInputOrderRange()
        {
            // dMax is nullable; its initial zero is replaced by the lookup below before it is
            // read.
            decimal? dMax = default(decimal);

            // 範囲の設定はロードが完了してから行う
            if (!this.IsLoaded)
            {
                // Like the position ranges, the order range is only set once the control is
                // loaded.
                return;
            }

            // 対象オブジェクトが利用可能な時
            if (this.IsValidateDataContext())
            {
                // 行の入力オブジェクトは入力順序がないのでスルーする
                if (this.MyObjectType == EnumInputObjectType.Input && this.MyInputData.IsRow)
                {
                    // この処理をしないと行を選択しているときに
                    // 入力順序項目に移動した際に、入力順序の選択肢が残る
                    if (this.spnInputOrder.MaxValue != default)
                    {
                        // The != test writes only when the limit differs from its default. The
                        // method then returns before any maximum is looked up, so a row keeps no
                        // order limit.
                        this.spnInputOrder.MaxValue = default;
                    }

                    return;
                }

                // The limit is the value GetInputOrderHeaderMaximun computes over all input
                // objects. It is the same for every kind that reaches this line, not tied to the
                // current object.
                dMax = Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun();
                // An unchanged limit returns early. A null maximum makes the lifted >= below
                // false, so the range collapses to MinValue.
                if (dMax == this.spnInputOrder.MaxValue)
                {
                    return;
                }

                // 設定する値が最小値を下回っていない場合
                if (dMax >= this.spnInputOrder.MinValue)
                {
                    // 範囲を設定します。
                    this.spnInputOrder.MaxValue = dMax;
                    // Returning keeps the new limit; the collapse after the block is only for an
                    // unusable DataContext or a maximum under MinValue.
                    return;
                }
            }

            // 対象のオブジェクトが利用できない状態の場合は、補正をかけます。
            this.spnInputOrder.MaxValue = this.spnInputOrder.MinValue;
        }
        #endregion

        #region バインドクリア処理

        /// <summary>
        /// 枠群の有効バインドをクリアします
        /// </summary>
        private void ClearPositionGroupIsEnableBinding()
        {
            // Each Clear helper checks IsDataBound first and then removes only that one property
            // binding. After clearing, the property no longer follows the data object, and edits
            // through it no longer reach the data.
            if (BindingOperations.IsDataBound(this.grpPosition, IsEnabledProperty))
            {
                BindingOperations.ClearBinding(this.grpPosition, IsEnabledProperty);
            }
        }

        /// <summary>
        /// Y座標の値バインドをクリアします
        /// </summary>
        private void ClearVerticalPosBinding()
        {
            // Only the line constructor calls this and ClearHorizontalPosBinding.
            if (BindingOperations.IsDataBound(this.spnVerticalPos, SpinEdit.ValueProperty))
            {
                BindingOperations.ClearBinding(this.spnVerticalPos, SpinEdit.ValueProperty);
            }
        }

        /// <summary>
        /// X座標の値バインドをクリアします
        /// </summary>
        private void ClearHorizontalPosBinding()
        {
            if (BindingOperations.IsDataBound(this.spnHorizontalPos, SpinEdit.ValueProperty))
            {
                BindingOperations.ClearBinding(this.spnHorizontalPos, SpinEdit.ValueProperty);
            }
        }

        /// <summary>
        /// 表示の値バインドをクリアします
        /// </summary>
        private void ClearCanDisplayBinding()
        {
            // The display, input, input-order and tab-stop helpers are each called by several
            // constructors; the input constructor calls none of them.
            if (BindingOperations.IsDataBound(this.tglCanDisplay, ToggleButton.IsCheckedProperty))
            {
                BindingOperations.ClearBinding(this.tglCanDisplay, ToggleButton.IsCheckedProperty);
            }
        }

        /// <summary>
        /// 表示の有効バインドをクリアします
        /// </summary>
        private void ClearCanDisplayIsEnabledBinding()
        {
            if (BindingOperations.IsDataBound(this.tglCanDisplay, IsEnabledProperty))
            {
                BindingOperations.ClearBinding(this.tglCanDisplay, IsEnabledProperty);
            }
        }

        /// <summary>
        /// 入力の値バインドをクリアします
        /// </summary>
        private void ClearCanInputBinding()
        {
            if (BindingOperations.IsDataBound(this.tglCanInput, ToggleButton.IsCheckedProperty))
            {
                BindingOperations.ClearBinding(this.tglCanInput, ToggleButton.IsCheckedProperty);
            }
        }

        /// <summary>
        /// 入力の有効バインドをクリアします
        /// </summary>
        private void ClearCanInputIsEnableBinding()
        {
            if (BindingOperations.IsDataBound(this.tglCanInput, IsEnabledProperty))
            {
                BindingOperations.ClearBinding(this.tglCanInput, IsEnabledProperty);
            }
        }

        /// <summary>
        /// 入力順序の値バインドをクリアします
        /// </summary>
        private void ClearInputOrderBinding()
        {
            // Text, image, line and shape objects call this; button objects keep the input-order
            // value binding.
            if (BindingOperations.IsDataBound(this.spnInputOrder, SpinEdit.ValueProperty))
            {
                BindingOperations.ClearBinding(this.spnInputOrder, SpinEdit.ValueProperty);
            }
        }

        /// <summary>
        /// 入力順序の有効バインドをクリアします
        /// </summary>
        private void ClearInputOrderIsEnableBinding()
        {
            if (BindingOperations.IsDataBound(this.spnInputOrder, IsEnabledProperty))
            {
                BindingOperations.ClearBinding(this.spnInputOrder, IsEnabledProperty);
            }
        }

        /// <summary>
        /// Tabストップの値バインドをクリアします
        /// </summary>
        private void ClearTabStopBinding()
        {
            // Only the tab-stop value binding is cleared; no constructor clears mouse-operation
            // bindings.
            if (BindingOperations.IsDataBound(this.chkTabStop, ToggleButton.IsCheckedProperty))
            {
                BindingOperations.ClearBinding(this.chkTabStop, ToggleButton.IsCheckedProperty);
            }
        }
        #endregion

        #region コントロールイベント

        #region UserControl_
        /// <summary>
        /// ユーザーコントロールがロードされた時に実行される処理です
        /// </summary>
        /// <param name="sender">イベントを発生させた Window</param>
        /// <param name="e">イベントの情報</param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // From here on, NotifySourceDataChanged records edits; before this point it returns at
            // once.
            this.m_bInitialLoad = true;
            // 初回ロード後フラグをたてます。
            this.m_bDataContextChanged = true;
        }

        /// <summary>
        /// IsKeyboardFocusWithin プロパティが、True から False、またはその逆に変化すると発生します
        /// </summary>
        /// <param name="sender">IsKeyboardFocusWithin が変化した要素</param>
        /// <param name="e">イベント データ</param>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true when keyboard focus moves into the sender or one of its children,
            // and false when focus leaves. Only the listed controls produce help text; any other
            // sender shows nothing on entry but still hides the view on exit.
            if ((bool)e.NewValue)
            {
                // フォーカス取得イベントは、情報ビューに表示します

                // Y座標
                if (sender == this.spnVerticalPos)
                {
                    // The title is looked up from its key alone; the content lookup also passes
                    // PanelTitle to GetString.
                    string sTitle = this.GetString(Const.ResourceKeys.Description.VerticalPos.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.VerticalPos.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
                }
                // X座標
                else if (sender == this.spnHorizontalPos)
                {
                    string sTitle = this.GetString(Const.ResourceKeys.Description.HorizontalPos.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.HorizontalPos.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
                }
                // 表示
                else if (sender == this.tglCanDisplay)
                {
                    // Display help is still shown for kinds whose display bindings were cleared;
                    // clearing bindings does not change which help text appears.
                    string sTitle = this.GetString(Const.ResourceKeys.Description.CanDisplay.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.CanDisplay.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
                }
                // 入力
                else if (sender == this.tglCanInput)
                {
                    string sTitle = this.GetString(Const.ResourceKeys.Description.CanInput.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.CanInput.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
                }
                // 入力順序
                else if (sender == this.spnInputOrder)
                {
                    string sTitle = this.GetString(Const.ResourceKeys.Description.InputOrder.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.InputOrder.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
                }
                // Tabストップ
                else if (sender == this.chkTabStop)
                {
                    string sTitle = this.GetString(Const.ResourceKeys.Description.CanTabStop.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.CanTabStop.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
                }
                // 可変
                else if (sender == this.tglMouseOperation)
                {
                    // Mouse operation has help text for every kind, matching the fact that no
                    // constructor removes its bindings.
                    string sTitle = this.GetString(Const.ResourceKeys.Description.CanMouseOperation.Title);
                    string sDescription = this.GetString(Const.ResourceKeys.Description.CanMouseOperation.Content, this.PanelTitle);
                    this.ShowDescription(sTitle, sDescription);
                }
            }
            else
            {
                // 情報ビューを非表示とする
                this.ShowDescription();
            }
        }
        #endregion

        #region DataContextChanged イベント
        /// <summary>
        /// datacontextが切り替わったときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void UserControlDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // This flag is reset on every DataContext change; UserControlLoaded sets it back to
            // true.
            this.m_bDataContextChanged = false;

            // 対象オブジェクトが利用可能な場合
            if (this.IsValidateDataContext())
            {
                // DataContextが切り替わった時点で表示されている場合のみ範囲補正を実施する
                // コントロールを選択前に範囲補正をかけないことで 読み取り専用属性によりコントロールの背景色が
                // 切り替わり、選択項目の変更と表示色が異なる不具合の防止を行います
                // Y座標
                if (this.spnVerticalPos.IsVisible)
                {
                    // Hidden editors are not refreshed here; they get their limits when they gain
                    // focus or validate.
                    this.SetVerticalPosRange();
                }
                // X座標
                if (this.spnHorizontalPos.IsVisible)
                {
                    this.SetHorizontalPosRange();
                }
                // 入力順序
                if (this.spnInputOrder.IsVisible)
                {
                    // For a row input object, this clears the order limit, as SetInputOrderRange
                    // handles rows first.
                    this.SetInputOrderRange();
                }

                // 入力操作記録用バッファを更新（上書き操作記録不要のため、フラグによる判定は実施しません）
                this.CloneToBuffer();
            }
        }
        #endregion

        #region Y座標イベント ###########################################
        /// <summary>
        /// Y座標がフォーカスを取得したときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnVerticalPosGotFocus(object sender, RoutedEventArgs e)
        {
            // 範囲を更新する
            this.SetVerticalPosRange();
        }

        /// <summary>
        /// Y座標が検証されたときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnVerticalPosValidate(object sender, ValidationEventArgs e)
        {
            // 読み込みが完了してから実行する
            // 読み込みが完了していない際にフォーカス位置が変更されると
            // コントロールが中途半端な状態で処理が走るので、最適化のために残しておきます。
            if (!this.IsLoaded)
            {
                // Returning without setting e.IsValid leaves the event arguments as they arrived.
                return;
            }

            // 対象オブジェクトが利用不可の場合
            if (!this.IsValidateDataContext())
            {
                // 正しい値として返して、終了
                return;
            }

            // 編集から検証への経路での変更にも対応するために、フォーカス取得イベントでは情報補正を実施せずに
            // 検証処理の開始時点で補正します。
            this.SetVerticalPosRange();

            // 検証結果を保持する変数
            string sErrorMsg;
            // 検証処理を実行
            int iResult = (int)LibUI.ValidateNumber(e.Value, null, null, this.spnVerticalPos.MinValue, this.spnVerticalPos.MaxValue, this.GetString(Const.ResourceKeys.ItemName.VerticalPos), out sErrorMsg);

            // 検証エラーの場合
            if (iResult != 0)
            {
                // ここでValidateEventArgsに検証エラー情報を設定する
                e.IsValid = false;
                // A ValidateNumber result other than 0 marks the entry invalid and attaches
                // sErrorMsg as a warning. The range checked is the MinValue and MaxValue refreshed
                // just before. Example: with MaxValue 750, an entry of 800 fails.
                e.SetError(sErrorMsg, ErrorType.Warning);
                return;
            }

            // Only a 0 result reaches here and accepts the value, letting the Updating and Updated
            // handlers run.
            e.IsValid = true;
        }

        /// <summary>
        /// Y座標の値が更新される時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnVerticalPosUpdating(object sender, EventArgs e)
        {
            // 更新前の値を保存
            this.CloneToBuffer();
        }

        /// <summary>
        /// Y座標の値が更新された後に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnVerticalPosUpdated(object sender, EventArgs e)
        {
            // This pairs with spnVerticalPosUpdating, which took the snapshot just before the
            // binding wrote the new Y, so this call reports the change from that snapshot.
            this.NotifySourceDataChanged();
        }
        #endregion

        #region X座標イベント ###########################################
        /// <summary>
        /// X座標がフォーカスを取得したときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnHorizontalPosGotFocus(object sender, RoutedEventArgs e)
        {
            // 範囲を更新する
            this.SetHorizontalPosRange();
        }

        /// <summary>
        /// X座標が検証されたときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnHorizontalPosValidate(object sender, ValidationEventArgs e)
        {
            // 読み込みが完了してから実行する
            // 読み込みが完了していない際にフォーカス位置が変更されると
            // コントロールが中途半端な状態で処理が走るので、最適化のために残しておきます。
            if (!this.IsLoaded)
            {
                // Same guards as the Y validation: not loaded, or unusable DataContext, leaves e
                // untouched.
                return;
            }

            // 対象オブジェクトが利用不可の場合
            if (!this.IsValidateDataContext())
            {
                // 正しい値として返して、終了
                return;
            }

            // 編集から検証への経路での変更にも対応するために、フォーカス取得イベントでは情報補正を実施せずに
            // 検証処理の開始時点で補正します。
            this.SetHorizontalPosRange();

            // 検証結果を保持する変数
            string sErrorMsg;
            // 検証処理を実行
            int iResult = (int)LibUI.ValidateNumber(e.Value, null, null, this.spnHorizontalPos.MinValue, this.spnHorizontalPos.MaxValue, this.GetString(Const.ResourceKeys.ItemName.HorizontalPos), out sErrorMsg);

            // 検証エラーの場合
            if (iResult != 0)
            {
                // ここでValidateEventArgsに検証エラー情報を設定する
                e.IsValid = false;
                // Same rule as for Y, using the width-based limit. Example: with MaxValue 680, an
                // X of 700 gets a warning.
                e.SetError(sErrorMsg, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// X座標の値が更新される時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnHorizontalPosUpdating(object sender, EventArgs e)
        {
            // 更新前の値を保存
            this.CloneToBuffer();
        }

        /// <summary>
        /// X座標の値が更新された後に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnHorizontalPosUpdated(object sender, EventArgs e)
        {
            // Reports the X change against the snapshot taken in spnHorizontalPosUpdating.
            this.NotifySourceDataChanged();
        }
        #endregion

        #region 表示イベント ###########################################
        /// <summary>
        /// 表示の値が更新される時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void tglCanDisplayUpdating(object sender, EventArgs e)
        {
            // 更新前の値を保存
            this.CloneToBuffer();
        }

        /// <summary>
        /// 表示の値が更新された後に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void tglCanDisplayUpdated(object sender, EventArgs e)
        {
            // The display, input, tab-stop and mouse-operation toggles have no range or
            // validation; they only snapshot before and report after each update.
            this.NotifySourceDataChanged();
        }
        #endregion

        #region 入力イベント ###########################################
        /// <summary>
        /// 入力の値が更新される時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void tglCanInputUpdating(object sender, EventArgs e)
        {
            // 更新前の値を保存
            this.CloneToBuffer();
        }

        /// <summary>
        /// 入力の値が更新された後に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void tglCanInputUpdated(object sender, EventArgs e)
        {
            // Reports the input toggle change using the buffer filled in tglCanInputUpdating.
            this.NotifySourceDataChanged();
        }
        #endregion

        #region 入力順序イベント ###########################################
        /// <summary>
        /// 入力順序がフォーカスを取得したときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnInputOrderGotFocus(object sender, RoutedEventArgs e)
        {
            // 範囲を更新する
            this.SetInputOrderRange();
        }

        /// <summary>
        /// 入力順序が検証されたときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnInputOrderValidate(object sender, ValidationEventArgs e)
        {
            // 読み込みが完了してから実行する
            // 読み込みが完了していない際にフォーカス位置が変更されると
            // コントロールが中途半端な状態で処理が走るので、最適化のために残しておきます。
            if (!this.IsLoaded)
            {
                // The order validation has the same early exits as the position validations.
                return;
            }

            // 対象オブジェクトが利用不可の場合
            if (!this.IsValidateDataContext())
            {
                // 正しい値として返して、終了
                return;
            }

            // 編集から検証への経路での変更にも対応するために、フォーカス取得イベントでは情報補正を実施せずに
            // 検証処理の開始時点で補正します。
            this.SetInputOrderRange();

            // 検証結果を保持する変数
            string sErrorMsg;
            // 検証処理を実行
            int iResult = (int)LibUI.ValidateNumber(e.Value, null, null, this.spnInputOrder.MinValue, this.spnInputOrder.MaxValue, this.GetString(Const.ResourceKeys.ItemName.InputOrder), out sErrorMsg);

            // 検証エラーの場合
            if (iResult != 0)
            {
                // ここでValidateEventArgsに検証エラー情報を設定する
                e.IsValid = false;
                // Validation uses the order limit refreshed just before; a row input object has
                // had its limit reset to default by then.
                e.SetError(sErrorMsg, ErrorType.Warning);
                return;
            }

            // An accepted value goes on to spnInputOrderUpdating and spnInputOrderUpdated, which
            // record the change.
            e.IsValid = true;
        }

        /// <summary>
        /// 入力順序の値が更新される時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnInputOrderUpdating(object sender, EventArgs e)
        {
            // 更新前の値を保存
            this.CloneToBuffer();
        }

        /// <summary>
        /// 入力順序の値が更新された後に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnInputOrderUpdated(object sender, EventArgs e)
        {
            // 入力順序が変更された時に、入力順序の記録をする
            this.NotifySourceDataChanged();

            // テスト印刷画面の「最小/最大値設定」ボタン押下時、以下の不具合が発生し得る
            // 
            // 不具合内容：プレビュー画面で画像を拡大縮小をすると、
            //             「最大」と「最小」が逆転して表示される。
            // 
            // 不具合原因：前回のテスト印刷時のデータを保持しているためだと推測されるため、
            //             初期化することで対応を行う。
            //
            // 該当プロジェクト：PARS、LASYS
            // 該当画面：入力オブジェクト設定画面
            if (Manager.App.ApplicationType == App.EnumApplicationType.MLDesign)
            {
                // The reset runs after NotifySourceDataChanged, so the order change is recorded
                // first, and only when a previous test-print parameter is held.
                if (Manager.Print.PreviousTestPrintParam != null)
                {
                    Manager.Print.ResetPreviousTestPrintParam();
                }
            }
        }

        /// <summary>
        /// 入力順序の値が切り替わったときに呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void spnInputOrder_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // 範囲を更新する
            this.SetInputOrderRange();
        }
        #endregion

        #region Tabストップイベント ###########################################
        /// <summary>
        /// Tabストップの値が更新される時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void chkTabStopUpdating(object sender, EventArgs e)
        {
            // 更新前の値を保存
            this.CloneToBuffer();
        }

        /// <summary>
        /// Tabストップの値が更新された後に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void chkTabStopUpdated(object sender, EventArgs e)
        {
            // Reports the tab-stop change against the snapshot from chkTabStopUpdating.
            this.NotifySourceDataChanged();
        }
        #endregion

        #region 可変イベント ###########################################
        /// <summary>
        /// 可変の値が更新される時に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void tglMouseOperationUpdating(object sender, EventArgs e)
        {
            // 更新前の値を保存
            this.CloneToBuffer();
        }

        /// <summary>
        /// 可変の値が更新された後に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントで送られた引数</param>
        private void tglMouseOperationUpdated(object sender, EventArgs e)
        {
            // Reports the mouse-operation change; like every Updated handler here, nothing is
            // recorded before load or while the parent is swapping its data.
            this.NotifySourceDataChanged();
        }
        #endregion

        #endregion

        #endregion
    }
}
