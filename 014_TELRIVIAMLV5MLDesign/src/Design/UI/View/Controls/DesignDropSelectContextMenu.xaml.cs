using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.ServiceModel;
using TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Design.UI;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
    /// <summary>
    /// DesignDropSelectContextMenu.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DesignDropSelectContextMenu : ContextMenu
    {
        #region Enum
        /// <summary>
        /// None means the menu closed without any item being clicked.
        /// </summary>
        public enum EnumObject
        {
            None,
            Text,
            Barcode,
            TwoDimensionCode,
            CompositeSymbol,
            Graphic,
            Command
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Raised once each time the menu closes, whether or not an item was chosen.
        /// </summary>
        public event EventHandler<InputEventArgs> Input;
        #endregion

        #region Constructor
        /// <summary>
        /// 생성자
        /// </summary>
        public DesignDropSelectContextMenu()
        {
            InitializeComponent();

            // Starts as None so that closing the menu without a click reports None.
            m_eObject = EnumObject.None;
        }
        #endregion

        #region InputEventArgs
        /// <summary>
        /// 입력관련 EventArgs
        /// </summary>
        public class InputEventArgs : EventArgs
        {
            #region Member Variables
            /// <summary>
            /// 오브젝트 종류
            /// </summary>
            private EnumObject m_eObject;

            /// <summary>
            /// 선택된 변수정보
            /// </summary>
            private VariableDragDrop m_oVariableData;
            #endregion

            #region Constructor
            /// <summary>
            /// 생성자
            /// </summary>
            /// <param name="eObject">오브젝트 종류</param>
            public InputEventArgs(EnumObject eObject, VariableDragDrop oVariableData)
            {
                // The variable data may be null when the menu's DataContext was not a
                // VariableDragDrop.
                m_eObject = eObject;
                m_oVariableData = oVariableData;
            }
            #endregion

            #region Properties
            /// <summary>
            /// 오브젝트 종류
            /// </summary>
            public EnumObject Object
            {
                get { return m_eObject; }
            }

            /// <summary>
            /// 선택된 변수정보
            /// </summary>
            public VariableDragDrop VariableDragDropData
            {
                get { return m_oVariableData; }
            }
            #endregion
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// 오브젝트 종류
        /// </summary>
        private EnumObject m_eObject;
        #endregion

        #region MenuItem
        /// <summary>
        /// 텍스트 메뉴를 눌렀을때 처리하는 함수입니다.
        /// </summary>
        /// <param name="sender">MenuItem</param>
        /// <param name="e">RoutedEventArgs</param>
        private void mnuText_Click(object sender, RoutedEventArgs e)
        {
            // The click only records the choice; the Input event is raised later, when the menu
            // closes.
            m_eObject = EnumObject.Text;
        }

        /// <summary>
        /// 바코드 메뉴를 눌렀을때 처리하는 함수입니다.
        /// </summary>
        /// <param name="sender">MenuItem</param>
        /// <param name="e">RoutedEventArgs</param>
        private void mnuBarcode_Click(object sender, RoutedEventArgs e)
        {
            m_eObject = EnumObject.Barcode;
        }

        /// <summary>
        /// QR코드 메뉴를 눌렀을때 처리하는 함수입니다.
        /// </summary>
        /// <param name="sender">MenuItem</param>
        /// <param name="e">RoutedEventArgs</param>
        private void mnuTwoDimensionCode_Click(object sender, RoutedEventArgs e)
        {
            m_eObject = EnumObject.TwoDimensionCode;
        }

        /// <summary>
        /// 복합심볼 메뉴를 눌렀을때 처리하는 함수입니다.
        /// </summary>
        /// <param name="sender">MenuItem</param>
        /// <param name="e">RoutedEventArgs</param>
        private void mnuCompositeSymbol_Click(object sender, RoutedEventArgs e)
        {
            m_eObject = EnumObject.CompositeSymbol;
        }

        /// <summary>
        /// 그래피 메뉴를 눌렀을때 처리하는 함수입니다.
        /// </summary>
        /// <param name="sender">MenuItem</param>
        /// <param name="e">RoutedEventArgs</param>
        private void mnuGraphic_Click(object sender, RoutedEventArgs e)
        {
            m_eObject = EnumObject.Graphic;
        }

        /// <summary>
        /// 커맨드 메뉴를 눌렀을때 처리하는 함수입니다.
        /// </summary>
        /// <param name="sender">MenuItem</param>
        /// <param name="e">RoutedEventArgs</param>
        private void mnuCommand_Click(object sender, RoutedEventArgs e)
        {
            m_eObject = EnumObject.Command;
        }
        #endregion

        #region OnClosed
        /// <summary>
        /// 닫힘 이벤트 처리
        /// </summary>
        /// <param name="e">RoutedEventArgs</param>
        protected override void OnClosed(RoutedEventArgs e)
        {
            // The base close handling runs first, and the event comes after it, so handlers see
            // the menu already closed.
            base.OnClosed(e);

            if (this.Input != null)
            {
                // The dropped variable comes from the DataContext; the "as" cast gives null for
                // any other type instead of throwing.
                VariableDragDrop oData = this.DataContext as VariableDragDrop;
                // The choice is not reset to None here, so a menu instance that is opened again
                // reports its previous choice unless another item is clicked.
                this.Input(this, new InputEventArgs(m_eObject, oData));
            }
        }
        #endregion
    }
}
