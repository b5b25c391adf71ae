using TELRIVIA.MLV5.Common.Windows;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows.UI.View
{
    public partial class KeyGuidanceViewModel
    {
        /// <summary>
        /// F1～F12 に割り当てる動作（GetCommand が扱う動作を、その並びで）
        /// </summary>
        private void InitializeFunctionKeysDefaultOperation()
        {
            // Index n holds the operation of key F(n+1), so F1 is index 0 and F12 is index 11.
            // Keep exactly 12 entries in key order. None leaves the key without an operation.
            m_oFunctionKeysDefaultOperation = new EnumKeyOperation[]
            {
                EnumKeyOperation.Help,              // F1
                EnumKeyOperation.Open,              // F2
                EnumKeyOperation.PrintDump,         // F3
                EnumKeyOperation.PrintTest,         // F4
                EnumKeyOperation.Preview,           // F5
                EnumKeyOperation.CommitPresetData,  // F6
                EnumKeyOperation.CallPresetData,    // F7
                EnumKeyOperation.ChangeViewType,    // F8
                EnumKeyOperation.NextPage,          // F9
                EnumKeyOperation.None,              // F10
                EnumKeyOperation.None,              // F11
                EnumKeyOperation.ApplicationEnd,    // F12
            };
        }

        /// <summary>
        /// Shift + F1～F12 に割り当てる動作（同じキーの動作の対になるもの）
        /// </summary>
        private void InitializeShiftFunctionKeysDefaultOperation()
        {
            // Lines up index for index with the unshifted table, so index 5 is Shift+F6 beside F6.
            // Keep 12 entries so both tables cover the same keys.
            m_oShiftFunctionKeysDefaultOperation = new EnumKeyOperation[]
            {
                EnumKeyOperation.None,              // Shift+F1
                EnumKeyOperation.None,              // Shift+F2
                EnumKeyOperation.None,              // Shift+F3
                EnumKeyOperation.SelectPrinter,     // Shift+F4
                EnumKeyOperation.None,              // Shift+F5
                EnumKeyOperation.DeletePresetData,  // Shift+F6
                EnumKeyOperation.None,              // Shift+F7
                EnumKeyOperation.None,              // Shift+F8
                EnumKeyOperation.PreviousPage,      // Shift+F9
                EnumKeyOperation.PrintSetting,      // Shift+F10
                EnumKeyOperation.None,              // Shift+F11
                EnumKeyOperation.None,              // Shift+F12
            };
        }
    }
}
