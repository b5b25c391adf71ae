/*
 * Edits an ObjectColorSettings object held in the control's DataContext, where the user picks a
 * colour or a palette variable, and turns each edit into one undo step. Before a change, an
 * Updating handler or the variable button gets pending undo info from Manager.Design and keeps it
 * in m_oUndoBufferReady. After the change, the Updated handlers and the button register that info
 * and clear the field. m_bDataContextChanged is false from a DataContext change until Loaded ends,
 * and while it is false the Updated handlers ignore edits. Keyboard focus changes fill Title and
 * Description with localized text and raise ChangedFocus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign;
using TELRIVIA.MLV5.MLDesign.Variable;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels {
    /// <summary>
    /// SetColorBase.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetColorBase : TELRIVIA.MLV5.Controls.LingualUserControl {
        #region [ Event ]
        /// <summary>
        /// The handler raises ChangedFocus with this control when focus enters it and with null
        /// when focus leaves.
        /// </summary>
        public delegate void ChangedFocusDelegate(SetColorBase oSetColorBase);
        public delegate void PaletUndoReadyDelegate(out Manager.DesignUndoBufferInfo oUndo);

        public event ChangedFocusDelegate ChangedFocus;
        public event PaletUndoReadyDelegate PaletUndoReady;
        #endregion

        #region [ Field ]
        private String m_sTitle = String.Empty;
        private String m_sDescription = String.Empty;
        /// <summary>
        /// Set false by DataContextChanged and true at the end of Loaded, so binding updates that
        /// happen before Loaded record no undo step.
        /// </summary>
        private Boolean m_bDataContextChanged = false;
        /// <summary>
        /// Pending undo info, filled by an Updating handler or the variable button and cleared once
        /// it is registered.
        /// </summary>
        private Manager.DesignUndoBufferInfo m_oUndoBufferReady = null;
        #endregion

        #region [ Constructor ]
        public SetColorBase() {
            InitializeComponent();
        }
        #endregion

        #region [ Property ]
        public System.Windows.Media.Color PrintColor {
            get { return (System.Windows.Media.Color)GetValue(PrintColorProperty); }
            set { SetValue(PrintColorProperty, value); }
        }
        //Color
        public static readonly DependencyProperty PrintColorProperty =
            DependencyProperty.Register("PrintColor", typeof(System.Windows.Media.Color), typeof(SetColorBase));

        /// <summary>
        /// Holds the text set by the last focus change; it is empty while no known sub-control has
        /// focus.
        /// </summary>
        public String Title {
            get { return m_sTitle; }
        }
        public String Description {
            get { return m_sDescription; }
        }

        private ObjectColorSettings MyData {
            // Yields null for any other DataContext type, so the handlers that check it simply
            // return.
            get { return (this.DataContext is ObjectColorSettings) ? (ObjectColorSettings)this.DataContext : null; }
            set { this.DataContext = value; }
        }
        #endregion

        #region [ Method ]
        /// <summary>
        /// Setting the DataContext raises DataContextChanged, which resets the Loaded guard flag.
        /// </summary>
        public void Initialize(ObjectColorSettings oObjectColorSettings) {
            MyData = oObjectColorSettings;
        }

        private void NotifySourceDataChanged()
        {
            // All three guards must pass; if Updated arrives without a preceding Updating, the
            // buffer is null and nothing is registered.
            if (!this.IsLoaded) return;
            if (!m_bDataContextChanged) return;
            if (m_oUndoBufferReady == null) return;

            m_oUndoBufferReady.Regist(); ;
            // Clearing the field makes a later Updated with no new Updating unable to register the
            // same buffer twice.
            m_oUndoBufferReady = null;
        }
        #endregion

        #region [ Event Handler ]
        /// <summary>
        /// 전체 컨트롤에 대한 Loaded 를 처리
        /// Loaded 에서의 데이터 업데이트가 끝나야 DataContextChanged가 일어나도록 처리하기 위한 것.
        /// 하위컨트롤의 DataContextChanged보다 Loaded가 늦게 호출됨
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The finally block sets the flag even when the code returns early, for example when
            // no ObjectColorSettings is bound.
            try
            {
                if (!this.IsLoaded) return;
                if (this.MyData == null) return;
            }
            finally
            {
                m_bDataContextChanged = true;
            }
        }
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new DataContext disables undo recording until the next Loaded. For example,
            // DataContext set gives false, Loaded gives true, and only then does Data_Updated
            // register undo.
            m_bDataContextChanged = false;
        }

        /// <summary>
        /// 파레트 선택버튼
        /// </summary>
        private void bteSelectVariable_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            if (this.MyData == null) return;

            // Undo info is taken before the selection dialog runs, so it holds the state before
            // the change.
            m_oUndoBufferReady = TELRIVIA.MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
            SelectVariableItem oSelectVariable;

            // The current reference and number decide which variable reference the selection
            // starts from.
            EnumVariableReference selectedReference = TELRIVIA.MLV5.MLDesign.Manager.Variable.GetSelectVariableReferrence( this.MyData.VariableReference, this.MyData.VariableNumber);
            EnumResult eResult = TELRIVIA.MLV5.MLDesign.Manager.Variable.SelectVariable(
                selectedReference,
                this.MyData.VariableNumber,
                this,
                out oSelectVariable,
                TELRIVIA.MLV5.MLDesign.Variable.EnumVariableAddType.Color);
            // Any result other than OK leaves the data unchanged and registers nothing.
            if (eResult == EnumResult.OK)
            {

                if (oSelectVariable == null) return;
                // The selected number and reference are copied, and the change is reported to
                // Manager.Input, only when this check finds the selection different.
                if (!(this.MyData.VariableName.Equals(oSelectVariable.VariableItem.Number) && this.MyData.VariableReference.Equals(oSelectVariable.VariableReference)))
                {
                    this.MyData.VariableNumber = oSelectVariable.VariableItem.Number;
                    this.MyData.VariableReference = oSelectVariable.VariableReference;

                    VariableItem oVariableItem = null;
                    TELRIVIA.MLV5.MLDesign.Manager.Variable.GetVariable(this.MyData.VariableNumber, out oVariableItem);

                    TELRIVIA.MLV5.MLDesign.Manager.Input.DesignChanged(this.m_oUndoBufferReady.BufferItem);
                }

                // Runs for every OK result that has a selection, whether or not the data changed.
                this.m_oUndoBufferReady.Regist();
            }
        }

        /// <summary>
        /// 컨트롤 포커스 처리
        /// </summary>
        private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Boolean bIsKeyboardFocusWithin = (Boolean)e.NewValue;
            // Both strings are cleared first, so a sender that matches no branch leaves them
            // empty.
            m_sTitle = String.Empty;
            m_sDescription = String.Empty;
            if (bIsKeyboardFocusWithin)
            {
                if (sender == this.drpSelectColor)
                {
                    m_sTitle = this.GetString("SelectColor.DescriptionTitle");
                    m_sDescription = this.GetString("SelectColor.DescriptionContent");
                }
                else if (sender == this.chkIsVariable)
                {
                    m_sTitle = this.GetString("IsVariable.DescriptionTitle");
                    m_sDescription = this.GetString("IsVariable.DescriptionContent");
                }
                else if (sender == this.bteSelectVariable)
                {
                    m_sTitle = this.GetString("SelectVariable.DescriptionTitle");
                    m_sDescription = this.GetString("SelectVariable.DescriptionContent");
                }

                // Subscribers read Title and Description from the control passed here.
                this.ChangedFocus(this);
            }
            else
            {
                this.ChangedFocus(null);
            }
        }
        #endregion

        #region [ Binding Event Handler ]
        private void chkIsVariable_Updating(object sender, EventArgs e)
        {
            if (!this.IsLoaded) return;

            // Updating fires before the binding writes, so the undo info holds the old value.
            m_oUndoBufferReady = TELRIVIA.MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
        }
        private void chkIsVariable_Updated(object sender, EventArgs e)
        {
            if (!this.IsLoaded) return;
            if (!m_bDataContextChanged) return;

            if (m_oUndoBufferReady == null) return;
            // For the checkbox, the change is reported to Manager.Input before the undo buffer is
            // registered.
            TELRIVIA.MLV5.MLDesign.Manager.Input.DesignChanged(m_oUndoBufferReady.BufferItem);
            NotifySourceDataChanged();
        }
        private void Data_Updating(object sender, EventArgs e)
        {
            if (!this.IsLoaded) return;

            m_oUndoBufferReady = TELRIVIA.MLV5.MLDesign.Manager.Design.RegistSelectedObjectUndoReady();
        }
        private void Data_Updated(object sender, EventArgs e)
        {
            if (!this.IsLoaded) return;
            if (!m_bDataContextChanged) return;

            // Unlike the checkbox path, this path only registers the undo buffer and does not
            // report to Manager.Input.
            this.NotifySourceDataChanged();
        }
        #endregion

        #region [ Const ]
        /// <summary>
        /// Resource keys with the same text as the literals passed to GetString in the focus
        /// handler.
        /// </summary>
        private class Const {
            internal struct ColorUnit {
                internal struct Description {
                    internal struct IsVariable {
                        internal const String Title = "IsVariable.DescriptionTitle";
                        internal const String Content = "IsVariable.DescriptionContent";
                    }
                    internal struct SelectColor {
                        internal const String Title = "SelectColor.DescriptionTitle";
                        internal const String Content = "SelectColor.DescriptionContent";
                    }
                    internal struct SelectVariable {
                        internal const String Title = "SelectVariable.DescriptionTitle";
                        internal const String Content = "SelectVariable.DescriptionContent";
                    }
                }
            }
        }
        #endregion
    }
}
