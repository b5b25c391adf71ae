/*
 * Draws a command output shape and keeps its error marking current. Show runs at construction, on
 * refresh and on every PropertyChanged of the bound data. It calls CheckError, which gathers
 * messages from the design manager's checks and sets or clears the tooltip, then passes the result
 * with the global-data flag to ShowColor. The handler is kept in a field so OnRemoved can detach
 * the same delegate.
 */
using System.ComponentModel;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class OutCommandShape : OutShapeBase
    {
        private PropertyChangedEventHandler m_oPropertyChangedHandler;
        private DesignViewModel m_oDesignViewModel;

        public OutCommandShape(OutCommandViewModel oObjectViewModel, DesignViewModel oViewModel)
            : base(EnumShapeType.OutCommand, oObjectViewModel, oViewModel)
        {
            m_oDesignViewModel = oViewModel;
            // Stored so the same delegate can be unsubscribed; left attached, the data would keep
            // calling Show on a removed shape.
            m_oPropertyChangedHandler = new PropertyChangedEventHandler(ObjectData_PropertyChanged);
            ObjectData.PropertyChanged += m_oPropertyChangedHandler;
            CanDropVariable = true;
            
            // Marks errors once at construction, before any property change arrives.
            Show();
        }

        public OutCommandViewModel ViewModel
        {
            get { return DataContext as OutCommandViewModel; }
        }

        public override void OnRefresh()
        {
            Show();
        }

        public override void OnRemoved()
        {
            base.OnRemoved();
            ObjectData.PropertyChanged -= m_oPropertyChangedHandler;
        }

        private DesignViewModel DesignViewModel
        {
            get { return m_oDesignViewModel; }
        }

        private void Show()
        {
            bool bHasError = CheckError();

            ShowColor(bHasError, ObjectData.HasGlobalDataReference);
        }

        private bool CheckError()
        {
            UniqueList<string> oErrors = new UniqueList<string>();

            if (m_oViewModel.Settings.MultipleSettings.IsMultiple && ViewModel.MyData.SendTiming == EnumSendTiming.Data)
            {
                oErrors.AddItem(Manager.Design.GetString("ErrorTip.SendTimingInvalidData"));
            }

            string strMessage;
            // The variable and file checks run only for the matching data source, and each failing
            // check adds its own message.
            if (ViewModel.MyData.IsDataVariable && (!Manager.Design.CheckVariable(ViewModel.MyData.VariableReference, ViewModel.MyData.VariableNumber, out strMessage)))
            {
                oErrors.AddItem(strMessage);
            }

            if (ViewModel.MyData.IsDataFile && (!Manager.Design.CheckFileData(ViewModel.MyData.FileData, out strMessage)))
            {
                oErrors.AddItem(strMessage);
            }

            if (!Manager.Design.CheckPrintCondition(ObjectData, out strMessage))
            {
                oErrors.AddItem(strMessage);
            }

            // With no messages the tooltip is cleared, so a fixed error stops showing.
            if (oErrors.Count <= 0)
            {
                ToolTip = null;
                return false;
            }
            else
            {
                this.ToolTip = CreateErrorTip(oErrors.ToString());
                return true;
            }
        }

        private void ObjectData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Show();
        }
    }
}
