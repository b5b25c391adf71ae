/*
 * Lets the user edit the basic properties of one shape (triangle, rectangle or circle) whose data
 * object is this control's DataContext. Each editor's Updating handler copies the current data
 * into the undo buffer for the current shape type, and the matching Updated handler passes that
 * copy and the live data to Manager.InputSetting.SettingChanged, so the two must run in that
 * order. Changes are reported only after the first Loaded event and only while the parent panel is
 * not swapping its data. When keyboard focus moves between editors, a title and description are
 * shown in the parent panel. The height and width editors' maximums are recomputed from the canvas
 * size minus the shape's rotated top or left.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using Data = TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Shape
{
    public partial class SetBasic
        : DataPanelContentBase
    {
        /// <summary>
        /// Combo items for the rotation editor, registered with no change callback; the constructor
        /// fills it from the display strings of EnumRotation.
        /// </summary>
        public static readonly DependencyProperty
            RotationItemsProperty = DependencyProperty.Register(
                                        "RotationItems",
                                        typeof(List<ComboBoxEditItem>),
                                        typeof(SetBasic),
                                        new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Title of the owning panel, with an empty string as its default; it is used as a format
        /// argument for the group header and for every description text.
        /// </summary>
        private static readonly DependencyProperty
            PanelTitleProperty = DependencyProperty.Register(
                                        "PanelTitle",
                                        typeof(string),
                                        typeof(SetBasic),
                                        new PropertyMetadata(string.Empty));

        #region Constants

        /// <summary>
        /// Resource key names that GetString looks up, grouped by use: description title and
        /// content pairs per editor, and item names that appear in validation messages.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct Description
                {
                    public struct BorderThickness
                    {
                        public const string Title = "Description.BorderThickness.Title";
                        public const string Content = "Description.BorderThickness.Content";
                    }

                    public struct Default
                    {
                        public const string Content = "Default.DescriptionContent";
                    }

                    public struct Fill
                    {
                        public const string Title = "Description.Fill.Title";
                        public const string Content = "Description.Fill.Content";
                    }

                    public struct Height
                    {
                        public const string Title = "Description.Height.Title";
                        public const string Content = "Description.Height.Content";
                    }

                    public struct LineColor
                    {
                        public const string Title = "Description.LineColor.Title";
                        public const string Content = "Description.LineColor.Content";
                    }

                    public struct LineType
                    {
                        public const string Title = "Description.LineType.Title";
                        public const string Content = "Description.LineType.Content";
                    }

                    public struct ObjectName
                    {
                        public const string Title = "Description.ObjectName.Title";
                        public const string Content = "Description.ObjectName.Content";
                    }

                    public struct Rotation
                    {
                        public const string Title = "Description.Rotation.Title";
                        public const string Content = "Description.Rotation.Content";
                    }

                    public struct Width
                    {
                        public const string Title = "Description.Width.Title";
                        public const string Content = "Description.Width.Content";
                    }
                }

                public struct ItemName
                {
                    public const string ObjectName = "ItemName.ObjectName";
                    public const string BorderThickness = "ItemName.BorderThickness";
                    public const string Height = "ItemName.Height";
                    public const string Width = "ItemName.Width";
                }
            }
        }

        #endregion

        #region Instance Fields
        /// <summary>
        /// Stays false until the first Loaded event; NotifySourceDataChanged returns early while it
        /// is false, so values applied before the control is loaded are not reported as setting
        /// changes.
        /// </summary>
        bool m_bInitialLoad = false;
        bool m_bDataContextChanged = false;
        /// <summary>
        /// Starts as Triangle and is replaced from the InputObject data in the constructor and on
        /// every DataContext change. Every switch in this class throws InvalidOperationException
        /// for any other value.
        /// </summary>
        EnumInputObjectType m_eMyObjectType =
                                EnumInputObjectType.Triangle;
        Panel m_oParentPanel;
        /// <summary>
        /// One snapshot slot per shape type. CloneToBuffer writes only the slot for MyObjectType,
        /// and NotifySourceDataChanged passes that slot to SettingChanged as the value before the
        /// edit.
        /// </summary>
        Data.Triangle m_oTriangleUndoBuffer;
        Data.Rectangle m_oRectangleUndoBuffer;
        Data.Circle m_oCircleUndoBuffer;
        #endregion    

        #region Constructors
        /// <summary>
        /// InitializeComponent runs first so that grpShape exists before its header is set. The
        /// object type is read from the panel data before that data becomes the DataContext.
        /// </summary>
        public SetBasic(Panel oParentPanel)
        {
            InitializeComponent();

            if (oParentPanel.Data is InputObject)
            {
                // Set my object type.
                m_eMyObjectType = (oParentPanel.Data as InputObject).InputObjectType;
            }

            PanelTitle = oParentPanel.Title;
            m_oParentPanel = oParentPanel;
            this.DataContext = oParentPanel.Data;
            // The "GrpShape.Header" resource is formatted with the panel title, so the group
            // caption names the shape being edited.
            grpShape.Header = GetString(
                                "GrpShape.Header",
                                PanelTitle);

            // Built once here; its setter is private, so nothing outside this class can replace
            // the list.
            RotationItems = DisplayStringAttributeInput.CreateComboBoxEditItemsForEnum(typeof(EnumRotation));
        } 
        #endregion

        #region Public Properties
        public List<ComboBoxEditItem> RotationItems
        {
            get
            {
                return this.GetValue(RotationItemsProperty) as List<ComboBoxEditItem>;
            }
            private set
            {
                this.SetValue(RotationItemsProperty, value);
            }
        } 
        #endregion

        #region Private Properties
        EnumInputObjectType MyObjectType
        {
            get { return m_eMyObjectType; }
        }

        string PanelTitle
        {
            get { return this.GetValue(PanelTitleProperty) as string; }
            set { this.SetValue(PanelTitleProperty, value); }
        }

        Panel ParentPanel
        {
            get { return m_oParentPanel;}
        }

        /// <summary>
        /// These three casts use `as`, so each returns null when the DataContext is another shape
        /// type. IsValidateDataContext checks only the cast that matches MyObjectType.
        /// </summary>
        Data.Triangle MyTriangleData
        {
            get { return this.DataContext as Data.Triangle; }
        }

        Data.Rectangle MyRectangleData
        {
            get { return this.DataContext as Data.Rectangle; }
        }

        Data.Circle MyCircleData
        {
            get { return this.DataContext as Data.Circle; }
        } 
        #endregion

        #region Event Handlers
        /// <summary>
        /// Forwards a focused editor's title and description to the parent panel. All three shape
        /// types take the same path. A null parent is ignored, but an unknown object type throws.
        /// </summary>
        void ShowDescription(
            string sTitle, 
            string sDescription)
        {
            switch (MyObjectType)
            {
                case EnumInputObjectType.Triangle:
                    if (ParentPanel != null)
                    {
                        ParentPanel.ShowDescription(
                            sTitle, 
                            sDescription);
                    }
                    break;
                case EnumInputObjectType.Rectangle:
                    if (ParentPanel != null)
                    {
                        ParentPanel.ShowDescription(
                            sTitle, 
                            sDescription);
                    }
                    break;
                case EnumInputObjectType.Circle:
                    if (ParentPanel != null)
                    {
                        ParentPanel.ShowDescription(
                            sTitle, 
                            sDescription);
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Called when keyboard focus leaves an editor. It asks the parent panel to show its
        /// description without a title or text argument, with the same null and type handling as
        /// the overload above.
        /// </summary>
        void ShowDescription()
        {
            switch (MyObjectType)
            {
                case EnumInputObjectType.Triangle:
                    if (ParentPanel != null)
                    {
                        ParentPanel.ShowDescription();
                    }
                    break;
                case EnumInputObjectType.Rectangle:
                    if (ParentPanel != null)
                    {
                        ParentPanel.ShowDescription();
                    }
                    break;
                case EnumInputObjectType.Circle:
                    if (ParentPanel != null)
                    {
                        ParentPanel.ShowDescription();
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Takes a snapshot of the data before an edit so that NotifySourceDataChanged has a value
        /// from before the change. If the DataContext does not match MyObjectType, it returns and
        /// leaves the previous snapshot in the buffer.
        /// </summary>
        void CloneToBuffer()
        {
            if (!IsValidateDataContext())
            {
                return;
            }

            switch (MyObjectType)
            {
                case EnumInputObjectType.Triangle:
                    m_oTriangleUndoBuffer = MyTriangleData.Clone() as Data.Triangle;
                    break;
                case EnumInputObjectType.Rectangle:
                    m_oRectangleUndoBuffer = MyRectangleData.Clone() as Data.Rectangle;
                    break;
                case EnumInputObjectType.Circle:
                    m_oCircleUndoBuffer = MyCircleData.Clone() as Data.Circle;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Reports an edit as a pair of old and new values: the buffered clone and the live data.
        /// It does nothing before the first load or while the parent panel is updating its
        /// DataContext, so a data swap by the parent is not recorded as a user change.
        /// </summary>
        void NotifySourceDataChanged()
        {
            if (m_bInitialLoad == false)
            {
                return;
            }

            if (ParentPanel.UpdatingDataContext)
            {
                return;
            }

            if (!IsValidateDataContext())
            {
                return;
            }

            switch (MyObjectType)
            {
                case EnumInputObjectType.Triangle:
                    Manager.InputSetting.SettingChanged(
                        m_oTriangleUndoBuffer,
                        MyTriangleData);
                    break;
                case EnumInputObjectType.Rectangle:
                    Manager.InputSetting.SettingChanged(
                        m_oRectangleUndoBuffer,
                        MyRectangleData);
                    break;
                case EnumInputObjectType.Circle:
                    Manager.InputSetting.SettingChanged(
                        m_oCircleUndoBuffer,
                        MyCircleData);
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns true only when the DataContext can be cast to the class that MyObjectType names.
        /// For example, if the type is Rectangle and the DataContext is a Circle, MyRectangleData
        /// is null and the method returns false. An unknown type throws instead of returning false.
        /// </summary>
        bool IsValidateDataContext()
        {
            switch (MyObjectType)
            {
                case EnumInputObjectType.Triangle:
                    if (MyTriangleData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Rectangle:
                    if (MyRectangleData == null)
                    {
                        return false;
                    }
                    break;
                case EnumInputObjectType.Circle:
                    if (MyCircleData == null)
                    {
                        return false;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return true;
        }

        /// <summary>
        /// Limits the height so that the shape cannot extend past the bottom of the canvas: maximum
        /// = MaxCanvasHeight − RotatedTop. For example, 600 − 450 gives a maximum of 150. If
        /// RotatedTop is 620, the result is −20, which is below MinValue, so the range collapses to
        /// MinValue. The method does nothing before the control is loaded, and with invalid data it
        /// also collapses the range.
        /// </summary>
        void SetHeightRange()
        {
            decimal dMaxHeight;
            decimal dTop = 0;

            if (!this.IsLoaded)
            {
                return;
            }

            if (IsValidateDataContext() == false)
            {
                spnHeight.MaxValue = spnHeight.MinValue;
                return;
            }

            switch (MyObjectType)
            {
                case EnumInputObjectType.Triangle:
                    dTop = MyTriangleData.RotatedTop;
                    break;
                case EnumInputObjectType.Rectangle:
                    dTop = MyRectangleData.RotatedTop;
                    break;
                case EnumInputObjectType.Circle:
                    dTop = MyCircleData.RotatedTop;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            dMaxHeight = Manager.InputSetting.MaxCanvasHeight - dTop;
            // When the maximum already matches, it is not assigned again.
            if (spnHeight.MaxValue == dMaxHeight)
            {
                return;
            }

            if (dMaxHeight >= spnHeight.MinValue)
            {
                spnHeight.MaxValue = dMaxHeight;
            }
            else
            {
                spnHeight.MaxValue = spnHeight.MinValue;
            }
        }

        /// <summary>
        /// Works the same way for width: maximum = MaxCanvasWidth − RotatedLeft, clamped so that it
        /// never falls below MinValue. For example, 800 − 750 gives a maximum of 50.
        /// </summary>
        void SetWidthRange()
        {
            decimal dMaxWidth;
            decimal dLeft = 0;

            if (!this.IsLoaded)
            {
                return;
            }

            if (IsValidateDataContext() == false)
            {
                spnWidth.MaxValue = spnWidth.MinValue;
                return;
            }

            switch (MyObjectType)
            {
                case EnumInputObjectType.Triangle:
                    dLeft = MyTriangleData.RotatedLeft;
                    break;
                case EnumInputObjectType.Rectangle:
                    dLeft = MyRectangleData.RotatedLeft;
                    break;
                case EnumInputObjectType.Circle:
                    dLeft = MyCircleData.RotatedLeft;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            dMaxWidth = Manager.InputSetting.MaxCanvasWidth - dLeft;
            if (spnWidth.MaxValue == dMaxWidth)
            {
                return;
            }

            if (dMaxWidth >= spnWidth.MinValue)
            {
                spnWidth.MaxValue = dMaxWidth;
            }
            else
            {
                spnWidth.MaxValue = spnWidth.MinValue;
            }
        }

        /// <summary>
        /// On the first load, this only checks the data context, and the result is ignored. An
        /// unknown object type would throw here. Because of the finally block, the flags are still
        /// set even if it throws, so notifications start anyway and later loads skip the check.
        /// </summary>
        private void UserControlLoaded(
            object sender,
            RoutedEventArgs e)
        {
            try
            {
                if (!m_bInitialLoad)
                {
                    // Check valid first.
                    IsValidateDataContext();
                }
            }
            finally
            {
                m_bInitialLoad = true;
                m_bDataContextChanged = true;
            }
        }

        /// <summary>
        /// When NewValue is true, the handler finds which editor received focus and shows that
        /// editor's title and content. The content is formatted with the panel title, and for
        /// border thickness it also gets the allowed minimum and maximum. A sender not in this list
        /// shows nothing. When focus is lost, the default description is shown again.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(
            object sender,
            DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Focus
                if (sender == txtObjectName)
                {
                    string sTitle = GetString("Description.ObjectName.Title");
                    string sDescript = GetString("Description.ObjectName.Content", PanelTitle);

                    ShowDescription(sTitle, sDescript);
                }
                else if (sender == drpLineType)
                {
                    string sTitle = GetString("Description.LineType.Title");
                    string sDescript = GetString("Description.LineType.Content", PanelTitle);

                    ShowDescription(sTitle, sDescript);
                }
                else if (sender == popLineColor)
                {
                    string sTitle = GetString("Description.LineColor.Title");
                    string sDescript = GetString("Description.LineColor.Content", PanelTitle);

                    ShowDescription(sTitle, sDescript);
                }
                else if (sender == spnBorderThickness)
                {
                    string sTitle = GetString("Description.BorderThickness.Title");
                    string sDescript = GetString(
                                            "Description.BorderThickness.Content",
                                            PanelTitle,
                                            spnBorderThickness.MinValue,
                                            spnBorderThickness.MaxValue);

                    ShowDescription(sTitle, sDescript);
                }
                else if (sender == popFill)
                {
                    string sTitle = GetString("Description.Fill.Title");
                    string sDescript = GetString("Description.Fill.Content", PanelTitle);

                    ShowDescription(sTitle, sDescript);
                }
                else if (sender == drpRotation)
                {
                    string sTitle = GetString("Description.Rotation.Title");
                    string sDescript = GetString("Description.Rotation.Content", PanelTitle);

                    ShowDescription(sTitle, sDescript);
                }
                else if (sender == spnHeight)
                {
                    string sTitle = GetString("Description.Height.Title");
                    string sDescript = GetString("Description.Height.Content", PanelTitle);

                    ShowDescription(sTitle, sDescript);
                }
                else if (sender == spnWidth)
                {
                    string sTitle = GetString("Description.Width.Title");
                    string sDescript = GetString("Description.Width.Content", PanelTitle);

                    ShowDescription(sTitle, sDescript);
                }
            }
            else
            {
                // Lost
                ShowDescription();
            }
        }

        /// <summary>
        /// Runs when the edited object is replaced. It takes the new object type, then recomputes
        /// the height and width limits for the new position, and finally takes a snapshot so that
        /// the first edit of the new object has a value from before the change. If the new data
        /// does not match its type, the limits and buffers are left as they were.
        /// </summary>
        private void UserControlDataContextChanged(
            object sender,
            DependencyPropertyChangedEventArgs e)
        {
            m_bDataContextChanged = false;

            if (this.DataContext is InputObject)
            {
                m_eMyObjectType = (this.DataContext as InputObject).InputObjectType;
            }

            if (!IsValidateDataContext())
            {
                return;
            }

            SetHeightRange();
            SetWidthRange();

            CloneToBuffer();
        }

        /// <summary>
        /// Checks the entered name with LibUI.ValidateString, using 1 and the text box MaxLength as
        /// the length bounds and the localized item name in the message. If that check passes, it
        /// also asks Manager.Input.IsSpaceObjectName. Either failure marks the value invalid and
        /// shows the message as a warning. When the data context is invalid, the handler leaves e
        /// unchanged.
        /// </summary>
        private void txtObjectNameValidate(
            object sender,
            ValidationEventArgs e)
        {
            if (!IsValidateDataContext())
            {
                return;
            }

            string sMessage = null;

            if (LibUI.ValidateString(
                    e.Value,
                    false,
                    1,
                    txtObjectName.MaxLength,
                    EnumValidateType.None,
                    GetString("ItemName.ObjectName"),
                    out sMessage) != EnumValidateResult.OK)
            {
                // Error
                e.IsValid = false;
                e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                // Space
                if (Manager.Input.IsSpaceObjectName(e.Value.ToString(), out sMessage))
                {
                    e.IsValid = false;
                    e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                }
                else
                {
                    e.IsValid = true;
                }
            }
        }

        /// <summary>
        /// The Updating and Updated handlers below come in pairs for each editor: the first takes
        /// the snapshot of the value before the edit, and the second reports the change.
        /// </summary>
        private void txtObjectNameUpdating(
            object sender,
            EventArgs e)
        {
            CloneToBuffer();
        }

        private void txtObjectNameUpdated(
            object sender,
            EventArgs e)
        {
            NotifySourceDataChanged();
        }

        private void drpLineTypeUpdating(
            object sender,
            EventArgs e)
        {
            CloneToBuffer();
        }

        private void drpLineTypeUpdated(
            object sender,
            EventArgs e)
        {
            NotifySourceDataChanged();
        }

        private void popLineColorUpdating(
            object sender,
            EventArgs e)
        {
            CloneToBuffer();
        }

        private void popLineColorUpdated(
            object sender,
            EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Accepts a thickness only within the spin editor's current MinValue and MaxValue. Before
        /// the control is loaded, or when the data is invalid, the handler leaves e unchanged.
        /// </summary>
        private void spnBorderThicknessValidate(
            object sender,
            ValidationEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            if (!IsValidateDataContext())
            {
                return;
            }

            string sMessage = null;

            if (LibUI.ValidateNumber(
                    e.Value,
                    null,
                    null,
                    spnBorderThickness.MinValue,
                    spnBorderThickness.MaxValue,
                    GetString("ItemName.BorderThickness"),
                    out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }

        private void spnBorderThicknessUpdating(
            object sender,
            EventArgs e)
        {
            CloneToBuffer();
        }

        private void spnBorderThicknessUpdated(
            object sender,
            EventArgs e)
        {
            NotifySourceDataChanged();
        }

        private void popFillUpdating(
            object sender,
            EventArgs e)
        {
            CloneToBuffer();
        }

        private void popFillUpdated(
            object sender,
            EventArgs e)
        {
            NotifySourceDataChanged();
        }

        private void drpRotationUpdating(
            object sender,
            EventArgs e)
        {
            CloneToBuffer();
        }

        private void drpRotationUpdated(
            object sender,
            EventArgs e)
        {
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Recomputes the height limit on focus, because the shape's rotated top may have changed
        /// since the limit was last set.
        /// </summary>
        private void spnHeightGotFocus(
            object sender,
            RoutedEventArgs e)
        {
            SetHeightRange();
        }

        /// <summary>
        /// Recomputes the limit before checking the value, so the check uses the shape's current
        /// position rather than a limit that may be out of date.
        /// </summary>
        private void spnHeightValidate(
            object sender,
            ValidationEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            if (!IsValidateDataContext())
            {
                return;
            }

            SetHeightRange();

            string sMessage = null;

            if (LibUI.ValidateNumber(
                    e.Value,
                    null,
                    null,
                    spnHeight.MinValue,
                    spnHeight.MaxValue,
                    GetString("ItemName.Height"),
                    out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }

        private void spnHeightUpdating(
            object sender,
            EventArgs e)
        {
            // Keep data before changing.
            CloneToBuffer();
        }

        private void spnHeightUpdated(
            object sender,
            EventArgs e)
        {
            // Notify source data changed control
            NotifySourceDataChanged();
        }

        /// <summary>
        /// Recomputes the width limit on focus, because the shape's rotated left may have changed
        /// since the limit was last set.
        /// </summary>
        private void spnWidthGotFocus(
            object sender,
            RoutedEventArgs e)
        {
            SetWidthRange();
        }

        /// <summary>
        /// Works like height validation: it recomputes the width limit before checking, then marks
        /// a value outside MinValue to MaxValue invalid with a warning.
        /// </summary>
        private void spnWidthValidate(
            object sender,
            ValidationEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }

            if (!IsValidateDataContext())
            {
                return;
            }

            SetWidthRange();

            string sMessage = null;

            if (LibUI.ValidateNumber(
                    e.Value,
                    null,
                    null,
                    spnWidth.MinValue,
                    spnWidth.MaxValue,
                    GetString("ItemName.Width"),
                    out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
            else
            {
                e.IsValid = true;
            }
        }

        private void spnWidthUpdating(
            object sender,
            EventArgs e)
        {
            // Keep data before changing.
            CloneToBuffer();
        }

        private void spnWidthUpdated(
            object sender,
            EventArgs e)
        {
            // Notify source data changed control.
            NotifySourceDataChanged();
        } 
        #endregion
    }
}
