/*
 * Shows one input item's edit-display field as a grid column and keeps that column in step with
 * the item through PropertyChanged handlers on three objects: the item, its font settings and its
 * edit display settings. The constructor attaches the handlers, configures the column for the
 * application type, then calls ShowAll, which runs ShowHeader and refreshes the grid data.
 * ShowHeader adds or removes the column according to IsRow and IsEditDisplayFiled, re-sorts the
 * row area, and rebuilds font, cell style, colours and width from the settings and the current
 * scale. Dispose removes the column and detaches the same handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Themes;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
    public class ColumnInputEditControl : ColumnControlBase, IInputViewControl, IInputColumnSelection
    {
        /// <summary>
        /// The grid this column adds itself to and removes itself from; it is null after Dispose.
        /// </summary>
        private GridControl m_oGrid;
        /// <summary>
        /// Set by an explicit cast in the constructor, so passing an InputObject that is not an
        /// Input throws InvalidCastException there.
        /// </summary>
        private Input m_oInputObject;
        /// <summary>
        /// Multiplier applied to the font size and to the column width in ShowHeader.
        /// </summary>
        private double m_nScale;
        /// <summary>
        /// These two fields hold the instances subscribed in the constructor, so Dispose detaches
        /// from those same instances.
        /// </summary>
        private InputFontSettings m_oInputFontSettings;
        private EditDisplaySettings m_oEditDisplaySettings;

        /// <summary>
        /// Affects only the cell colours, and only outside MLPrint.
        /// </summary>
        private bool m_bIsSelected;

        /// <summary>
        /// マウス操作出来るかどうか
        /// </summary>
        private bool m_bCanMouseOperation;
        /// <summary>
        /// サイズ変更中か
        /// </summary>
        private bool m_bSizeChanging;

        /// <summary>
        /// 初期化済みか
        /// </summary>
        private bool m_bInit;
        /// <summary>
        /// 表示倍率
        /// </summary>
        public override double Scale
        {
            get { return m_nScale; }
            set
            {
                // Rebuilds only on a real change, so assigning the current scale does nothing; for
                // example, scale 1.5 turns font size 10 into 15 and width 80 into 120.
                if (m_nScale != value)
                {
                    m_nScale = value;
                    ShowAll();
                }
            }
        }

        /// <summary>
        /// 選択状態
        /// </summary>
        public override bool IsSelected
        {
            get { return m_bIsSelected; }
            set
            {
                // A selection change reruns ShowHeader only, without RefreshData, since only the
                // colours depend on it.
                if (m_bIsSelected != value)
                {
                    m_bIsSelected = value;
                    ShowHeader();
                }
            }
        }


        /// <summary>
        /// 入力項目
        /// </summary>
        public Input InputItem { get { return m_oInputObject; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oGrid"></param>
        /// <param name="oInputObject"></param>
        /// <param name="nScale"></param>
        public ColumnInputEditControl(DevExpress.Xpf.Grid.GridControl oGrid, InputObject oInputObject, double nScale)
        {
            m_oGrid = oGrid;
            m_oInputObject = (Input)oInputObject;
            m_nScale = nScale;

            // Name and FieldName come from the reference, number and child, so items with Number 3
            // and Child 1 give "...Number3Child1Edit"; two items with equal values get equal
            // names.
            this.Name = string.Format("col{0}Number{1}Child{2}Edit", m_oInputObject.VariableReference.ToString(),
                                                                     m_oInputObject.VariableNumber.Number,
                                                                     m_oInputObject.VariableNumber.Child);
            this.FieldName = string.Format("fld{0}Number{1}Child{2}Edit", m_oInputObject.VariableReference.ToString(),
                                                                          m_oInputObject.VariableNumber.Number,
                                                                          m_oInputObject.VariableNumber.Child);
            // Editing is switched off in both application branches below.
            AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            ReadOnly = true;

            // Each subscription here must be undone in Dispose, or the item and its settings keep
            // this column alive and keep calling ShowHeader.
            m_oInputObject.PropertyChanged += new PropertyChangedEventHandler(InputObjectPropertyChanged);
            m_oInputFontSettings = m_oInputObject.InputFontSettings;
            m_oInputFontSettings.PropertyChanged += new PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
            m_oEditDisplaySettings = m_oInputObject.EditDisplaySettings;
            m_oEditDisplaySettings.PropertyChanged += new PropertyChangedEventHandler(EditDisplaySettingsPropertyChanged);

            // In MLPrint the column's visibility follows CanDisplay, and the column cannot be
            // reached by Tab but can take focus; otherwise it becomes an unbound string column
            // whose cells are chosen by InputViewCellTemplateSelector.
            if (Manager.App.ApplicationType == EnumApplicationType.MLPrint)
            {
                if (InputItem.CanDisplay == false)
                {
                    Visible = false;
                }
                else
                {
                    Visible = true;
                }

                TabStop = false;
                AllowFocus = true;
                ReadOnly = true;
            }
            else
            {
                UnboundType = DevExpress.Data.UnboundColumnType.String;
                CellTemplateSelector = new InputViewCellTemplateSelector();
            }

            // This runs while m_bInit is still false, so the first add in ShowHeader skips
            // SetInputEditDisplayColumnSize.
            ShowAll();

            m_bInit = true;
        }

        /// <summary>
        /// 全ての表示を再表示します
        /// </summary>
        private void ShowAll()
        {
            // A null item or a non-row item means the column must not be in the grid, so it is
            // removed and nothing else is refreshed.
            if (m_oInputObject == null || m_oInputObject.IsRow == false)
            {
                if (m_oGrid != null && m_oGrid.Columns.Contains(this))
                {
                    m_oGrid.Columns.Remove(this);
                }

                return;
            }

            //一段目の表示
            ShowHeader();

            //2段目の表示
            m_oGrid.RefreshData();

            // Copies the item's flag into this column's own property.
            CanMouseOperation = m_oInputObject.CanMouseOperation;
        }

        /// <summary>
        /// ヘッダー行の表示を更新します
        /// </summary>
        public void ShowHeader()
        {
            if (m_oInputObject == null || m_oInputObject.IsRow == false)
            {
                if (m_oGrid != null && m_oGrid.Columns.Contains(this))
                {
                    m_oGrid.Columns.Remove(this);
                }

                return;
            }

            // When the edit display field is on, the column is added if absent; the display type
            // only decides whether the field type is ActualPrintNumber or EditDisplay.
            if (m_oInputObject.IsEditDisplayFiled == true)
            {
                if (m_oInputObject.EditDisplayType == EnumEditDisplayType.PrintNumber)
                {
                    if (m_oGrid.Columns.Contains(this) == false)
                    {
                        if (m_bInit == true)
                        {
                            // While this flag is set, the handler ignores EditDisplayWidth and
                            // EditDisplayHeight notifications, so any that the size call raises do
                            // not re-enter ShowHeader.
                            m_bSizeChanging = true;

                            ManagerBase.SetInputEditDisplayColumnSize(m_oInputObject, false);

                            m_bSizeChanging = false;
                        }

                        m_oGrid.Columns.Add(this);
                    }

                    // The row area is re-sorted in every branch, after the add or remove, so the
                    // column order follows the current membership.
                    Library.RowAreaSort(m_oGrid);

                    InputFieldType = EnumInputFieldType.ActualPrintNumber;
                }
                else
                {
                    if (m_oGrid.Columns.Contains(this) == false)
                    {
                        if (m_bInit == true)
                        {
                            m_bSizeChanging = true;

                            ManagerBase.SetInputEditDisplayColumnSize(m_oInputObject, false);

                            m_bSizeChanging = false;
                        }

                        m_oGrid.Columns.Add(this);
                    }

                    Library.RowAreaSort(m_oGrid);

                    InputFieldType = EnumInputFieldType.EditDisplay;
                }

            }
            else
            {
                // With the field off, the column leaves the grid, yet the style and width below
                // are still rebuilt for it.
                if (m_oGrid.Columns.Contains(this) == true)
                {
                    m_oGrid.Columns.Remove(this);
                }

                Library.RowAreaSort(m_oGrid);

                InputFieldType = EnumInputFieldType.Input;
            }

            //表示するフィールドは編集デザイン設定にしたがって更新する
            Type type = typeof(CellContentPresenter);
            GridRowThemeKeyExtension gridRowThemeKeyExtension = new GridRowThemeKeyExtension { ResourceKey = GridRowThemeKeys.DataRowStyleKey };
            Style style = new Style(type, this.FindResource(gridRowThemeKeyExtension) as Style);

            // The scale is applied to the object returned by Clone, not to the stored settings;
            // size 12 at scale 1.5 gives 18.
            InputFontSettings vInputFontSettings = m_oInputObject.EditDisplaySettings.InputFontSettings.Clone() as InputFontSettings;
            vInputFontSettings.FontSize = vInputFontSettings.FontSize * m_nScale;
            InputFontSettings = vInputFontSettings;

            HeaderTitle = m_oInputObject.EditTitle;
            // The unscaled settings are passed with the scale, and the helper builds on the grid's
            // data-row style found above.
            style = Library.CreateTextBlockStyle(style, m_oInputObject.EditDisplaySettings.InputFontSettings, m_nScale);
            
            SolidColorBrush solidColorBrushForeColor;
            SolidColorBrush solidColorBrushBackColor;
            // In MLPrint the selection is ignored and the background depends only on whether the
            // type is PrintNumber; elsewhere a selected column is white on light blue and an
            // unselected one is black on white.
            if (Manager.App.ApplicationType == EnumApplicationType.MLPrint)
            {
                if (m_oInputObject.EditDisplayType == EnumEditDisplayType.PrintNumber)
                {
                    solidColorBrushBackColor = new SolidColorBrush(Color.FromArgb(255, 255, 192, 255));
                }
                else
                {
                    solidColorBrushBackColor = new SolidColorBrush(Color.FromArgb(255, 192, 255, 255));
                }
                solidColorBrushForeColor = new SolidColorBrush(Colors.Black);
            }
            else if (m_bIsSelected == true)
            {
                solidColorBrushForeColor = new SolidColorBrush(Colors.White);
                solidColorBrushBackColor = new SolidColorBrush(Colors.LightBlue);
            }
            else
            {
                solidColorBrushForeColor = new SolidColorBrush(Colors.Black);
                solidColorBrushBackColor = new SolidColorBrush(Colors.White);
            }
            style.Setters.Add(new Setter(TextBlock.ForegroundProperty, solidColorBrushForeColor));
            style.Setters.Add(new Setter(Panel.BackgroundProperty, solidColorBrushBackColor));

            CellStyle = style;

            // For example, an EditDisplayWidth of 80 at scale 1.25 gives a column width of 100.
            Width = m_oInputObject.EditDisplayWidth * m_nScale;

            //総論理長を更新する為に全行変更
            m_oGrid.RefreshRow(0);

            //編集デザインを更新する為に再描画
            m_oGrid.RefreshRow(1);
        }

        private void InputObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Length changes refresh only row 0, an order change refreshes only row 1, a
            // mouse-flag change only copies the flag, and any other property name rebuilds the
            // whole header.
            switch (e.PropertyName)
            {
                case "InputLength":
                case "InputMaxLength":
                case "VariableLength":
                    //総論理長を更新する為に全行変更
                    m_oGrid.RefreshRow(0);
                    break;
                case "InputOrder":
                    //入力桁数順を更新する為に全行変更
                    m_oGrid.RefreshRow(1);
                    break;
                case "EditDisplayWidth":
                case "EditDisplayHeight":
                    // The size is being set from ShowHeader itself, so rebuilding here would
                    // repeat that work inside the same call.
                    if (m_bSizeChanging == true)
                    {
                        break;
                    }
                    ShowHeader();
                    break;
                case "CanMouseOperation":
                    CanMouseOperation = m_oInputObject.CanMouseOperation;
                    break;
                default:
                    ShowHeader();
                    break;
            }
        }

        /// <summary>
        /// Any font property change rebuilds the font, style and width, whatever the property name.
        /// </summary>
        private void InputFontSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowHeader();
        }

        private void EditDisplaySettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowHeader();
        }

        /// <summary>
        /// ヘッダーか
        /// </summary>
        public bool IsHead { get { return false; } }
        /// <summary>
        /// 本体か
        /// </summary>
        public bool IsMain { get { return false; } }

        /// <summary>
        /// 入力項目
        /// </summary>
        public InputObject InputObject { get { return m_oInputObject; } }

        public override void Dispose()
        {
            // The column is taken out of the grid first, while m_oGrid is still set.
            if (m_oGrid != null && m_oGrid.Columns.Contains(this))
            {
                m_oGrid.Columns.Remove(this);
            }

            if (m_oInputObject != null)
            {
                // Removing a new delegate works because delegates are equal when they share target
                // and method.
                m_oInputObject.PropertyChanged -= new PropertyChangedEventHandler(InputObjectPropertyChanged);
            }

            if (m_oInputFontSettings != null)
            {
                m_oInputFontSettings.PropertyChanged -= new PropertyChangedEventHandler(InputFontSettingsPropertyChanged);
            }

            if (m_oEditDisplaySettings != null)
            {
                m_oEditDisplaySettings.PropertyChanged -= new PropertyChangedEventHandler(EditDisplaySettingsPropertyChanged);
            }

            // With these nulled, a later Scale or IsSelected change reaches the null check in
            // ShowAll or ShowHeader and returns without touching any grid.
            m_oGrid = null;
            m_oInputObject = null;
            m_oInputFontSettings = null;
            m_oEditDisplaySettings = null;
        }

        /// <summary>
        /// マウス操作出来るかどうか
        /// </summary>
        public bool CanMouseOperation
        {
            // A plain stored flag with no change notification; ShowAll and the item's
            // CanMouseOperation notification keep it in sync.
            get { return m_bCanMouseOperation; }
            set { m_bCanMouseOperation = value; }
        }
    }
}
