using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog
{
    /// <summary>
    /// 登録図形の追加・編集ダイアログ。番号、名前、画像(読み込んだファイルを 1bpp にしたもの)を編集する。
    /// </summary>
    public partial class SetGraphic : ThemedWindowBase
    {
        private DialogUndoRedoManager m_oDialogUndoRedoManager;

        public SetGraphic()
        {
            InitializeComponent();
        }

        /// <summary>ダイアログのアンドゥ管理</summary>
        public DialogUndoRedoManager DialogUndoRedoManager
        {
            get { return m_oDialogUndoRedoManager; }
            set
            {
                m_oDialogUndoRedoManager = value;
                // The manager is linked back to this dialog. Setting null leaves the previous
                // manager's Dialog unchanged.
                if (m_oDialogUndoRedoManager != null) { m_oDialogUndoRedoManager.Dialog = this; }
            }
        }

        private Common.Graphic.Data.Graphic MyData
        {
            get { return DataContext as Common.Graphic.Data.Graphic; }
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog oDialog = new Microsoft.Win32.OpenFileDialog { Filter = GetString("FileDialog.Filter") };
            // Cancelling, or having no data, changes nothing.
            if (oDialog.ShowDialog(this) != true || MyData == null) { return; }
            try
            {
                BitmapSource oBitmap;
                using (FileStream oStream = new FileStream(oDialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    // OnLoad decodes the whole image during Create, so the stream can be closed
                    // right after and the file is not held open.
                    oBitmap = BitmapFrame.Create(oStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
                // The size and the pixel data come from the same bitmap, so they always describe
                // one image.
                MyData.PixelWidth = oBitmap.PixelWidth;
                MyData.PixelHeight = oBitmap.PixelHeight;
                MyData.GraphicData = LibImage.Get1bppPixelsFromBitmapSource(oBitmap, 128);
                // The file name is used only when the name is empty; a name the user typed is
                // kept.
                if (string.IsNullOrEmpty(MyData.Name)) { MyData.Name = Path.GetFileNameWithoutExtension(oDialog.FileName); }
                imgGraphic.GetBindingExpression(System.Windows.Controls.Image.SourceProperty)?.UpdateTarget();
                lblSize.GetBindingExpression(System.Windows.Controls.TextBlock.TextProperty)?.UpdateTarget();
            }
            catch (System.Exception ex)
            {
                HandleException(ex, true);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (MyData == null) { return; }
            string sWarning = null;
            // The name is checked before the image, and only the first failure is reported.
            if (string.IsNullOrWhiteSpace(MyData.Name)) { sWarning = "MessageBoxText.W_NameEmpty"; }
            else if (MyData.GraphicData == null) { sWarning = "MessageBoxText.W_NoImage"; }
            if (sWarning != null)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(sWarning), MessageBoxButton.OK);
                return;
            }
            DialogResult = true;
        }
    }
}
