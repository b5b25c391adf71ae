using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.EditStrategy;
using DevExpress.Xpf.Editors.Helpers;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// テキストのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした TextEditStrategy
    /// </summary>
    public class CustomSimpleTextEditStrategy : TextEditStrategy
    {
#pragma warning disable 1591
        public CustomSimpleTextEditStrategy(TextEditBase Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// データモデルと表示を一致させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// コンボボックスのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした ComboBoxEditStrategy
    /// </summary>
    public class CustomComboBoxEditStrategy : ComboBoxEditStrategy
    {
#pragma warning disable 1591
        public CustomComboBoxEditStrategy(ComboBoxEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// データモデルと表示を一致させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// スピンエディットのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした SpinEditStrategy
    /// </summary>
    public class CustomSpinEditStrategy : SpinEditStrategy
    {
#pragma warning disable 1591
        public CustomSpinEditStrategy(SpinEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// データモデルと表示を一致させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// ボタンエディットのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした ButtonEditStrategy
    /// </summary>
    public class CustomButtonEditStrategy : ButtonEditStrategy
    {
#pragma warning disable 1591
        public CustomButtonEditStrategy(ButtonEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// データモデルと表示を一致させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// ポップアップベースエディットのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした PopupBaseEditStrategy
    /// </summary>
    public class CustomPopupBaseEditStrategy : PopupBaseEditStrategy
    {
#pragma warning disable 1591
        public CustomPopupBaseEditStrategy(PopupBaseEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// データモデルと表示を一致させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// カラー選択エディットのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした PopupColorEdit
    /// </summary>
    public class CustomPopupColorEditStrategy : PopupColorEditStrategy
    {
#pragma warning disable 1591
        public CustomPopupColorEditStrategy(PopupColorEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// データモデルと表示を一致させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// テキストマスクエディットのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした TextEditStrategy
    /// </summary>
    public class CustomMaskTextEditStrategy : TextEditStrategy
    {
#pragma warning disable 1591
        public CustomMaskTextEditStrategy(TextEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// フォーカスが外れた時に、表示文字を確定させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// テキストマスク&ボタンエディットのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした ButtonEditStrategy
    /// </summary>
    public class CustomButtonEditMaskStrategy : ButtonEditStrategy
    {
#pragma warning disable 1591
        public CustomButtonEditMaskStrategy(ButtonEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// フォーカスが外れた時に、表示文字を確定させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }

    /// <summary>
    /// ポップアップベース＆マスクエディットのオートマスク機能
    ///   フォーカスが外れた時に表示値を元に戻す機能を無効にした PopupBaseEditMaskStrategy
    /// </summary>
    public class CustomPopupBaseEditMaskStrategy : PopupBaseEditStrategy
    {
#pragma warning disable 1591
        public CustomPopupBaseEditMaskStrategy(PopupBaseEdit Editor)
            : base(Editor)
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// 表示Textを制御する
        /// フォーカスが外れた時に、表示文字を確定させる
        /// </summary>
        /// <returns> True  正常に表示できた
        ///           False 表示できなかった
        ///           Null  状態により、動作を継続せずに終了した</returns>
        protected override bool? RestoreDisplayText()
        {
            // 入力エラーがある時は、ターゲットの値を表示しない
            if (Editor.HasValidationError) return false;
            return base.RestoreDisplayText();
        }
    }
}
