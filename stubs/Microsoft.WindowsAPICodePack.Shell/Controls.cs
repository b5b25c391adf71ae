// Stand-in for the Windows API Code Pack (Microsoft.WindowsAPICodePack.Shell): the controls that
// a caller adds to a common file dialog. The framework dialogs that the stand-in shows cannot host
// them, so they only hold the values the caller gives them (see CommonFileDialog.cs).
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    /// <summary>A control added to a dialog, found again by its name.</summary>
    public abstract class CommonFileDialogControl
    {
        protected CommonFileDialogControl(string name)
        {
            Name = name ?? string.Empty;
        }

        public string Name { get; }
    }

    /// <summary>A dialog's controls; the string indexer also looks inside group boxes.</summary>
    public class CommonFileDialogControlCollection : Collection<CommonFileDialogControl>
    {
        public CommonFileDialogControl this[string name]
        {
            get { return Find(this, name); }
        }

        private static CommonFileDialogControl Find(Collection<CommonFileDialogControl> oControls, string name)
        {
            foreach (CommonFileDialogControl oControl in oControls)
            {
                if (oControl.Name == name)
                {
                    return oControl;
                }

                var oGroupBox = oControl as CommonFileDialogGroupBox;
                CommonFileDialogControl oFound = oGroupBox == null ? null : Find(oGroupBox.Items, name);
                if (oFound != null)
                {
                    return oFound;
                }
            }

            return null;
        }
    }

    /// <summary>A labelled group of controls.</summary>
    public class CommonFileDialogGroupBox : CommonFileDialogControl
    {
        public CommonFileDialogGroupBox(string text) : base(null)
        {
            Text = text;
        }

        public string Text { get; }

        public Collection<CommonFileDialogControl> Items { get; } = new Collection<CommonFileDialogControl>();
    }

    /// <summary>A drop-down list; SelectedIndex is -1 while nothing is selected.</summary>
    public class CommonFileDialogComboBox : CommonFileDialogControl
    {
        public CommonFileDialogComboBox(string name) : base(name)
        {
        }

        public Collection<CommonFileDialogComboBoxItem> Items { get; } = new Collection<CommonFileDialogComboBoxItem>();

        public int SelectedIndex { get; set; } = -1;
    }

    /// <summary>One entry of a drop-down list.</summary>
    public class CommonFileDialogComboBoxItem
    {
        public CommonFileDialogComboBoxItem(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
