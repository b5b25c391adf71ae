/*
 * Wraps the Windows API Code Pack CommonOpenFileDialog behind the CustomOpenFileDialog property
 * set, so settings are kept in fields and copied into a new dialog each time it is shown.
 * ShowDialog disposes the previous dialog and builds a fresh one through SetPropertyToFileDialog,
 * which adds the filters, an optional encoding or image-compensation combo box, and a default
 * extension. On OK, GetPropertyFromFileDialog copies the chosen files and the combo box selection
 * back into the fields, and the dialog is shown again while validation reports a problem. Both
 * custom controls share one fixed control name so the getters can look the combo box up by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using TELRIVIA.MLV5.Common.File;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// CustomOpenFileDialogForVista7
    /// </summary>
    public class CustomOpenFileDialogForVista7 : CustomOpenFileDialog
    {
        /// <summary>
        /// Ctr
        /// </summary>
        public CustomOpenFileDialogForVista7(EnumFileDialogType eFileDialogType)
        {
            this.m_eFileDialogType = eFileDialogType;
        }

        #region Property

        public override string DefaultExtension
        {
            get
            {
                return m_sDefaultExtension;
            }

            set
            {
                m_sDefaultExtension = value;
            }
        }

        public override string Filter
        {
            get
            {
                return m_sFilter;
            }

            set
            {
                m_sFilter = value;
            }
        }

        public override uint FilterIndex
        {
            get
            {
                return m_nFilterIndex;
            }

            set
            {
                // Because the value is a uint, only 0 falls below 1; it is raised to 1 so the
                // index stays 1-based, which SetDefaultExtensionToFileDialog relies on when it
                // subtracts one.
                if (value < 1)
                {
                    m_nFilterIndex = 1;
                    return;
                }

                m_nFilterIndex = value;
            }
        }

        public override string FileName
        {
            get
            {
                return m_sFileName;
            }

            set
            {
                m_sFileName = value;
            }
        }

        public override EnumFileDialogCustomFuncion CustomFuncion
        {
            get
            {
                return m_eCustomFuncion;
            }

            set
            {
                m_eCustomFuncion = value;
            }
        }

        public override EnumEncodingType EncodeType
        {
            get
            {
                return m_eEncodingType;
            }

            set
            {
                m_eEncodingType = value;
            }
        }

        public override EnumImageCompensation ImageCompensation
        {
            get
            {
                return m_eImageCompensation;
            }

            set
            {
                m_eImageCompensation = value;
            }
        }

        public override bool IsNoImageCompensation
        {
            get
            {
                return m_bIsNoImageCompensation;
            }

            set
            {
                m_bIsNoImageCompensation = value;
            }
        }

        public override string Title
        {
            get
            {
                return m_sTitle;
            }

            set
            {
                m_sTitle = value;
            }
        }

        public override string InitialDirectory
        {
            get
            {
                return m_sInitialDirectory;
            }

            set
            {
                m_sInitialDirectory = value;
            }
        }

        public override bool IsCheckPathExists
        {
            get
            {
                return m_bIsCheckPathExists;
            }

            set
            {
                m_bIsCheckPathExists = value;
            }
        }

        public override bool IsCheckCreateFile
        {
            get
            {
                return m_bIsCheckCreateFile;
            }

            set
            {
                m_bIsCheckCreateFile = value;
            }
        }

        /// <summary>
        /// As an iterator, this reads m_FileNames when the caller enumerates, not when the property
        /// is read, so a later ShowDialog that clears and refills the list changes what an earlier,
        /// not yet enumerated result returns.
        /// </summary>
        public override IEnumerable<string> FileNames
        {
            get
            {
                foreach (var item in this.m_FileNames)
                {
                    yield return item;
                }
            }
        }

        public override bool IsMultiSelect
        {
            get
            {
                return this.m_bIsMultiSelect;
            }

            set
            {
                this.m_bIsMultiSelect = value;
            }
        }

        public override bool IsCheckFileExists
        {
            get
            {
                return this.m_bIsCheckFileExists;
            }

            set
            {
                this.m_bIsCheckFileExists = value;
            }
        }

        #endregion
        /// <summary>
        /// Returns OK only after a selection passes validation; closing or cancelling the dialog at
        /// any point returns Cancel.
        /// </summary>
        public override EnumResult ShowDialog(Window OwnerWindow)
        {
            // A new dialog is needed on every call because SetPropertyToFileDialog adds filters
            // and controls to it; reusing the old one would add them a second time.
            this.m_FileDialog.Dispose();
            this.m_FileDialog = new CommonOpenFileDialog();
            this.SetPropertyToFileDialog(this.m_FileDialog);

            // On a validation failure the same dialog instance is shown again, so its filters,
            // controls and current settings carry over to the retry.
            while (true)
            {
                CommonFileDialogResult eResult = m_FileDialog.ShowDialog(OwnerWindow);
                if (eResult.Equals(CommonFileDialogResult.Ok))
                {
                    this.GetPropertyFromFileDialog(this.m_FileDialog);

                    string sResultMessage;
                    if (EnumValidateResult.OK != IsValidFileNames(out sResultMessage))
                    {
                        //メッセージ通知
                        MessageBoxBase.ShowWarnningLevelMessage(sResultMessage, MessageBoxButton.OK, null, "#AppName#");

                        continue;
                    }

                    return EnumResult.OK;
                }

                // Any result other than Ok, such as Cancel or None, ends the loop as a cancel.
                return EnumResult.Cancel;
            }
        }

        /// <summary>
        /// Rewrites the FileName and InitialDirectory properties themselves before copying them;
        /// e.g. FileName "C:\data\a.txt" becomes InitialDirectory "C:\data" and FileName "a.txt".
        /// The directory must be taken before FileName is reduced to its name part.
        /// </summary>
        private void SetPropertyToFileDialog(CommonOpenFileDialog FileDialog)
        {
            //Always have FileName
            if (!string.IsNullOrEmpty(FileName))
            {
                try
                {
                    InitialDirectory = Path.GetDirectoryName(FileName);
                }
                catch (System.Exception)
                {
                    //ここでは例外無視
                }
            }

            //Valid InitialDirectory
            if (!Directory.Exists(InitialDirectory))
            {
                // Directory.Exists is false for an empty or null path too, so a missing or
                // unusable folder falls back to an empty start folder.
                InitialDirectory = string.Empty;
            }

            //Always have FileName
            if (!string.IsNullOrEmpty(FileName))
            {
                try
                {
                    FileName = Path.GetFileName(FileName);
                }
                //ここでは例外無視
                catch (System.Exception)
                {
                    FileName = string.Empty;
                }
            }
            else
            {
                FileName = string.Empty;
            }

            //Valid Filter
            if (!string.IsNullOrEmpty(Filter))
            {
                // Filters must be in place before SetDefaultExtensionToFileDialog runs, because
                // that method reads FileDialog.Filters.
                SetFilterToFileDialog(FileDialog);
            }

            //Add Control
            switch (CustomFuncion)
            {
                case EnumFileDialogCustomFuncion.AddEncodingControl:
                    AddEncodingControl(FileDialog);
                    break;
                case EnumFileDialogCustomFuncion.AddImageCompensationControl:
                    this.AddImageCompensationControl(FileDialog);
                    break;
            }

            SetDefaultExtensionToFileDialog(FileDialog);

            FileDialog.DefaultFileName = FileName;
            FileDialog.Title = Title;
            FileDialog.InitialDirectory = InitialDirectory;
            FileDialog.EnsurePathExists = IsCheckPathExists;
            FileDialog.CreatePrompt = IsCheckCreateFile;
            FileDialog.EnsureFileExists = IsCheckFileExists;
            FileDialog.Multiselect = IsMultiSelect;
        }

        /// <summary>
        /// Filter uses alternating display-name and pattern entries; "Text|*.txt|All|*.*" splits
        /// into four parts and yields two filters, (Text, *.txt) and (All, *.*).
        /// </summary>
        private void SetFilterToFileDialog(CommonOpenFileDialog FileDialog)
        {
            if (!string.IsNullOrEmpty(Filter))
            {
                string[] arrFilter = Filter.Split('|');

                for (int i = 0; i < arrFilter.Count(); i += 2)
                {
                    FileDialog.Filters.Add(new CommonFileDialogFilter(arrFilter[i], arrFilter[i + 1]));
                }

                // FilterIndex is passed through as stored, already kept at 1 or above by the
                // property setter.
                FileDialog.FilterIndex = this.FilterIndex;
            }
        }

        /// <summary>
        /// Uses DefaultExtension when set; otherwise takes the first extension of the filter
        /// selected by FilterIndex, with the index clamped into range.
        /// </summary>
        private void SetDefaultExtensionToFileDialog(CommonOpenFileDialog FileDialog)
        {
            string DefaultExt = "";

            //if DefaultExtension is empty, set Filter[FilterIndex-1].Extensions[0], with the index clamped to the filter range
            if (string.IsNullOrEmpty(DefaultExtension) && FileDialog.Filters.Count != 0)
            {
                try
                {
                    int nSetFilterIndex = (int)(FilterIndex - 1);

                    // Example: FilterIndex 3 with two filters gives index 2, clamped to 1, the
                    // last filter; FilterIndex 1 gives index 0.
                    if (nSetFilterIndex > FileDialog.Filters.Count - 1)
                    {
                        nSetFilterIndex = FileDialog.Filters.Count - 1;
                    }

                    if (nSetFilterIndex < 0)
                    {
                        nSetFilterIndex = 0;
                    }

                    DefaultExt = FileDialog.Filters[nSetFilterIndex].Extensions[0];
                }
                catch (System.Exception)
                {
                    // Falls back to the first filter's first extension if reading the chosen
                    // filter's extensions fails.
                    DefaultExt = FileDialog.Filters[0].Extensions[0];
                }
            }
            else
            {
                DefaultExt = DefaultExtension;
            }

            //if default is all, set empty
            if (DefaultExt.Contains("*"))
            {
                DefaultExt = "";
            }

            FileDialog.DefaultExtension = DefaultExt;
        }

        /// <summary>
        /// Copies the dialog's results into this object's fields; called only after the user
        /// pressed OK.
        /// </summary>
        private void GetPropertyFromFileDialog(CommonOpenFileDialog FileDialog)
        {
            // Cleared first so a rejected selection from an earlier loop pass in ShowDialog does
            // not stay in the list.
            this.m_FileNames.Clear();

            if (this.IsMultiSelect)
            {

                foreach (var item in FileDialog.FileNames)
                {
                    this.m_FileNames.Add(item);
                }

                // In multi-select mode FileName holds the first selected path, so single-file
                // callers still get a value.
                this.FileName = this.m_FileNames[0];

            }
            else
            {
                this.FileName = FileDialog.FileName;
                this.m_FileNames.Add(this.FileName);
            }

            switch (CustomFuncion)
            {
                case EnumFileDialogCustomFuncion.AddEncodingControl:
                    this.EncodeType = GetSelectedEncodingType(FileDialog);
                    break;
                case EnumFileDialogCustomFuncion.AddImageCompensationControl:
                    this.ImageCompensation = GetSelectedImageCompensation(FileDialog);
                    break;
            }

            //Always have FileName
            if (!string.IsNullOrEmpty(FileName))
            {
                try
                {
                    // The folder of the chosen file becomes InitialDirectory, so it is kept as the
                    // start folder along with FileName for the next ShowDialog.
                    InitialDirectory = Path.GetDirectoryName(FileName);
                }
                catch (System.Exception)
                {
                    //ここでは例外無視
                }
            }
        }

        /// <summary>
        /// The combo box item index is cast straight to the enum, so the item order added in
        /// AddEncodingControl (Ansi, Unicode, Utf8) must match the enum's numeric values.
        /// </summary>
        private EnumEncodingType GetSelectedEncodingType(CommonOpenFileDialog FileDialog)
        {
            CommonFileDialogComboBox cbox =
                FileDialog.Controls[Const.CustomComboboxName] as CommonFileDialogComboBox;

            return (EnumEncodingType)cbox.SelectedIndex;
        }
        private void AddEncodingControl(CommonOpenFileDialog FileDialog)
        {
            m_CustomLabel = new CommonFileDialogGroupBox(CustomFileDialogBase.EncodingControlString.Label);

            m_CustomComboBox = new CommonFileDialogComboBox(Const.CustomComboboxName);

            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.EncodingControlString.Ansi));
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.EncodingControlString.Unicode));
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.EncodingControlString.Utf8));

            // Reverse of the cast in GetSelectedEncodingType: the enum value picks the item at
            // that position.
            m_CustomComboBox.SelectedIndex = (int)EncodeType;

            m_CustomLabel.Items.Add(m_CustomComboBox);

            FileDialog.Controls.Add(m_CustomLabel);
        }

        /// <summary>
        /// The meaning of an index depends on whether the extra first item was added: with
        /// IsNoImageCompensation, 0, 1, 2 map to NoCompensation, Compensation, SimpleBinarization;
        /// without it, 0 and 1 map to Compensation and SimpleBinarization.
        /// </summary>
        private EnumImageCompensation GetSelectedImageCompensation(CommonOpenFileDialog FileDialog)
        {
            CommonFileDialogComboBox cbox =
                FileDialog.Controls[Const.CustomComboboxName] as CommonFileDialogComboBox;

            switch (cbox.SelectedIndex)
            {
                case 0:
                    if (IsNoImageCompensation)
                    {
                        return EnumImageCompensation.NoCompensation;
                    }
                    else
                    {
                        return EnumImageCompensation.Compensation;
                    }
                case 1:
                    if (IsNoImageCompensation)
                    {
                        return EnumImageCompensation.Compensation;
                    }
                    else
                    {
                        return EnumImageCompensation.SimpleBinarization;
                    }
                case 2:
                    return EnumImageCompensation.SimpleBinarization;
                default:
                    // Any other index is cast directly to the enum.
                    return (EnumImageCompensation)cbox.SelectedIndex;
            }
        }
        private void AddImageCompensationControl(CommonOpenFileDialog FileDialog)
        {
            m_CustomLabel = new CommonFileDialogGroupBox(CustomFileDialogBase.ImageCompensationControlString.Label);

            m_CustomComboBox = new CommonFileDialogComboBox(Const.CustomComboboxName);

            // This optional item is placed first, shifting every later item down by one; the index
            // mapping in both this method and GetSelectedImageCompensation depends on it.
            if (m_bIsNoImageCompensation)
            {
                m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.ImageCompensationControlString.None));
            }

            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.ImageCompensationControlString.SimpleBinarization));
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.ImageCompensationControlString.Halftone));

            // Mirrors GetSelectedImageCompensation; e.g. SimpleBinarization selects index 2 when
            // the extra item is present and index 1 when it is not. Unlisted values select the
            // first item.
            switch (ImageCompensation)
            {
                case EnumImageCompensation.NoCompensation:
                    m_CustomComboBox.SelectedIndex = 0;
                    break;
                case EnumImageCompensation.Compensation:
                    if (m_bIsNoImageCompensation)
                    {
                        this.m_CustomComboBox.SelectedIndex = 1;
                    }
                    else
                    {
                        this.m_CustomComboBox.SelectedIndex = 0;
                    }
                    break;
                case EnumImageCompensation.SimpleBinarization:
                    if (m_bIsNoImageCompensation)
                    {
                        this.m_CustomComboBox.SelectedIndex = 2;
                    }
                    else
                    {
                        this.m_CustomComboBox.SelectedIndex = 1;
                    }
                    break;
                default:
                    this.m_CustomComboBox.SelectedIndex = 0;
                    break;
            }

            m_CustomLabel.Items.Add(m_CustomComboBox);

            FileDialog.Controls.Add(m_CustomLabel);
        }

        #region Declaration
        /// <summary>
        /// The same name is used for the encoding and the image-compensation combo box; this works
        /// because only one of them is added to any one dialog.
        /// </summary>
        private static class Const
        {
            public static string CustomComboboxName = "cmbCustom";
        }

        #endregion

        /// <summary>
        /// Set by the constructor and kept for the lifetime of the instance.
        /// </summary>
        private EnumFileDialogType m_eFileDialogType;

        /// <summary>
        /// ShowDialog replaces this dialog instance on each call and adds filters and controls to
        /// the new one.
        /// </summary>
        private CommonOpenFileDialog m_FileDialog = new CommonOpenFileDialog();

        /// <summary>
        /// Both fields hold the controls most recently added by AddEncodingControl or
        /// AddImageCompensationControl and are overwritten each time a dialog is built; the getters
        /// look the combo box up by name instead of using these fields.
        /// </summary>
        private CommonFileDialogGroupBox m_CustomLabel;
        private CommonFileDialogComboBox m_CustomComboBox;
    }
}
