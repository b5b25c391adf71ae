/*
 * Holds the settings for a SQL extraction dialog and chooses editor templates for its grid cells.
 * The template selector looks up each template by key in the cell container's resources. It gives
 * the Number column of EditFieldItem rows the "lblNumber" template and every other grid cell
 * "lblSimpleEditor". SetSQLParam stores the manual-run flag, SQL command text, extraction items
 * and Excel flag. It can be filled from an OdbcSettings object, raises PropertyChanged only when a
 * value really changes, and copies itself through Clone.
 */
namespace TELRIVIA.MLV5.Common.Input.UI.Dialog
{
    #region SetListCellTemplateSelectorOnSetSQL Class


    public class SetListCellTemplateSelectorOnSetSQL : System.Windows.Controls.DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            DevExpress.Xpf.Grid.EditGridCellData data = item as DevExpress.Xpf.Grid.EditGridCellData;

            System.Windows.FrameworkElement element = container as System.Windows.FrameworkElement;

            // If the item is not an EditGridCellData or the container is not a FrameworkElement,
            // no template is chosen and null is returned.
            if (data != null && element != null)
            {
                // TryFindResource returns null instead of throwing when the key is missing, and
                // the "as" cast also gives null if the resource is not a DataTemplate.
                if (data.RowData.Row is EditFieldItem && data.Column.FieldName == "Number")
                    return element.TryFindResource("lblNumber") as System.Windows.DataTemplate;
                else
                    return element.TryFindResource("lblSimpleEditor") as System.Windows.DataTemplate;
            }
            return null;
        }
    }
    #endregion

    #region SetSQLParam Class
    public class SetSQLParam : MLDataBase
    {
        #region Field
        private bool m_bIsManual;
        private string m_sSqlCommand;
        /// <summary>
        /// Starts as an empty array, so an instance built with the parameterless constructor has
        /// non-null items.
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.ArrayOfExtractionItem m_oExtractionItems = new TELRIVIA.MLV5.Common.Input.Data.ArrayOfExtractionItem();
        private bool m_bIsExcel;
        #endregion

        #region Constructor

        public SetSQLParam()
        {
        }
        /// <summary>
        /// OdbcSettings 형식 파라미터로 SetSQLParam를 만들 때 필요한 생성자
        /// </summary>
        public SetSQLParam(TELRIVIA.MLV5.Common.Input.Data.OdbcSettings oSettings)
        {
            this.m_bIsManual = oSettings.IsManual;
            this.m_sSqlCommand = oSettings.SqlCommand;
            this.m_oExtractionItems = oSettings.ExtractionItems;
            this.m_bIsExcel = oSettings.IsExcel;
        }
        #endregion

        #region Public Property

        /// <summary>
        /// Command 실행을 수동으로 할지 셋트 오픈 시 실행할지
        /// </summary>
        public bool IsManual
        {
            get
            {
                return m_bIsManual;
            }
            set
            {
                // The equality check keeps repeated assignments of the same value from raising
                // change notifications.
                if (value != m_bIsManual)
                {
                    m_bIsManual = value;
                    NotifyPropertyChanged("IsManual");
                }
            }
        }

        /// <summary>
        /// Transact command to server
        /// </summary>
        public string SqlCommand
        {
            get
            {
                return m_sSqlCommand;
            }
            set
            {
                // String inequality compares text, so assigning equal text from a different string
                // object raises no notification.
                if (value != m_sSqlCommand)
                {
                    m_sSqlCommand = value;
                    NotifyPropertyChanged("SqlCommand");
                }
            }
        }
        /// <summary>
        /// Value of MLProtocol iteration item array
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.ArrayOfExtractionItem ExtractionItems
        {
            get
            {
                return m_oExtractionItems;
            }
            set
            {
                // Casting both sides to object forces a reference comparison, so only assigning a
                // different instance raises a notification.
                if ((object)value != (object)m_oExtractionItems)
                {
                    m_oExtractionItems = value;
                    NotifyPropertyChanged("ExtractionItems");
                }
            }
        }

        /// <summary>
        /// 엑셀 여부 설정
        /// </summary>
        public bool IsExcel
        {
            get => this.m_bIsExcel;
            set
            {
                if (value != m_bIsExcel)
                {
                    m_bIsExcel = value;
                    NotifyPropertyChanged("IsExcel");
                }
            }
        }

        #endregion

        #region Public Method
        /// <summary>
        /// 객체 복제
        /// </summary>
        public override object Clone()
        {
            // Fields are set directly instead of through the properties, so building the copy
            // raises no PropertyChanged events.
            SetSQLParam obj = new SetSQLParam();
            obj.m_bIsManual = m_bIsManual;
            obj.m_sSqlCommand = m_sSqlCommand;
            // The items field is assigned as-is, not duplicated here.
            obj.m_oExtractionItems = m_oExtractionItems;
            obj.m_bIsExcel = m_bIsExcel;

            return obj;
        }
        #endregion
    }

    #endregion
}
