/*
 * A one-way WPF value converter that turns a bound value into the edit display text for the one
 * input item given at construction. Convert reads the row handle from the converter parameter and
 * maps it to a row list index through the input view's row grid when a row area exists, or uses
 * index 0 otherwise. It then passes that index, the current time and the manager's current file,
 * field and page state to GetEditDisplayText. ConvertBack throws.
 */
using System;
using System.Windows.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.MLPrint.Input;
using System.IO;
using TELRIVIA.MLV5.MLPrint.File;

namespace TELRIVIA.MLV5.MLPrint.Input.Converters
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    public class EditDisplayTextConverter : IValueConverter
    {
        #region プロパティ
        private TELRIVIA.MLV5.Common.Input.Data.Input InputItem { get; set; }
        #endregion

        #region コンストラクタ
        public EditDisplayTextConverter(TELRIVIA.MLV5.Common.Input.Data.Input InputItem)
        {
            this.InputItem = InputItem;
        }
        #endregion

        #region 関数【Convert】
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int nKeyBoardFocusedRowHandle;
            // The parameter must be a string holding an integer row handle; a non-string or
            // non-numeric parameter gives empty text.
            if (int.TryParse(parameter as string, out nKeyBoardFocusedRowHandle) == false)
                return string.Empty;

            int nRowIndex = -1;
            if (Manager.Input.ViewModel.HasRowArea && Manager.Input.GetView() != null)
            {
                nRowIndex = Manager.Input.GetView().grdCtrlRow.GetListIndexByRowHandle(nKeyBoardFocusedRowHandle);
            }
            else
            {
                // With no row area, or no view to ask, the first row (index 0) is used.
                nRowIndex = 0;
            }

            // -1 means the handle did not map to a list row, so nothing is shown.
            if (nRowIndex == -1)
                return string.Empty;
            else
            {
                DateTime dtNow;
                DateTime dtBaseDate;
                // dtBaseDate is filled here but only dtNow is passed on.
                Manager.Date.GetDateTimeForBaseDateAndNow(out dtNow, out dtBaseDate);

                return Manager.Input.GetEditDisplayText(
                    Manager.Input.MLEdit, 
                    value as string, 
                    InputItem, 
                    Manager.File.FilePath, 
                    Manager.File.MLFile,
                    Manager.File.GlobalFile,
                    Manager.Input.ViewModel.CurrentFieldInfos, 
                    Manager.Input.ViewModel.CurrentPageInfo, 
                    nRowIndex, 
                    dtNow);
            }
        }
        #endregion

        #region 関数【ConvertBack】
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
