/*
 * Displays the edit field of one input item on a canvas. It fills a text box with the item's
 * DummyEdit text, its edit font and a background color chosen by edit display type. The
 * constructor subscribes to change notifications from three objects: the item, its edit display
 * settings, and those settings' font settings. When a nested settings object is replaced, the
 * handlers unhook the old instance and hook the new one before redrawing. Almost every
 * notification ends in ShowContent, which reapplies visibility, font, text and background in one
 * pass. GetRect reports the edit-display rectangle, and Dispose detaches from the canvas and from
 * all three objects.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;

/// <summary>
/// HeaderInputEditControl.xaml の相互作用ロジック
/// </summary>
public partial class HeaderInputEditControl : HeaderSelectionShapeBase, IInputViewControl
{
    /// <summary>
    /// Hosting canvas, kept so Dispose can remove this control from its children.
    /// </summary>
    private Canvas m_oCanvas;

    /// <summary>
    /// 入力編集項目
    /// </summary>
    private Common.Input.Data.Input m_oInputObject;

    /// <summary>
    /// Settings object currently subscribed to, held so its handler can be removed from the same
    /// instance when the item swaps in a new one or on Dispose.
    /// </summary>
    private Common.Input.Data.EditDisplaySettings m_oEditDisplaySettings;

    /// <summary>
    /// Tracked separately because it can be replaced two ways: through the item's
    /// EditDisplaySettings property or through that object's own InputFontSettings property.
    /// </summary>
    private Common.Input.Data.InputFontSettings m_oInputFontSettings;

    /// <summary>
    /// 入力編集項目
    /// </summary>
    public TextEditBase EditField => txtContent;

    /// <summary>
    /// 入力編集項目
    /// </summary>
    public Common.Input.Data.Input InputItem => m_oInputObject;

    /// <summary>
    /// IsHead true together with IsMain false identifies this as a header view of the item, not the
    /// main one.
    /// </summary>
    public bool IsHead => true;

    public bool IsMain => false;

    public Common.Input.Data.InputObject InputObject => m_oInputObject;

    /// <summary>
    /// The passed object must be an Input: for any other type the cast gives null, and the
    /// subscription below would throw.
    /// </summary>
    public HeaderInputEditControl(Canvas oCanvas, Common.Input.Data.InputObject oInputObject) : base(oCanvas)
    {
        InitializeComponent();

        //医療従事者がマウス手動でのテキスト入力は難しいため変更
        EditField.Padding = new Thickness(0, 2, 0, 0);

        m_oCanvas = oCanvas;

        //入力編集項目設定
        m_oInputObject = oInputObject as Common.Input.Data.Input;
        // XAML bindings resolve against the input item itself.
        this.DataContext = m_oInputObject;
        m_oInputObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChanged);

        //***入力編集表示属性
        m_oEditDisplaySettings = m_oInputObject.EditDisplaySettings;
        m_oEditDisplaySettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EditDisplaySettingsPropertyChanged);


        m_oInputFontSettings = m_oInputObject.EditDisplaySettings.InputFontSettings;
        m_oInputFontSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);

        // In MLPrint the field stays enabled but is read-only and skipped by Tab, so it shows
        // values without taking keyboard input or focus.
        if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint)
        {
            //可変入力(印字画面選択ＮＯ=1)
            EditField.IsEnabled = true;               //使用可
            EditField.IsReadOnly = true;              //読取専用とする
            EditField.IsTabStop = false;              //tabを押下した時にフォーカスされない
            EditField.AcceptsTab = false;             //Tab押されたらフォーカスを移さない
        }
        else
        {
            // An empty, disabled and hidden menu replaces the text box's default one, so
            // right-click shows no menu.
            EditField.ContextMenu = new ContextMenu();
            EditField.ContextMenu.IsEnabled = false;
            EditField.ContextMenu.Visibility = Visibility.Hidden;
        }

        // Must run after the DataContext and all subscriptions are set, because ShowAll reads the
        // item and both settings objects.
        ShowAll();

    }

    #region イベント
    /// <summary>
    /// Routes item changes. Content-related properties redraw, ZOrder only restacks, rotation
    /// values are ignored, CanMouseOperation is copied to the base control, and unlisted properties
    /// do nothing.
    /// </summary>
    private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "InputMaxLength": //入力可名桁数
            case "VariableLength": //可変
            case "HasVariableTable": //可変設定使用
            case "IsPrintNumber": //印番項目
            case "TableDisplaySettings": //可変対象
            case "IsUsingPrintNumberSettings": //可変項目
                ShowContent();
                break;

            // The whole settings object was replaced. Both old objects are unhooked first, then
            // the new settings and its font settings are picked up and hooked, so stale objects
            // stop triggering redraws.
            case "EditDisplaySettings":
                {
                    if (m_oInputFontSettings != null)
                    {
                        // Removing with a fresh delegate works because delegates compare equal
                        // when their target and method match.
                        m_oInputFontSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
                    }

                    if (m_oEditDisplaySettings != null)
                    {
                        m_oEditDisplaySettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(EditDisplaySettingsPropertyChanged);
                    }

                    m_oEditDisplaySettings = m_oInputObject.EditDisplaySettings;

                    m_oInputFontSettings = m_oInputObject.EditDisplaySettings.InputFontSettings;

                    if (m_oEditDisplaySettings != null)
                    {
                        m_oEditDisplaySettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EditDisplaySettingsPropertyChanged);
                    }
                    if (m_oInputFontSettings != null)
                    {
                        m_oInputFontSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
                    }

                    ShowContent();
                }

                break;
            case "ZOrder":
                SetZOrder();
                break;

            //親変更無効
            case "RotatedLeft":
            case "RotatedTop":
            case "RotatedWidth":
            case "RotatedHeight":
                break;
            case "CanMouseOperation":
                CanMouseOperation = m_oInputObject.CanMouseOperation;
                break;
        }
    }

    /// <summary>
    /// A replaced InputFontSettings object is rewired as in PropertyChanged; any other settings
    /// property simply redraws.
    /// </summary>
    private void EditDisplaySettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "InputFontSettings":
                {
                    if (m_oInputFontSettings != null)
                    {
                        m_oInputFontSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
                    }

                    m_oInputFontSettings = m_oInputObject.EditDisplaySettings.InputFontSettings;

                    if (m_oInputFontSettings != null)
                    {
                        m_oInputFontSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
                    }

                    ShowContent();
                }
                break;
            default:
                //表示(データ)
                ShowContent();
                break;
        }
    }

    /// <summary>
    /// The switch has only a default branch, so every font property change redraws.
    /// </summary>
    private void InputFontSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            default:
                //表示(データ)
                ShowContent();
                break;
        }
    }
    #endregion イベント

    #region メソッド
    /// <summary>
    /// Builds the rectangle from the item's edit-display values. For example, X=10, Y=20,
    /// Width=100, Height=15 gives a rect spanning (10,20) to (110,35). With no item, Rect.Empty is
    /// returned.
    /// </summary>
    public override Rect GetRect()
    {
        if (m_oInputObject == null)
        {
            return Rect.Empty;
        }

        return new Rect(m_oInputObject.EditDisplayX
            , m_oInputObject.EditDisplayY
            , m_oInputObject.EditDisplayWidth
            , m_oInputObject.EditDisplayHeight);
    }

    /// <summary>
    /// 表示
    /// </summary>
    private void ShowAll()
    {
        // With no item there is nothing to draw, so the control is hidden and the remaining steps
        // are skipped.
        if (m_oInputObject == null)
        {
            this.Visibility = Visibility.Hidden;
            return;
        }

        //表示(データ)
        ShowContent();
        //Z軸設定
        SetZOrder();

        // Copied once here; later changes arrive through the CanMouseOperation case in
        // PropertyChanged.
        CanMouseOperation = m_oInputObject.CanMouseOperation;
    }

    /// <summary>
    /// 表示(データ)
    /// </summary>
    private void ShowContent()
    {
        // Visibility is re-evaluated from IsEditDisplayFiled on every redraw, not only at
        // construction.
        if (m_oInputObject.IsEditDisplayFiled)
        {
            this.Visibility = Visibility.Visible;
        }
        else
        {
            this.Visibility = Visibility.Hidden;
        }

        // Font values are read through the item rather than the cached fields, so a redraw right
        // after a swap uses the new settings.
        m_oInputObject.EditDisplaySettings.InputFontSettings.GetFontSetting(out FontFamily oFontFamily, out double dSize, out FontStyle oFontStyle, out FontWeight oFontWeight, out FontStretch oFontStretch, out TextDecorationCollection oTextDecorations);

        txtContent.FontFamily = oFontFamily;
        txtContent.FontSize = dSize;
        txtContent.FontWeight = oFontWeight;
        txtContent.FontStyle = oFontStyle;
        txtContent.FontStretch = oFontStretch;
        txtContent.TextDecorations = oTextDecorations;

        txtContent.Text = m_oInputObject.DummyEdit;

        // The background is refreshed on every content redraw; ShowBackColor is also public, so
        // the color can be updated on its own.
        ShowBackColor();
    }

    /// <summary>
    /// 背景色表示
    /// </summary>
    public void ShowBackColor()
    {
        // Only the PrintNumber type gets the first color; every other edit display type gets the
        // second.
        if (m_oInputObject.EditDisplayType == Common.Input.EnumEditDisplayType.PrintNumber)
        {
            // 印番項目の表示で使用する色＝薄紫
            txtContent.Background = new SolidColorBrush(Color.FromArgb(255, 0xff, 0xC0, 0xFF));
        }
        else
        {
            // 一般項目の表示で使用する色＝薄水色
            txtContent.Background = new SolidColorBrush(Color.FromArgb(255, 0xc0, 0xff, 0xff));
        }
    }

    /// <summary>
    /// Z軸設定
    /// </summary>
    private void SetZOrder()
    {
        // Stacking among canvas siblings follows the item's ZOrder; higher values draw above lower
        // ones.
        Panel.SetZIndex(this, m_oInputObject.ZOrder);
    }

    /// <summary>
    /// Removes the control from the canvas, unsubscribes from all three sources and clears the
    /// fields. A second call does nothing further, because every step is guarded by a null check.
    /// </summary>
    public void Dispose()
    {
        if (m_oCanvas != null)
        {
            if (m_oCanvas.Children.Contains(this))
            {
                m_oCanvas.Children.Remove(this);
            }
        }
        if (m_oInputObject != null)
        {
            m_oInputObject.PropertyChanged -= PropertyChanged;
        }
        if (m_oEditDisplaySettings != null)
        {
            m_oEditDisplaySettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(EditDisplaySettingsPropertyChanged);
        }

        if (m_oInputFontSettings != null)
        {
            m_oInputFontSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
        }

        m_oCanvas = null;
        m_oInputObject = null;
        m_oEditDisplaySettings = null;
        m_oInputFontSettings = null;
    }
    #endregion メソッド
}
