using MLV5 = TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLPrint.Windows.UI.View
{
    /// <summary>
    /// キーガイダンスビューのViewModelクラス（機能キーへの動作の割り当て）
    /// </summary>
    public partial class KeyGuidanceViewModel
    {
        /// <summary>
        /// F1～F12 に割り当てる動作（GetCommand が扱う動作の順）
        /// </summary>
        private void InitializeFunctionKeysDefaultOperation()
        {
            // The position in the array is the key: index 0 is F1 and index 11 is F12. Keep
            // exactly twelve entries in key order.
            this.m_oFunctionKeysDefaultOperation = new MLV5::Windows.EnumKeyOperation[]
            {
                MLV5::Windows.EnumKeyOperation.Help,             // F1
                MLV5::Windows.EnumKeyOperation.Open,             // F2
                MLV5::Windows.EnumKeyOperation.SearchNext,       // F3
                MLV5::Windows.EnumKeyOperation.PrintStart,       // F4
                MLV5::Windows.EnumKeyOperation.Preview,          // F5
                MLV5::Windows.EnumKeyOperation.DataRead,         // F6
                MLV5::Windows.EnumKeyOperation.FileRead,         // F7
                MLV5::Windows.EnumKeyOperation.ListInput,        // F8
                MLV5::Windows.EnumKeyOperation.NextPage,         // F9
                MLV5::Windows.EnumKeyOperation.SequenceSetting,  // F10
                MLV5::Windows.EnumKeyOperation.OperationSetting, // F11
                MLV5::Windows.EnumKeyOperation.ApplicationEnd,   // F12
            };
        }

        /// <summary>
        /// Shift + F1～F12 に割り当てる動作（同じキーの動作の対になるもの）
        /// </summary>
        private void InitializeShiftFunctionKeysDefaultOperation()
        {
            // Same indexing as the unshifted array. Each entry pairs with the key at the same
            // index, for example index 2: SearchNext and SearchPrev. None leaves that Shift
            // combination unassigned.
            this.m_oShiftFunctionKeysDefaultOperation = new MLV5::Windows.EnumKeyOperation[]
            {
                MLV5::Windows.EnumKeyOperation.None,             // Shift+F1
                MLV5::Windows.EnumKeyOperation.None,             // Shift+F2
                MLV5::Windows.EnumKeyOperation.SearchPrev,       // Shift+F3
                MLV5::Windows.EnumKeyOperation.SelectPrinter,    // Shift+F4
                MLV5::Windows.EnumKeyOperation.ImagePrint,       // Shift+F5
                MLV5::Windows.EnumKeyOperation.DataSave,         // Shift+F6
                MLV5::Windows.EnumKeyOperation.FileSave,         // Shift+F7
                MLV5::Windows.EnumKeyOperation.None,             // Shift+F8
                MLV5::Windows.EnumKeyOperation.PreviousPage,     // Shift+F9
                MLV5::Windows.EnumKeyOperation.PrintSetting,     // Shift+F10
                MLV5::Windows.EnumKeyOperation.None,             // Shift+F11
                MLV5::Windows.EnumKeyOperation.None,             // Shift+F12
            };
        }
    }
}
