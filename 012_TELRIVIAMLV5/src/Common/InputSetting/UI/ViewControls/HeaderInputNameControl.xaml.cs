/*
 * Displays one input item's name as header text on a canvas, using a custom text control. Most of
 * that control's layout options are set to fixed values; the per-item parts are the item's font,
 * an optional 90-degree vertical rotation and a foreground color picked from the item's display
 * flags. The constructor subscribes to the item and its font settings. Name, color and
 * display-flag changes redraw, a replaced font settings object is rewired before redrawing, and
 * ZOrder changes only restack. Grid resizes refresh the text's target size, swapping width and
 * height for sideways text. Dispose removes the control from the canvas and drops both
 * subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;

/// <summary>
/// HeaderInputNameControl.xaml の相互作用ロジック
/// </summary>
public partial class HeaderInputNameControl : UserControl, IInputViewControl
{
    /// <summary>
    /// Hosting canvas, kept only so Dispose can remove this control.
    /// </summary>
    private Canvas m_oCanvas;
    private Common.Input.Data.Input m_oInputObject;
    /// <summary>
    /// Font settings currently subscribed to, tracked so the handler can be removed from the exact
    /// instance the item later replaces.
    /// </summary>
    private Common.Input.Data.InputFontSettings m_oInputFontSettings;

    public bool IsHead => true;

    public bool IsMain => false;

    public Common.Input.Data.InputObject InputObject => m_oInputObject;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="oInputObject">使用する要素</param>
    public HeaderInputNameControl(Canvas oCanvas, Common.Input.Data.InputObject oInputObject)
    {
        InitializeComponent();
        m_oCanvas = oCanvas;
        // The object must be an Input: the cast gives null for other types, and the subscription
        // below would then throw.
        m_oInputObject = oInputObject as Common.Input.Data.Input;
        this.DataContext = m_oInputObject;
        m_oInputObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChanged);

        m_oInputFontSettings = m_oInputObject.InputFontSettings;
        m_oInputFontSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);

        // In MLPrint, names of items that cannot be displayed or whose name display is off are
        // hidden here. Nothing later in this control makes it visible again.
        if (Manager.App.ApplicationType == Common.App.EnumApplicationType.MLPrint)
        {
            Common.Input.Data.Input oInput = oInputObject as Common.Input.Data.Input;

            if ((!oInput.CanDisplay) || (!oInput.IsNameDisplay))
            {
                this.Visibility = Visibility.Hidden;
            }
        }

        ShowAll();
    }

    /// <summary>
    /// すべて表示
    /// </summary>
    private void ShowAll()
    {
        if (m_oInputObject == null)
        {
            this.Visibility = Visibility.Hidden;
            return;
        }

        ShowContent();
        SetZOrder();
    }

    /// <summary>
    /// 表示(データ)
    /// </summary>
    private void ShowContent()
    {
        // The font source name and Win32 family name come from the cached field, which the
        // InputFontSettings handler keeps pointing at the item's current settings.
        m_oInputObject.InputFontSettings.GetFontSetting(out FontFamily oFontFamily, out double dSize, out FontStyle oFontStyle, out FontWeight oFontWeight, out FontStretch oFontStretch, out TextDecorationCollection oTextDecorations);

        txtContent.FontFamilySource = m_oInputFontSettings.FontName;
        txtContent.Win32FamilyName = m_oInputFontSettings.Win32FamilyName;

        txtContent.FontFamily = oFontFamily;
        txtContent.FontSize = dSize;
        txtContent.FontWidth = 0.0;
        txtContent.IsFontSizeFixed = false;
        txtContent.FontWeight = oFontWeight;
        txtContent.FontStyle = oFontStyle;
        txtContent.FontStretch = oFontStretch;
        txtContent.UnderlineSpecified = m_oInputObject.InputFontSettings.IsUnderLine;
        txtContent.StrikeThroughSpecified = m_oInputObject.InputFontSettings.IsStrikethrough;

        //回転追加
        txtContent.IsSideway = m_oInputObject.InputFontSettings.IsVertical;

        // Vertical text rotates the canvas layout by 90 degrees. Otherwise a 0-degree transform is
        // set, so a previous rotation is undone on redraw.
        if (m_oInputObject.InputFontSettings.IsVertical)
        {
            cnvText.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = 0, CenterY = 0 };
        }
        else
        {
            cnvText.LayoutTransform = new RotateTransform() { Angle = 0, CenterX = 0, CenterY = 0 };
        }

        // From here to the text assignment, options are constant for every item; only the font,
        // text, alignment, size and color depend on the item.
        txtContent.CharPitch = 0.0;
        txtContent.IsBreakLine = true;
        //高品位文字 true:高品位する
        txtContent.IsSharp = false;
        //連字 true:連字しない
        txtContent.IsLigature = false;
        //true:右から左へ描画
        txtContent.IsRightToLeft = false;
        //true:DPI認識する
        txtContent.IsDpiAwareness = false;
        //GDI文字セット
        txtContent.GdiCharSet = Win32APIs.GDI32.LogFontCharSet.DEFAULT_CHARSET;
        //文字単位の折り返し true:する
        txtContent.CharacterWrap = false;
        //自動拡張
        txtContent.ScaleToFit = false;
        //自動縮小 強制的に縮小する
        txtContent.ShrinkToFit = false;
        //自動幅縮小 true:縮小に幅を使用する
        txtContent.ShrinkWidthToFit = false;
        //fl:行間設定
        txtContent.LinePitch = 0.0;
        //ALIGN制改行幅
        txtContent.LineBreakWidth = 0.0;
        //ALIGN制改行×文字数
        txtContent.LineBreakCharCount = 0;
        //ALIGN制改行文字
        txtContent.LineBreakChar = @"\n";
        //ALIGN制改行許可文字
        txtContent.LineBreakableChar = string.Empty;

        txtContent.UserText = m_oInputObject.Name;

        txtContent.HorizontalTextAlignment = HorizontalAlignment.Left;
        txtContent.VerticalTextAlignment = VerticalAlignment.Top;

        // Sideways text swaps width and height to match the rotated canvas; for example, a 200x30
        // grid gives a 30x200 size. Before the first layout pass both actual sizes are still 0, so
        // grdMain_SizeChanged corrects this value later.
        if (txtContent.IsSideway)
        {
            txtContent.SpecifiedSize = new Size(grdMain.ActualHeight, grdMain.ActualWidth);
        }
        else
        {
            txtContent.SpecifiedSize = new Size(grdMain.ActualWidth, grdMain.ActualHeight);
        }

        txtContent.IsUseDataAsTags = false;

        // The color is picked by priority. Not displayable gives gray, then clear-after-print
        // gives opaque red, then name display off gives gray, and otherwise the item's ForeColor
        // is used. For example, an item that is both not displayable and clear-after-print shows
        // gray.
        if (!m_oInputObject.CanDisplay)
        {
            // 更新・登録時にキー入力できる文字の色＝灰色
            txtContent.Foreground = new SolidColorBrush(Color.FromArgb(255, 0x80, 0x80, 0x80));
        }
        else if (m_oInputObject.IsClearAfterPrint)
        {
            txtContent.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
        }
        else if (!m_oInputObject.IsNameDisplay)
        {
            // 更新・登録時にキー入力できる文字の色＝灰色
            txtContent.Foreground = new SolidColorBrush(Color.FromArgb(255, 0x80, 0x80, 0x80));
        }
        else
        {
            txtContent.Foreground = new SolidColorBrush(m_oInputObject.ForeColor);
        }

        // Requests a fresh render once every property above has been set.
        txtContent.InvalidateVisual();
    }

    /// <summary>
    /// Z軸設定
    /// </summary>
    private void SetZOrder()
    {
        // Stacking among canvas siblings follows the item's ZOrder.
        Panel.SetZIndex(this, m_oInputObject.ZOrder);
    }

    #region イベント
    /// <summary>
    /// Unlike the edit control, CanMouseOperation and rotation changes are ignored here, as is any
    /// property not listed.
    /// </summary>
    private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case "Name":
            case "ForeColor": //前景色
            case "CanDisplay":
            case "IsClearAfterPrint":
            case "IsNameDisplay":
                ShowContent();
                break;
            // Replaced font settings: the old object is unhooked before the new one is hooked, so
            // only the object currently in use triggers redraws.
            case "InputFontSettings":
                {
                    if (m_oInputFontSettings != null)
                    {
                        m_oInputFontSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
                    }

                    m_oInputFontSettings = m_oInputObject.InputFontSettings;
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
            case "CanMouseOperation":
            default:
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

    /// <summary>
    /// Keeps the target size in step with the grid, using the same sideways swap as ShowContent.
    /// This also replaces the zero size ShowContent sets when it runs before layout.
    /// </summary>
    private void grdMain_SizeChanged(object sender, SizeChangedEventArgs e)
    {

        if (txtContent.IsSideway)
        {
            txtContent.SpecifiedSize = new Size(grdMain.ActualHeight, grdMain.ActualWidth);
        }
        else
        {
            txtContent.SpecifiedSize = new Size(grdMain.ActualWidth, grdMain.ActualHeight);
        }

        txtContent.InvalidateVisual();
    }
    #endregion イベント

    #region メソッド
    /// <summary>
    /// Leaves the canvas and drops both subscriptions before clearing the fields. Repeated calls do
    /// nothing further, because each step is null-checked.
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
        if (m_oInputFontSettings != null)
        {
            m_oInputFontSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
        }

        m_oCanvas = null;

        m_oInputObject = null;
        m_oInputFontSettings = null;
    }
    #endregion メソッド
}
