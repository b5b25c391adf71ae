/*
 * Backs a page for choosing an output file format and version, with a FileInfoDisplayItem expected
 * as its DataContext. The constructor fills both combo lists from the enums' display strings and,
 * under MLPrint, locks the controls. Choosing a format rebuilds the version list filtered for that
 * format and, after the first selection, sets the output version in the settings to the last
 * allowed entry. Choosing a version refreshes the function list for the current format and
 * version. So a format change feeds the version list, which in turn drives the function list.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TELRIVIA.MLV5.Common.File.UI.InfoPages
{
    public partial class OutputFileVersion : LingualUserControl
    {
        #region Private

        /// <summary>
        /// Null when DataContext is not a FileInfoDisplayItem. It is read at each use, so it
        /// follows DataContext changes.
        /// </summary>
        private FileInfoDisplayItem MyData
        {
            get { return this.DataContext as FileInfoDisplayItem; }
        }

        #endregion

        #region Public

        #region Property

        public static readonly DependencyProperty OutputFileVersionItemsProperty = DependencyProperty.Register("OutputFileVersionItems", typeof(List<ComboBoxEditItem>), typeof(OutputFileVersion), new PropertyMetadata(null));
        /// <summary>
        /// The setter is private, so only this class replaces the list, notably when the format
        /// changes; bindings see each new list through the dependency property.
        /// </summary>
        public List<ComboBoxEditItem> OutputFileVersionItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(OutputFileVersionItemsProperty); }
            private set { SetValue(OutputFileVersionItemsProperty, value); }
        }

        public static readonly DependencyProperty MLFileFormatItemsProperty = DependencyProperty.Register("MLFileFormatItemsProperty", typeof(List<ComboBoxEditItem>), typeof(OutputFileVersion), new PropertyMetadata(null));
        public List<ComboBoxEditItem> MLFileFormatItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(MLFileFormatItemsProperty); }
            set { SetValue(MLFileFormatItemsProperty, value); }
        }

        #endregion


        public OutputFileVersion()
        {
            InitializeComponent();

            // ベースファイルバージョン、ベースファイルフォーマットの一覧を設定
            this.OutputFileVersionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion));
            this.MLFileFormatItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileFormat));

            // IsHitTestVisible false blocks mouse input on the two drop-downs as well as making
            // them read-only and skipped by Tab. The function list stays hit-testable.
            if (Manager.App.ApplicationType == EnumApplicationType.MLPrint)
            {
                // MLPrintの場合は読み取り専用
                drpMLFileFormat.IsHitTestVisible = drpOutputFileVersion.IsHitTestVisible = false;
                drpMLFileFormat.IsReadOnly = drpOutputFileVersion.IsReadOnly = lstOutputFunctionList.IsReadOnly = true;
                drpMLFileFormat.IsTabStop = drpOutputFileVersion.IsTabStop = lstOutputFunctionList.IsTabStop = false;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// 出力ファイルバージョンが変更されたら、処理可能機能一覧を更新する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpOutputFileVersion_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            try
            {
                if (sender is ComboBoxEditEx cb && cb.SelectedValue != null)
                {
                    // Parsing the text of SelectedValue works whether it holds the enum value or
                    // its name, since both print as the member name.
                    var version = (EnumMLFileVersion)Enum.Parse(typeof(EnumMLFileVersion), cb.SelectedValue.ToString());
                    var format = (EnumMLFileFormat)drpMLFileFormat.SelectedValue;
                    lstOutputFunctionList.ItemsSource = FileVersionList.GetFunctions(format, version, true);
                }
            }
            catch { }
        }



        /// <summary>
        /// 出力ファイルフォーマットが変更されたら、出力ファイルバージョンの一覧を更新する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpMLFileFormat_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (sender is ComboBoxEditEx cbe)
            {
                if (cbe.SelectedValue is EnumMLFileFormat format)
                {
                    if (e.OldValue != e.NewValue)
                    {
                        // Formats other than MLV5 and MLV6 match no case and leave the previous
                        // version list in place.
                        switch (format)
                        {
                            case EnumMLFileFormat.MLV5:
                                OutputFileVersionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion))
                                    .Where(i => {
                                        if(i.Tag is EnumMLFileVersion v)
                                        {
                                            // MLV5 keeps versions whose numeric value is 30 or
                                            // more. For example, values 28, 30 and 31 would leave
                                            // 30 and 31.
                                            return (int)v >= 30;
                                        }
                                        return false;
                                    })
                                    .ToList();
                                break;
                            case EnumMLFileFormat.MLV6:
                                OutputFileVersionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion))
                                    .Where(i => {
                                        if (i.Tag is EnumMLFileVersion v)
                                        {
                                            // MLV6 keeps versions up to
                                            // ApplicationFileVersionMLV6, inclusive.
                                            return (int)v <= TELRIVIA.MLV5.Common.File.Data.MLFile.ApplicationFileVersionMLV6;
                                        }
                                        return false;
                                    })
                                    .ToList();
                                break;
                        }

                        // OldValue is null on the first value set, so the version already in the
                        // settings is kept. On later format changes the setting moves to the last
                        // item of the filtered list, which is 31 in the MLV5 example above.
                        if (e.OldValue != null)
                        {
                            MyData.FileInfoSettings.OutputFileVersion = (EnumMLFileVersion)OutputFileVersionItems.LastOrDefault().Tag;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
