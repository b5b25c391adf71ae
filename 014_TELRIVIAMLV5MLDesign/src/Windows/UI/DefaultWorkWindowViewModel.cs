/*
 * View model for the default work window: it builds the full set of ribbon commands (edit,
 * arrange, rotate, layer order, input-area move, zoom, display item, unit and angle) and registers
 * each in base.Commands. Every command is wired to the same Execute and CanExecute pair.
 * CanExecute returns false and Execute has an empty body, so all of these commands report
 * themselves as not executable. Only PasteHereCommand is declared here, as a dependency property;
 * the other command properties are inherited.
 */
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Windows.UI
{
    /// <summary>
    /// ビューモデル:デフォルトワークウィンドウ
    /// </summary>
    public class DefaultWorkWindowViewModel : WorkWindowViewModelBase
    {
        #region 依存定義プロパティ

        /// <summary>
        /// 貼り付けコマンドのDependencyPropertyを定義
        /// </summary>
        /// <remarks>ここで定義した依存定義プロパティの場合は解放不要となる</remarks>
        public static readonly DependencyProperty PasteHereCommandProperty = DependencyProperty.Register("PasteHereCommand", typeof(RibbonCommand), typeof(DefaultWorkWindowViewModel));

        /// <summary>
        /// ここに貼り付けコマンド
        /// </summary>
        public RibbonCommand PasteHereCommand
        {
            // Reads the dependency property. Until a value is set it returns the registered
            // default, which is null because Register is given no metadata.
            get { return (RibbonCommand)GetValue(PasteHereCommandProperty); }
            // Set once in the constructor. Going through SetValue lets bindings on the property
            // observe the new command.
            set { SetValue(PasteHereCommandProperty, value); }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DefaultWorkWindowViewModel()
            : base()
        {
            //切り取り
            CutCommand = new RibbonCommand(Execute, CanExecute);
            // Every command follows the same two steps: assign it to its property, then add the
            // same instance to base.Commands. A command created without the Add call is left out
            // of that collection.
            base.Commands.Add(CutCommand);
            //コピー
            CopyCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(CopyCommand);
            //貼り付け
            PasteCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(PasteCommand);
            //ここに貼り付け
            PasteHereCommand = new RibbonCommand(Execute, CanExecute);
            // PasteHereCommand is the only command here backed by the dependency property declared
            // above. The other properties are inherited from the base view model.
            base.Commands.Add(PasteHereCommand);
            //削除
            DeleteCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(DeleteCommand);
            //すべて選択
            SelectAllCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(SelectAllCommand);
            //整列
            ArrangeLocationCommand = new RibbonCommand(Execute, CanExecute);
            // Like every other command here, this one is bound to the shared Execute and
            // CanExecute, so nothing distinguishes the arrange items from each other when they
            // run.
            base.Commands.Add(ArrangeLocationCommand);
            //左揃え
            ArrangeAlignLeftCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignLeftCommand);
            //右揃え
            ArrangeAlignRightCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignRightCommand);
            //左右中央揃え
            ArrangeAlignCenterCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignCenterCommand);
            //横方向配置
            ArrangeAlignHorizontalEvenCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignHorizontalEvenCommand);
            //上揃え
            ArrangeAlignTopCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignTopCommand);
            //下揃え
            ArrangeAlignBottomCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignBottomCommand);
            //上下中央揃え
            ArrangeAlignMiddleCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignMiddleCommand);
            //縦方向配置
            ArrangeAlignVerticalEventCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeAlignVerticalEventCommand);
            //回転
            ArrangeRotateCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeRotateCommand);
            //時計回り90°
            ArrangeRotateRight90Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeRotateRight90Command);
            //反時計回り90°
            ArrangeRotateLeft90Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeRotateLeft90Command);
            //180°
            ArrangeRotate180Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeRotate180Command);
            //Z順
            SendToZOrderCommand = new RibbonCommand(Execute, CanExecute);
            // Layer-order commands: parent-level and single-step variants are created for both the
            // top and the bottom, each with the same handlers.
            base.Commands.Add(SendToZOrderCommand);
            //最前面
            SendToTopLayerParentCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(SendToTopLayerParentCommand);
            //上に移動
            SendToTopLayerCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(SendToTopLayerCommand);
            //前面に移動
            SendToFrontLayerCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(SendToFrontLayerCommand);
            //最背面
            SendToLowestLayerParentCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(SendToLowestLayerParentCommand);
            //下に移動
            SendToLowestLayerCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(SendToLowestLayerCommand);
            //背面に移動
            SendToBackLayerCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(SendToBackLayerCommand);
            //入力域配置
            //明細に移動
            ArrangeInpMoveToRowCommand = new RibbonCommand(Execute, CanExecute);
            // The two input-area move commands sit under their own comment but are built exactly
            // like the rest.
            base.Commands.Add(ArrangeInpMoveToRowCommand);
            //ヘッダに移動
            ArrangeInpMoveToHeaderCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ArrangeInpMoveToHeaderCommand);

            //表示倍率
            ZoomUpCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ZoomUpCommand);
            ZoomDownCommand = new RibbonCommand(Execute, CanExecute);
            // Zoom up and down are followed by the fixed 150 to 50 percent commands. The
            // percentages appear only in names and comments, since no value is supplied when a
            // command is created.
            base.Commands.Add(ZoomDownCommand);
            //150%
            Zoom150Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(Zoom150Command);
            //125%
            Zoom125Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(Zoom125Command);
            //100%
            Zoom100Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(Zoom100Command);
            //75%
            Zoom75Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(Zoom75Command);
            //50%
            Zoom50Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(Zoom50Command);
            //書式設定サイズ
            ZoomDispSizeCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ZoomDispSizeCommand);
            //表示倍率を指定する
            ZoomSpecifiedCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ZoomSpecifiedCommand);
            //選択オブジェクトを拡大
            ZoomObjectCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(ZoomObjectCommand);

            //帳票編集表示項目
            DesignDispItemCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(DesignDispItemCommand);

            //帳票設計画面単位
            DesignUnitExCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(DesignUnitExCommand);
            //表示角度
            DesignAngleCommand = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(DesignAngleCommand);
            //0°
            DesignAngle0Command = new RibbonCommand(Execute, CanExecute);
            // The fixed angles 0, 90, 180 and 270 each get a separate command, apart from the
            // DesignAngleCommand created just before.
            base.Commands.Add(DesignAngle0Command);
            //90°
            DesignAngle90Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(DesignAngle90Command);
            //180°
            DesignAngle180Command = new RibbonCommand(Execute, CanExecute);
            base.Commands.Add(DesignAngle180Command);
            //270°
            DesignAngle270Command = new RibbonCommand(Execute, CanExecute);
            // The last command added. After this, base.Commands holds the commands in the order
            // they were added, from cut through the 270° angle.
            base.Commands.Add(DesignAngle270Command);
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コマンドの実行を許可するかどうかを決定するメソッドです
        /// </summary>
        /// <returns>このコマンドを実行できる場合は true。それ以外の場合は false</returns>
        public bool CanExecute()
        {
            // Returns false for every command: CanExecute takes no parameter and cannot tell them
            // apart. Execute likewise ignores its parameter and has an empty body.
            return false;
        }

        /// <summary>
        /// コマンドの実行するメソッドです
        /// </summary>
        /// <param name="oParameter">コマンドに渡されたパラメーターです。コマンドがパラメーターを必要としない場合、このオブジェクトを null に設定できます</param>
        public void Execute(object oParameter)
        {

        }
        #endregion
    }
}
