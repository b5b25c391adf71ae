/*
 * File resource for standalone preset printing that supports reading only. LoadDataFile with a
 * record list builds field settings from the file's input items, unzips the stored data file, and
 * reconciles its saved field settings with the current ones. It then appends one reserve record
 * per loaded preset record. The parameterless load and SaveDataFile throw NotSupportedException.
 */
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.MLPresetPrint.File
{
    /// <summary>
    /// 登録値印字用スタンドアロンのファイルリソースクラスです。
    /// </summary>
    public class PresetPrintFileResource : PresetFileResourceBase
    {
        #region 変数
        /// <summary>
        /// Set by the first Dispose(bool) call.
        /// </summary>
        private bool m_bIsDisposed;
        #endregion

        #region 構築/消滅
        public PresetPrintFileResource(string MLFilePath, EnumFileType MLFileType)
            : base(MLFilePath, MLFileType)
        {
            m_bIsDisposed = false;
        }

        /// <summary>
        /// Runs only if Dispose() was never called, because Dispose() suppresses finalization; it
        /// calls Dispose(false).
        /// </summary>
        ~PresetPrintFileResource()
        {
            Dispose(false);
        }

        public override void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion

        #region イベントハンドラ
        #endregion

        #region プロパティ
        #endregion

        #region 実装(abstract, virtual, override)
        /// <summary>
        /// このクラスではサポートしていません。
        /// </summary>
        public override void LoadDataFile()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// データファイルをロードして、処理データを作ります。
        /// </summary>
        /// <remarks>
        /// データファイルがなければ登録値がないものと思って、処理を抜けます。
        /// </remarks>
        public void LoadDataFile(ref ArrayOfReserveRecord MasterRecords)
        {
            // A null list is replaced with a new empty one that the caller sees through ref; an
            // existing list keeps its records and gets the new ones appended.
            if (MasterRecords == null)
            {
                //印字時には、不要だとしても空で初期化しておく。
                MasterRecords = new ArrayOfReserveRecord();
            }

            // Declared outside the try so the finally block can delete the extracted folder
            // whatever the outcome.
            string sExtractDataFilePath = string.Empty;

            try
            {
                //フィールド設定を作る。
                FieldSettings = FieldSettings.Create(MLFile.InputSettings.InputObjects.GetInputItems(TELRIVIA.MLV5.Common.Input.EnumGetInputItemsMask.All));

                //新規作成なら、なにもしない。
                if (IsDataFileCreateNew == true)
                {
                    //登録値フィールドを持っていないファイルに、登録値を追加して保存する時にここに来る。
                    return;
                }

                //SDファイルを解凍する。
                sExtractDataFilePath = UnzipDataFile();

                //SD保存時のフィールド設定(空設定)を用意する。
                FieldSettings oFSTmp = FieldSettings.Load(sExtractDataFilePath);

                //以前に保存されたフィールド設定クラスで見直して、現在のフィールド設定クラスを準備しておく。
                FieldSettings.Update(oFSTmp);

                //データフィールドを作る
                ArrayOfPresetRecord oRecordsTmp = ArrayOfPresetRecord.Load(sExtractDataFilePath, oFSTmp, FieldSettings, new MLEncoding(MLFile.CodePageName));

                // Each loaded preset record is converted to a reserve record using the updated
                // field settings, so a file with three stored records adds three entries.
                foreach (PresetRecord ppRecordTmp in oRecordsTmp)
                {
                    ReserveRecord oReserveRecord = ReserveRecord.Create(MLFilePath, MLFile, ppRecordTmp, FieldSettings); //解凍したデータファイルのフィールド情報から、新しいフィールド設定クラスを作っている。
                    MasterRecords.Add(oReserveRecord);
                }

                return;
            }
            catch (System.Exception oExc)
            {
                // Any failure, including unzip or parse errors, is logged and rethrown as an
                // IOException. Its message includes the data file path and the original message,
                // and the original exception is kept as the inner exception.
                TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(oExc);
                throw new System.IO.IOException(TELRIVIA.MLV5.Common.Preset.StringResource.MessageBoxText.GetLoadPresetDataFailed(m_sDataFilePath, oExc.Message), oExc);
            }
            finally
            {
                // Runs on success, on the early return and on failure alike.
                Library.DeleteFolder(sExtractDataFilePath);
            }
        }

        /// <summary>
        /// このクラスではサポートしていません。
        /// </summary>
        public override void SaveDataFile()
        {
            throw new System.NotSupportedException();
        }
        #endregion

        #region 仮想関数のオーバーライド
        /// <summary>
        /// リソースの解放を行います。
        /// </summary>
        /// <param name="bDisposing">明示的な解放か</param>
        protected override void Dispose(bool bDisposing)
        {
            //すでに解放済みか?
            if (m_bIsDisposed == true)
            {
                // A repeated call does not touch the flag again but still forwards to the base
                // Dispose.
                base.Dispose(bDisposing);
                return;
            }
            m_bIsDisposed = true;

            base.Dispose(bDisposing);
        }
        #endregion
    }
}
