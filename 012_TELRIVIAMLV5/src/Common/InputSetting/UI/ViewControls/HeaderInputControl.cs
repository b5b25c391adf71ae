/*
 * Shows one header input item on the layout canvas as an editable popup text field, with its name
 * and edit companion controls added to the same canvas. The constructor builds the field, attaches
 * to the Input and its font and edit-display settings objects, and applies rules that depend on
 * the application type before ShowAll paints it. Later notifications from those three objects go
 * through PropertyChanged and the two settings handlers, which repaint only the affected part.
 * Dispose detaches every handler before clearing the references, so the control must not be
 * repainted after it.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>HeaderInputControl.xaml の相互作用ロジック</summary>
    public partial class HeaderInputControl : HeaderSelectionShapeBase, IInputViewControl
    {
        #region Attribute
        /// <summary>
        /// Companion controls created in the constructor and added to the canvas alongside this
        /// control; ShowAll collapses them together with this control.
        /// </summary>
        HeaderInputNameControl m_oHeaderInputNameControl = null;
        HeaderInputEditControl m_oHeaderInputEditControl = null;
        System.Windows.Controls.Canvas m_oCanvas = null;
        Input.Data.Input m_oInputObject = null;
        /// <summary>
        /// Holds the settings instance this control is currently subscribed to, so the handler can
        /// be detached when the Input swaps in a new one.
        /// </summary>
        Input.Data.InputFontSettings m_oInputFontSettings = null;
        /// <summary>
        /// Kept for the same reason as the font settings field: it lets the handler move from the
        /// old instance to the new one.
        /// </summary>
        Input.Data.EditDisplaySettings m_oEditDisplaySettings = null;
        /// <summary>
        /// Created by CreateInputField before the Input field is assigned; InputField exposes it to
        /// callers.
        /// </summary>
        MLV5.Controls.CustomPopupBase popInput = null;
        #endregion

        #region Property
        /// <summary>入力順を表示するか</summary>
        public bool IsShowInputOrder
        {
            // Hidden counts as not shown; only Visible returns true.
            get { return lblInputOrder.Visibility == System.Windows.Visibility.Visible; }
            set { if (value) lblInputOrder.Visibility = System.Windows.Visibility.Visible; else lblInputOrder.Visibility = System.Windows.Visibility.Collapsed; }
        }

        /// <summary>入力欄</summary>
        public MLV5.Controls.CustomPopupBase InputField { get { return this.popInput; } }
        /// <summary>入力項目</summary>
        public Input.Data.Input InputItem { get { return this.m_oInputObject; } }
        #endregion

        #region IInputViewControl プロパティ
        /// <summary>親項目かどうか</summary>
        public bool IsHead { get { return true; } }
        /// <summary>選択状態操作対象かどうか</summary>
        public bool IsMain { get { return true; } }

        /// <summary>IInputObject</summary>
        public Input.Data.InputObject InputObject { get { return this.m_oInputObject; } }
        #endregion

        #region Constructor
        /// <summary>コンストラクタ</summary>
        /// <param name="oCanvas">キャンバス</param>
        /// <param name="oInputObject">入力項目</param>
        public HeaderInputControl(System.Windows.Controls.Canvas oCanvas, Input.Data.InputObject oInputObject)
            : base(oCanvas)
        {
            // Must run first because CreateInputField binds to cnvInput by name, and cnvInput only
            // exists after the XAML is loaded.
            InitializeComponent();

            // oInputObject must be an Input.Data.Input; any other InputObject casts to null and
            // reading IsInputDateTime throws. A date/time item gets the masked field variant.
            this.popInput = CreateInputField((oInputObject as Input.Data.Input).IsInputDateTime);
            this.cnvInput.Children.Add(this.popInput);

            this.m_oCanvas = oCanvas;
            this.m_oInputObject = oInputObject as Input.Data.Input;
            this.m_oHeaderInputNameControl = new HeaderInputNameControl(oCanvas, oInputObject);
            this.m_oCanvas.Children.Add(this.m_oHeaderInputNameControl);
            this.m_oHeaderInputEditControl = new HeaderInputEditControl(oCanvas, oInputObject);
            this.m_oCanvas.Children.Add(this.m_oHeaderInputEditControl);

            // Bindings in the XAML resolve against the Input itself.
            this.DataContext = this.m_oInputObject;

            // Without loaded input settings, the order label stays collapsed instead of following
            // the display settings.
            if (Manager.InputSetting == null || !Manager.InputSetting.HasInputSettings)
                IsShowInputOrder = false;
            else
                IsShowInputOrder = Manager.InputSetting.GetInputSettings().DisplaySettings.IsInputOrder; // 入力順を表示

            // Subscriptions are made after the companion controls exist, since handlers repaint
            // through ShowContent and the colour methods.
            this.m_oInputObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.PropertyChanged);
            this.m_oInputFontSettings = this.m_oInputObject.InputFontSettings;
            this.m_oInputFontSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.InputFontSettingsPropertyChanged);

            this.m_oEditDisplaySettings = this.m_oInputObject.EditDisplaySettings;
            this.m_oEditDisplaySettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.EditDisplaySettingsPropertyChanged);

            // In MLPrint the field becomes a live entry box, while other application types only
            // show a sample of it.
            if (Manager.App.ApplicationType == App.EnumApplicationType.MLPrint)
            {
                // Overrides the display setting read just above; MLPrint never shows the input
                // order.
                lblInputOrder.Visibility = System.Windows.Visibility.Collapsed;
                // CreateInputField leaves the field disabled, so it must be enabled here for
                // entry.
                this.InputField.IsEnabled = true;
                if (!this.InputItem.CanDisplay)
                {
                    this.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.Visibility = System.Windows.Visibility.Visible;
                }
                if (!this.InputItem.CanInput)
                {
                    // Read-only keeps the field focusable and visible while blocking typing.
                    this.InputField.IsReadOnly = true;
                }
                else
                {
                    this.InputField.IsReadOnly = false;
                    this.InputField.IsTextEditable = true;
                    this.InputField.Focusable = true;
                }
                // Tab and Enter are not accepted by the field and it is skipped by Tab navigation.
                this.InputField.IsTabStop = false;
                this.InputField.AcceptsTab = false;
                this.InputField.AcceptsReturn = false;
                if (this.InputItem.HasToolTip && !string.IsNullOrEmpty(this.InputItem.ToolTipContent))
                    this.InputField.ToolTip = this.InputItem.ToolTipContent;
                // The guide text is shown through NullText only when the flag is set and the text
                // is non-empty.
                if (this.InputItem.HasInputGuid && !string.IsNullOrEmpty(this.InputItem.InputGuidContent))
                {
                    this.InputField.NullText = this.InputItem.InputGuidContent;
                }
                // Tag carries the Input so code that receives the focused field can reach its
                // item; Dispose clears both this hook and the Tag.
                if (this.InputField.Focusable)
                {
                    this.InputField.GotFocus += this.InputField_GotFocus;
                    this.InputField.Tag = this.InputItem;
                }
            }
            else
            {
                // An empty, disabled, collapsed menu takes the place of the field's own menu, so
                // right-clicking outside MLPrint shows nothing.
                this.popInput.ContextMenu = new System.Windows.Controls.ContextMenu();
                this.popInput.ContextMenu.IsEnabled = false;
                this.popInput.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Runs after the application-type rules, so the visibility set there can still be
            // collapsed again for row items.
            this.ShowAll();
        }
        #endregion

        #region 利用可能処理

        /// <summary>矩形を取得する</summary>
        public override System.Windows.Rect GetRect()
        {
            // Returns Rect.Empty once Dispose has cleared the Input. A negative width or height
            // makes the Rect constructor throw.
            if (null == this.m_oInputObject) return System.Windows.Rect.Empty;

            return new System.Windows.Rect(
                this.m_oInputObject.InputX,
                this.m_oInputObject.InputY,
                this.m_oInputObject.InputWidth,
                this.m_oInputObject.InputHeight);
        }

        /// <summary>入力欄を作成</summary>
        MLV5.Controls.CustomPopupBase CreateInputField(bool IsSetMask)
        {
            // IsSetMask is true for date/time items and selects MaskedCustomPopupBase.
            MLV5.Controls.CustomPopupBase custom;
            if (IsSetMask)
                custom = new MLV5.Controls.MaskedCustomPopupBase();
            else
                custom = new MLV5.Controls.CustomPopupBase();
            custom.Padding = new System.Windows.Thickness(0, 2, 0, 0);
            // Starts disabled; only the MLPrint branch of the constructor enables it.
            custom.IsEnabled = false;
            custom.TextWrapping = System.Windows.TextWrapping.Wrap;
            custom.AllowDefaultButton = false;
            // Popup is 300 by 300 with a size grip for resizing.
            custom.PopupHeight = 300;
            custom.PopupWidth = 300;
            custom.ShowSizeGrip = true;
            custom.Focusable = true;
            custom.AcceptsReturn = true;
            custom.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            custom.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            // OneWay bindings to cnvInput's ActualWidth and ActualHeight make the field fill its
            // host canvas and follow its size changes; the field never pushes a size back.
            System.Windows.Data.Binding bindSetSizeWidth = new System.Windows.Data.Binding();
            bindSetSizeWidth.ElementName = this.cnvInput.Name;
            bindSetSizeWidth.Path = new System.Windows.PropertyPath("ActualWidth");
            bindSetSizeWidth.Mode = System.Windows.Data.BindingMode.OneWay;
            custom.SetBinding(System.Windows.FrameworkElement.WidthProperty, bindSetSizeWidth);
            System.Windows.Data.Binding bindSetSizeHeight = new System.Windows.Data.Binding();
            bindSetSizeHeight.ElementName = this.cnvInput.Name;
            bindSetSizeHeight.Path = new System.Windows.PropertyPath("ActualHeight");
            bindSetSizeHeight.Mode = System.Windows.Data.BindingMode.OneWay;
            custom.SetBinding(System.Windows.FrameworkElement.HeightProperty, bindSetSizeHeight);
            return custom;
        }

        /// <summary>全表示</summary>
        void ShowAll()
        {
            // Row items are not drawn: this control and both companion controls are collapsed, and
            // painting, z-order and mouse settings are skipped.
            if (null == this.m_oInputObject || this.m_oInputObject.IsRow)
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
                this.m_oHeaderInputNameControl.Visibility = System.Windows.Visibility.Collapsed;
                this.m_oHeaderInputEditControl.Visibility = System.Windows.Visibility.Collapsed;

                return;
            }

            // Content, colours and z-order are applied in the same way the change handlers apply
            // them one at a time.
            this.ShowContent();
            this.ShowForeColor();
            this.ShowBackColor();

            SetZOrder();

            this.CanMouseOperation = m_oInputObject.CanMouseOperation;
        }
        
        /// <summary>表示内容の表示</summary>
        public void ShowContent()
        {
            System.Windows.Media.FontFamily oFontFamily;
            double dFontSize;
            System.Windows.FontStyle eFontStyle;
            System.Windows.FontWeight eFontWeight;
            System.Windows.FontStretch eFontStretch;
            System.Windows.TextDecorationCollection eDecorationCollection;
            // Font family, size, style, weight, stretch and decorations all come from one call and
            // are copied onto the field.
            this.m_oInputObject.InputFontSettings.GetFontSetting(
                out oFontFamily,
                out dFontSize,
                out eFontStyle,
                out eFontWeight,
                out eFontStretch,
                out eDecorationCollection);

            this.InputField.FontFamily = oFontFamily;
            this.InputField.FontSize = dFontSize;
            this.InputField.FontWeight = eFontWeight;
            this.InputField.FontStyle = eFontStyle;
            this.InputField.FontStretch = eFontStretch;
            this.InputField.TextDecorations = eDecorationCollection;

            // In MLPrint the text is left untouched so what the user typed survives font or length
            // repaints; elsewhere the Input's DummyText is shown.
            if (Manager.App.ApplicationType != App.EnumApplicationType.MLPrint)
            {
                this.InputField.Text = this.m_oInputObject.DummyText;
            }
        }

        /// <summary>前景色の表示</summary>
        public void ShowForeColor()
        {
            // A non-displayed item is drawn in opaque mid grey (255, 128, 128, 128) instead of its
            // own colour.
            if (!this.m_oInputObject.CanDisplay)
            {
                this.InputField.Foreground = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(255, 128, 128, 128));
            }
            else
            {
                this.InputField.Foreground = new System.Windows.Media.SolidColorBrush(m_oInputObject.ForeColor);
            }
        }

        /// <summary>背景色の表示</summary>
        public void ShowBackColor()
        {
            // Uses BackColorAlphaDisable; the CanInput and BackColor notifications both lead here.
            this.InputField.Background = new System.Windows.Media.SolidColorBrush(m_oInputObject.BackColorAlphaDisable);
        }

        void SetZOrder()
        {
            // Sets the ZIndex attached property from the Input's ZOrder; it orders this control
            // among the children of the panel that holds it.
            System.Windows.Controls.Panel.SetZIndex(this, this.m_oInputObject.ZOrder);
        }
        #endregion

        #region イベント

        /// <summary>IInputObjectのプロパティ変更通知</summary>
        void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The old settings object is detached before the new one is attached, so edits to
                // a replaced instance no longer trigger repaints.
                case "InputFontSettings":
                    if (this.m_oInputFontSettings != null)
                        this.m_oInputFontSettings.PropertyChanged -= this.InputFontSettingsPropertyChanged;
                    this.m_oInputFontSettings = this.m_oInputObject.InputFontSettings;
                    if (this.m_oInputFontSettings != null)
                        this.m_oInputFontSettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.InputFontSettingsPropertyChanged);
                    this.ShowContent();
                    break;
                case "EditDisplaySettings":
                    if (this.m_oEditDisplaySettings != null)
                        this.m_oEditDisplaySettings.PropertyChanged -= this.EditDisplaySettingsPropertyChanged;
                    this.m_oEditDisplaySettings = this.m_oInputObject.EditDisplaySettings;
                    if (this.m_oEditDisplaySettings != null)
                        this.m_oEditDisplaySettings.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.EditDisplaySettingsPropertyChanged);
                    this.ShowContent();
                    break;
                // ForeColor and CanDisplay both affect the foreground, since CanDisplay picks
                // between grey and the item colour.
                case "ForeColor":
                case "CanDisplay":
                    this.ShowForeColor();
                    break;
                case "CanInput":
                case "BackColor":
                    this.ShowBackColor();
                    break;
                // A length change repaints the content, which resets the sample text outside
                // MLPrint.
                case "InputLength":
                    this.ShowContent();
                    break;
                case "ZOrder":
                    SetZOrder();
                    break;
                // Rotated geometry notifications fall through to break and cause no repaint here.
                case "RotatedLeft":
                case "RotatedTop":
                case "RotatedWidth":
                case "RotatedHeight":
                    break;
                // Copied to the base control's property, as ShowAll does at start.
                case "CanMouseOperation":
                    CanMouseOperation = m_oInputObject.CanMouseOperation;
                    break;
            }
        }

        /// <summary>フォント設定の変更確知通知</summary>
        void InputFontSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every font property name, and any other name, leads to a full ShowContent.
            switch (e.PropertyName)
            {
                default:
                    this.ShowContent();
                    break;
            }
        }

        /// <summary>EditDisplay設定の変更確知通知</summary>
        void EditDisplaySettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // As with fonts, any edit-display change repaints the whole content.
                default:
                    this.ShowContent();
                    break;
            }
        }

        /// <summary>フォーカスを得た時に、直近フォーカスを設定</summary>
        void InputField_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Records the field as the application's most recently focused element; a sender that
            // is not a CustomPopupBase records null.
            Manager.App.LastFocusedElement = sender as MLV5.Controls.CustomPopupBase;
        }
        #endregion

        #region Method - Public
        /// <summary>
        /// 各オブジェクトの開放処理
        /// </summary>
        public void Dispose()
        {
            // Removes only this control from the canvas it was given.
            if (this.m_oCanvas != null &&
                this.m_oCanvas.Children.Contains(this))
            {
                this.m_oCanvas.Children.Remove(this);
            }
            if (this.m_oInputObject != null)
                this.m_oInputObject.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.PropertyChanged);
            if (this.m_oInputFontSettings != null)
                this.m_oInputFontSettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.InputFontSettingsPropertyChanged);
            if (this.m_oEditDisplaySettings != null)
                this.m_oEditDisplaySettings.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.EditDisplaySettingsPropertyChanged);

            // References are cleared only after the handlers are detached, because those removals
            // need the objects.
            this.m_oCanvas = null;
            this.m_oHeaderInputNameControl = null;
            this.m_oHeaderInputEditControl = null;
            this.m_oInputObject = null;
            this.m_oInputFontSettings = null;
            this.m_oEditDisplaySettings = null;

            if (this.popInput != null)
            {
                // Clears the Tag that pointed at the Input and detaches the focus hook added in
                // MLPrint; removing a handler that was never added has no effect.
                this.popInput.Tag = null;
                this.popInput.GotFocus -= this.InputField_GotFocus;
            }
        }
        #endregion
    }
}
