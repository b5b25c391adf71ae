/*
 * Colour page for a table, bound to TableData. Assigning data labels the line and background
 * colour units, hooks their focus events and initialises them from the source data's colours.
 * Changes to the variable name or number re-sync each colour's variable number with the variable
 * manager. Focus moving between the units shows the matching description, and losing focus clears
 * it through the parent panel.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Table
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public partial class SetColor : PanelContentBase
    {
        /// <summary>
        /// Owning panel, used to clear the description.
        /// </summary>
        private Panel m_oParentPanel;

        public SetColor(Panel oParentPanel) : base(oParentPanel)
        {
            InitializeComponent();
            m_oParentPanel = oParentPanel;
        }

        /// <summary>
        /// The getter returns null when DataContext is not a TableData. The setter reruns
        /// ShowInitial on every assignment.
        /// </summary>
        public TableData MyData
        {
            get
            {
                return base.DataContext as TableData;
            }
            set
            {
                base.DataContext = value;
                ShowInitial();
            }
        }

        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // Only VariableName and VariableNumber matter here; all other property names are
            // ignored.
            if (sPropertyName == "VariableName" || sPropertyName == "VariableNumber")
            {
                UpdateColorVariable();
            }
        }

        private void ShowInitial()
        {
            // Skips the work until the control is initialized, because the colour unit controls
            // are needed below.
            if (!base.IsInitialized)
            {
                return;
            }
            lineColor.grpColorUnit.Header = base.GetString("LineColor.Header");
            backGroundColor.grpColorUnit.Header = base.GetString("BackGroundColor.Header");
            // Removing the handler before adding it keeps repeated data assignments from attaching
            // ChangedFocus more than once.
            lineColor.ChangedFocus -= ChangedFocus;
            lineColor.ChangedFocus += ChangedFocus;
            backGroundColor.ChangedFocus -= ChangedFocus;
            backGroundColor.ChangedFocus += ChangedFocus;
            lineColor.Initialize(MyData.SourceData.LineColor);
            backGroundColor.Initialize(MyData.SourceData.BackGroundColor);
        }

        private void UpdateColorVariable()
        {
            
            // Looks up the line colour's variable item by reference and current number. If none is
            // found, the number becomes a clone of the current one with Number set to 0; otherwise
            // the item's Number is adopted.
            Common.Variable.Data.VariableItem variableItem = Manager.Variable.GetVariableItem(MyData.SourceData.LineColor.VariableReference, MyData.SourceData.LineColor.VariableNumber);
            if(variableItem == null)
            {
               Common.Variable.Data.VariableNumber variableNumber = MyData.SourceData.LineColor.VariableNumber.Clone() as Common.Variable.Data.VariableNumber;
               variableNumber.Number = 0;
               MyData.SourceData.LineColor.VariableNumber =  variableNumber;
            }
            else
            {
                MyData.SourceData.LineColor.VariableNumber = variableItem.Number;
            }
            // The same rule applies to the background colour, independently of the line colour's
            // result.
            variableItem = Manager.Variable.GetVariableItem(MyData.SourceData.BackGroundColor.VariableReference, MyData.SourceData.BackGroundColor.VariableNumber);
            if(variableItem == null)
            {
               Common.Variable.Data.VariableNumber variableNumber = MyData.SourceData.BackGroundColor.VariableNumber.Clone() as Common.Variable.Data.VariableNumber;
               variableNumber.Number = 0;
               MyData.SourceData.BackGroundColor.VariableNumber = variableNumber;
            }   
            else
            {
               MyData.SourceData.BackGroundColor.VariableNumber = variableItem.Number;
            }
        }

        /// <summary>
        /// A null unit means focus left the colour units, which clears the description.
        /// </summary>
        private void ChangedFocus(SetColorBase oSetColorBase)
        {
            if (oSetColorBase != null)
            {
                string sTitle = string.Empty;
                string sDescription = string.Empty;
                if (backGroundColor == oSetColorBase)
                {
                    // The unit's Title and Description are used as format strings, filled with the
                    // localized header for that unit.
                    sTitle = string.Format(backGroundColor.Title, base.GetString("BackGroundColor.Header"));
                    sDescription = string.Format(backGroundColor.Description, base.GetString("BackGroundColor.Header"));
                }
                else if (lineColor == oSetColorBase)
                {
                    sTitle = string.Format(lineColor.Title, base.GetString("LineColor.Header"));
                    sDescription = string.Format(lineColor.Description, base.GetString("LineColor.Header"));
                }
                m_oPanel.ShowDescription(sTitle, sDescription);
                return;
            }
            m_oParentPanel.ShowDescription();
        }

        /// <summary>
        /// Resource keys, with the same text as the literals passed to GetString above.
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
    }
}
