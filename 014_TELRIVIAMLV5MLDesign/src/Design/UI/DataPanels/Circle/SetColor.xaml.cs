/*
 * Provides the color section for the circle panel. It binds the edited circle as its data context
 * and drives two color editors, one for the line color and one for the fill color. Assigning
 * MyData sets the headers, hooks focus events and initializes both editors from the circle's color
 * settings. When the circle reports a change to VariableName or VariableNumber, both colors'
 * variable numbers are refreshed from a variable lookup, falling back to 0 when nothing is found.
 * Focus changes in either editor show a matching description on the panel.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Circle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetColor.xaml の相互作用ロジック
    /// </summary>
    public partial class SetColor : PanelContentBase
    {
        /// <summary>
        /// 親クラスを設定します。
        /// </summary>
        Panel m_oParentPanel = null;

        /// <summary>
        /// 文言テーブルのキー値を格納します。
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 枠線色のキー値を格納します。
            /// </summary>
            public struct LineColor
            {
                /// <summary>
                /// String-table key; the same text serves as the group header and as the argument
                /// formatted into this editor's focus description.
                /// </summary>
                public const string Header = "LineColor.Header";
            }

            /// <summary>
            /// 塗りつぶし色のキー値を格納します。
            /// </summary>
            public struct BackGroundColor
            {
                public const string Header = "BackGroundColor.Header";
            }
        }

        /// <summary>
        /// 色編集画面クラス初期化
        /// </summary>
        public SetColor(Panel oParentPanel)
            : base(oParentPanel)
        {
            // Must run before MyData is used, since ShowInitial does nothing until the control
            // reports itself initialized.
            InitializeComponent();

            m_oParentPanel = oParentPanel;
        }

        /// <summary>
        /// データ設定画面の表示・設定を行います。
        /// </summary>
        /// <remarks>
        /// 処理概要：
        /// 1.編集対象クラスへのその他クラスからの参照を作成(プロパティ変更通知登録など)
        /// 2.各種表示オブジェクトに値を設定
        /// </remarks>
        public Common.Design.Data.Circle MyData
        {
            get
            {
                return this.DataContext as Common.Design.Data.Circle;
            }
            set
            {
                // The data context doubles as storage: the getter reads it back, so MyData is null
                // whenever DataContext does not hold a circle.
                this.DataContext = value;

                ShowInitial();
            }
        }

        /// <summary>
        /// UI初期化
        /// </summary>
        private void ShowInitial()
        {
            // Before initialization, setting MyData only stores the data context; headers,
            // handlers and editor values are not set.
            if (!this.IsInitialized)
            {
                return;
            }

            #region 初期化
            //タイトル
            this.lineColor.grpColorUnit.Header = this.GetString(Const.LineColor.Header);
            this.backGroundColor.grpColorUnit.Header = this.GetString(Const.BackGroundColor.Header);

            //編集開始・終了通知
            this.lineColor.ChangedFocus -= ChangedFocus;
            // Removing before adding keeps one handler per editor, even though every MyData
            // assignment runs this code again.
            this.lineColor.ChangedFocus += ChangedFocus;

            this.backGroundColor.ChangedFocus -= ChangedFocus;
            this.backGroundColor.ChangedFocus += ChangedFocus;
            #endregion

            #region 各データ設定

            // Each editor is initialized from the current circle's own color object.
            this.lineColor.Initialize(this.MyData.LineColor);

            this.backGroundColor.Initialize(this.MyData.BackGroundColor);
            #endregion
        }

        /// <summary>
        /// データ更新時の処理
        /// </summary>
        /// <remarks>
        /// プロパティ名で処理分岐
        /// </remarks>
        /// <param name="sPropertyName">対象プロパティ名</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            switch (sPropertyName)
            {
                // Only these two names trigger a refresh; any other property name is ignored.
                case "VariableName":
                case "VariableNumber":

                    UpdateColorVariable();

                    break;
            }
        }

        /// <summary>
        /// 色設定している変数の更新
        /// </summary>
        private void UpdateColorVariable()
        {
            var oColorVariable = Manager.Variable.GetVariableItem(this.MyData.LineColor.VariableReference, this.MyData.LineColor.VariableNumber);
            // A null result means no variable item matches this color's reference and number.
            if (oColorVariable == null)
            {
                //未選択は数値0
                var oVariableNumber = this.MyData.LineColor.VariableNumber.Clone() as Common.Variable.Data.VariableNumber;
                oVariableNumber.Number = 0;
                this.MyData.LineColor.VariableNumber = oVariableNumber;
            }
            else
            {
                // When an item is found, its own number replaces the stored one.
                this.MyData.LineColor.VariableNumber = oColorVariable.Number;
            }

            // The fill color follows the same rule as the line color.
            oColorVariable = Manager.Variable.GetVariableItem(this.MyData.BackGroundColor.VariableReference, this.MyData.BackGroundColor.VariableNumber);
            if (oColorVariable == null)
            {
                //未選択は数値0
                var oVariableNumber = this.MyData.BackGroundColor.VariableNumber.Clone() as Common.Variable.Data.VariableNumber;
                oVariableNumber.Number = 0;
                this.MyData.BackGroundColor.VariableNumber = oVariableNumber;
            }
            else
            {
                this.MyData.BackGroundColor.VariableNumber = oColorVariable.Number;
            }
        }

        private void ChangedFocus(SetColorBase oSetColorBase)
        {
            // A null argument means neither editor has focus, so the panel's default description
            // is shown.
            if (oSetColorBase != null)
            {
                string sTitle = string.Empty;
                string sDescription = string.Empty;

                // Title and Description are format strings that receive the localized header; if
                // the sender matches neither editor, both strings stay empty.
                if (this.backGroundColor == oSetColorBase)
                {
                    sTitle = string.Format(this.backGroundColor.Title, this.GetString(Const.BackGroundColor.Header));
                    sDescription = string.Format(this.backGroundColor.Description, this.GetString(Const.BackGroundColor.Header));
                }
                else if (this.lineColor == oSetColorBase)
                {
                    sTitle = string.Format(this.lineColor.Title, this.GetString(Const.LineColor.Header));
                    sDescription = string.Format(this.lineColor.Description, this.GetString(Const.LineColor.Header));
                }

                base.m_oPanel.ShowDescription(sTitle, sDescription);
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }

    }
}
