/*
 * Holds PrinterDetailItem entries. Clone creates an empty collection and adds a clone of every
 * element in enumeration order. The copy's items can then be edited without touching the source's
 * items.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// ArrayOfPrinterDetailItem
    /// </summary>
    [Serializable()]
    public class ArrayOfPrinterDetailItem : MLDataCollectionBase<PrinterDetailItem>
    {
        #region パブリック メソッド

        /// <summary>
        /// 複製する
        /// </summary>
        /// <returns>インスタンス</returns>
        public override object Clone()
        {
            var nReturn = new ArrayOfPrinterDetailItem();

            //ディープコピー
            foreach (PrinterDetailItem oSubItem in this)
            {
                nReturn.Add(oSubItem.Clone() as PrinterDetailItem);
            }

            return nReturn;
        }
        #endregion

    }

}
