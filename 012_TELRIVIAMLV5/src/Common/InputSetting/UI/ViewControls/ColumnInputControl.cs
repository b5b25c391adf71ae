/*
 * Binds one grid column to a single input item: the column names itself after the item's variable
 * reference and number, sets how it can be edited according to the application type, and restyles
 * itself whenever the item, its font settings or its edit/display settings raise PropertyChanged.
 * The constructor subscribes to those three notifiers, and Dispose unsubscribes from them and
 * removes the column from the grid. Styling runs through ShowAll, which hides columns whose item
 * is not a row, and ShowHeader, which rebuilds colors, font and width from the item and the
 * current scale, then refreshes grid rows 0 and 1.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// 入力情報用列制御
    /// </summary>
    public class ColumnInputControl : ColumnControlBase, IInputViewControl, IInputColumnSelection
    {
        /// <summary>カラー入力制御</summary>
        private ColumnInputEditControl m_oColumnInputEditControl = null;
        /// <summary>リソース</summary>
        private GridControl m_oGrid = null;
        /// <summary>入力データ</summary>
        private TELRIVIA.MLV5.Common.Input.Data.Input m_oInputObject = null;
        /// <summary>尺度</summary>
        private double m_nScale = 1.0f;
        /// <summary>入力データフォントの記憶域</summary>
        private InputFontSettings m_oInputFontSettings = null;
        /// <summary>編集/表示記憶域</summary>
        private EditDisplaySettings m_oEditDisplaySettings = null;
        /// <summary>
        /// 尺度プロパティ
        /// </summary>
        public override double Scale
        {
            get
            {
                return this.m_nScale;
            }
            set
            {
                // Comparing first means setting the same scale again does not rebuild the style or
                // refresh the grid.
                if (this.m_nScale != value)
                {
                    this.m_nScale = value;
                    // ShowAll rather than ShowHeader, so a non-row item stays hidden and
                    // CanMouseOperation is read again from the item.
                    this.ShowAll();
                }
            }
        }
        /// <summary>選択</summary>
        private bool m_bIsSelected = false;
        /// <summary>
        /// 選択されているかのプロパティ
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return this.m_bIsSelected;
            }
            set
            {
                // Selection only changes colors, so ShowHeader is enough here; it does nothing for
                // non-row items.
                if (this.m_bIsSelected != value)
                {
                    this.m_bIsSelected = value;
                    this.ShowHeader();
                }
            }
        }
        /// <summary>使用可能フラグ</summary>
        private bool m_bCanMouseOperation = false;
        /// <summary>
        /// Returns the same reference as InputObject, but typed as Input.
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.Input InputItem 
        { 
            get { return m_oInputObject; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oGrid">リソース</param>
        /// <param name="oInputObject">入力データ</param>
        /// <param name="nScale">尺度</param>
        public ColumnInputControl(GridControl oGrid, InputObject oInputObject, double nScale)
        {
            this.m_oGrid = oGrid;
            // The argument must be a non-null Input; otherwise the field becomes null and the Name
            // formatting below throws.
            this.m_oInputObject = oInputObject as TELRIVIA.MLV5.Common.Input.Data.Input;
            this.m_nScale = nScale;

            // Name and FieldName follow one pattern with different prefixes; a reference printing
            // as "A" with number 3 and child 0 gives "colANumber3Child0" and "fldANumber3Child0".
            this.Name = string.Format(
               "col{0}Number{1}Child{2}",
               this.m_oInputObject.VariableReference.ToString(),
               this.m_oInputObject.VariableNumber.Number,
               this.m_oInputObject.VariableNumber.Child);
            this.FieldName = string.Format(
                "fld{0}Number{1}Child{2}",
                this.m_oInputObject.VariableReference.ToString(),
                this.m_oInputObject.VariableNumber.Number,
                this.m_oInputObject.VariableNumber.Child);

            // カラー入力制御
            this.m_oColumnInputEditControl = new ColumnInputEditControl(oGrid, oInputObject, nScale);

            // These subscriptions keep this column reachable from the item until Dispose removes
            // them.
            this.m_oInputObject.PropertyChanged +=new PropertyChangedEventHandler(this.InputObjectPropertyChanged);

            // The settings objects are kept in fields so Dispose unsubscribes from the same
            // instances it subscribed to here.
            this.m_oInputFontSettings = m_oInputObject.InputFontSettings;
            this.m_oInputFontSettings.PropertyChanged +=new PropertyChangedEventHandler(this.InputFontSettingsPropertyChanged);

            this.m_oEditDisplaySettings = m_oInputObject.EditDisplaySettings;
            this.m_oEditDisplaySettings.PropertyChanged +=new PropertyChangedEventHandler(this.EditDisplaySettingsPropertyChanged);

            // In MLPrint, visibility and editability follow the item's CanDisplay and CanInput;
            // other application types get a read-only string unbound column with its own cell
            // template selector.
            if (Manager.App.ApplicationType == TELRIVIA.MLV5.Common.App.EnumApplicationType.MLPrint)
            {
                if (!this.InputItem.CanDisplay)
                {
                    this.Visible = false;
                }
                else
                {
                    this.Visible = true;
                }
                if (!this.InputItem.CanInput)
                {
                    this.ReadOnly = true;
                }
                else
                {
                    // フォーカスがあたるように印刷画面では編集状態にする
                    this.ReadOnly = false;
                    this.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                    this.AllowFocus = true;
                }
                // Set in both branches, so Tab never moves into this column, even when it is
                // editable.
                this.TabStop = false;
            }
            else
            {
		        this.UnboundType = DevExpress.Data.UnboundColumnType.String;
                this.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.ReadOnly = true;
                this.CellTemplateSelector = new View.InputViewCellTemplateSelector();
            }
            // Runs after the branches above, so a non-row item ends up hidden even if MLPrint set
            // Visible to true.
            this.ShowAll();
        }


        /// <summary>
        /// 全体表示
        /// </summary>
        private void ShowAll()
        {
            // Non-row items hide both this column and its edit control and skip styling;
            // CanMouseOperation is left unchanged.
            if ((this.m_oInputObject == null) || (this.m_oInputObject.IsRow == false))
            {
                this.Visible = false;
                this.m_oColumnInputEditControl.Visible = false;
                return;
            }

            this.ShowHeader();
            // Refreshing after ShowHeader makes the grid redraw with the new style and width.
            this.m_oGrid.RefreshData();

            this.CanMouseOperation = this.m_oInputObject.CanMouseOperation;
        }

        /// <summary>
        /// ヘッダー表示
        /// </summary>
        public void ShowHeader()
        {
            // Columns for null or non-row items keep whatever style they already have.
            if ((this.m_oInputObject == null) || (this.m_oInputObject.IsRow == false))
            {
                return;
            }

            // The new style is based on the theme's cell style, so its setters are inherited and
            // only foreground and background are overridden below.
            var oBaseStyle = typeof(CellContentPresenter);
            var oXaml = new DevExpress.Xpf.Grid.Themes.GridRowThemeKeyExtension(); // GridRowThemeKeys.CellStyle
            oXaml.ResourceKey= DevExpress.Xpf.Grid.Themes.GridRowThemeKeys.CellStyle; // GridRowThemeKeys.CellStyle
            Style oStyle = new Style(oBaseStyle, this.FindResource(oXaml) as Style);
            SolidColorBrush oBrush = null;

            // Header color priority: hidden items are gray, then clear-after-print items red, then
            // items whose name is not shown gray, else ForeColor; a hidden clear-after-print item
            // is gray because CanDisplay is checked first.
            if (this.m_oInputObject.CanDisplay == false)
            {
                oBrush = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            }
            else if (this.m_oInputObject.IsClearAfterPrint == true)
            {
                oBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));                
            }
            else if (this.m_oInputObject.IsNameDisplay == false)
            {
                oBrush = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            }
            else
            {
                oBrush = new SolidColorBrush(this.m_oInputObject.ForeColor);
            }
            this.HeaderForeground = oBrush;

            // The font size is scaled on the object returned by Clone before it is assigned to the
            // column; size 10 at scale 1.5 gives 15.
            var oInputFontSettings = this.m_oInputObject.InputFontSettings.Clone() as InputFontSettings;
            oInputFontSettings.FontSize = oInputFontSettings.FontSize * this.m_nScale;
            this.InputFontSettings = oInputFontSettings;

            this.HeaderTitle = this.m_oInputObject.Name;

            // The cell text style gets the item's own font settings with the scale passed
            // separately.
            oStyle = Library.CreateTextBlockStyle(oStyle, this.m_oInputObject.InputFontSettings, this.m_nScale);

            // Cell text priority: white when selected, dark gray when hidden, gray when not
            // inputtable, else ForeColor; selection wins over every other state.
            if (this.m_bIsSelected == true)
            {
                oBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            }
            else if (this.m_oInputObject.CanDisplay == false)
            {
                oBrush = new SolidColorBrush(Color.FromArgb(255, 80, 80, 80));
            }
            else if (this.m_oInputObject.CanInput == false)
            {
                oBrush = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            }
            else
            {
                oBrush = new SolidColorBrush(m_oInputObject.ForeColor);
            }

            oStyle.Setters.Add(new Setter(TextBlock.ForegroundProperty, oBrush));

            // The background is light blue when selected, otherwise the item's BackColor.
            if (m_bIsSelected == true)
            {
                oBrush = new SolidColorBrush(Colors.LightBlue);
            }
            else
            {
                oBrush = new SolidColorBrush(m_oInputObject.BackColor);
            }
            oStyle.Setters.Add(new Setter(Panel.BackgroundProperty, oBrush));

            this.CellStyle = oStyle;

            // Width scales like the font; InputWidth 100 at scale 1.5 gives 150.
            this.Width = this.m_oInputObject.InputWidth * this.m_nScale;

            // Both rows are refreshed because the event handler below refreshes row 0 on
            // InputLength changes and row 1 on InputOrder changes.
            this.m_oGrid.RefreshRow(0);
            this.m_oGrid.RefreshRow(1);
        }

        /// <summary>
        /// 入力データ値を変更
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント引数</param>
        private void InputObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // InputLength and InputOrder refresh only their row without rebuilding the style, and
            // CanMouseOperation just copies the flag; any other property name, including null or
            // empty, rebuilds the whole header.
            switch (e.PropertyName)
            {
                case "InputLength":
                    this.m_oGrid.RefreshRow(0);
                    break;
                case "InputOrder":
                    this.m_oGrid.RefreshRow(1);
                    break;
                case "CanMouseOperation":
                    CanMouseOperation = m_oInputObject.CanMouseOperation;
                    break;
                default:
                    this.ShowHeader();
                    break;
            }
        }

        /// <summary>
        /// 入力データのフォントの記憶域の値を変更
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント引数</param>
        private void InputFontSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every font setting change rebuilds the header, since font size and text style both
            // come from these settings.
            switch (e.PropertyName)
            {
                default:
                    this.ShowHeader();
                    break;
            }
        }

        /// <summary>
        /// 編集/表示記憶域の値が変更時
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベント引数</param>
        private void EditDisplaySettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to the edit/display settings rebuilds the header as well.
            switch (e.PropertyName)
            {
                default:
                    this.ShowHeader();
                    break;
            }
        }

        /// <summary>
        /// 入力データの1行目かどうかのファラグプロパティ
        /// </summary>
        public bool IsHead
        {
            // This column type always reports itself as the second, main line of an input item,
            // never the first.
            get
            {
                return false;
            }
        }
        /// <summary>
        /// 入力データの2行目かどうかのファラグプロパティ
        /// </summary>
        public bool IsMain
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 入力データプロパティ
        /// </summary>
        public InputObject InputObject
        {
            // Same object as InputItem, typed as the base InputObject.
            get
            {
                return this.m_oInputObject;
            }
        }

        /// <summary>
        /// 廃棄
        /// </summary>
        public override void Dispose()
        {
            // グリッドから削除
            if (this.m_oGrid != null)
            {
                // Contains is checked first, so disposing a column that was already removed from
                // the grid does not try to remove it again.
                if (this.m_oGrid.Columns.Contains(this))
                {
                    this.m_oGrid.Columns.Remove(this);
                }
            }
            // カラー入力制御
            if (this.m_oColumnInputEditControl != null)
            {
                this.m_oColumnInputEditControl.Dispose();
            }

            if (this.m_oInputObject != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added in the constructor.
                this.m_oInputObject.PropertyChanged -= new PropertyChangedEventHandler(this.InputObjectPropertyChanged);
            }

            if (this.m_oInputFontSettings != null)
            {
                this.m_oInputFontSettings.PropertyChanged -= new PropertyChangedEventHandler(this.InputFontSettingsPropertyChanged);
            }
            if (this.m_oEditDisplaySettings != null)
            {
                this.m_oEditDisplaySettings.PropertyChanged -= new PropertyChangedEventHandler(this.EditDisplaySettingsPropertyChanged); ;
            }
            // リソース
            this.m_oColumnInputEditControl = null;
            // リソース
            this.m_oGrid = null;
            // 入力データ
            this.m_oInputObject = null;
            // 入力データフォントの記憶域
            this.m_oInputFontSettings = null;
            // 編集/表示記憶域
            this.m_oEditDisplaySettings = null;
        }


        /// <summary>
        /// マウス操作可能かのプロパティ
        /// </summary>
        public bool CanMouseOperation
        {
            // A stored flag copied from the item in ShowAll and when the item reports a
            // CanMouseOperation change; nothing else in this class reads it.
            get
            {
                return this.m_bCanMouseOperation;
            }
            set
            {
                this.m_bCanMouseOperation = value;
            }
        }
    }
}
