using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.Preset.UI.View
{
    /// <summary>
    /// プリセットデータ編集画面の一つの編集欄(行または列)の設定。
    ///   The preset data views keep one per grid row or column (in Tag or as the row object) and
    ///   read from it which editor the cell gets, which field and layout input it edits, and how
    ///   long its value may be.
    /// </summary>
    public class PresetDataEditorSettings
    {
        #region コンストラクタ

        /// <param name="eEditorType">編集欄の種類</param>
        /// <param name="oFieldInformation">編集する項目の情報(検索キーなど項目を持たない欄は null)</param>
        /// <param name="oMLFileInputItem">編集する入力項目(入力値・印字数量の欄のみ)</param>
        /// <param name="eInputFieldType">入力値か編集表示か</param>
        public PresetDataEditorSettings(EnumEditorType eEditorType,
                                        FieldInformation oFieldInformation = null,
                                        Input.Data.Input oMLFileInputItem = null,
                                        EnumInputFieldType eInputFieldType = EnumInputFieldType.Input)
        {
            this.EditorType = eEditorType;
            this.FieldInformation = oFieldInformation;
            this.MLFileInputItem = oMLFileInputItem;
            this.InputFieldType = eInputFieldType;
        }

        #endregion

        #region プロパティ

        /// <summary>編集欄の種類</summary>
        public EnumEditorType EditorType { get; private set; }

        /// <summary>編集する項目の情報。項目を持たない欄は null。</summary>
        public FieldInformation FieldInformation { get; private set; }

        /// <summary>編集する入力項目(レイアウトの Input)。入力項目でない欄は null。</summary>
        public Input.Data.Input MLFileInputItem { get; private set; }

        /// <summary>入力値か編集表示か</summary>
        public EnumInputFieldType InputFieldType { get; private set; }

        /// <summary>
        /// 入力エラー有無。PresetRecord.HasInputErrors と同じ値
        /// (PresetRecord.Const.InputError.Error / NoError)。
        /// </summary>
        public string HasInputError { get; set; } = PresetRecord.Const.InputError.NoError;

        #endregion

        #region メソッド

        /// <summary>
        /// 編集欄に入力できる最大バイト数。
        ///   The layout input's field length when the row edits an input; otherwise the field's
        ///   MaxByte; a key or quantity cell without field information takes the record limit.
        /// </summary>
        public int GetMaxLength()
        {
            if (this.MLFileInputItem != null)
            {
                return this.MLFileInputItem.InputLength;
            }
            if (this.FieldInformation != null)
            {
                return this.FieldInformation.MaxByte;
            }
            switch (this.EditorType)
            {
                case EnumEditorType.CallKey:
                    return PresetRecordBase.CallKeyMaxBytes;
                case EnumEditorType.SearchKey:
                    return PresetRecordBase.SearchKeyMaxBytes;
                case EnumEditorType.CutQuantity:
                    return PresetRecordBase.CutQuantityMaxBytes;
                default:
                    return 0;
            }
        }

        #endregion
    }
}
