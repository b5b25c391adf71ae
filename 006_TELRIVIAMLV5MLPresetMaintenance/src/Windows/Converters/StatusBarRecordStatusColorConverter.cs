/*
 * Maps a preset record status to the status bar's background brush for a one-way WPF binding. New
 * and NewEditing give a light cyan brush and EntryEditing gives a light red one. Entry, any other
 * enum value, null or a value that is not a status all give a transparent brush, and converting
 * back is not supported.
 */
using TELRIVIA.MLV5.Common.Preset;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.Converters
{
    /// <summary>
    /// ステータスバーに表示するプリセットレコードステータスの背景色の変換クラス。
    /// </summary>
    public
    class StatusBarRecordStatusColorConverter : IValueConverter
    {
        /// <summary>
        /// StatusBarRecordStatusColorConverterの値を背景色に変換します。
        /// </summary>
        /// <param name="value">コンバートするプリセットレコードステータスの値</param>
        /// <param name="targetType">ターゲットの型</param>
        /// <param name="parameter">使用されていない</param>
        /// <param name="culture">使用されていない</param>
        /// <returns>プリセットレコードステータスに対応した背景色</returns>
        public
        object                      Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Transparent is the fallback for every case that has no highlight, so the status bar
            // keeps its own background there.
            Brush oDefaultBrush = Brushes.Transparent;

            // プリセットレコードステータスでない場合
            if (!(value is EnumPresetRecordStatus?))
            {
                return (oDefaultBrush);
            }
            // A boxed nullable is either null or the boxed enum, so a null value has already
            // failed the type test above and returned the fallback before this point.
            EnumPresetRecordStatus? e_RecordStatus = value as EnumPresetRecordStatus?;
            if (e_RecordStatus.HasValue == false)
            {
                return (oDefaultBrush);
            }

            // プリセットレコードステータスから背景に設定する色を取得
            switch (e_RecordStatus.Value)
            {
                // 登録または読込（追加）の場合
                case EnumPresetRecordStatus.New:
                // New and NewEditing share one colour, and a new SolidColorBrush is built on every
                // call rather than reused.
                case EnumPresetRecordStatus.NewEditing:
                    {
                        // 水色
                        return (new SolidColorBrush(Color.FromRgb(0xC0, 0xff, 0xff)));
                    }
                // 編集中の場合
                case EnumPresetRecordStatus.EntryEditing:
                    {
                        // 赤色
                        return (new SolidColorBrush(Color.FromRgb(0xFF, 0xC0, 0xC0)));
                    }
                // 通常（編集しておらず、レイアウトが決まっていない）の場合
                case EnumPresetRecordStatus.Entry:
                // Entry and any enum value not named above both fall through to the transparent
                // brush.
                default:
                    {
                        return (oDefaultBrush);
                    }
            }
        }

        /// <summary>
        /// 背景色をプリセットレコードステータスに変換する処理はサポートしていない
        /// </summary>
        /// <param name="value">コンバートするコントロールに設定しているバインディングソースの値</param>
        /// <param name="targetType">ターゲットの型</param>
        /// <param name="parameter">使用されていない</param>
        /// <param name="culture">使用されていない</param>
        /// <returns>ソースの値</returns>
        public
        object                      ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Because this throws NotSupportedException, any binding that uses this converter must
            // stay one-way.
            throw new System.NotSupportedException();
        }
    }
}
