/*
 * A dialog that shows a message and, when the user presses OK, lets the user choose a printer and
 * converts the given label file's layout to it. The constructor sets the title and text, then
 * keeps the file and a flag. The flag decides whether printer selection gets the default format
 * and version from the options or those of the file. OK puts all design objects in init mode,
 * converts the layout and stores the new printer's model, dpm and both-side setting. NO closes
 * with DialogResult false. m_bCancelClose lets Closing keep the dialog open when printer selection
 * did not return OK.
 */
using TELRIVIA.MLV5.Controls;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.File.UI
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// ラベルファイルを開く メッセージボックスを提供します。
    /// </summary>
    public partial class MessageBoxEndOfSupportPrinter : ThemedWindowBase
    {
        #region <フィールド>
        /// <summary>
        /// ラベルファイルのデータです。
        /// </summary>
        private Common.File.Data.MLFile m_oMLFile;

        /// <summary>
        /// When true, btnOK_Click takes the file format and version from the default layout options
        /// instead of from the file.
        /// </summary>
        private bool m_bIsUseDefaultFileVersion;

        /// <summary>
        /// Window表示キャンセルフラグ
        /// </summary>
        private bool m_bCancelClose;
        #endregion

        #region <コンストラクタ>
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="oMLFile">ラベルファイルのデータ</param>
        /// <param name="Message">表示するメッセージ。</param>
        public MessageBoxEndOfSupportPrinter(Common.File.Data.MLFile oMLFile, string Message, bool bIsUseDefaultFileVersion)
        {
            // Initialize only sets up the component, the title and the text, so it can run before
            // the fields below are assigned.
            this.Initialize(Message, Const.AppName);

            this.m_oMLFile = oMLFile;
            this.m_bIsUseDefaultFileVersion = bIsUseDefaultFileVersion;
        }
        #endregion

        #region <メソッド>
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="Message">表示するメッセージ。</param>
        /// <param name="Caption">Title</param>
        private void Initialize(string Message, string Caption)
        {
            InitializeComponent();

            // The constructor always passes Const.AppName as the caption, so this condition is
            // false and the title becomes Manager.App.Name.
            this.Title = (Caption != Const.AppName) ? Caption : Manager.App.Name;

            this.txtMsg.Text = Message;
        }
        #endregion

        #region <イベントハンドラ>
        /// <summary>
        /// OKボタンクリック時のイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e">イベントデータ。</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Common.Printer.PrinterInfo oPrinterInfo;

            Common.App.EnumMLFileFormat eFileFormat;
            Common.App.EnumMLFileVersion eFileVersion;
            if (this.m_bIsUseDefaultFileVersion)
            {
                eFileFormat = Manager.App.OptionData.DefaultLayout.FileFormat;
                eFileVersion = Manager.App.OptionData.DefaultLayout.FileVersion;
            }
            else
            {
                // The format follows the file itself: MLV6 layouts stay MLV6 and everything else
                // is treated as MLV5.
                eFileFormat = (this.m_oMLFile.IsMLV6Layout()) ? Common.App.EnumMLFileFormat.MLV6 : Common.App.EnumMLFileFormat.MLV5;
                // The file's version number is cast directly to EnumMLFileVersion.
                eFileVersion = (Common.App.EnumMLFileVersion)this.m_oMLFile.MLFileVersion;
            }


            // Only an OK result from printer selection converts the layout; any other result
            // leaves the file unchanged.
            if (Manager.Design.SelectPrinter(
                this.m_oMLFile.DesignSettings,
                out oPrinterInfo,
                true,
                eFileFormat,
                eFileVersion
                ) == EnumResult.OK)
            {


                try
                {
                    // BeginInit runs on every front and back design object before the conversion.
                    // The matching EndInit calls are in the finally, so the objects leave init
                    // mode even if the conversion throws.
                    foreach (Common.Design.Data.DesignObject oDesignObject in this.m_oMLFile.DesignSettings.FrontSettings.DesignObjects)
                    {
                        oDesignObject.BeginInit();
                    }

                    foreach (Common.Design.Data.DesignObject oDesignObject in this.m_oMLFile.DesignSettings.BackSettings.DesignObjects)
                    {
                        oDesignObject.BeginInit();
                    }

                    // 古い変数設定はRFIDであるはずなので削除対象になるはずだが、一時的に過去情報を記憶しておく。
                    Common.Variable.Data.ArrayOfVariable arrayOfVariable = Manager.Variable.GetVariables();

                    // The conversion is given the file's current dpm and both-side setting
                    // together with the new printer info. It must therefore run before the three
                    // assignments below overwrite those settings.
                    Manager.Design.ConvertLayoutParameter(this.m_oMLFile.DesignSettings, this.m_oMLFile.DesignSettings.PrinterDpm,
                                                            this.m_oMLFile.DesignSettings.PrinterBothSide, oPrinterInfo, arrayOfVariable, false);

                    this.m_oMLFile.DesignSettings.PrinterModel = oPrinterInfo.Device.Model;
                    this.m_oMLFile.DesignSettings.PrinterDpm = oPrinterInfo.Device.Dpm;
                    this.m_oMLFile.DesignSettings.PrinterBothSide = oPrinterInfo.Device.BothSide;

                    bool bIsVariableLabel = this.m_oMLFile.DesignSettings.SheetSettings.IsVariableLabel;

                    // RFID variables are removed using the variable list read before the
                    // conversion, the new printer info and whether the sheet is a variable label.
                    Manager.Design.RemoveRFIDVariable(arrayOfVariable, oPrinterInfo, true, bIsVariableLabel);
                }
                finally
                {
                    foreach (Common.Design.Data.DesignObject oDesignObject in this.m_oMLFile.DesignSettings.FrontSettings.DesignObjects)
                    {
                        oDesignObject.EndInit();
                    }

                    foreach (Common.Design.Data.DesignObject oDesignObject in this.m_oMLFile.DesignSettings.BackSettings.DesignObjects)
                    {
                        oDesignObject.EndInit();
                    }
                }

                // プリンタ選択OKを選択した場合はメッセージボックスを閉じて
                this.m_bCancelClose = false;
                this.DialogResult = true;
            }
            else
            {
                // プリンタ選択キャンセルを選択した場合はメッセージボックスを閉じずに戻る
                this.m_bCancelClose = true;
            }
            // After a non-OK printer selection, m_bCancelClose is true, so Closing cancels this
            // Close and the dialog stays open for another try.
            this.Close();
        }

        private void btnNO_Click(object sender, RoutedEventArgs e)
        {
            // プリンタ選択NOを選択した場合はメッセージボックスを閉じて
            this.m_bCancelClose = false;
            // m_bCancelClose is cleared first, so that an earlier non-OK selection does not block
            // this close.
            this.DialogResult = false;
            this.Close();
        }

        private void ThemedWindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.m_bCancelClose)
            {
                e.Cancel = true;
            }
        }


        #endregion

        /// <summary>
        /// このプロジェクトで使用する定数です。
        /// </summary>
        public static class Const
        {
            /// <summary>
            /// アプリケーション名 の呼び出し値。
            /// </summary>
            public const string AppName = "#AppName#";
        }

    }
}
