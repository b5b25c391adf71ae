using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 計算式・条件式のテスト実行用項目 (入力項目)
    /// One row of the test dialog for an expression over input fields: the input field it stands
    /// for (ObjectID), its name, the value typed for the test and its input length. The variable
    /// side has its own TestCalculateItem in Common.Variable.Data.
    /// </summary>
    public class TestCalculateItem : MLDataBase
    {
        // === 変数・定数 ===

        private string m_sObjectID;

        private string m_sName;

        private string m_sValue;

        private int m_nInputLength;


        // === 生成・破棄 ===
        public TestCalculateItem()
        {

        }
        public TestCalculateItem(Input oInput)
        {
            // The value starts empty; only the ID, name and input length are taken from the field.
            m_sObjectID = oInput.ObjectID;
            m_sName = oInput.Name;
            m_sValue = string.Empty;
            m_nInputLength = oInput.InputLength;
        }

        // === プロパティ ===
        public string ObjectID
        {
            set
            {
                if (m_sObjectID != value)
                {
                    m_sObjectID = value;
                    NotifyPropertyChanged("ObjectID");
                }
            }
            get
            {
                return m_sObjectID;
            }
        }

        public string Name
        {
            set
            {
                if (m_sName != value)
                {
                    m_sName = value;
                    NotifyPropertyChanged("Name");
                }
            }
            get
            {
                return m_sName;
            }
        }

        public string Value
        {
            set
            {
                if (m_sValue != value)
                {
                    m_sValue = value;
                    NotifyPropertyChanged("Value");
                }
            }
            get
            {
                return m_sValue;
            }
        }

        public int InputLength
        {
            set
            {
                if (m_nInputLength != value)
                {
                    m_nInputLength = value;
                    NotifyPropertyChanged("InputLength");
                }
            }
            get
            {
                return m_nInputLength;
            }
        }


        #region MLDataBase 実装

        public override object Clone()
        {
            return new TestCalculateItem()
            {
                ObjectID = this.ObjectID,
                Name = this.Name,
                Value = this.Value,
                InputLength = this.InputLength
            };
        }
        #endregion MLDataBase 実装
    }
}
