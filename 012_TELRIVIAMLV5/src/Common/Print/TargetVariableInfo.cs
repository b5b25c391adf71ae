/*
 * Builds the list of variables a print job may edit, each tagged with where it lives: Layout,
 * Head, Tail or Global. Create runs AddVariableNumbers for the layout and, when given, the head
 * and tail files. Each run takes the variable numbers used by the front design objects, plus the
 * back ones for two-sided designs. It adds the variables these refer to and files global ones
 * under Global. CanEdit is both the lookup for callers and the duplicate check while building, so
 * each reference and number pair appears once.
 */
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class TargetVariableInfo
    {
        public EnumPrintVariableReference Reference { get; set; }
        public VariableNumber VariableNumber { get; set; }

        public TargetVariableInfo(EnumPrintVariableReference eReference, VariableNumber oVariableNumber)
        {
            Reference = eReference;
            VariableNumber = oVariableNumber;
        }
    }

    public class TargetVariableInfos : List<TargetVariableInfo>
    {
        public bool CanEdit(EnumPrintVariableReference eReference, VariableNumber oVariableNumber)
        {
            // The reference is matched too, so the same number under Layout and under Head counts
            // as two entries. Each call scans the whole list.
            return this.Where(oItem => oItem.Reference == eReference && oItem.VariableNumber.Equals(oVariableNumber)).Count() > 0;
        }

        public static TargetVariableInfos Create(MLFile oLayout, MLFile oGlobal, MLFile oHead, MLFile oTail)
        {
            TargetVariableInfos oInfos = new TargetVariableInfos();
            bool bPrinterBothSide = oLayout.DesignSettings.PrinterBothSide;

            AddVariableNumbers(bPrinterBothSide, EnumPrintVariableReference.Layout, oLayout, oGlobal, oInfos);
            // Head and tail are optional, but oLayout is not, since its DesignSettings is read
            // first.
            if (oHead != null)
            {
                AddVariableNumbers(bPrinterBothSide, EnumPrintVariableReference.Head, oHead, oGlobal, oInfos);
            }
            if (oTail != null)
            {
                AddVariableNumbers(bPrinterBothSide, EnumPrintVariableReference.Tail, oTail, oGlobal, oInfos);
            }

            return oInfos;
        }

        private static void AddVariableNumbers(bool bPrinterBothSide, EnumPrintVariableReference eReference, MLFile oLayout, MLFile oGlobal, TargetVariableInfos oInfos)
        {
            List<VariableNumber> arrayLayout = new List<VariableNumber>();
            List<VariableNumber> arrayGlobal = new List<VariableNumber>();
            List<VariableItem> arrayVariableItem = new List<VariableItem>();

            oLayout.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(arrayLayout, arrayGlobal);
            // The back side counts only when the file is two-sided and actually has back settings.
            if (oLayout.DesignSettings.PrinterBothSide && oLayout.DesignSettings.BackSettings != null)
            {
                oLayout.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(arrayLayout, arrayGlobal);
            }

            foreach (VariableNumber oVariableNumber in arrayLayout)
            {
                if (oInfos.CanEdit(eReference, oVariableNumber) == false)
                {
                    oInfos.Add(new TargetVariableInfo(eReference, oVariableNumber));
                }
            }

            foreach (VariableNumber oVariableNumber in arrayGlobal)
            {
                // Globals are filed under Global whichever file uses them, so a global used by
                // both the layout and the head is added once.
                if (oInfos.CanEdit(EnumPrintVariableReference.Global, oVariableNumber) == false)
                {
                    oInfos.Add(new TargetVariableInfo(EnumPrintVariableReference.Global, oVariableNumber));
                }
            }

            arrayVariableItem.Clear();
            foreach (VariableNumber oVariableNumber in arrayLayout)
            {
                VariableItem oVariableItem = oLayout.Variables.GetVariable(oVariableNumber);
                if (oVariableItem != null)
                {
                    // GetReferVariable collects the variables that the placed ones refer to into
                    // arrayVariableItem. The loop below adds them under this file's reference.
                    ArrayOfVariable.GetReferVariable(0, oVariableItem, oLayout.Variables, arrayVariableItem);
                }
            }

            foreach (VariableItem oVariableItem in arrayVariableItem)
            {
                if (oInfos.CanEdit(eReference, oVariableItem.Number) == false)
                {
                    oInfos.Add(new TargetVariableInfo(eReference, oVariableItem.Number));
                }
            }

            // The list is cleared so the layout's referred variables are not filed again under
            // Global.
            arrayVariableItem.Clear();
            foreach (VariableNumber oVariableNumber in arrayGlobal)
            {
                // With no global file the referred-variable pass for globals adds nothing, but the
                // directly placed global numbers were already added above.
                VariableItem oVariableItem = (oGlobal != null) ? oGlobal.Variables.GetVariable(oVariableNumber) : null;
                if (oVariableItem != null && oGlobal != null)
                {
                    ArrayOfVariable.GetReferVariable(0, oVariableItem, oGlobal.Variables, arrayVariableItem);
                }
            }
            foreach (VariableItem oVariableItem in arrayVariableItem)
            {
                if (oInfos.CanEdit(EnumPrintVariableReference.Global, oVariableItem.Number) == false)
                {
                    oInfos.Add(new TargetVariableInfo(EnumPrintVariableReference.Global, oVariableItem.Number));
                }
            }
        }
    }
}
