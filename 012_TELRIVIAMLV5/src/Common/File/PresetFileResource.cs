using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// 登録値（プリセット）のファイルリソースです。登録値の一覧を読み込み、保存します。
    /// </summary>
    public class PresetFileResource : PresetFileResourceBase
    {
        /// <param name="MLFilePath">レイアウト（ソート）ファイルのパス</param>
        /// <param name="MLFileType">ファイル種別（Layout または Sort）</param>
        public PresetFileResource(string MLFilePath, EnumFileType MLFileType)
            : base(MLFilePath, MLFileType)
        {
        }

        /// <summary>
        /// 登録値の一覧
        /// </summary>
        public ArrayOfPresetRecord PresetRecords { get; set; }

        /// <summary>
        /// 登録値データファイルを読み込みます。ファイルがなければ登録値は空です。
        /// フィールド設定が決まっていなければ、ファイルに保存されたものを使います。
        /// </summary>
        public override void LoadDataFile()
        {
            // Valid only after OpenDataFile; a new data file has nothing to unzip, so the records
            // start empty.
            if (IsDataFileCreateNew)
            {
                PresetRecords = new ArrayOfPresetRecord();
                return;
            }

            string sExtractFolder = UnzipDataFile();
            try
            {
                // The saved settings are kept apart because the records were written against them;
                // Load maps them onto the current FieldSettings.
                FieldSettings oSavedSettings = FieldSettings.Load(sExtractFolder);
                if (FieldSettings == null)
                {
                    FieldSettings = oSavedSettings;
                }
                else
                {
                    FieldSettings.Update(oSavedSettings);
                }
                PresetRecords = ArrayOfPresetRecord.Load(sExtractFolder, oSavedSettings, FieldSettings, new MLEncoding(MLFile.CodePageName));
            }
            finally
            {
                // The extract folder is removed even if loading throws.
                Library.DeleteFolder(sExtractFolder);
            }
        }

        /// <summary>
        /// フィールド設定と登録値を登録値データファイルに保存します。
        /// </summary>
        /// <exception cref="System.IO.IOException">保存できなかった場合。</exception>
        public override void SaveDataFile()
        {
            string sFolder = Library.GetNewTempFolder();
            string sError;
            if (!Library.CreateFolder(sFolder, out sError))
            {
                throw new System.IO.IOException(sError);
            }
            try
            {
                // FieldSettings must be set before saving; the field settings file is written
                // alongside the records.
                FieldSettings.Save(sFolder);
                (PresetRecords ?? new ArrayOfPresetRecord()).Save(sFolder, FieldSettings);
                ZipDataFile(sFolder);
            }
            finally
            {
                // The temp folder is removed whether or not the zip was written.
                Library.DeleteFolder(sFolder);
            }
        }
    }
}
