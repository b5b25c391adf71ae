using TELRIVIA.MLV5.Common;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLConvert.App.Data
{
    /// <summary>
    /// XML에 저장하는 프린터 항목 배열(프린터 항목 리스트)
    /// </summary>
    public class ArrayOfPrinterItem : MLDataCollectionBase<PrinterItem>
    {
        /// <summary>
        /// 생성자
        /// </summary>
        public ArrayOfPrinterItem()
            :base()
        {

        }

        #region Method

        /// <summary>
        /// 복제
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Each item is cloned on its own, so editing the copy never changes items held by this
            // list.
            ArrayOfPrinterItem oClone = new ArrayOfPrinterItem();
            oClone.Clear();

            foreach (PrinterItem myItem in this)
            {
                oClone.Add(myItem.Clone() as PrinterItem);
            }
            return oClone;
        }

        /// <summary>
        /// 해당 프린터가 있는지 확인
        /// </summary>
        /// <param name="nNumber">프린터 모델 V4 넘버</param>
        /// <returns></returns>
        public bool HasPrinter(uint nNumber)
        {
            // Matches on the V4 number only, so an empty list returns false and duplicates still
            // count as one hit.
            return this.Where((oItem) => oItem.V4PrinterNumber == nNumber).Count() > 0;
        }
        #endregion
    }
}
