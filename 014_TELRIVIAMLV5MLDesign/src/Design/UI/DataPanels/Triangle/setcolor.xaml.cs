/*
 * Colour panel for a triangle item that edits its line colour and background colour through two
 * colour controls. Setting MyData replaces the DataContext and reinitialises both controls: they
 * get localized headers, focus handlers and the triangle's colour data. When the data's
 * VariableName or VariableNumber changes, each colour's variable number is resolved again through
 * the variable manager. Focus changes on either control update the shared description area, and
 * losing focus clears it.
 */
namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Triangle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 色パネル
    /// </summary>
    public partial class SetColor : PanelContentBase
    {
        #region 構築
        /// <summary>
        /// Resource keys for the localized group headers, looked up through GetString.
        /// </summary>
        private class Const
        {
            internal struct BackGroundColor
            {
                internal const string Header = "BackGroundColor.Header";
            }
            internal struct LineColor
            {
                internal const string Header = "LineColor.Header";
            }
        }
        #endregion
        #region メンバー
        /// <summary>
        /// Parent panel, used only to clear the description when no colour control has focus.
        /// </summary>
        private Panel m_oParentPanel = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oParentPanel">親パネル</param>
        public SetColor(Panel oParentPanel)
            : base(oParentPanel)
        {
            InitializeComponent();
            m_oParentPanel = oParentPanel;
        } 
        #endregion

        #region プロパティー
        /// <summary>
        /// 表示するデータを設定及び取得
        /// </summary>
        public Common.Design.Data.Triangle MyData
        {
            get
            {
                // Returns null if the DataContext is not a triangle, and ShowInitial and
                // UpdateColorVariable would then fail on MyData.
                return this.DataContext as Common.Design.Data.Triangle;
            }
            set
            {
                this.DataContext = value;
                // Each assignment reinitialises the colour controls, so setting the same data
                // again also refreshes them.
                ShowInitial();
            }
        }
        #endregion

        #region オーバーライド メソッド
        /// <summary>
        /// 操作対象となるプロパティが変更した場合の処理を記述
        /// </summary>
        /// <param name="sPropertyName">対象のプロパティの名称</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            //「元に戻す」、「やり直す」の対応により、
            //イベント処理を変更するが、処理内容は元のままなのでここで処理する。
            if (sPropertyName == "VariableName" || sPropertyName == "VariableNumber")
            {
                this.UpdateColorVariable();
            }
        }
        #endregion

        #region プライベート メソッド
        /// <summary>
        /// 表示の初期化
        /// </summary>
        private void ShowInitial()
        {
            // Before initialization the named child controls may not exist yet, so nothing is set
            // up.
            if (!IsInitialized)
            {
                return;
            }

            // 色
            lineColor.grpColorUnit.Header = GetString(Const.LineColor.Header);
            backGroundColor.grpColorUnit.Header = GetString(Const.BackGroundColor.Header);

            // Removing the handler before adding it keeps exactly one subscription, however often
            // MyData is set.
            lineColor.ChangedFocus -= this.ChangedFocus;
            lineColor.ChangedFocus += this.ChangedFocus;
            backGroundColor.ChangedFocus -= this.ChangedFocus;
            backGroundColor.ChangedFocus += this.ChangedFocus;

            lineColor.Initialize(this.MyData.LineColor);
            backGroundColor.Initialize(this.MyData.BackGroundColor);
        }

        /// <summary>
        /// 線色背景色の値を更新
        /// </summary>
        private void UpdateColorVariable()
        {
            Common.Variable.Data.VariableItem oItem = null;

            {
                // Looks up the variable item for the line colour's reference and number.
                oItem = Manager.Variable.GetVariableItem(this.MyData.LineColor.VariableReference, this.MyData.LineColor.VariableNumber);
                if (oItem == null)
                {
                    // When no item matches, a clone with Number reset to 0 is assigned instead of
                    // changing the existing instance. For example, a number of 5 that no longer
                    // resolves becomes a new object with Number 0.
                    Common.Variable.Data.VariableNumber oVariable = this.MyData.LineColor.VariableNumber.Clone() as Common.Variable.Data.VariableNumber;
                    oVariable.Number = 0;
                    this.MyData.LineColor.VariableNumber = oVariable;
                }
                else
                {
                    // When an item is found, the colour takes the item's own Number.
                    this.MyData.LineColor.VariableNumber = oItem.Number;
                }
            }

            {
                // The background colour goes through the same lookup-or-reset steps as the line
                // colour.
                oItem = Manager.Variable.GetVariableItem(this.MyData.BackGroundColor.VariableReference, this.MyData.BackGroundColor.VariableNumber);
                if (oItem == null)
                {
                    Common.Variable.Data.VariableNumber oVariable = this.MyData.BackGroundColor.VariableNumber.Clone() as Common.Variable.Data.VariableNumber;
                    oVariable.Number = 0;
                    this.MyData.BackGroundColor.VariableNumber = oVariable;
                }
                else
                {
                    this.MyData.BackGroundColor.VariableNumber = oItem.Number;
                }
            }
        }

        /// <summary>
        /// フォーカス変更時の処理
        /// </summary>
        /// <param name="oSetColorBase">対象コントロール</param>
        private void ChangedFocus(SetColorBase oSetColorBase)
        {
            if (oSetColorBase != null)
            {
                string sTitle = string.Empty;
                string sDescription = string.Empty;

                // The control is matched by reference. If it is neither colour control, empty
                // title and description strings are shown.
                if (backGroundColor == oSetColorBase)
                {
                    // The control's Title and Description are format strings; the localized header
                    // fills their {0} placeholder.
                    sTitle = string.Format(this.backGroundColor.Title, GetString(Const.BackGroundColor.Header));
                    sDescription = string.Format(this.backGroundColor.Description, GetString(Const.BackGroundColor.Header));
                }
                else if (lineColor == oSetColorBase)
                {
                    sTitle = string.Format(this.lineColor.Title, GetString(Const.LineColor.Header));
                    sDescription = string.Format(this.lineColor.Description, GetString(Const.LineColor.Header));
                }

                m_oPanel.ShowDescription(sTitle, sDescription);
            }
            else
            {
                // A null control means focus left the colour controls, so the parent shows its
                // default description.
                m_oParentPanel.ShowDescription();
            }
        } 
        #endregion
    }
}
