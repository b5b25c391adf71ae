/*
 * Gives each input-type object a zero-based position ordered by InputOrder, so a print field
 * command can look up a field's position by object ID.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintFieldInfos
    {
        #region 変数
        /// <summary>
        /// Key is the object ID and value the zero-based position.
        /// </summary>
        private SortedList<string, int> m_oFieldInfos;
        #endregion

        #region メソッド
        public PrintFieldInfos()
        {
            this.m_oFieldInfos = new SortedList<string, int>();
        }
        #endregion

        #region プロパティ
        public SortedList<string, int> Fields
        {
            get { return this.m_oFieldInfos; }
        }
        #endregion


        /// <summary>
        /// OPOSプリントで印刷フィールドコマンドで使用します
        /// </summary>
        /// <param name="sObjectID"></param>
        /// <returns></returns>
        public int GetFieldIndex(string sObjectID)
        {
            // An unknown ID yields -1 instead of throwing.
            if (this.m_oFieldInfos.Keys.Contains(sObjectID))
            {
                return this.m_oFieldInfos[sObjectID];
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Example: input objects with InputOrder 5, 2 and 9 get positions 1, 0 and 2. Other object
        /// types get no entry, and a repeated ObjectID makes SortedList.Add throw.
        /// </summary>
        public static PrintFieldInfos Create(ArrayOfInputObject oInputObjects)
        {
            PrintFieldInfos oPrintFieldInfos = new PrintFieldInfos();

            // OrderBy is stable, so objects with equal InputOrder keep their list order.
            IOrderedEnumerable<InputObject> oOrderedObjects = oInputObjects.Where((oObject) => { return oObject.InputObjectType == EnumInputObjectType.Input; }).OrderBy((oObject) => { return oObject.InputOrder; });
            int nCnt = 0;
            foreach (InputObject oMLObject in oOrderedObjects)
            {
                oPrintFieldInfos.m_oFieldInfos.Add(oMLObject.ObjectID, nCnt);
                nCnt++;
            }
            return oPrintFieldInfos;
        }
    }
}
