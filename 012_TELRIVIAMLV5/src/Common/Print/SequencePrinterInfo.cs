/*
 * Stores one variable's sequence-printing data: its item number, reference, two lengths and
 * settings. The constructor sets every value and the setters are private, so none of them can be
 * reassigned from outside after construction.
 */
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class SequencePrinterInfo
    {
        #region ﾌﾟﾛﾊﾟﾃｨ

        private VariableNumber m_oItemNumber;
        private EnumVariableReference m_eReference;
        private int m_nValidateLength;
        private int m_nInValidateLength;
        private SequencePrinterSettings m_oSettings;

        #endregion //  ﾌﾟﾛﾊﾟﾃｨ

        #region ｺﾝｽﾄﾗｸﾀ

        public SequencePrinterInfo(VariableNumber ItemNumber, EnumVariableReference Reference,
                                   int ValidateLength, int InValidateLength,
                                   SequencePrinterSettings Settings)
        {
            // A new VariableNumber is made from the caller's Number with Child forced to 0, so a
            // child's number becomes its parent's number. Both ItemNumber and Settings must be
            // non-null, since members are read from each.
            this.ItemNumber = new VariableNumber() { Number = ItemNumber.Number, Child = 0 };
            this.Reference = Reference;
            this.ValidateLength = ValidateLength;
            this.InValidateLength = InValidateLength;
            // Settings holds what Clone returns. The as cast yields null if Clone returns an
            // object of another type.
            this.Settings = Settings.Clone() as SequencePrinterSettings;
        }

        #endregion

        public VariableNumber ItemNumber
        {
            get { return m_oItemNumber; }
            private set { m_oItemNumber = value; }
        }

        public EnumVariableReference Reference
        {
            get { return m_eReference; }
            private set { m_eReference = value; }
        }

        public int ValidateLength
        {
            get { return m_nValidateLength; }
            private set { m_nValidateLength = value; }
        }

        public int InValidateLength
        {
            get { return m_nInValidateLength; }
            private set { m_nInValidateLength = value; }
        }

        public SequencePrinterSettings Settings
        {
            get { return m_oSettings; }
            private set { m_oSettings = value; }
        }
    }
}
