/*
 * Backs a composite symbol made of two data parts, each bound to its own variable slot. Pasted
 * data is checked part by part against the printer's symbol entry for the composite type. Variable
 * errors are thrown as InvalidOperationException carrying the message, instead of returned as
 * false. Each slot's design value is read by its own getter, and a failed read becomes a
 * zero-length array. The AI/GTIN test uses only the first slot.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;
using System;
using System.Drawing;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class CompositeSymbolViewModel : TELRIVIA.MLV5.Common.Design.UI.View.Shapes.CompositeSymbolViewModelBase
    {
        public CompositeSymbolViewModel(global::TELRIVIA.MLV5.Common.Design.Data.CompositeSymbol oObjectData)
            : base(oObjectData)
        {
            this.IsEditMode = true;
        }

        public override bool CheckPasteData(Encoding encoding, byte[] data1, byte[] data2)
        {
            // If the printer lists no symbol for the composite type, both parts are accepted
            // unchecked.
            var symbol = Manager.Design.Printer.PrinterInfo.Symbols.FirstOrDefault(data => data.SymbolBasic.Type.Equals(this.MyData.CompositeType));
            if (symbol != null)
            {
                // The first part is tested with the Default Code128 subset, so no subset is
                // forced; the second part goes through the separate InCharRange2 test.
                if (!symbol.InCharRange(data1, EnumCode128Types.Default))
                {
                    // 对应された印字方法で印字できない文字がペースト文字列内に含まれています。
                    return false;
                }
                if (!symbol.InCharRange2(data2))
                {
                    // 対応されていない文字がペースト文字列内に含まれています。
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when no exception is thrown. Variable 1 is required and its lookup
        /// must succeed, while variable 2 is checked only when it has been set.
        /// </summary>
        public override bool ErrorCheckVariable(Size symbolSize, Encoding encoding)
        {

            if (!this.MyData.VariableNumber1.IsValid)
            {
                // 入力変数が設定されていません。
                throw new InvalidOperationException(Manager.Design.GetString("ErrorTip.VariableEmpty"));
            }

            string sErrMessages1 = string.Empty;
            if (
                this.MyData.VariableNumber1.IsValid &&
                !Manager.Design.CheckVariable(this.MyData.VariableReference1, this.MyData.VariableNumber1, out sErrMessages1))
            {
                throw new InvalidOperationException(sErrMessages1);
            }

            string sErrMessages2 = string.Empty;
            if (
                this.MyData.VariableNumber2.IsValid &&
                !Manager.Design.CheckVariable(this.MyData.VariableReference2, this.MyData.VariableNumber2, out sErrMessages2))
            {
                throw new InvalidOperationException(sErrMessages2);
            }

            return true;
        }

        /// <summary>
        /// Fills oData with the first slot's design value, or with a zero-length array if the
        /// lookup fails.
        /// </summary>
        public override void GetDesignBarcodeValue1(out byte[] oData)
        {
            if (!Manager.Variable.GetDesignBarcodeValue(this.MyData.VariableReference1, this.MyData.VariableNumber1, out oData))
            {
                oData = new byte[0];
            }
        }

        /// <summary>
        /// Same as GetDesignBarcodeValue1, but reads the second variable slot.
        /// </summary>
        public override void GetDesignBarcodeValue2(out byte[] oData)
        {
            if (!Manager.Variable.GetDesignBarcodeValue(this.MyData.VariableReference2, this.MyData.VariableNumber2, out oData))
            {
                oData = new byte[0];
            }
        }


        public override bool CheckPrintCondition(out string sError)
        {
            return Manager.Design.CheckPrintCondition(this.MyData, out sError);
        }

        public override bool IsAIGTINData(out byte[] oData, out string[] sData)
        {
            sData = new string[0];
            // Only the first variable slot takes part in the AI/GTIN test.
            bool Result = Manager.Variable.IsAIGTINData(this.MyData.VariableReference1, this.MyData.VariableNumber1, out oData, out sData);
            if (!Result)
            {
                oData = new byte[0];
            }
            return Result;
        }

    }
}
