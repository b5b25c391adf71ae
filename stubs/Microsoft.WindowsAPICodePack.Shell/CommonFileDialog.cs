// Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell): the common file dialogs.
// It shows the framework's own dialogs (Microsoft.Win32.OpenFileDialog / SaveFileDialog, or the
// Windows Forms FolderBrowserDialog for a folder picker) and hands back what the user picked.
// Those dialogs cannot host custom controls, so the controls added to Controls keep the values
// the caller gave them; options the framework dialogs lack (CreatePrompt on open, EnsureReadOnly)
// are kept but have no effect.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>How a dialog was closed.</summary>
    public enum CommonFileDialogResult
    {
        Ok = 1,
        Cancel = 2
    }

    /// <summary>One entry of a dialog's file-type list: a display name and its extensions.</summary>
    public class CommonFileDialogFilter
    {
        private readonly string m_sDisplayName;

        /// <param name="displayName">The name shown in the file-type list.</param>
        /// <param name="extensionList">Extensions such as "*.csv;*.txt" (';' or ',' between them).</param>
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            m_sDisplayName = displayName ?? string.Empty;
            Extensions = new Collection<string>();
            foreach (string sPart in (extensionList ?? string.Empty).Split(';', ','))
            {
                // "*.csv" and ".csv" are both kept as "csv"; "*.*" is kept as "*".
                string sExtension = sPart.Trim();
                if (sExtension.StartsWith("*."))
                {
                    sExtension = sExtension.Substring(2);
                }
                else if (sExtension.StartsWith("."))
                {
                    sExtension = sExtension.Substring(1);
                }

                if (sExtension.Length > 0)
                {
                    Extensions.Add(sExtension);
                }
            }
        }

        /// <summary>The extensions, without "*." in front.</summary>
        public Collection<string> Extensions { get; }

        /// <summary>The filter in the "name|*.a;*.b" form of the framework dialogs.</summary>
        internal string ToFilterString()
        {
            IEnumerable<string> oPatterns = Extensions.Count == 0
                ? new[] { "*.*" }
                : Extensions.Select(sExtension => sExtension == "*" ? "*.*" : "*." + sExtension);
            return m_sDisplayName.Replace("|", " ") + "|" + string.Join(";", oPatterns);
        }
    }

    /// <summary>What the open and save dialogs share.</summary>
    public abstract class CommonFileDialog : IDisposable
    {
        protected CommonFileDialog()
        {
            Filters = new Collection<CommonFileDialogFilter>();
            Controls = new CommonFileDialogControlCollection();
        }

        public Collection<CommonFileDialogFilter> Filters { get; }

        public CommonFileDialogControlCollection Controls { get; }

        public string Title { get; set; }

        public string InitialDirectory { get; set; }

        /// <summary>The name that the dialog shows in its file-name box when it opens.</summary>
        public string DefaultFileName { get; set; }

        /// <summary>The extension added to a name typed without one ("csv" or ".csv").</summary>
        public string DefaultExtension { get; set; }

        /// <summary>1-based index of the file type selected when the dialog opens.</summary>
        public uint FilterIndex { get; set; } = 1;

        public bool EnsurePathExists { get; set; }

        public bool CreatePrompt { get; set; }

        /// <summary>The (first) path the user picked; empty until the dialog was closed with OK.</summary>
        public string FileName
        {
            get { return PickedNames.FirstOrDefault() ?? string.Empty; }
        }

        protected List<string> PickedNames { get; } = new List<string>();

        public CommonFileDialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public CommonFileDialogResult ShowDialog(Window ownerWindow)
        {
            PickedNames.Clear();
            IEnumerable<string> oNames = Show(ownerWindow);
            if (oNames == null)
            {
                return CommonFileDialogResult.Cancel;
            }

            PickedNames.AddRange(oNames);
            return CommonFileDialogResult.Ok;
        }

        /// <summary>Shows the dialog; returns the picked paths, or null when it was cancelled.</summary>
        protected abstract IEnumerable<string> Show(Window ownerWindow);

        /// <summary>Hands the shared settings to a framework file dialog and shows it.</summary>
        protected IEnumerable<string> ShowFileDialog(Microsoft.Win32.FileDialog oDialog, Window ownerWindow)
        {
            oDialog.Title = Title ?? string.Empty;
            oDialog.InitialDirectory = InitialDirectory ?? string.Empty;
            oDialog.FileName = DefaultFileName ?? string.Empty;
            oDialog.DefaultExt = DefaultExtension ?? string.Empty;
            oDialog.CheckPathExists = EnsurePathExists;
            if (Filters.Count > 0)
            {
                oDialog.Filter = string.Join("|", Filters.Select(oFilter => oFilter.ToFilterString()));
                oDialog.FilterIndex = (int)Math.Max(1, Math.Min(FilterIndex, (uint)Filters.Count));
            }

            bool? bResult = ownerWindow == null ? oDialog.ShowDialog() : oDialog.ShowDialog(ownerWindow);
            return bResult == true ? oDialog.FileNames : null;
        }

        /// <summary>Nothing is held between two shows: each show makes its own framework dialog.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>The open dialog, for files or, with IsFolderPicker, for a folder.</summary>
    public class CommonOpenFileDialog : CommonFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public bool Multiselect { get; set; }

        public bool EnsureFileExists { get; set; }

        /// <summary>Every path the user picked; empty until the dialog was closed with OK.</summary>
        public IEnumerable<string> FileNames
        {
            get { return PickedNames.ToArray(); }
        }

        protected override IEnumerable<string> Show(Window ownerWindow)
        {
            if (!IsFolderPicker)
            {
                var oDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Multiselect = Multiselect,
                    CheckFileExists = EnsureFileExists
                };
                return ShowFileDialog(oDialog, ownerWindow);
            }

            // The folder browser picks one folder; it opens on the initial folder, or on the
            // default name when that is a folder path.
            using (var oDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                oDialog.Description = Title ?? string.Empty;
                oDialog.ShowNewFolderButton = true;
                oDialog.SelectedPath = System.IO.Directory.Exists(DefaultFileName) ? DefaultFileName : (InitialDirectory ?? string.Empty);

                System.Windows.Forms.DialogResult eResult = ownerWindow == null
                    ? oDialog.ShowDialog()
                    : oDialog.ShowDialog(new OwnerHandle(new WindowInteropHelper(ownerWindow).Handle));
                return eResult == System.Windows.Forms.DialogResult.OK ? new[] { oDialog.SelectedPath } : null;
            }
        }

        /// <summary>A WPF window seen as the owner of a Windows Forms dialog.</summary>
        private sealed class OwnerHandle : System.Windows.Forms.IWin32Window
        {
            public OwnerHandle(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }

    /// <summary>The save dialog.</summary>
    public class CommonSaveFileDialog : CommonFileDialog
    {
        public bool OverwritePrompt { get; set; }

        public bool EnsureReadOnly { get; set; }

        protected override IEnumerable<string> Show(Window ownerWindow)
        {
            var oDialog = new Microsoft.Win32.SaveFileDialog
            {
                OverwritePrompt = OverwritePrompt,
                CreatePrompt = CreatePrompt
            };
            return ShowFileDialog(oDialog, ownerWindow);
        }
    }
}
