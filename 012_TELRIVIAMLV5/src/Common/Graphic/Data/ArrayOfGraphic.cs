using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Graphic.Data
{
    /// <summary>
    /// 画像リスト
    /// The graphics of a layout or global file (MLFile.Graphics). A graphic's number is its group
    /// times 1000 plus its short number, and a short number runs from 1 to
    /// MaxShortNumber in each group.
    /// </summary>
    [Serializable]
    public class ArrayOfGraphic : MLDataCollectionBase<Graphic>
    {
        /// <summary>グループ内の画像番号(下3桁)の最大値</summary>
        public const int MaxShortNumber = 999;

        /// <summary>
        /// 複製処理
        /// </summary>
        public override object Clone()
        {
            ArrayOfGraphic oClone = new ArrayOfGraphic();
            foreach (Graphic oItem in this)
            {
                // Items are cloned one by one; a null entry stays null at the same position.
                oClone.Add((oItem != null) ? oItem.Clone() as Graphic : null);
            }
            return oClone;
        }

        /// <summary>
        /// 画像名(呼出名)に対応する画像を取得する。無ければ null。
        /// </summary>
        public Graphic GetGraphic(string sName)
        {
            // With duplicate names, the first match wins.
            return this.FirstOrDefault(oItem => oItem != null && oItem.Name == sName);
        }

        /// <summary>
        /// 画像番号に対応する画像を取得する。無ければ null。
        /// </summary>
        public Graphic GetGraphic(int nNumber)
        {
            return this.FirstOrDefault(oItem => oItem != null && oItem.Number == nNumber);
        }

        /// <summary>
        /// グループに属する画像を取得する。
        /// </summary>
        public List<Graphic> GetGraphics(EnumGroup eGroup)
        {
            return this.Where(oItem => oItem != null && oItem.Group == (int)eGroup).ToList();
        }

        /// <summary>画像名の一覧</summary>
        public List<string> GetNames()
        {
            return this.Where(oItem => oItem != null).Select(oItem => oItem.Name).ToList();
        }

        /// <summary>画像番号の一覧</summary>
        public List<int> GetNumbers()
        {
            return this.Where(oItem => oItem != null).Select(oItem => oItem.Number).ToList();
        }

        /// <summary>
        /// 使われていない画像番号を小さい順に取得する (グループ0から順に)。
        /// </summary>
        public List<int> GetNonUsedNumbers()
        {
            List<int> oNumbers = new List<int>();
            foreach (EnumGroup eGroup in Enum.GetValues(typeof(EnumGroup)))
            {
                // Example: group 2 and short number 5 give 2005. Groups come in enum value order.
                oNumbers.AddRange(this.GetNonUsedShortNumbers(eGroup).Select(nShort => (int)eGroup * 1000 + nShort));
            }
            return oNumbers;
        }

        /// <summary>グループ0で使われていない画像番号(下3桁)</summary>
        public List<int> GetNonUsedShortNumbersOfGroup0()
        {
            return this.GetNonUsedShortNumbers(EnumGroup.Group0);
        }

        /// <summary>グループ1で使われていない画像番号(下3桁)</summary>
        public List<int> GetNonUsedShortNumbersOfGroup1()
        {
            return this.GetNonUsedShortNumbers(EnumGroup.Group1);
        }

        /// <summary>グループ2で使われていない画像番号(下3桁)</summary>
        public List<int> GetNonUsedShortNumbersOfGroup2()
        {
            return this.GetNonUsedShortNumbers(EnumGroup.Group2);
        }

        private List<int> GetNonUsedShortNumbers(EnumGroup eGroup)
        {
            // Short numbers outside 1..MaxShortNumber in the list never match the range below.
            HashSet<int> oUsed = new HashSet<int>(this.GetGraphics(eGroup).Select(oItem => oItem.ShortNumber));
            // An empty group gives all 999 short numbers.
            return Enumerable.Range(1, MaxShortNumber).Where(nShort => !oUsed.Contains(nShort)).ToList();
        }
    }
}
