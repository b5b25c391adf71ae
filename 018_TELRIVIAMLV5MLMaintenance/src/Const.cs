/*
 * Holds the WPF colours for the authentication-server status text and the string keys used to look
 * up dialog resources. EvaluationTextTextColor reuses ActivatedTextTextColor, so changing the
 * activated colour also changes the evaluation colour. Each key's value repeats its nesting path
 * in the form Group.Name.
 */
namespace TELRIVIA.MLV5.MLMaintenance {
    using System.Windows.Media;
    /// <summary>
    /// MLV5 の外部変数ファイル
    /// </summary>
    internal static class Const {
        /// <summary>
        /// 認証サーバ接続状態テキストのアクティベート済み色
        /// </summary>
        public static readonly Color ActivatedTextTextColor = new Color {A = 255, R = 0, G = 112, B = 192 };

        /// <summary>
        /// 認証サーバ接続状態テキストの非認証色
        /// </summary>
        public static readonly Color NotActivatedTextTextColor = Colors.Red;

        /// <summary>
        /// 認証サーバ接続状態テキストの評価一時版色
        /// </summary>
        public static readonly Color EvaluationTextTextColor = ActivatedTextTextColor;

        /// <summary>
        /// 認証サーバ接続状態テキストの認証色
        /// </summary>
        public static readonly Color LicensedTextTextColor = Colors.Black;

        /// <summary>
        /// ダイアログのリソースキー（AdminModePassword, PublishPassword, DeviceNo）
        /// </summary>
        public struct ResourceKey {
            public struct Window {
                public const string Title = "Window.Title";
            }
            /// <summary>
            /// Message keys follow the same Group.Name form as Window.Title. For example,
            /// W_NotEntered maps to "MessageBoxText.W_NotEntered".
            /// </summary>
            public struct MessageBoxText {
                public const string W_NotEqual = "MessageBoxText.W_NotEqual";
                public const string W_NotEntered = "MessageBoxText.W_NotEntered";
            }
        }
    }
}
