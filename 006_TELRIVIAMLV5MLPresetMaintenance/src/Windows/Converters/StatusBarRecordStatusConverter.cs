/*
 * Builds the status bar text for the preset record from a multi-binding of two values: the record
 * status and the selected row number. New and NewEditing map to fixed resource strings, while
 * Entry and EntryEditing map to strings formatted with the row number. Any malformed input yields
 * the resource's NullText, and converting back is not supported.
 */
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Windows;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.Converters
{
    using StringResource = TELRIVIA.MLV5.Common.Windows.StringResource;

    /// <summary>
    /// ステータスバーに表示するプリセットレコードステータスをテキストに変換するクラス。
    /// </summary>
    public
    class StatusBarRecordStatusConverter : IMultiValueConverter
    {
        /// <summary>
        /// プリセットレコードステータスをテキストに変換します。
        /// </summary>
        /// <param name="values">
        /// コンバートするバインディングソースの値
        /// values[0]:プリセットのレコードステータス
        /// values[1]:選択行の番号
        /// </param>
        /// <param name="targetType">ターゲットの型</param>
        /// <param name="parameter">使用されていない</param>
        /// <param name="culture">使用されていない</param>
        /// <returns>プリセットレコードステータスをテキストに変換した値</returns>
        public
        object                      Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // NullText is returned for every rejected input and also for an enum value that the
            // switch below does not handle.
            string oDefaultString = StringResource.StatusBar.PresetRecord.NullText;

            // 引数が規定数以下の場合
            if (values == null || values.Count() < 2)
            {
                // A null array or fewer than two values means the multi-binding is not fully
                // supplied, so no index is read.
                return (oDefaultString);
            }

            // 引数がプリセットレコードステータス、整数でない場合
            if (!(values[0] is EnumPresetRecordStatus?))
            {
                return (oDefaultString);
            }
            // The row number must be a boxed int; a boxed long, a string or a null fails here,
            // even if it looks numeric.
            if (!(values[1] is int?))
            {
                return (oDefaultString);
            }

            // nullだった場合
            EnumPresetRecordStatus? e_RecordStatus = values[0] as EnumPresetRecordStatus?;
            int? n_RecordNumber = values[1] as int?;
            // Both values must carry a value, so a valid status paired with a null row number
            // still shows NullText.
            if (e_RecordStatus.HasValue == false ||
                n_RecordNumber.HasValue == false)
            {
                return (oDefaultString);
            }

            // Only the Entry and EntryEditing cases read the row number, yet New and NewEditing
            // still need a non-null int to reach this point. For example, values {Entry, 3} give
            // GetEntry(3), and {New, 0} gives the fixed New text.
            switch (e_RecordStatus.Value)
            {
                // 登録
                case EnumPresetRecordStatus.New:
                    {
                        return (StringResource.StatusBar.PresetRecord.New);
                    }
                // 読込（追加）
                case EnumPresetRecordStatus.NewEditing:
                    {
                        return (StringResource.StatusBar.PresetRecord.NewEditing);
                    }
                // 通常
                case EnumPresetRecordStatus.Entry:
                    {
                        return (StringResource.StatusBar.PresetRecord.GetEntry(n_RecordNumber.Value));
                    }
                // 編集
                case EnumPresetRecordStatus.EntryEditing:
                    {
                        return (StringResource.StatusBar.PresetRecord.GetEntryEditing(n_RecordNumber.Value));
                    }
            }
            // This is reached only for a status value that none of the four cases names.
            return (oDefaultString);
        }

        /// <summary>
        /// テキストをプリセットレコードステータスに変換する処理はサポートしていない
        /// </summary>
        /// <param name="value">プリセットレコードステータスをテキストに変換した値</param>
        /// <param name="targetTypes">ターゲットの型配列（複数ターゲットの場合）</param>
        /// <param name="parameter">使用されていない</param>
        /// <param name="culture">使用されていない</param>
        /// <returns>プリセットレコードステータスではない値</returns>
        public
        object[]                    ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Because this throws, the MultiBinding that uses this converter must be one-way.
            throw new System.NotSupportedException();
        }
    }
}
