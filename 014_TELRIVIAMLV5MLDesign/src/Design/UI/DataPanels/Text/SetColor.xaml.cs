/*
 * Colour tab of the text panel, editing three colours of a Text object: text, background and line,
 * each in its own SetColorBase control. Assigning MyData sets the DataContext and runs
 * ShowInitial, which labels the three groups, hooks their focus events and initializes each one
 * from the matching colour data. When Panel forwards a change of VariableName or VariableNumber,
 * UpdateColorVariable looks up each colour's variable again. A focus change shows a title and
 * description for the focused group in the right column, or the panel's default text when no group
 * is focused.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Text
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    //=================================================================================================================
    /// <summary>
    /// 文字の色を設定するパネルです。
    /// </summary>
    public partial class SetColor : PanelContentBase, IComponentConnector
    {
        //-------------------------------------------------------------------------------------------------------------
        #region メンバー変数

        private class Const
        {
            /// <summary>
            /// Resource keys for each group's header; the same header text is also formatted into
            /// that group's title and description.
            /// </summary>
            public struct TextColor
            {
                public const string Header = "TextColor.Header";
            }

            public struct BackGroundColor
            {
                public const string Header = "BackGroundColor.Header";
            }

            public struct LineColor
            {
                public const string Header = "LineColor.Header";
            }
        }

        private Panel m_oParentPanel;

        #endregion
        #region プロパティ

        /// <summary>
        /// 現在のデータを取得および設定します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Text MyData
        {
            get
            {
                // Null when no Text has been assigned, because the cast gives null for any other
                // DataContext.
                return this.DataContext as TELRIVIA.MLV5.Common.Design.Data.Text;
            }
            set
            {
                this.DataContext = value;
                // Every assignment initializes the three colour controls again from the new
                // object.
                this.ShowInitial();
            }
        }

        #endregion
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親パネル</param>
        public SetColor(Panel oParentPanel)
            : base(oParentPanel)
        {
            this.InitializeComponent();

            m_oParentPanel = oParentPanel;
        }

        #endregion
        #region イベントハンドラ(オーバーライド メソッドは除く)
        /// <summary>
        /// ビジネスオブジェクの属性項目の内容に書き換えが発生した時に呼ばれます。
        /// </summary>
        /// <param name="sPropertyName">属性項目名</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Only these two property names cause the three colour variables to be looked up
            // again; every other name is ignored.
            switch (sPropertyName)
            {
                //---------------------
                // 可変NOの更新
                //---------------------
                case "VariableName":
                case "VariableNumber":
                    //----------------
                    // 可変変更
                    //----------------
                    this.UpdateColorVariable();
                    break;
            }
        }

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// 初期表示情報のセットを行います。
        /// </summary>
        private void ShowInitial()
        {
            // Returns early until WPF has finished initializing the control, so nothing is shown
            // or hooked before that.
            if (this.IsInitialized == false) return;

            //------------------
            // ヘッダー
            //------------------
            this.foreGroundColor.grpColorUnit.Header = base.GetString(Const.TextColor.Header);
            this.backGroundColor.grpColorUnit.Header = base.GetString(Const.BackGroundColor.Header);
            this.lineColor.grpColorUnit.Header = base.GetString(Const.LineColor.Header);

            //------------------
            // イベントハンドラ登録
            //------------------
            this.foreGroundColor.ChangedFocus -= new SetColorBase.ChangedFocusDelegate(this.ChangedFocus);
            // Removing the handler before adding it keeps exactly one subscription per control,
            // even though ShowInitial runs on every MyData assignment.
            this.foreGroundColor.ChangedFocus += new SetColorBase.ChangedFocusDelegate(this.ChangedFocus);
            this.backGroundColor.ChangedFocus -= new SetColorBase.ChangedFocusDelegate(this.ChangedFocus);
            this.backGroundColor.ChangedFocus += new SetColorBase.ChangedFocusDelegate(this.ChangedFocus);
            this.lineColor.ChangedFocus -= new SetColorBase.ChangedFocusDelegate(this.ChangedFocus);
            this.lineColor.ChangedFocus += new SetColorBase.ChangedFocusDelegate(this.ChangedFocus);


            //------------------
            // 色関連
            //------------------
            this.foreGroundColor.Initialize(this.MyData.ForeGroundColor);
            // Each group takes the colour object of the same role from the current Text, so MyData
            // must be non-null at this point.
            this.backGroundColor.Initialize(this.MyData.BackGroundColor);
            this.lineColor.Initialize(this.MyData.LineColor);
        }


        /// <summary>
        /// 可変データ変更時、ビジネスオブジェクトの可変変数名、可変番号を更新します。
        /// </summary>
        private void UpdateColorVariable()
        {
            // 可変データ
            VariableItem oVariableItem = null;
            // Shared by the three blocks below, which repeat the same steps for text, background
            // and line colour.
            VariableNumber oVarNumber = null;

            //------------------
            // 文字色 
            //------------------
            oVariableItem = Manager.Variable.GetVariableItem(this.MyData.ForeGroundColor.VariableReference, this.MyData.ForeGroundColor.VariableNumber);

            // 通常項目を見つけ出せなかったらデータを初期化
            if (oVariableItem == null)
            {
                // No item matches this colour's reference and number, so a clone with Number 0 is
                // assigned instead of changing the existing VariableNumber in place; for example,
                // number 5 with no match becomes a copy numbered 0.
                oVarNumber = this.MyData.ForeGroundColor.VariableNumber.Clone() as VariableNumber;
                oVarNumber.Number = 0;
                this.MyData.ForeGroundColor.VariableNumber = oVarNumber;
            }
            else
            {
                // A match replaces the stored number with the item's own Number.
                this.MyData.ForeGroundColor.VariableNumber = oVariableItem.Number;
            }

            //------------------
            // 背景色 
            //------------------
            oVariableItem = Manager.Variable.GetVariableItem(this.MyData.BackGroundColor.VariableReference, this.MyData.BackGroundColor.VariableNumber);

            // 通常項目を見つけ出せなかったらデータを初期化
            if (oVariableItem == null)
            {
                oVarNumber = this.MyData.BackGroundColor.VariableNumber.Clone() as VariableNumber;
                oVarNumber.Number = 0;
                this.MyData.BackGroundColor.VariableNumber = oVarNumber;
            }
            else
            {
                this.MyData.BackGroundColor.VariableNumber = oVariableItem.Number;
            }

            //------------------
            // 線色 
            //------------------
            oVariableItem = Manager.Variable.GetVariableItem(this.MyData.LineColor.VariableReference, this.MyData.LineColor.VariableNumber);

            // 通常項目を見つけ出せなかったらデータを初期化
            if (oVariableItem == null)
            {
                // Same rule for line colour: no match resets the number to 0 through a clone.
                oVarNumber = this.MyData.LineColor.VariableNumber.Clone() as VariableNumber;
                oVarNumber.Number = 0;
                this.MyData.LineColor.VariableNumber = oVarNumber;
            }
            else
            {
                this.MyData.LineColor.VariableNumber = oVariableItem.Number;
            }
        }

        /// <summary>
        /// SetColorBaseがクリックされたときに、 そのSetColorBaseの説明文を右カラムに反映させます。
        /// </summary>
        /// <param name="oSetColorBase">対象の色設定</param>
        private void ChangedFocus(SetColorBase oSetColorBase)
        {
            // A null argument means no group has focus, so the panel's default description is
            // shown instead.
            if (oSetColorBase != null)
            {
                string title = string.Empty;
                string description = string.Empty;
                // Reference comparison finds which group raised the event; that group's Title and
                // Description are used as format strings, with the group's header text as the
                // single argument.
                if (this.foreGroundColor == oSetColorBase)
                {
                    title = string.Format(this.foreGroundColor.Title, base.GetString(Const.TextColor.Header));
                    description = string.Format(this.foreGroundColor.Description, base.GetString(Const.TextColor.Header));
                }
                else if (this.backGroundColor == oSetColorBase)
                {
                    title = string.Format(this.backGroundColor.Title, base.GetString(Const.BackGroundColor.Header));
                    description = string.Format(this.backGroundColor.Description, base.GetString(Const.BackGroundColor.Header));
                }
                else if (this.lineColor == oSetColorBase)
                {
                    title = string.Format(this.lineColor.Title, base.GetString(Const.LineColor.Header));
                    description = string.Format(this.lineColor.Description, base.GetString(Const.LineColor.Header));
                }
                m_oPanel.ShowDescription(title, description);
            }
            else
            {
                // Falls back to the parent Panel's default title and text, which come from the
                // basic tab's resources.
                m_oParentPanel.ShowDescription();
            }

        }


        #endregion
    }
}
