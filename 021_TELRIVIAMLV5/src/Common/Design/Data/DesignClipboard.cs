/*
 * Holds a copied set of design content together with a printer model: design objects, and
 * optionally groups and the objects inside groups. The constructors store the result of each
 * collection's Clone rather than the passed collection, and the properties expose the stored
 * values read-only.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class DesignClipboard
    {
        #region フィールド

        // プリンタモデル
        private String m_sPrinterModel;

        // 描画情報
        private ArrayOfDesignObject m_oDesignObjects;
        private ArrayOfDesignGroup m_oDesignGroups;
        private ArrayOfDesignObject m_oGroupingDesignObjects;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// oDesignObjects must not be null, because Clone is called on it unconditionally; with
        /// this constructor both group fields stay null.
        /// </summary>
        public DesignClipboard(String sPrinterModel, ArrayOfDesignObject oDesignObjects)
        {
            this.m_sPrinterModel = sPrinterModel;
            this.m_oDesignObjects = oDesignObjects.Clone() as ArrayOfDesignObject;
        }
        public DesignClipboard(String sPrinterModel, ArrayOfDesignObject oDesignObjects, ArrayOfDesignGroup oDesignGroups, ArrayOfDesignObject oGroupingDesignObjects)
        {
            this.m_sPrinterModel = sPrinterModel;
            this.m_oDesignObjects = oDesignObjects.Clone() as ArrayOfDesignObject;
            // A null argument leaves the matching field null, so readers of DesignGroups and
            // GroupingDesignObjects must check for null.
            if (oDesignGroups != null) { this.m_oDesignGroups = oDesignGroups.Clone() as ArrayOfDesignGroup; }
            if (oGroupingDesignObjects != null) { this.m_oGroupingDesignObjects = oGroupingDesignObjects.Clone() as ArrayOfDesignObject; }
        }

        #endregion

        #region プロパティ

        public String PrinterModel { get { return m_sPrinterModel; } }
        public ArrayOfDesignObject DesignObjects { get { return m_oDesignObjects; } }
        public ArrayOfDesignGroup DesignGroups { get { return m_oDesignGroups; } }
        public ArrayOfDesignObject GroupingDesignObjects { get { return m_oGroupingDesignObjects; } }

        #endregion
    }
}
