/*
 * Ordered collection of ExcelFieldItem settings that links each table field number to an Excel
 * column name. CreateItemsOfTableFieldNumbers builds the full default set with one entry per field
 * number. The GetFieldItem overloads find an entry either by field number or by table cell letter;
 * the cell overload first turns the cell into its ValueA to ValueJ number. Clone gives a deep
 * copy, so edits to the copy leave the original unchanged.
 */
using System;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>ExcelFieldItemの多次元配列</summary>
    [Serializable]
    public class ArrayOfExcelFieldItem : MLDataCollectionBase<ExcelFieldItem>
    {
        #region [ENSURE : IDataBase]

        /// <summary>複製を作成</summary>
        public override Object Clone()
        {
            // Each child is copied through its own Clone, so the new collection shares no
            // ExcelFieldItem instances with this one.
            ArrayOfExcelFieldItem oItem = new ArrayOfExcelFieldItem();
            foreach (ExcelFieldItem child in this)
            {
                oItem.Add(child.Clone() as ExcelFieldItem);
            }
            return oItem;
        }

        #endregion

        #region "static method"
        /// <summary>テーブルの設定する項目を全て作る。</summary>
        public static ArrayOfExcelFieldItem CreateItemsOfTableFieldNumbers()
        {
            // Twelve entries in fixed order: ConversionValue, ConversionRange, then ValueA to
            // ValueJ. Each starts with an empty FieldName, which means no column is linked yet.
            return new ArrayOfExcelFieldItem()
            {
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ConversionValue },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ConversionRange },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueA },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueB },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueC },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueD },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueE },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueF },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueG },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueH },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueI },
                new ExcelFieldItem() { Number = EnumTableFieldNumber.ValueJ },
            };
        }

        /// <summary>指定されたテーブルに割り当てた値対応項目情報を取得する</summary>
        public ExcelFieldItem GetFieldItem(EnumTableFieldNumber eTableFieldNumber)
        {
            // Returns the first entry with that number in collection order, or null when none
            // matches. A collection without the field gives null instead of throwing.
            return this.Where(oItem => oItem.Number.Equals(eTableFieldNumber)).FirstOrDefault();
        }

        public ExcelFieldItem GetFieldItem(EnumTableCell eTableCell)
        {
            // Starts at ValueA, so any cell value outside A to J is looked up as ValueA. For
            // example, cell D becomes ValueD, and the lookup returns that entry or null.
            EnumTableFieldNumber eType = EnumTableFieldNumber.ValueA;
            switch (eTableCell)
            {
                case EnumTableCell.A:
                    eType = EnumTableFieldNumber.ValueA;
                    break;
                case EnumTableCell.B:
                    eType = EnumTableFieldNumber.ValueB;
                    break;
                case EnumTableCell.C:
                    eType = EnumTableFieldNumber.ValueC;
                    break;
                case EnumTableCell.D:
                    eType = EnumTableFieldNumber.ValueD;
                    break;
                case EnumTableCell.E:
                    eType = EnumTableFieldNumber.ValueE;
                    break;
                case EnumTableCell.F:
                    eType = EnumTableFieldNumber.ValueF;
                    break;
                case EnumTableCell.G:
                    eType = EnumTableFieldNumber.ValueG;
                    break;
                case EnumTableCell.H:
                    eType = EnumTableFieldNumber.ValueH;
                    break;
                case EnumTableCell.I:
                    eType = EnumTableFieldNumber.ValueI;
                    break;
                case EnumTableCell.J:
                    eType = EnumTableFieldNumber.ValueJ;
                    break;
            }
            return GetFieldItem(eType);
        }
        #endregion
    }
}
