using System.Collections.ObjectModel;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.MLDesign.Print.UI.Dialog
{
    /// <summary>
    /// テスト印刷で値を入れる一つの入力項目: レイアウトの入力オブジェクトと、入れた値、入力エラーの有無("1"/"0")。
    /// </summary>
    public class TestPrintItem : MLDataBase
    {
        /// <summary>
        /// The values start as empty strings and the error flag starts as "0", so a new item has no
        /// value and no error.
        /// </summary>
        private string m_sTestPrintValue = string.Empty;
        private string m_sTestPrintEditValue = string.Empty;
        private string m_sHasInputError = "0";

        public TestPrintItem(Common.Input.Data.Input oInput)
        {
            Input = oInput;
        }

        /// <summary>入力オブジェクト</summary>
        public Common.Input.Data.Input Input { get; private set; }

        /// <summary>項目名</summary>
        public string Name
        {
            // Null when the item was built without an input object.
            get { return Input?.Name; }
        }

        /// <summary>印刷に使う値</summary>
        public string TestPrintValue
        {
            get { return m_sTestPrintValue; }
            set
            {
                // Notifies only on a real change, using ordinal string equality. Assigning the
                // same value raises no PropertyChanged.
                if (value != m_sTestPrintValue)
                {
                    m_sTestPrintValue = value;
                    NotifyPropertyChanged("TestPrintValue");
                }
            }
        }

        /// <summary>編集中の値</summary>
        public string TestPrintEditValue
        {
            get { return m_sTestPrintEditValue; }
            set
            {
                if (value != m_sTestPrintEditValue)
                {
                    m_sTestPrintEditValue = value;
                    NotifyPropertyChanged("TestPrintEditValue");
                }
            }
        }

        /// <summary>入力エラーの有無("1": エラー、"0": なし)</summary>
        public string HasInputError
        {
            get { return m_sHasInputError; }
            set
            {
                if (value != m_sHasInputError)
                {
                    m_sHasInputError = value;
                    NotifyPropertyChanged("HasInputError");
                }
            }
        }

        /// <summary>
        /// The clone shares the same Input reference. The three strings are written to the fields
        /// directly, so building the clone raises no change notifications.
        /// </summary>
        public override object Clone()
        {
            return new TestPrintItem(Input)
            {
                m_sTestPrintValue = m_sTestPrintValue,
                m_sTestPrintEditValue = m_sTestPrintEditValue,
                m_sHasInputError = m_sHasInputError,
            };
        }
    }

    /// <summary>テスト印刷の入力項目の並び</summary>
    public class ArrayOfTestPrintItem : ObservableCollection<TestPrintItem>
    {
    }
}
