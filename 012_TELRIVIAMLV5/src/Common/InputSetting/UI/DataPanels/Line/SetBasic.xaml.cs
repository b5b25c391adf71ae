/*
 * Provides the edit panel for one Line data object: its name, line type, color, stroke thickness,
 * start and end coordinates, and start and end point types. The owning Panel supplies the title
 * and the data, and it shows the help text when an editor gains or loses keyboard focus. Each
 * editor's Updating handler snapshots a clone of the data into the undo buffer. The matching
 * Updated handler reports that snapshot and the live object to
 * Manager.InputSetting.SettingChanged, but only after the first Loaded event and never while the
 * parent is swapping its data context. The maximums of the four coordinate spinners are capped at
 * the canvas width or height from Manager.InputSetting whenever the data context changes, a
 * spinner gains focus, or it validates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Line
{
    /// <summary>
    /// SetBasic.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetBasic : DataPanelContentBase
    {
        /// <summary>
        /// Holds the resource keys passed to GetString; the Description keys have the same values
        /// as the literal strings used in the focus handler.
        /// </summary>
        private struct Const
        {
            public struct ResourceKeys
            {
                public struct Description
                {
                    public struct Default
                    {
                        public const string Content = "Default.DescriptionContent";
                    }

                    public struct ObjectName
                    {
                        public const string Title = "Description.ObjectName.Title";
                        public const string Content = "Description.ObjectName.Content";
                    }

                    public struct LineType
                    {
                        public const string Title = "Description.LineType.Title";
                        public const string Content = "Description.LineType.Content";
                    }

                    public struct LineColor
                    {
                        public const string Title = "Description.LineColor.Title";
                        public const string Content = "Description.LineColor.Content";
                    }

                    public struct StrokeThickness
                    {
                        public const string Title = "Description.StrokeThickness.Title";
                        public const string Content = "Description.StrokeThickness.Content";
                    }

                    public struct StartPointY
                    {
                        public const string Title = "Description.StartPointY.Title";
                        public const string Content = "Description.StartPointY.Content";
                    }

                    public struct StartPointX
                    {
                        public const string Title = "Description.StartPointX.Title";
                        public const string Content = "Description.StartPointX.Content";
                    }

                    public struct EndPointY
                    {
                        public const string Title = "Description.EndPointY.Title";
                        public const string Content = "Description.EndPointY.Content";
                    }

                    public struct EndPointX
                    {
                        public const string Title = "Description.EndPointX.Title";
                        public const string Content = "Description.EndPointX.Content";
                    }

                    public struct StartPointType
                    {
                        public const string Title = "Description.StartPointType.Title";
                        public const string Content = "Description.StartPointType.Content";
                    }

                    public struct EndPointType
                    {
                        public const string Title = "Description.EndPointType.Title";
                        public const string Content = "Description.EndPointType.Content";
                    }
                }

                /// <summary>
                /// Field names inserted into validation messages so each warning names the field
                /// that failed.
                /// </summary>
                public struct ItemName
                {
                    public const string ObjectName = "ItemName.ObjectName";
                    public const string StrokeThickness = "ItemName.StrokeThickness";
                    public const string StartPointY = "ItemName.StartPointY";
                    public const string StartPointX = "ItemName.StartPointX";
                    public const string EndPointY = "ItemName.EndPointY";
                    public const string EndPointX = "ItemName.EndPointX";
                }
            }
        }

        /// <summary>
        /// Becomes true on the first Loaded event and is never cleared here, so
        /// NotifySourceDataChanged stays silent until then.
        /// </summary>
        private bool m_bInitialLoad;
        private bool m_bDataContextChanged;
        /// <summary>
        /// Holds the parent panel's title as a format argument for the group header and every
        /// description text; it defaults to an empty string.
        /// </summary>
        private static readonly DependencyProperty PanelTitleProperty = DependencyProperty.Register("PanelTitle", typeof(string), typeof(SetBasic), new PropertyMetadata(string.Empty));
        private Panel m_oParentPanel;

        /// <summary>
        /// InitializeComponent must run first so grpLine exists before its header is set.
        /// DataContext is assigned before the control is loaded, so the range setters called from
        /// the data context handler return early at this point and only apply their limits later.
        /// </summary>
        public SetBasic(Panel oParentPanel)
        {
            InitializeComponent();
            m_oParentPanel = oParentPanel;
            this.PanelTitle = m_oParentPanel.Title;
            this.DataContext = oParentPanel.Data;
            // The header resource is formatted with PanelTitle, so the group is labelled with the
            // owning panel's title.
            grpLine.Header = GetString("GrpLine.Header", PanelTitle);
        }

        /// <summary>
        /// Gives null when DataContext is not a Line, which is why the validators and range setters
        /// check it first.
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.Line MyData
        {
            get
            {
                return (this.DataContext as TELRIVIA.MLV5.Common.Input.Data.Line);
            }
        }


        private Panel ParentPanel
        {
            get
            {
                return m_oParentPanel;
            }
        }
        
        private string PanelTitle
        {
            get
            {
                return (string)this.GetValue(PanelTitleProperty);
            }

            set
            {
                this.SetValue(PanelTitleProperty, value);
            }
        }

        /// <summary>
        /// Forwards to the parent panel, which owns the shared description area, so every data
        /// panel writes to the same place.
        /// </summary>
        private void ShowDescription(string sTitle, string sDescription)
        {
            ParentPanel.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// Without arguments the parent shows its default text; this runs when focus leaves an
        /// editor.
        /// </summary>
        private void ShowDescription()
        {
            ParentPanel.ShowDescription();
        }

        /// <summary>
        /// Holds the state of the Line from just before the current edit, so SettingChanged can
        /// receive the before and after values as a pair.
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.Line m_oUndoBuffer;
        /// <summary>
        /// MyData must be non-null here; calling Clone on null would throw.
        /// </summary>
        private void CloneToBuffer()
        {
            m_oUndoBuffer = MyData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Line;
        }

        /// <summary>
        /// The old value comes from the last CloneToBuffer and the new value is the live object, so
        /// each Updating handler must run before its Updated handler.
        /// </summary>
        private void NotifySourceDataChanged()
        {
            // Edits raised before the first Loaded event, such as bindings filling the editors,
            // are not reported.
            if (!m_bInitialLoad)
            {
                return;
            }
            
            // While the parent is swapping the data object, value changes come from the reload,
            // not from the user, so they are not reported.
            if (ParentPanel.UpdatingDataContext)
            {
                return;
            }

            Manager.InputSetting.SettingChanged(m_oUndoBuffer, MyData);
        }

        /// <summary>
        /// Sets the Y spinner's maximum to the canvas height. If it already equals that height,
        /// nothing changes. If the height is at least MinValue, it becomes the new MaxValue.
        /// Otherwise, or when there is no data, MaxValue collapses onto MinValue. Example: MinValue
        /// 0 and height 600 give a range of 0 to 600, while a height of -5 gives 0 to 0.
        /// </summary>
        private void SetStartPointYRange()
        {
            // Before loading the spinner's limits are left alone; the focus and validate handlers
            // apply them later.
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData != null)
            {
                decimal max = Manager.InputSetting.MaxCanvasHeight;
                if (spnStartPointY.MaxValue == max)
                {
                    return;
                }

                if (max >= spnStartPointY.MinValue)
                {
                    spnStartPointY.MaxValue = max;
                    return;
                }
            }

            // Reached when there is no data or the canvas height is below MinValue; setting
            // MaxValue equal to MinValue keeps the maximum from falling below the minimum.
            spnStartPointY.MaxValue = spnStartPointY.MinValue;
        }

        /// <summary>
        /// Same rule as the start Y range, but it uses the canvas width because X runs
        /// horizontally.
        /// </summary>
        private void SetStartPointXRange()
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData != null)
            {
                decimal max = Manager.InputSetting.MaxCanvasWidth;
                if (spnStartPointX.MaxValue == max)
                {
                    return;
                }

                if (max >= spnStartPointX.MinValue)
                {
                    spnStartPointX.MaxValue = max;
                    return;
                }
            }

            spnStartPointX.MaxValue = spnStartPointX.MinValue;
        }

        /// <summary>
        /// Same capping rule for the end point's Y spinner, against the canvas height.
        /// </summary>
        private void SetEndPointYRange()
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData != null)
            {
                decimal max = Manager.InputSetting.MaxCanvasHeight;
                if (spnEndPointY.MaxValue == max)
                {
                    return;
                }

                if (max >= spnEndPointY.MinValue)
                {
                    spnEndPointY.MaxValue = max;
                    return;
                }
            }

            spnEndPointY.MaxValue = spnEndPointY.MinValue;
        }

        /// <summary>
        /// Same capping rule for the end point's X spinner, against the canvas width.
        /// </summary>
        private void SetEndPointXRange()
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData != null)
            {
                decimal max = Manager.InputSetting.MaxCanvasWidth;
                if (spnEndPointX.MaxValue == max)
                {
                    return;
                }

                if (max >= spnEndPointX.MinValue)
                {
                    spnEndPointX.MaxValue = max;
                    return;
                }
            }

            spnEndPointX.MaxValue = spnEndPointX.MinValue;
        }

        #region Event Handler
        /// <summary>
        /// Turns on change reporting once the control is first shown; later Loaded events leave
        /// both flags true.
        /// </summary>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            if (m_bInitialLoad == false)
            {
                var data = MyData;
            }

            m_bInitialLoad = true;
            m_bDataContextChanged = true;
        }

        /// <summary>
        /// On gaining focus, the sender is matched against each editor to pick a description title
        /// and text, both formatted with PanelTitle. A sender that matches none of them changes
        /// nothing. On losing focus the parent's default text is restored.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (sender == txtObjectName)
                {
                    string sTitle = GetString("Description.ObjectName.Title");
                    string sDescription = GetString("Description.ObjectName.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == drpLineType)
                {
                    string sTitle = GetString("Description.LineType.Title");
                    string sDescription = GetString("Description.LineType.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == popLineColor)
                {
                    string sTitle = GetString("Description.LineColor.Title");
                    string sDescription = GetString("Description.LineColor.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == spnStrokeThickness)
                {
                    string sTitle = GetString("Description.StrokeThickness.Title");
                    // Only the stroke thickness text also gets the spinner's MinValue and
                    // MaxValue, so it can state the allowed range.
                    string sDescription = GetString("Description.StrokeThickness.Content", PanelTitle, spnStrokeThickness.MinValue, spnStrokeThickness.MaxValue);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == spnStartPointY)
                {
                    string sTitle = GetString("Description.StartPointY.Title");
                    string sDescription = GetString("Description.StartPointY.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == spnStartPointX)
                {
                    string sTitle = GetString("Description.StartPointX.Title");
                    string sDescription = GetString("Description.StartPointX.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == spnEndPointY)
                {
                    string sTitle = GetString("Description.EndPointY.Title");
                    string sDescription = GetString("Description.EndPointY.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == spnEndPointX)
                {
                    string sTitle = GetString("Description.EndPointX.Title");
                    string sDescription = GetString("Description.EndPointX.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == drpStartPointType)
                {
                    string sTitle = GetString("Description.StartPointType.Title");
                    string sDescription = GetString("Description.StartPointType.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
                else if (sender == drpEndPointType)
                {
                    string sTitle = GetString("Description.EndPointType.Title");
                    string sDescription = GetString("Description.EndPointType.Content", PanelTitle);
                    ShowDescription(sTitle, sDescription);
                }
            }
            else
            {
                ShowDescription();
            }
        }

        /// <summary>
        /// Runs whenever the bound Line is replaced. It clears m_bDataContextChanged, caps the four
        /// coordinate ranges to the current canvas, and takes a fresh snapshot so the first edit
        /// compares against the new object rather than the previous one.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            m_bDataContextChanged = false;

            // Without a Line, neither the ranges nor the undo buffer are touched, so the buffer
            // keeps the last object that was cloned.
            if (MyData == null)
            {
                return;
            }

            SetStartPointXRange();
            SetStartPointYRange();
            SetEndPointXRange();
            SetEndPointYRange();

            // 수정 전 데이터를 유지
            CloneToBuffer();
        }

        /// <summary>
        /// Checks the name in two steps, and the first failure is reported as a warning. The length
        /// must be between 1 and the text box's MaxLength. Then Manager.Input.IsSpaceObjectName
        /// must not reject it. With no data, the handler returns without setting IsValid.
        /// </summary>
        private void txtObjectNameValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (MyData == null)
            {
                return;
            }

            string sMessage;
            // The field name from ItemName is passed in so the returned message names the
            // object-name field.
            if (LibUI.ValidateString(e.Value, false, 1, txtObjectName.MaxLength, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.ObjectName), out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
                return;
            }

            // This runs only after the length check has passed, and the same out message variable
            // is reused for this check's reason.
            if (Manager.Input.IsSpaceObjectName(e.Value.ToString(), out sMessage))
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Every Updating and Updated pair below follows this pattern: the snapshot is taken before
        /// the editor writes its value, so the later notification can show what changed.
        /// </summary>
        private void txtObjectNameUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        /// <summary>
        /// Reports the name change with the snapshot from the Updating step as the old value.
        /// </summary>
        private void txtObjectNameUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Snapshot before the line type changes, for the same undo pairing.
        /// </summary>
        private void drpLineTypeUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void drpLineTypeUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Snapshot before the color changes, so the notification has the old color.
        /// </summary>
        private void popLineColorUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void popLineColorUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Stroke thickness has fixed spinner bounds, so unlike the coordinates there is no range
        /// refresh before the check. Nothing is validated before load or without data.
        /// </summary>
        private void spnStrokeThicknessValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData == null)
            {
                return;
            }

            string sMessage = null;
            // The two null arguments leave those parameters unset, and only the spinner's own
            // MinValue and MaxValue bound the value.
            if (LibUI.ValidateNumber(e.Value, null, null, spnStrokeThickness.MinValue, spnStrokeThickness.MaxValue, GetString(Const.ResourceKeys.ItemName.StrokeThickness), out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        private void spnStrokeThicknessUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void spnStrokeThicknessUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Refreshing on focus means the spinner already respects the current canvas height before
        /// the user types.
        /// </summary>
        private void spnStartPointYGotFocus(object sender, RoutedEventArgs e)
        {
            SetStartPointYRange();
        }

        /// <summary>
        /// The range is recomputed before the check so that a canvas resized after focus was taken
        /// is still respected. Example: with a canvas height of 400, a typed value of 500 fails
        /// with a warning that names the start Y field.
        /// </summary>
        private void spnStartPointYValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData == null)
            {
                return;
            }

            SetStartPointYRange();

            string sMessage = null;
            if (LibUI.ValidateNumber(e.Value, null, null, spnStartPointY.MinValue, spnStartPointY.MaxValue, GetString(Const.ResourceKeys.ItemName.StartPointY), out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        private void spnStartPointYUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        /// <summary>
        /// The notification carries the snapshot from spnStartPointYUpdating as the old value.
        /// </summary>
        private void spnStartPointYUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Same focus refresh for start X, against the canvas width.
        /// </summary>
        private void spnStartPointXGotFocus(object sender, RoutedEventArgs e)
        {
            SetStartPointXRange();
        }

        /// <summary>
        /// Mirrors the start Y validation, but checks against the canvas width.
        /// </summary>
        private void spnStartPointXValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData == null)
            {
                return;
            }

            SetStartPointXRange();

            string sMessage = null;
            if (LibUI.ValidateNumber(e.Value, null, null, spnStartPointX.MinValue, spnStartPointX.MaxValue, GetString(Const.ResourceKeys.ItemName.StartPointX), out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        private void spnStartPointXUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void spnStartPointXUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Same focus refresh for end Y, against the canvas height.
        /// </summary>
        private void spnEndPointYGotFocus(object sender, RoutedEventArgs e)
        {
            SetEndPointYRange();
        }

        /// <summary>
        /// Mirrors the start Y validation for the end point, with the same re-cap before checking
        /// bounds.
        /// </summary>
        private void spnEndPointYValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData == null)
            {
                return;
            }

            SetEndPointYRange();

            string sMessage = null;
            if (LibUI.ValidateNumber(e.Value, null, null, spnEndPointY.MinValue, spnEndPointY.MaxValue, GetString(Const.ResourceKeys.ItemName.EndPointY), out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        private void spnEndPointYUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void spnEndPointYUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Same focus refresh for end X, against the canvas width.
        /// </summary>
        private void spnEndPointXGotFocus(object sender, RoutedEventArgs e)
        {
            SetEndPointXRange();
        }

        /// <summary>
        /// Mirrors the start X validation for the end point, checking against the canvas width.
        /// </summary>
        private void spnEndPointXValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (this.IsLoaded == false)
            {
                return;
            }

            if (MyData == null)
            {
                return;
            }

            SetEndPointXRange();

            string sMessage = null;
            if (LibUI.ValidateNumber(e.Value, null, null, spnEndPointX.MinValue, spnEndPointX.MaxValue, GetString(Const.ResourceKeys.ItemName.EndPointX), out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Warning);
                return;
            }

            e.IsValid = true;
        }

        private void spnEndPointXUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void spnEndPointXUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// The start point type has no validator, so the Updating and Updated pair is its only
        /// handling.
        /// </summary>
        private void drpStartPointTypeUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void drpStartPointTypeUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Like the start point type, the end point type only records its snapshot and reports the
        /// change.
        /// </summary>
        private void drpEndPointTypeUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void drpEndPointTypeUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }
        #endregion
    }
}
