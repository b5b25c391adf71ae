/*
 * Ordered collection of OdbcFieldItem settings that links each table field number to an ODBC
 * source field. CreateItemsOfTableFieldNumbers builds one entry per field number. The GetFieldItem
 * overloads find an entry by field number, or by cell letter after turning the cell into its
 * ValueA to ValueJ number. Clone copies every child, so the copy and the original can be edited
 * independently.
 */
using System;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>OdbcFieldItemの多次元配列</summary>
    [Serializable]
    public class ArrayOfOdbcFieldItem : MLDataCollectionBase<OdbcFieldItem>
    {
        #region [ENSURE : IDataBase]

        /// <summary>複製を作成</summary>
        public override Object Clone()
        {
            ArrayOfOdbcFieldItem oItem = new ArrayOfOdbcFieldItem();
            foreach (OdbcFieldItem child in this)
            {
                // Each child is copied through its own Clone, so the two collections share no
                // OdbcFieldItem instances.
                oItem.Add(child.Clone() as OdbcFieldItem);
            }
            return oItem;
        }

        #endregion

        #region "static method"
        /// <summary>テーブルの設定する項目を全て作る。</summary>
        public static ArrayOfOdbcFieldItem CreateItemsOfTableFieldNumbers()
        {
            // Twelve entries in fixed order: ConversionValue, ConversionRange, then ValueA to
            // ValueJ. Only Number is set on each.
            return new ArrayOfOdbcFieldItem()
            {
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ConversionValue },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ConversionRange },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueA },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueB },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueC },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueD },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueE },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueF },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueG },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueH },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueI },
                new OdbcFieldItem() { Number = EnumTableFieldNumber.ValueJ },
            };
        }

        /// <summary>指定されたテーブルに割り当てた値対応項目情報を取得する</summary>
        public OdbcFieldItem GetFieldItem(EnumTableFieldNumber eTableFieldNumber)
        {
            // Gives the first entry with a matching number in collection order. If numbers repeat,
            // later duplicates are never returned here; if none matches, the result is null.
            return this.Where(oItem => oItem.Number.Equals(eTableFieldNumber)).FirstOrDefault();
        }

        public OdbcFieldItem GetFieldItem(EnumTableCell eTableCell)
        {
            // Any cell outside A to J falls back to ValueA. For example, cell H is looked up as
            // ValueH and gives that entry or null.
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
