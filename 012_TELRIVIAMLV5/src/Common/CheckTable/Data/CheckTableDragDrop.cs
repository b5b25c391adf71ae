/*
 * Carries check tables dragged from one place to another, together with whether they come from the
 * local or the global source and the file they were dragged from. The class is marked Serializable
 * so the data can be passed on whole.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    [Serializable()]
    public class CheckTableDragDrop
    {
        /* フィールド */
        private EnumCheckTableReference m_eCheckTableReference;
        private string m_sDragFilePath;
        private List<Data.CheckTable> m_CheckTableList;

        /* コンストラクタ */
        public CheckTableDragDrop(List<Data.CheckTable> oCheckTableList)
        {
            // The local form takes the path of the currently open file, read once from
            // Manager.File.FilePath when the object is built. A later change of file does not
            // update it.
            m_eCheckTableReference = EnumCheckTableReference.Local;
            m_CheckTableList = oCheckTableList;
            m_sDragFilePath = Manager.File.FilePath;
        }
        /// <summary>
        /// The global form takes its source path from the caller instead of from the open file.
        /// </summary>
        public CheckTableDragDrop(string sGlobalInformationFilePath, List<Data.CheckTable> oCheckTableList)
        {
            m_eCheckTableReference = EnumCheckTableReference.Global;
            m_sDragFilePath = sGlobalInformationFilePath;
            m_CheckTableList = oCheckTableList;
        }

        /* Property */
        public EnumCheckTableReference CheckTableReference
        {
            get
            {
                return m_eCheckTableReference;
            }
        }
        public string DragFilePath
        {
            get
            {
                return m_sDragFilePath;
            }
        }
        public List<Data.CheckTable> CheckTableItemList
        {
            get
            {
                return m_CheckTableList;
            }
        }
    }
}
