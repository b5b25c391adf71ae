namespace TELRIVIA.MLV5.Common.App.Data
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// ヘルプ設定情報（HelpInfo.xml）の ns1:HelpPages 要素：プロジェクトタイプごとのヘルプIDとページの対応。
    /// </summary>
    public class HelpPageInfoCollection
    {
        /// <summary>
        /// Matched against the reader's qualified Name, so the document must use the literal prefix
        /// ns1. Another prefix bound to the same namespace is not recognized.
        /// </summary>
        public const string TAG_HelpPages = @"ns1:HelpPages";
        private const string TAG_ProjectType = @"ns1:ProjectType";

        #region フィールド
        private string mProjectType;
        private Dictionary<string, HelpPageInfo> mHelpPageInfos;
        #endregion

        #region コンストラクタ
        public HelpPageInfoCollection()
        {
            mProjectType = string.Empty;
            mHelpPageInfos = new Dictionary<string, HelpPageInfo>();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// プロジェクトタイプ（ns1:ProjectType、なければ空）
        /// </summary>
        public string ProjectType
        {
            get { return mProjectType; }
        }
        #endregion

        /// <summary>
        /// ヘルプIDのページ情報を取得します。
        /// </summary>
        /// <param name="helpId">ヘルプID</param>
        /// <returns>ページ情報（IDがなければファイル0の先頭ページ）</returns>
        public HelpPageInfo GetPageInfo(string helpId)
        {
            HelpPageInfo result;
            // A null or unknown ID returns a new default HelpPageInfo, never null, so callers need
            // no null check.
            if (helpId != null && mHelpPageInfos.TryGetValue(helpId, out result))
            {
                return result;
            }
            return new HelpPageInfo();
        }

        /// <summary>
        /// XMLからインスタンスを作成します。
        /// </summary>
        /// <param name="reader">XMLを読み込むインスタンス。</param>
        /// <returns>HelpPageInfoCollectionインスタンス</returns>
        public static HelpPageInfoCollection Read(XmlReader reader)
        {
            HelpPageInfoCollection obj = new HelpPageInfoCollection();

            // 現在ノード(<ns1:HelpPages>)まで移動
            if (!reader.IsStartElement(TAG_HelpPages))
            {
                // Searches only below the current node. A HelpPages element that is a sibling or
                // comes later is not found.
                reader.ReadToDescendant(TAG_HelpPages);
            }
            // An empty <ns1:HelpPages/> has no end tag to consume. The reader steps past it and an
            // empty collection is returned before ReadStartElement.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return obj;
            }

            reader.ReadStartElement(TAG_HelpPages);
            // The loop ends only at the matching end tag or EOF. Every branch must advance the
            // reader, or it spins on the same node.
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != TAG_HelpPages)
            {
                // ファイルの終端に来たら解析を終了する
                if (reader.EOF)
                {
                    break;
                }

                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case TAG_ProjectType:
                            // Consumes the whole element, end tag included. If ProjectType appears
                            // more than once, the last value wins.
                            obj.mProjectType = reader.ReadElementContentAsString();
                            break;
                        case HelpPageInfo.TAG_HelpPage:
                            // A repeated ID keeps the last entry.
                            HelpPageInfo page = HelpPageInfo.Read(reader);
                            obj.mHelpPageInfos[page.Id] = page;
                            break;
                        default:
                            // 不明なタグ
                            reader.Read();
                            break;
                    }
                }
                else
                {
                    // 要素タグでなければスキップ
                    reader.Read();
                }
            }

            // Consumes the closing HelpPages tag, leaving the caller's reader just after it.
            reader.ReadEndElement();

            return obj;
        }
    }
}
