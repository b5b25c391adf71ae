/*
 * Shows a Windows save-file dialog from the Windows API Code Pack and copies settings into it and
 * results out of it through the inherited CustomSaveFileDialog properties. ShowDialog builds a
 * fresh CommonSaveFileDialog and fills it from the properties. That step splits the pipe-separated
 * Filter into filters, picks a default extension and may add an encoding or image-correction combo
 * box. When the user confirms, the chosen path and combo selection are read back into the same
 * properties. The dialog keeps reopening with a warning while IsValidFileNames rejects the name,
 * and it returns Cancel once the user closes it any other way. The property accessors only read
 * and write inherited fields, so every value is shared state between the setters, the dialog build
 * and the read-back.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;

using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomSaveFileDialogForVista7 : CustomSaveFileDialog
    {
        #region Fields

        /// <summary>
        /// The instance created here is only there so the first ShowDialog has something to
        /// Dispose. Every ShowDialog call replaces it with a new dialog.
        /// </summary>
        private Microsoft.WindowsAPICodePack.Dialogs.CommonSaveFileDialog m_FileDialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonSaveFileDialog();
        private EnumFileDialogType m_eFileDialogType;
        /// <summary>
        /// Holds the group box built by the latest AddEncodingControl or
        /// AddImageCompensationControl call. Both methods overwrite it each time the dialog is
        /// rebuilt.
        /// </summary>
        private CommonFileDialogGroupBox m_CustomLabel;//カスタムコントロール
        /// <summary>
        /// The getters do not use this field. They look the combo box up again in
        /// FileDialog.Controls by its name.
        /// </summary>
        private CommonFileDialogComboBox m_CustomComboBox;//カスタムコントロール

        #endregion

        #region Const

        private static class Const
        {
            /// <summary>
            /// This name is used both when creating the combo box and when looking it up in
            /// FileDialog.Controls, so both sides must use the same value.
            /// </summary>
            public static string CustomComboboxName = "cmbCustom";//カスタムコンボボックスに与える名称
        }

        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eFileDialogType">ファイルダイアログタイプ</param>
        public CustomSaveFileDialogForVista7(EnumFileDialogType eFileDialogType)
        {
            // Stored for the lifetime of the instance. No other shown member reads it.
            m_eFileDialogType = eFileDialogType;
        }

        #endregion

        #region Properties

        #region DefaultExtension
        /// <summary>
        /// ファイルのデフォルト拡張子を設定。ユーザーが拡張子を指定しなかった場合に、自動で追加される
        /// </summary>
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
        #endregion

        #region Filter
        /// <summary>
        /// ファイルダイアログで使用するファイルの種類を指定
        /// </summary>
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
        #endregion

        #region FilterIndex
        /// <summary>
        /// ファイルダイアログのコンボボックスの初期選択を設定
        /// </summary>
        public override uint FilterIndex
        {
            get
            {
                return m_nFilterIndex;
            }
            set
            {
                //1以下はサポートしていないため
                if (value < 1)
                {
                    // FilterIndex is 1-based, so 0 is raised to 1. For example, setting 0 stores
                    // 1, and setting 3 stores 3.
                    m_nFilterIndex = 1;
                }
                else
                {
                    m_nFilterIndex = value;
                }
            }
        }
        #endregion

        #region FileName
        /// <summary>
        /// 初期表示のファイル名を設定。呼び出し側：参照、戻り：Open or Save でユーザーが指定したファイル名
        /// </summary>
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
        #endregion

        #region CustomFunction
        /// <summary>
        /// ファイルダイアログで使用するカスタムコントロールの機能
        /// </summary>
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
        #endregion

        #region EncodeType
        /// <summary>
        /// ファイルダイアログで使用するエンコードタイプ
        /// </summary>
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
        #endregion

        #region ImageCompensation
        /// <summary>
        /// ファイルダイアログで使用する画像補正タイプ
        /// </summary>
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
        #endregion

        #region Title
        /// <summary>
        /// ファイルダイアログのタイトル
        /// </summary>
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
        #endregion

        #region InitialDirectory
        /// <summary>
        /// ファイルダイアログの初期フォルダを設定
        /// </summary>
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
        #endregion

        #region IsCheckPathExists
        /// <summary>
        /// ファイルダイアログでパスの存在を確認するか
        /// </summary>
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
        #endregion

        #region IsCheckCreateFile
        /// <summary>
        /// ファイルダイアログでファイルが無い場合に作成するか
        /// </summary>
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
        #endregion

        #region IsCheckReadOnly
        /// <summary>
        /// ファイルダイアログで読み取り専用でのファイルの保存を許可するか
        /// </summary>
        public override bool IsCheckReadOnly
        {
            get
            {
                return m_bIsCheckReadOnly;
            }
            set
            {
                m_bIsCheckReadOnly = value;
            }
        }
        #endregion

        #region IsCheckOverWrite
        /// <summary>
        /// ファイルダイアログで上書きを許可するか
        /// </summary>
        public override bool IsCheckOverWrite
        {
            get
            {
                return m_bIsCheckOverWrite;
            }
            set
            {
                m_bIsCheckOverWrite = value;
            }
        }
        #endregion

        #endregion

        #region Method

        #region Public

        #region ShowDialog
        /// <summary>
        /// FileDialogを作成して表示
        /// </summary>
        /// <returns>EnumResult.OK(OK)、EnumResult.Cancel(NG)</returns>
        public override EnumResult ShowDialog(Window OwnerWindow)
        {
            //プロパティを設定してから表示する
            m_FileDialog.Dispose();
            // A new dialog is built on every call because SetPropertyToFileDialog only adds
            // filters and custom controls. Reusing the earlier instance would stack a second copy
            // of them on top of the first.
            m_FileDialog = new CommonSaveFileDialog();
            SetPropertyToFileDialog(m_FileDialog);

            //OKの場合
            while (m_FileDialog.ShowDialog(OwnerWindow).Equals(Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok))
            {
                //ダイアログから設定された値を取得
                GetPropertyFromFileDialog(m_FileDialog);

                //入力チェックをして、OKなら抜ける
                string sMessage;
                // GetPropertyFromFileDialog has already overwritten FileName and the other
                // properties, so validation sees the user's choice. If validation fails, the
                // warning is shown and the while condition reopens the same dialog.
                EnumValidateResult eResult = IsValidFileNames(out sMessage);
                if (eResult == EnumValidateResult.OK)
                {
                    return EnumResult.OK;
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                }
            }

            // Reached when the dialog returns anything other than Ok, including on a later attempt
            // after a rejected name.
            return EnumResult.Cancel;
        }
        #endregion
        #endregion

        #region Private

        #region SetPropertyToFileDialog
        /// <summary>
        /// プロパティをVista7タイプのダイアログにセットする
        /// </summary>
        /// <param name="FileDialog">ファイルダイアログ</param>
        private void SetPropertyToFileDialog(CommonSaveFileDialog FileDialog)
        {
            //不正な値のチェック
            //初期ディレクトリ作成
            if (!string.IsNullOrEmpty(FileName))
            {
                // A directory part in FileName takes priority over InitialDirectory. For example,
                // "C:\data\out.csv" sets InitialDirectory to "C:\data". If Path.GetDirectoryName
                // throws, the exception is ignored and the previous InitialDirectory is kept.
                try
                {
                    string sDirectory = Path.GetDirectoryName(FileName);
                    if (!string.IsNullOrEmpty(sDirectory))
                    {
                        InitialDirectory = sDirectory;
                    }
                }
                catch (Exception)
                {
                }
            }

            //初期ディレクトリが存在しない場合はブランク
            if (!Directory.Exists(InitialDirectory))
            {
                // Directory.Exists also returns false for null or empty, so an unset
                // InitialDirectory is normalised to an empty string here.
                InitialDirectory = string.Empty;
            }

            //ファイル名作成
            if (!string.IsNullOrEmpty(FileName))
            {
                try
                {
                    // Must run after the directory step above because it overwrites FileName with
                    // the bare name. For example, "C:\data\out.csv" becomes "out.csv" for
                    // DefaultFileName. After the dialog closes, FileName holds a full path again.
                    FileName = Path.GetFileName(FileName);
                }
                catch (System.Exception)
                {
                    FileName = string.Empty;
                }
            }
            else
            {
                FileName = string.Empty;
            }

            //フィルタがあれば設定
            if (!string.IsNullOrEmpty(Filter))
            {
                // The surrounding check repeats the one inside SetFilterToFileDialog. With an
                // empty Filter no filters are added, which sends SetDefaultExtensionToFileDialog
                // to its else branch.
                SetFilterToFileDialog(FileDialog);
            }

            // Must come after the filters are added because it reads FileDialog.Filters to derive
            // an extension when none is set.
            SetDefaultExtensionToFileDialog(FileDialog);

            //ファイル名
            FileDialog.DefaultFileName = FileName;
            //Title
            FileDialog.Title = Title;
            //初期ディレクトリ作成
            FileDialog.InitialDirectory = InitialDirectory;
            //パスの存在を確認するか
            FileDialog.EnsurePathExists = IsCheckPathExists;
            //ファイルが無い場合に作成するか
            FileDialog.CreatePrompt = IsCheckCreateFile;
            //リードオンリー
            FileDialog.EnsureReadOnly = IsCheckReadOnly;
            //上書き確認
            FileDialog.OverwritePrompt = IsCheckOverWrite;
            //カスタムコントロール
            if (CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
            {
                // Only one custom control set is added per dialog. Any other CustomFuncion value
                // adds none, and GetPropertyFromFileDialog then reads nothing back.
                AddEncodingControl(FileDialog);
            }
            else if (CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
            {
                AddImageCompensationControl(FileDialog);
            }
        }
        #endregion

        #region SetFilterToFileDialog
        /// <summary>
        /// Filterプロパティを使用して、フィルタをセットする
        /// </summary>
        /// <param name="FileDialog">ファイルダイアログ</param>
        private void SetFilterToFileDialog(CommonSaveFileDialog FileDialog)
        {
            if (!string.IsNullOrEmpty(Filter))
            {
                // Filter uses the WinForms-style "description|pattern|description|pattern" form,
                // and each pair becomes one filter. For example, "Text (*.txt)|*.txt|All
                // (*.*)|*.*" splits into four parts and produces two filters.
                string[] arrFilter = Filter.Split('|');
                for (int i = 0; i < arrFilter.Count(); i += 2)
                {
                    // Even indices are display names and odd indices are the matching patterns.
                    FileDialog.Filters.Add(new CommonFileDialogFilter(arrFilter[i], arrFilter[i + 1]));
                }

                //フィルタ
                FileDialog.FilterIndex = this.FilterIndex;
            }
        }
        #endregion

        #region SetDefaultExtensionToFileDialog
        /// <summary>
        /// 拡張子をセットする
        /// </summary>
        /// <param name="FileDialog"></param>
        private void SetDefaultExtensionToFileDialog(CommonSaveFileDialog FileDialog)
        {
            string sDefaultExtension = "";

            // An explicitly set DefaultExtension always wins. The extension is derived from the
            // filters only when none is set and at least one filter exists.
            if (string.IsNullOrEmpty(DefaultExtension) && FileDialog.Filters.Count() != 0)
            {
                //初期表示ファイルが指定されていない
                try
                {
                    // Converts the 1-based FilterIndex to a list index and clamps it into range.
                    // For example, FilterIndex 5 with two filters gives 4, which is lowered to 1,
                    // the last filter.
                    int nSelectedIndex = (int)this.FilterIndex - 1;//LIST選択インデックス
                    if (nSelectedIndex > FileDialog.Filters.Count() - 1) nSelectedIndex = FileDialog.Filters.Count() - 1;
                    if (nSelectedIndex < 0) nSelectedIndex = 0;
                    sDefaultExtension = FileDialog.Filters[nSelectedIndex].Extensions[0];
                }
                catch (Exception)
                {
                    // Used when the selected filter yields no extension to index. The first
                    // extension of the first filter is used instead.
                    sDefaultExtension = FileDialog.Filters[0].Extensions[0];
                }
            }
            else
            {
                sDefaultExtension = DefaultExtension;
            }

            // An extension that still contains a wildcard is cleared, so no default extension is
            // appended for catch-all filters.
            if (sDefaultExtension.Contains("*")) sDefaultExtension = "";

            //拡張子
            FileDialog.DefaultExtension = sDefaultExtension;
        }
        #endregion

        #region GetPropertyFromFileDialog
        /// <summary>
        /// Vista7のファイルダイアログのプロパティから設定された値を取得する
        /// </summary>
        /// <param name="FileDialog">Vista7ファイルダイアログ</param>
        private void GetPropertyFromFileDialog(CommonSaveFileDialog FileDialog)
        {
            //ファイルパスを取得
            FileName = FileDialog.FileName;

            //Customファンクションのプロパティを取得
            if (CustomFuncion == EnumFileDialogCustomFuncion.Encoding)
            {
                // Must run while the current dialog still exists, because the selection is read
                // from its combo box. The next ShowDialog disposes that dialog.
                EncodeType = GetSelectedEncodingType(FileDialog);
            }
            else if (CustomFuncion == EnumFileDialogCustomFuncion.ImageCompensation)
            {
                ImageCompensation = GetSelectedImageCompensation(FileDialog);
            }

            //ディレクトリだけ取得
            if (!string.IsNullOrEmpty(FileName))
            {
                try
                {
                    // The chosen file's folder becomes InitialDirectory. FileName keeps the full
                    // path, which the next SetPropertyToFileDialog splits apart again.
                    InitialDirectory = Path.GetDirectoryName(FileName);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region GetSelectedEncodingType
        /// <summary>
        /// エンコードタイプを取得する
        /// </summary>
        /// <param name="FileDialog"></param>
        /// <returns></returns>
        private EnumEncodingType GetSelectedEncodingType(CommonSaveFileDialog FileDialog)
        {
            // The combo box's selected position is cast straight to EnumEncodingType. This relies
            // on the enum values matching the item order added in AddEncodingControl.
            return (EnumEncodingType)((CommonFileDialogComboBox)(FileDialog.Controls[Const.CustomComboboxName])).SelectedIndex;
        }
        #endregion

        #region AddEncodingControl
        /// <summary>
        /// Encoding用のカスタムコントロールをFileDialogに追加する
        /// </summary>
        /// <param name="FileDialog">ファイルダイアログ</param>
        private void AddEncodingControl(CommonSaveFileDialog FileDialog)
        {
            //グループボックス
            m_CustomLabel = new CommonFileDialogGroupBox(CustomFileDialogBase.EncodingControlString.Label);
            //コンボボックス
            m_CustomComboBox = new CommonFileDialogComboBox(Const.CustomComboboxName);
            // Item order sets the index-to-enum mapping: 0 is Ansi, 1 is Unicode and 2 is Utf8.
            // Reordering these lines changes which encoding each selection returns.
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.EncodingControlString.Ansi));
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.EncodingControlString.Unicode));
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.EncodingControlString.Utf8));
            // The same index mapping is applied in reverse, so the current EncodeType is
            // preselected when the dialog opens.
            m_CustomComboBox.SelectedIndex = (int)(EncodeType);
            //設定
            m_CustomLabel.Items.Add(m_CustomComboBox);

            // Only the group box is added to the dialog. The combo box goes in through the group
            // box's items, yet it is still found by name in FileDialog.Controls.
            FileDialog.Controls.Add(m_CustomLabel);
        }
        #endregion

        #region GetSelectedImageCompensation
        /// <summary>
        /// 画像補正タイプを取得する
        /// </summary>
        /// <param name="FileDialog"></param>
        /// <returns></returns>
        private EnumImageCompensation GetSelectedImageCompensation(CommonSaveFileDialog FileDialog)
        {
            // Same direct index-to-enum cast as GetSelectedEncodingType, tied to the item order in
            // AddImageCompensationControl.
            return (EnumImageCompensation)((CommonFileDialogComboBox)(FileDialog.Controls[Const.CustomComboboxName])).SelectedIndex;
        }
        #endregion

        #region AddImageCompensationControl
        /// <summary>
        /// 画像補正用のカスタムコントロールをFileDialogに追加する
        /// </summary>
        /// <param name="FileDialog">ファイルダイアログ</param>
        private void AddImageCompensationControl(CommonSaveFileDialog FileDialog)
        {
            //グループボックス
            m_CustomLabel = new CommonFileDialogGroupBox(CustomFileDialogBase.ImageCompensationControlString.Label);
            //コンボボックス
            m_CustomComboBox = new CommonFileDialogComboBox(Const.CustomComboboxName);
            // Index 0 is SimpleBinarization and index 1 is Halftone. This order must match the
            // EnumImageCompensation values used by the casts.
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.ImageCompensationControlString.SimpleBinarization));
            m_CustomComboBox.Items.Add(new CommonFileDialogComboBoxItem(CustomFileDialogBase.ImageCompensationControlString.Halftone));
            // Preselects the current ImageCompensation value using the same index mapping.
            m_CustomComboBox.SelectedIndex = (int)(ImageCompensation);
            //設定
            m_CustomLabel.Items.Add(m_CustomComboBox);

            // Same structure as the encoding control: a group box wrapping the named combo box.
            FileDialog.Controls.Add(m_CustomLabel);
        }
        #endregion

        #endregion

        #endregion
    }
}
