/*
 * Holds the numeric key input helper's view and view model, and replays keyboard or text input
 * into WPF for it. Constructing an instance sets Manager.NumericKey to this instance, so each
 * later construction replaces the earlier one there. Each ExecuteInput overload checks its
 * arguments and builds a key or text composition event argument carrying the given routed event.
 * It then passes that argument to InputManager.Current.ProcessInput, which sends it through the
 * normal WPF input pipeline. CreateUIElement is an empty virtual hook for derived classes.
 */
namespace TELRIVIA.MLV5.Common.NumericKey
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using TELRIVIA.MLV5.Common.NumericKey.UI.View;

    /// <summary>
    /// MLV5の数値キー入力補助機能の操作を管理するクラスの基本実装を提供します。
    /// </summary>
    public class ManagerBase : CommonManagerBase
    {
        #region プロパティ

        /// <summary>
        /// このクラスの数値キー入力補助画面ビューを取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスの数値キー入力補助画面ビュー。
        /// </value>
        public NumericKeyView NumericKeyView { get; set; }

        /// <summary>
        /// このクラスの数値キー入力補助画面ビューのビューモデルを取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスの数値キー入力補助画面ビューのビューモデル
        /// </value>
        public NumericKeyViewModel ViewModel { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ManagerBaseクラスのデフォルトのコンストラクタです。
        /// </summary>
        public ManagerBase()
            : base()
        {
            //NumericKey管理クラスのプロパティに設定
            Manager.NumericKey = this;

            return;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 数値キー入力補助機能に必要なインスタンスを生成します。
        /// </summary>
        public virtual void CreateUIElement()
        {
            // Does nothing here. Derived classes override it to build the view and view model, and
            // this base type creates no elements.
            return;
        }

        /// <summary>
        /// 指定のビューの入力動作を行います。
        /// </summary>
        /// <param name="keyboard">入力動作を行うキーボードの TELRIVIA.MLV5.Common.NumericKey.UI.View.NumericKeyView入力動作を行うキーボード を表す KeyboardDevice。</param>
        /// <param name="inputSource">キーボード入力動作を受け取る PresentationSource。通常、この動作を受け取るのは UIElement または ContentElement です。</param>
        /// <param name="key">入力された現在の NumericKeyView浮動小数点入力ボックス</param>
        /// <param name="targetRoutedEvent">入力が発生させる入力場所。</param>
        /// <exception cref="System.ArgumentNullException">引数のいずれかがnull参照（Nothing）。</exception>
        /// <exception cref="System.InvalidOperationException">作成された KeyEventArgsが null。</exception>
        public virtual void ExecuteInput(KeyboardDevice keyboard, PresentationSource inputSource, Key key, RoutedEvent targetRoutedEvent)
        {
            // Every reference argument is checked before any event object is built. A null
            // therefore fails with ArgumentNullException naming the parameter, and no input
            // reaches WPF.
            if (keyboard == null)
            {
                throw new System.ArgumentNullException("keyboard");
            }
            if (inputSource == null)
            {
                throw new System.ArgumentNullException("inputSource");
            }
            if (targetRoutedEvent == null)
            {
                throw new System.ArgumentNullException("targetRoutedEvent");
            }

            // The timestamp is 0 and only the Key is supplied. The RoutedEvent set here, such as
            // Keyboard.KeyDownEvent or Keyboard.KeyUpEvent, decides which key event WPF raises.
            KeyEventArgs args = new KeyEventArgs(keyboard, inputSource, 0, key)
            {
                RoutedEvent = targetRoutedEvent,
            };
            if (args == null)
            {
                throw new System.InvalidOperationException();
            }

            // Processing goes through the InputManager of the calling thread, so the event is
            // routed like keyboard input arriving on that thread.
            InputManager.Current.ProcessInput(args);
        }

        /// <summary>
        /// 指定のビューの入力動作を行います。
        /// </summary>
        /// <param name="keyboard">入力動作を行うキーボードの TELRIVIA.MLV5.Common.NumericKey.UI.View.NumericKeyView入力動作を行うキーボード を表す KeyboardDevice。</param>
        /// <param name="inputManager">作成されるキーボード イベント引数 (KeyboardEventArgs) に使用される入力マネージャー。</param>
        /// <param name="source">キーボード フォーカスを保持している要素。</param>
        /// <param name="targetInput">入力された現在の TELRIVIA.MLV5.Common.NumericKey.UI.View.NumericKeyView浮動小数点入力ボックス</param>
        /// <param name="routedEvent">入力が発生させる入力場所。</param>
        /// <exception cref="System.ArgumentNullException">引数のいずれかがnull参照（Nothing）。</exception>
        /// <exception cref="System.InvalidOperationException">作成された KeyEventArgsが null。</exception>
        public virtual void ExecuteInput(KeyboardDevice keyboard, InputManager inputManager, IInputElement source, string targetInput, RoutedEvent routedEvent)
        {
            if (keyboard == null)
            {
                throw new System.ArgumentNullException("keyboard");
            }
            if (inputManager == null)
            {
                throw new System.ArgumentNullException("inputManager");
            }
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }
            // Unlike the other checks, this one rejects an empty string as well as null, and both
            // throw ArgumentNullException. A composition built here therefore always carries at
            // least one character.
            if (string.IsNullOrEmpty(targetInput))
            {
                throw new System.ArgumentNullException("targetInput");
            }
            if (routedEvent == null)
            {
                throw new System.ArgumentNullException("routedEvent");
            }

            // The inputManager argument is used only for the composition. The event itself is
            // still processed by InputManager.Current further down, not by this argument.
            TextComposition composition = new TextComposition(inputManager, source, targetInput);
            if (composition == null)
            {
                throw new System.InvalidOperationException();
            }

            // The RoutedEvent chosen, such as TextCompositionManager.PreviewTextInputEvent or
            // TextInputEvent, decides whether the text is raised as preview or final text input.
            TextCompositionEventArgs args = new TextCompositionEventArgs(keyboard, composition)
            {
                RoutedEvent = routedEvent
            };
            if (args == null)
            {
                throw new System.InvalidOperationException();
            }

            InputManager.Current.ProcessInput(args);
        }

        /// <summary>
        /// 指定のビューの入力動作を行います。
        /// </summary>
        /// <param name="keyboard">入力動作を行うキーボードの TELRIVIA.MLV5.Common.NumericKey.UI.View.NumericKeyView入力動作を行うキーボード を表す KeyboardDevice。</param>
        /// <param name="textComposition">入力された現在の TELRIVIA.MLV5.Common.NumericKey.UI.View.NumericKeyView浮動小数点入力ボックス</param>
        /// <param name="routedEvent">入力が発生させる入力場所。</param>
        /// <exception cref="System.ArgumentNullException">引数のいずれかがnull参照（Nothing）。</exception>
        /// <exception cref="System.InvalidOperationException">作成された KeyEventArgsが null。</exception>
        public virtual void ExecuteInput(KeyboardDevice keyboard, TextComposition textComposition, RoutedEvent routedEvent)
        {
            if (keyboard == null)
            {
                throw new System.ArgumentNullException("keyboard");
            }
            if (textComposition == null)
            {
                throw new System.ArgumentNullException("textComposition");
            }
            if (routedEvent == null)
            {
                throw new System.ArgumentNullException("routedEvent");
            }

            // Follows the same path as the string overload, but the caller supplies the
            // TextComposition, so its manager, source and text are used exactly as given.
            TextCompositionEventArgs args = new TextCompositionEventArgs(keyboard, textComposition)
            {
                RoutedEvent = routedEvent
            };
            if (args == null)
            {
                throw new System.InvalidOperationException();
            }

            InputManager.Current.ProcessInput(args);
        }

        #endregion
    }
}
