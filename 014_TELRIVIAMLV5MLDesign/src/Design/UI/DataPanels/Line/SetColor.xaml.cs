/*
 * Line colour editor panel. Assigning MyData sets the DataContext and, once the control is
 * initialized, feeds the line's LineColor into the lineColor control under a localized header.
 * Focus changes in that control show a formatted title and description on the owning panels, or
 * clear them when focus leaves. Changes to the bound variable name or number look the variable up
 * again and keep LineColor's variable number in step with the result.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Line
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetColor.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetColor : PanelContentBase
    {
        #region ● 디자인
        private Panel m_oParentPanel;

        public SetColor(Panel oParentPanel) : base(oParentPanel)
        {
            InitializeComponent();
            m_oParentPanel = oParentPanel;

        }
        #endregion
        #region ● 속성
        public TELRIVIA.MLV5.Common.Design.Data.Line MyData
        {
            // Null when the DataContext is not a Line.
            get => DataContext as TELRIVIA.MLV5.Common.Design.Data.Line;
            set
            {
                DataContext = value;
                ShowInitial();
            }
        }
        #endregion
        #region ● 오버라이드 함수
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            switch (sPropertyName)
            {
                case "VariableName":
                case "VariableNumber":
                    {
                        UpdateColorVariable();
                    }
                    break;
            }
        }
        #endregion
        #region ● 함수
        void ShowInitial()
        {
            // While IsInitialized is false, the setup is skipped.
            if (false == IsInitialized)
                return;

            lineColor.grpColorUnit.Header = GetString("LineColor.Header");

            // Unsubscribing first keeps repeated MyData assignments from attaching the handler
            // more than once.
            lineColor.ChangedFocus -= ChangedFocus;
            lineColor.ChangedFocus += ChangedFocus;
            lineColor.Initialize(MyData.LineColor);
        }

        void UpdateColorVariable()
        {
            // The lookup uses the colour's variable reference and number. On a hit, the found
            // item's Number is stored. Otherwise a clone of the current VariableNumber, with
            // Number set to 0, is assigned instead.
            var oItem = Manager.Variable.GetVariableItem(MyData.LineColor.VariableReference, MyData.LineColor.VariableNumber);
            if (null != oItem)
                MyData.LineColor.VariableNumber = oItem.Number;
            else
            {
                var oNumber = MyData.LineColor.VariableNumber.Clone() as TELRIVIA.MLV5.Common.Variable.Data.VariableNumber;
                oNumber.Number = 0;
                MyData.LineColor.VariableNumber = oNumber;
            }
        }

        void ChangedFocus(SetColorBase oSetColorBase)
        {
            // A null control means focus has left the colour control, so the parent's description
            // is cleared. Title and Description are format templates filled with the localized
            // header, and a control other than lineColor gets empty text.
            if (null != oSetColorBase)
            {
                string sTitle = string.Empty;
                string sDescription = string.Empty;

                if (lineColor == oSetColorBase)
                {
                    sTitle = string.Format(lineColor.Title, GetString("LineColor.Header"));
                    sDescription = string.Format(lineColor.Description, GetString("LineColor.Header"));
                }

                m_oPanel.ShowDescription(sTitle, sDescription);
            }
            else
                m_oParentPanel.ShowDescription();
        }
        #endregion
        #region  ● 구조체    
        class Const
        {
            public struct LineColor
            {
                public const string Header = "LineColor.Header";
            }
        }
        #endregion
    }
}
