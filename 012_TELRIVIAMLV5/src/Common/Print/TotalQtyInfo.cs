/*
 * Pairs a row number with its total print quantity.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public class TotalQtyInfo
    {
        /// <summary>
        /// 行番号
        /// </summary>
        public int Rec
        {
            get;
            set;
        }

        /// <summary>
        /// 総印刷部数
        /// </summary>
        public int TotaltQty
        {
            get;
            set;
        }

        /// <summary>
        /// Both values are stored unchanged, and either can be reassigned later.
        /// </summary>
        public TotalQtyInfo(int nRec, int nTotaltQty)
        {
            Rec = nRec;
            TotaltQty = nTotaltQty;
        }
    }
}
