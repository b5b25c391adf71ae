/*
 * A WPF panel for editing the basic settings of a Text input item: its object name, its text
 * content, its fore color and a nested font editor. The parent panel's Data becomes the
 * DataContext, and the nested font editor receives the same object. Each editor raises an Updating
 * event and then an Updated event. On Updating the handler clones the data into m_oUndoBuffer. On
 * Updated that snapshot and the live data are passed to Manager.InputSetting.SettingChanged,
 * unless the control has not yet loaded or the parent panel is replacing its data context. When
 * keyboard focus moves into an editor, the parent panel shows a help text loaded from resources,
 * and it shows its default text again when focus leaves.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text
{
    public partial class SetBasic : DataPanelContentBase
    {
        /// <summary>
        /// Backs PanelTitle with a default of an empty string. The title is used as a format
        /// argument in every description text.
        /// </summary>
        private static readonly DependencyProperty PanelTitleProperty =
                            DependencyProperty.Register("PanelTitle", typeof(string), typeof(SetBasic),
                            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Stays false until Loaded fires. Until then NotifySourceDataChanged returns early, so no
        /// change is reported before the control has loaded.
        /// </summary>
        private bool m_bInitialLoad = false;
        private bool m_bDataContextChanged = false;
        private Panel m_oParentPanel;
        /// <summary>
        /// Copy of the data taken just before an edit. It is passed to SettingChanged as the old
        /// value, with MyData as the new one.
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.Text m_oUndoBuffer;

        public SetBasic(Panel oParentPanel)
        {
            InitializeComponent();

            m_oParentPanel = oParentPanel;
            this.PanelTitle = m_oParentPanel.Title;
            this.DataContext = oParentPanel.Data;

            // The font editor gets the parent panel here, but its DataContext is only set later,
            // in UserControlDataContextChanged.
            this.setFont.Initialize(this.ParentPanel);
        }

        #region Properties

        /// <summary>
        /// Null whenever the DataContext is missing or is not a Text. The data handlers check for
        /// this before they touch the data.
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.Text MyData { get { return this.DataContext as TELRIVIA.MLV5.Common.Input.Data.Text; } }

        private Panel ParentPanel { get { return m_oParentPanel; } }

        private string PanelTitle
        {
            get { return this.GetValue(PanelTitleProperty) as string; }
            set { this.SetValue(PanelTitleProperty, value); }
        }

        #endregion

        #region Private Methods

        private void ShowDescription(string sTitle, string sDescription)
        {
            ParentPanel.ShowDescription(sTitle, sDescription);
        }

        private void ShowDescription()
        {
            ParentPanel.ShowDescription();
        }

        private void CloneToBuffer()
        {
            // The clone is cast with "as", so the buffer becomes null if Clone returns something
            // other than a Text.
            m_oUndoBuffer = MyData.Clone() as TELRIVIA.MLV5.Common.Input.Data.Text;
        }

        /// <summary>
        /// Both guards keep bindings that were not made by the user from being reported as setting
        /// changes: those before the first Loaded, and those while the parent swaps data.
        /// </summary>
        private void NotifySourceDataChanged()
        {
            if (!m_bInitialLoad) return;
            if (ParentPanel.UpdatingDataContext) return;

            Manager.InputSetting.SettingChanged(m_oUndoBuffer, MyData);
        }

        #endregion

        #region Control Event Handlering

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            m_bInitialLoad = true;
            m_bDataContextChanged = true;
        }

        /// <summary>
        /// NewValue is true when focus enters the sender. Only the three known editors get a
        /// description, and the content description also shows the editor's MaxLength. Focus loss
        /// from any of them restores the parent's default description.
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (sender == this.txtObjectName)
                {
                    string sTitle = GetString(Const.ResourceKeys.Description.ObjectName.Title);
                    string sContent = GetString(Const.ResourceKeys.Description.ObjectName.Content, this.PanelTitle);

                    this.ShowDescription(sTitle, sContent);
                }
                else if (sender == this.txtContent)
                {
                    string sTitle = GetString(Const.ResourceKeys.Description.TextContent.Title);
                    string sContent = GetString(Const.ResourceKeys.Description.TextContent.Content, this.PanelTitle, this.txtContent.MaxLength);

                    this.ShowDescription(sTitle, sContent);
                }
                else if (sender == this.popForeColor)
                {
                    string sTitle = GetString(Const.ResourceKeys.Description.ForeColor.Title);
                    string sContent = GetString(Const.ResourceKeys.Description.ForeColor.Content, this.PanelTitle);

                    this.ShowDescription(sTitle, sContent);
                }
            }
            else
            {
                this.ShowDescription();
            }
        }

        #endregion

        #region Data Event Handlering

        /// <summary>
        /// When the new data is null, the method returns early. In that case the font editor keeps
        /// its old DataContext and the previous snapshot stays in the buffer.
        /// </summary>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            m_bDataContextChanged = false;

            if (MyData == null) return;

            this.setFont.DataContext = this.MyData;

            // A fresh snapshot is taken so that the buffer matches the newly bound data.
            CloneToBuffer();
        }

        #endregion

        #region Object Name Event Handler

        /// <summary>
        /// Checks the name with LibUI.ValidateString, passing false as its second argument, 1 as
        /// the minimum length and the editor's MaxLength as the maximum. It then rejects any name
        /// for which Manager.Input.IsSpaceObjectName returns true. If MyData is null, e.IsValid is
        /// left as it was.
        /// </summary>
        private void txtObjectNameValidate(object sender, ValidationEventArgs e)
        {
            if (MyData == null) return;

            string sErrorMessage;

            if (LibUI.ValidateString(e.Value, false, 1, this.txtObjectName.MaxLength, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.ObjectName), out sErrorMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                return;
            }

            if (Manager.Input.IsSpaceObjectName(e.Value.ToString(), out sErrorMessage))
            {
                e.IsValid = false;
                e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Runs before the new name is written to the data, so the clone still holds the old name.
        /// </summary>
        private void txtObjectNameUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        /// <summary>
        /// Runs after the write, so SettingChanged receives the old name from the buffer and the
        /// new name from MyData.
        /// </summary>
        private void txtObjectNameUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        #endregion

        #region Text Content Event Handler

        /// <summary>
        /// Same length check as the object name, except that true is passed as the second argument
        /// to ValidateString, and there is no IsSpaceObjectName check.
        /// </summary>
        private void txtContentValidate(object sender, ValidationEventArgs e)
        {
            if (MyData == null) return;

            string sErrorMessage;

            if (LibUI.ValidateString(e.Value, true, 1, this.txtContent.MaxLength, EnumValidateType.None, GetString(Const.ResourceKeys.ItemName.TextContent), out sErrorMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sErrorMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
                return;
            }

            e.IsValid = true;
        }

        /// <summary>
        /// Snapshot is taken before the text content changes. The Updated handler then reports the
        /// old and new content.
        /// </summary>
        private void txtContentUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void txtContentUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        #endregion

        #region Fore Color Event Handler

        /// <summary>
        /// The fore color editor has no validation handler. Its edits are snapshotted and reported
        /// the same way as the text editors.
        /// </summary>
        private void popForeColorUpdating(object sender, EventArgs e)
        {
            CloneToBuffer();
        }

        private void popForeColorUpdated(object sender, EventArgs e)
        {
            NotifySourceDataChanged();
        }

        #endregion

        #region Child Classes

        /// <summary>
        /// Resource keys are passed to GetString to look up description titles, description
        /// contents and item names for error messages.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct Description
                {
                    public struct Default { public const string Content = "Default.DescriptionContent"; }

                    public struct ForeColor
                    {
                        public const string Title = "Description.ForeColor.Title";
                        public const string Content = "Description.ForeColor.Content";
                    }

                    public struct ObjectName
                    {
                        public const string Title = "Description.ObjectName.Title";
                        public const string Content = "Description.ObjectName.Content";
                    }

                    public struct TextContent
                    {
                        public const string Title = "Description.TextContent.Title";
                        public const string Content = "Description.TextContent.Content";
                    }
                }

                public struct ItemName
                {
                    public const string ObjectName = "ItemName.ObjectName";
                    public const string TextContent = "ItemName.TextContent";
                }
            }
        }

        #endregion
    }
}
