/*
 * Backs a barcode shape in the label designer by passing its checks and value lookups to the
 * shared Manager services. It reads the shape's settings from MyData and does no validation of its
 * own beyond choosing what to ask. It covers three jobs: testing pasted text against the printer's
 * symbol table, fetching the design-time values of the bound variable, and validating the binding.
 * The value getters replace failed lookups with zero-length arrays, while the checks stop at the
 * first failure and hand back a message from the string resources.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Drawing;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class BarcodeViewModel : TELRIVIA.MLV5.Common.Design.UI.View.Shapes.BarcodeViewModelBase
    {
        public BarcodeViewModel(global::TELRIVIA.MLV5.Common.Design.Data.Barcode oObjectData)
            : base(oObjectData)
        {
            // Each instance built through this constructor starts with IsEditMode set; what the
            // flag changes is decided by the base view model.
            this.IsEditMode = true;
        }


        /// <summary>
        /// Returns true when the printer has no symbol entry for this barcode type, so pasted data
        /// is only rejected when a matching symbol exists and says the encoded bytes fall outside
        /// its character range.
        /// </summary>
        public override bool CheckPasteData(Encoding encoding)
        {
            bool result = true;
            // FirstOrDefault takes the first symbol whose basic type equals the barcode type; a
            // null result skips the whole range check.
            Symbol symbol = Manager.Design.Printer.PrinterInfo.Symbols.FirstOrDefault(data => data.SymbolBasic.Type.Equals(this.MyData.BarcodeType));
            if (symbol != null)
            {
                // The range test works on bytes, so the caller's encoding decides what is checked;
                // the same text can give different bytes under a single-byte and a multibyte
                // encoding.
                byte[] pasteData = encoding.GetBytes(this.MyData.PasteData);
                EnumSymbolTypes symbolTypeId = this.MyData.BarcodeType;
                // Default is kept for every non-Code128 type and for any CharSet value the switch
                // below does not list.
                EnumCode128Types code128Type = EnumCode128Types.Default;
                if (symbolTypeId == EnumSymbolTypes.Code128)
                {
                    // Maps the stored character set onto the Code128 subset used by the range
                    // test; CodeNone maps to Default, so no subset is forced.
                    switch (this.MyData.CharSet)
                    {
                        case EnumCharSet.CodeNone:
                            code128Type = EnumCode128Types.Default;
                            break;
                        case EnumCharSet.CodeA:
                            code128Type = EnumCode128Types.CodeA;
                            break;
                        case EnumCharSet.CodeB:
                            code128Type = EnumCode128Types.CodeB;
                            break;
                        case EnumCharSet.CodeC:
                            code128Type = EnumCode128Types.CodeC;
                            break;
                    }
                }

                if (!symbol.InCharRange(pasteData, code128Type))
                {
                    // 対応されていない文字がペースト文字列内に含まれています。
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds nothing to the base check; it returns the base result unchanged.
        /// </summary>
        public override bool ErrorCheckVariable(Size symbolSize, Encoding encoding)
        {
            return base.ErrorCheckVariable(symbolSize, encoding);
        }

        /// <summary>
        /// On failure the out value is replaced with a zero-length array, so callers get an empty
        /// value together with the false result.
        /// </summary>
        public override bool GetDesignBarcodeValue(out byte[] oData)
        {
            bool Result = Manager.Variable.GetDesignBarcodeValue(this.MyData.VariableReference, this.MyData.VariableNumber, out oData);
            if (!Result)
            {
                oData = new byte[0];
            }
            return Result;
        }

        /// <summary>
        /// Only oData is reset when the lookup fails; sData keeps whatever the lookup assigned to
        /// it.
        /// </summary>
        public override bool IsAIGTINData(out byte[] oData, out string[] sData)
        {
            sData = new string[0];
            bool Result = Manager.Variable.IsAIGTINData(this.MyData.VariableReference, this.MyData.VariableNumber, out oData, out sData);
            if (!Result)
            {
                oData = new byte[0];
            }
            return Result;
        }

        /// <summary>
        /// Follows the same pattern as GetDesignBarcodeValue, but for the annotation text: a failed
        /// lookup yields a zero-length array and false.
        /// </summary>
        public override bool GetDesignAnnotationValue(out byte[] oData)
        {
            bool Result = Manager.Variable.GetDesignAnnotationValue(this.MyData.VariableReference, this.MyData.VariableNumber, out oData);
            if (!Result)
            {
                oData = new byte[0];
            }
            return Result;
        }

        public override bool CheckPrintCondition(out string sError)
        {
            return Manager.Design.CheckPrintCondition(this.MyData, out sError);
        }

        /// <summary>
        /// Runs up to three checks in order: the general variable check, the colour-layout check on
        /// LabelCom devices, and the symbol-type check for printer query barcodes. It returns false
        /// at the first failure, and sError holds that failure's message.
        /// </summary>
        public override bool CheckVariable(out string sError)
        {
            sError = string.Empty;
            if(!Manager.Design.CheckVariable( this.MyData.VariableReference, this.MyData.VariableNumber, out sError ))
            {
                return false;
            }

            // Only LabelCom devices get the colour-layout test; if the variable item cannot be
            // found, this test is skipped rather than failed.
            if (Manager.Design.Settings.DeviceType == EnumDeviceType.LabelCom)
            {
                VariableItem vItem = Manager.Variable.GetVariableItem( this.MyData.VariableReference, this.MyData.VariableNumber );
                if(vItem != null)
                {
                    if (!Manager.Design.CheckColorLayoutValidVariable( vItem, this.MyData.VariableReference))
                    {
                        sError = Manager.Design.GetString( "ErrorTip.UnusableVariable" );
                        return false;
                    }
                }
            }
            // A printer query barcode must be bound to a variable of Symbol type. Local variables
            // are looked up through Manager.Variable and global ones in the loaded global file;
            // any other reference kind passes.
            if (this.MyData.BarcodeType == EnumSymbolTypes.Printer_Query_Barcode)
            {
                switch (this.MyData.VariableReference)
                {
                    case EnumVariableReference.Local:
                        VariableItem varItem;
                        if (!Manager.Variable.GetVariable(this.MyData.VariableNumber, out varItem))
                        {
                            sError = Manager.Design.GetString("ErrorTip.LocalVariableUnregistered");

                            return false;
                        }

                        if (varItem.Type != Common.Variable.EnumVariableType.Symbol)
                        {
                            sError = Manager.Design.GetString("ErrorTip.LocalVariableNotSymbol");

                            return false;
                        }

                        break;
                    case EnumVariableReference.Global:
                        // A global reference needs a global information file to be present before
                        // its variable table can be read.
                        if (!Manager.File.HasGlobal && !Manager.File.HasGlobal)
                        {
                            sError = Manager.Design.GetString("ErrorTip.GlobalInfoFileUnregistered");

                            return false;
                        }
                        var globalVarItem = Manager.File.GlobalFile.Variables.GetVariable(this.MyData.VariableNumber);
                        if (globalVarItem == null)
                        {
                            sError = Manager.Design.GetString("ErrorTip.GlobalVariableUnregistered");

                            return false;
                        }

                        if (globalVarItem.Type != Common.Variable.EnumVariableType.Symbol)
                        {
                            sError = Manager.Design.GetString("ErrorTip.GlobalVariableNotSymbol");

                            return false;
                        }
                        break;
                }
            }
            return true;
        }
    }
}
