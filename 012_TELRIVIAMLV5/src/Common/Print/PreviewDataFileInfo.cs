/*
 * Holds what a preview needs about its print data: the data folder, a record count and a list of
 * PreviewFileRelation entries. Each entry ties an ML file path to its temporary copy, body layout,
 * layout code page and sort file. AddTempMLFileInfo checks ContainsTempMLFileInfo first, so each
 * FilePath is stored once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 全印字やスタートレコードｺﾏﾝﾄﾞを使った時の新印字ﾃﾞｰﾀの作成するためのｸﾗｽ
    /// </summary>
    public class PreviewDataFileInfo
    {
        #region ﾌﾟﾛﾊﾟﾃｨ

        /// <summary>
        /// 印字ﾃﾞｰﾀﾌｫﾙﾀﾞﾊﾟｽ
        /// </summary>
        public string PreviewDataFolder
        {
            get { return m_sPreviewDataFolder; }
            set { m_sPreviewDataFolder = value; }
        }

        /// <summary>
        /// 印字ﾃﾞｰﾀﾌﾚｺｰﾄﾞ数
        /// </summary>
        public int PreviewRecordCounter
        {
            get { return m_nPreviewRecordCounter; }
            set { m_nPreviewRecordCounter = value; }
        }

        /// <summary>
        /// 一時的に保存したﾌｧｲﾙ情報
        /// </summary>
        public List<PreviewFileRelation> TempMLFileInfo
        {
            // The property has only a getter, so callers can change the list's contents but cannot
            // replace it.
            get { return m_oTempMLFileInfo; }
        }

        #endregion //  ﾌﾟﾛﾊﾟﾃｨ

        #region ﾒﾝﾊﾞ

        private string m_sPreviewDataFolder = string.Empty;
        private int m_nPreviewRecordCounter;

        private List<PreviewFileRelation> m_oTempMLFileInfo = new List<PreviewFileRelation>();

        #endregion //  ﾒﾝﾊﾞ

        public void AddTempMLFileInfo(EnumFileType eFileType, string sMLFilePath, string sMLFileTempPath, string sBodyLayoutPath, string sBodyLayoutCodePage, string sSortFilePath)
        {

            // Only the first registration of a path counts. A later call with the same sMLFilePath
            // but different other paths changes nothing.
            if(!ContainsTempMLFileInfo(sMLFilePath))
            {
                m_oTempMLFileInfo.Add(new PreviewFileRelation
                {
                    FileType = eFileType,
                    FilePath = sMLFilePath,
                    TemporaryFilePath = sMLFileTempPath,
                    BodyLayoutPath = sBodyLayoutPath,
                    BodyLayoutCodePage = sBodyLayoutCodePage,
                    SortFilePath = sSortFilePath
                });
            }

        }

        public bool ContainsTempMLFileInfo(string sMLFilePath)
        {
            // The match is an exact, case-sensitive string comparison, so paths that differ only
            // in case are kept as separate entries. The query result is never null, and Count
            // walks the list.
            var ret = from oItem in m_oTempMLFileInfo where oItem.FilePath == sMLFilePath select oItem;
            return ret != null && ret.Count() > 0;
        }
    }

    public class PreviewFileRelation
    {
        public EnumFileType FileType { get; set; }
        public string FilePath { get; set; }
        public string TemporaryFilePath { get; set; }
        public string BodyLayoutPath { get; set; }
        public string BodyLayoutCodePage { get; set; }
        public string SortFilePath { get; set; }
    }

}
