/*
 * Holds preview data as change-notifying objects: a preview path plus an ordered list of per-page
 * entries, each naming a layout path, a layout temp name and the label data to show. Setters raise
 * a notification only when the value actually changes. Clone on PreviewInfo and on the page
 * collection copies every page through PreviewPageInfo.Clone, so a cloned preview can be edited
 * without touching the pages of its source.
 */
using TELRIVIA.MLV5.Common.Log;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Preview.Data
{
    public class PreviewInfo : MLDataBase
    {
        /// <summary>
        /// The field initializer for the page list runs first and sets null; this body then
        /// replaces it with an empty list, so a new instance never starts with a null list.
        /// </summary>
        public PreviewInfo()
        {
            m_sPreviewPath = string.Empty;
            m_oPreviewPageInfos = new List<PreviewPageInfo>();
        }

        string m_sPreviewPath;
        public string PreviewPath
        {
            get { return m_sPreviewPath; }
            set
            {
                if (m_sPreviewPath != value)
                {
                    m_sPreviewPath = value;

                    NotifyPropertyChanged("PreviewPath");
                }
            }
        }

        #region PreviewPageInfos - List<PreviewPageInfo> PreviewPageInfos {get;set}
        List<PreviewPageInfo> m_oPreviewPageInfos = null;
        public List<PreviewPageInfo> PreviewPageInfos
        {
            get { return m_oPreviewPageInfos; }
            set
            {
                // Compares references only: assigning the same list instance after changing its
                // contents raises no notification.
                if (m_oPreviewPageInfos != value)
                {
                    m_oPreviewPageInfos = value;
                    NotifyPropertyChanged("PreviewPageInfos");
                }
            }
        }
        #endregion

        /// <summary>
        /// The path and pages are assigned to fields directly, so the copy raises no notifications;
        /// if the source list is null, the copy keeps the empty list from its constructor rather
        /// than null.
        /// </summary>
        public override object Clone()
        {
            PreviewInfo oItem = new PreviewInfo
            {
                m_sPreviewPath = m_sPreviewPath
            };

            if (m_oPreviewPageInfos != null)
            {
                foreach (PreviewPageInfo oPage in m_oPreviewPageInfos)
                {
                    oItem.m_oPreviewPageInfos.Add(oPage.Clone() as PreviewPageInfo);
                }
            }

            return oItem;
        }
    }


    public class ArrayOfPreviewPageInfo : MLDataCollectionBase<PreviewPageInfo>
    {

        # region << Operations >>

        #region Clone - object Clone()
        /// <summary>
        /// Adds a clone of each page in enumeration order; an empty collection yields an empty
        /// copy.
        /// </summary>
        public override object Clone()
        {
            ArrayOfPreviewPageInfo oArrayOfLayoutInfo = new ArrayOfPreviewPageInfo();

            foreach (PreviewPageInfo oLayoutInfo in this)
            {
                oArrayOfLayoutInfo.Add(oLayoutInfo.Clone() as PreviewPageInfo);
            }

            return oArrayOfLayoutInfo;
        }
        #endregion

        #endregion
    }

    public class PreviewPageInfo : MLDataBase
    {
        public PreviewPageInfo()
        {
            m_sLayoutPath = string.Empty;
            m_sLayoutTempName = string.Empty;
            m_sPreviewDataName = string.Empty;
        }

        string m_sLayoutPath;
        /// <summary>
        /// LayoutPath
        /// </summary>
        public string LayoutPath
        {
            get
            {
                return m_sLayoutPath;
            }
            set
            {
                // String != compares by value, so assigning an equal string raises nothing.
                if (value != m_sLayoutPath)
                {
                    m_sLayoutPath = value;

                    NotifyPropertyChanged("LayoutPath");
                }
            }
        }

        string m_sLayoutTempName;
        /// <summary>
        /// LayoutTempName
        /// </summary>
        public string LayoutTempName
        {
            get
            {
                return m_sLayoutTempName;
            }
            set
            {
                if (value != m_sLayoutTempName)
                {
                    m_sLayoutTempName = value;

                    NotifyPropertyChanged("LayoutTempName");
                }
            }
        }

        string m_sPreviewDataName;
        /// <summary>
        /// 보여질 라벨의 Data
        /// </summary>
        public string PreviewDataName
        {
            get
            {
                return m_sPreviewDataName;
            }
            set
            {
                if (value != m_sPreviewDataName)
                {
                    m_sPreviewDataName = value;

                    NotifyPropertyChanged("PreviewDataName");
                }
            }
        }

        /// <summary>
        /// Copies the three strings into a new page; strings are immutable, so sharing them is
        /// enough for an independent copy.
        /// </summary>
        public override object Clone()
        {
            PreviewPageInfo oItem = new PreviewPageInfo
            {
                m_sLayoutPath = this.m_sLayoutPath,
                m_sLayoutTempName = this.m_sLayoutTempName,
                m_sPreviewDataName = this.PreviewDataName
            };

            return oItem;
        }
    }
}
