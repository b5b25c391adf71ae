/*
 * Opens a help page in an installed PDF viewer. HelpInfo reads a culture-specific HelpInfo.xml
 * into a dictionary of HelpFileInfo entries keyed by file number and a list of page collections,
 * and keeps that instance in a static field created on the first ShowHelp call. ShowHelp picks the
 * page collection for a project type, resolves the page's file number to a path, and passes path
 * and page to AcrobatReader.Run. Run finds the viewer executable through the App Paths registry
 * keys read by GetRegistryValue, starts it, polls until a DDE conversation opens, and sends one
 * command string that opens the document and moves to the page. Each XML reader consumes a start
 * tag, loops until the matching end tag or end of file, then consumes the end tag.
 */
namespace TELRIVIA.MLV5.Common.App.Data
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Acrobatのリモコン操作機能を提供します。
    /// </summary>
    /// <remarks>
    /// <para>Acrobatのdde機能を使用しています。</para>
    /// <para><see cref="http://www.adobe.com/devnet/acrobat/pdfs/pdf_open_parameters.pdf"/></para>
    /// </remarks>
    public class AcrobatReader
    {
        #region レジストリ情報
        /// <summary>
        /// Both keys are opened under HKEY_LOCAL_MACHINE, and GetRegistryValue returns their
        /// unnamed default value, which is used as the path of the executable to start.
        /// </summary>
        private const string RegistoryKeyReader = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\AcroRd32.exe";
        private const string RegistoryKeyAcrobat = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Acrobat.exe";
        #endregion

        #region DDEサービス名
        /// <summary>
        /// For viewers of major version 10 or later, one of these letters and the major version are
        /// appended to the service name: R when the path came from the reader key, A when it came
        /// from the second key.
        /// </summary>
        private const string ReaderServiceType = "R";
        private const string AcrobatServiceType = "A";
        /// <summary>
        /// Service and topic of the DDE conversation, opened by Connect(serviceName, Topic) in Run.
        /// </summary>
        private const string Service = "Acroview";
        private const string Topic = "Control";
        /// <summary>
        /// {0} is the PDF path and {1} is the zero-based page number passed to Run.
        /// </summary>
        private const string CommandFormat = "[DocOpen(\"{0}\")][DocGoTo(NULL,{1})]";
        #endregion

        #region リソースキー
        /// <summary>
        /// Keys passed to Manager.App.GetBaseString to get the localized message text; the summary
        /// on each key shows the text with its format placeholder.
        /// </summary>
        private struct ResourceKey
        {
            public struct Message
            {
                /// <summary>指定された名前のPDFファイルがありません。({0})</summary>
                public static readonly string W_NotFoundHelpFile = "Message.W_NotFoundHelpFile";

                /// <summary>PDFファイルを表示するアプリケーションが見つかりません。</summary>
                public static readonly string W_FailedHelpApp = "Message.W_FailedHelpApp";
            }
        }
        #endregion

        #region 公開プロパティ
        /// <summary>
        /// Acrobat Reader/Pro導入先情報を返します。
        /// </summary>
        public static string ReaderPath
        {
            // The registry is read on every access, with no caching; null comes back when the key
            // or its default value is missing.
            get
            {
                // Regデータベースから導入先情報を取り出す
                return GetRegistryValue(Reg32.HKEY_LOCAL_MACHINE, RegistoryKeyReader);
            }
        }

        /// <summary>
        /// Acrobat導入先情報を返します。
        /// </summary>
        public static string AcrobatPath
        {
            // Same lookup as ReaderPath against the second App Paths key; Run only consults it
            // when ReaderPath gives null or empty.
            get
            {
                // Regデータベースから導入先情報を取り出す
                return GetRegistryValue(Reg32.HKEY_LOCAL_MACHINE, RegistoryKeyAcrobat);
            }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// Acrobatのリモコン操作機能を実行します。
        /// </summary>
        /// <param name="pdfFilePath">指定するPDFファイルのフルパス</param>
        /// <param name="page">PDFファイルを開いた後に表示するページ(ページ0は先頭ページ)</param>
        public static void Run(string pdfFilePath, int page)
        {
            // The PDF is checked before any viewer is started, so a missing help file raises
            // FileNotFoundException with a localized message naming the path, and no process is
            // launched.
            if (!File.Exists(pdfFilePath))
            {
                // 指定された名前のPDFファイルがありません。(XXX)
                string message = Manager.App.GetBaseString(ResourceKey.Message.W_NotFoundHelpFile, pdfFilePath);
                throw new FileNotFoundException(message);
            }

            // アプリケーションを指定して起動
            string launchFileName = null;
            string serviceType = null;

            // まずReaderから
            if (string.IsNullOrEmpty(launchFileName))
            {
                // The reader key wins when both keys are registered; serviceType records which key
                // supplied the path so that the DDE service name matches the executable actually
                // started.
                string readerPath = ReaderPath;
                if (!string.IsNullOrEmpty(readerPath))
                {
                    launchFileName = readerPath;
                    serviceType = ReaderServiceType;
                }
            }

            // 次にAcrobat
            if (string.IsNullOrEmpty(launchFileName))
            {
                string acrobatPath = AcrobatPath;
                if (!string.IsNullOrEmpty(acrobatPath))
                {
                    launchFileName = acrobatPath;
                    serviceType = AcrobatServiceType;
                }
            }

            // どちらも存在しない場合は起動に失敗したことにする
            if (string.IsNullOrEmpty(launchFileName))
            {
                // PDFファイルを表示するアプリケーションが見つかりません。
                string message = Manager.App.GetBaseString(ResourceKey.Message.W_FailedHelpApp);
                throw new InvalidOperationException(message);
            }

            // The executable's FileMajorPart decides the DDE service name. For example a file
            // version of 11.x found through the reader key gives AcroviewR11, while a version 9
            // executable keeps plain Acroview.
            var version = FileVersionInfo.GetVersionInfo(launchFileName).FileMajorPart;

            string serviceName = Service;
            if (!string.IsNullOrEmpty(serviceType) && version >= 10)
            {
                // Ver10以降なら起動ファイルを判断してサフィックスを付ける
                serviceName += serviceType;
                serviceName += version.ToString(CultureInfo.InvariantCulture);
            }
            // The viewer is started with no arguments; the document is opened afterwards through
            // DDE, not on the command line. A null result means no new process was started and is
            // reported like a missing viewer.
            var process = Process.Start(launchFileName);
            if (process == null)
            {
                // PDFファイルを表示するアプリケーションが見つかりません。
                string message = Manager.App.GetBaseString(ResourceKey.Message.W_FailedHelpApp);
                throw new InvalidOperationException(message);
            }
            // Waits until the started viewer's message loop is idle before the first connection
            // attempt.
            process.WaitForInputIdle();

            using (DdeClient client = new DdeClient())
            {
                // 接続成功まで(夢中になりすぎるとウィンドウが閉じられないので応答なしになった時に中断)
                while (true)
                {
                    try
                    {
                        string message;
                        // Retries once a second while Process.Responding is true; the loop ends
                        // only by connecting or, once the viewer stops responding, by throwing
                        // with the message that Connect returned.
                        if (client.Connect(serviceName, Topic, out message))
                        {
                            break;
                        }
                        else if (process.Responding)
                        {
                            System.Threading.Thread.Sleep(1000);
                            continue;
                        }
                        else
                        {
                            throw new Exception(message);
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }

                try
                {
                    // The page is sent as given. Run(path, 5) sends
                    // [DocOpen("path")][DocGoTo(NULL,5)].
                    string command = string.Format(CultureInfo.InvariantCulture, CommandFormat, pdfFilePath, page);
                    client.Execute(command);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// レジストリにある値を取り出します。
        /// </summary>
        /// <param name="hKey">キーを開くインスタンス</param>
        /// <param name="subKey">サブキー文字列</param>
        /// <returns>指定した値が存在しない場合はnullを返します。</returns>
        private static string GetRegistryValue(uint hKey, string subKey)
        {
            UIntPtr key;
            // Opens the key with KEY_READ access; a failed open, such as when the viewer is not
            // installed, returns null without further calls.
            int openResult = Reg32.RegOpenKeyEx(Reg32.HKEY_LOCAL_MACHINE, subKey, 0, Reg32.KEY_READ, out key);
            if (openResult != Reg32.ERROR_SUCCESS)
            {
                return null;
            }

            byte[] bufferData;
            int lpcbData = 0;
            // The first query passes a null buffer so the API only writes the size in bytes of the
            // default value (empty value name) into lpcbData; the second query fills a buffer of
            // exactly that size.
            int queryResult = Reg32.RegQueryValueEx(key, string.Empty, 0, 0, null, ref lpcbData);
            if (queryResult == Reg32.ERROR_SUCCESS)
            {
                bufferData = new byte[lpcbData];
                queryResult = Reg32.RegQueryValueEx(key, string.Empty, 0, 0, bufferData, ref lpcbData);
            }
            else
            {
                bufferData = null;
            }

            // The key is closed before the results are checked, so the handle is released on the
            // failure paths as well.
            Reg32.RegCloseKey(key);

            // A failed size query or a failed read gives null. On success the bytes are decoded as
            // UTF-16 without their last two bytes, the terminating null: for example C:\v.exe, 8
            // characters, arrives as 18 bytes and 16 are decoded.
            if (queryResult != Reg32.ERROR_SUCCESS || bufferData == null)
            {
                return null;
            }

            // マルチバイトコード(なぜかUnicode(UTF-16LE))で格納されているため逆変換してから返す
            return Encoding.Unicode.GetString(bufferData, 0, lpcbData - 2);
        }
        #endregion
    }

    /// <summary>
    /// One &lt;ns1:HelpFile&gt; entry: a file number and a file name relative to the application
    /// base directory; the fields are filled only by Read.
    /// </summary>
    public class HelpFileInfo
    {
        /// <summary>
        /// Public because HelpInfo.ReadHelpFiles matches this tag before calling Read.
        /// </summary>
        public const string TAG_HelpFile = @"ns1:HelpFile";
        private const string TAG_No = @"ns1:No";
        private const string TAG_FileName = @"ns1:FileName";

        #region フィールド
        /// <summary>
        /// ヘルプファイル番号を返します。
        /// </summary>
        private int mNo;
        /// <summary>
        /// ファイル名を返します。
        /// </summary>
        private string mFileName;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HelpFileInfo()
        {
            // These defaults remain for any child element missing from the XML: No is 0 and
            // FileName is empty.
            mNo = 0;
            mFileName = string.Empty;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// ヘルプファイル番号を返します。
        /// </summary>
        public int No
        {
            get { return mNo; }
        }

        /// <summary>
        /// ファイルパスを返します。
        /// </summary>
        public string FilePath
        {
            get
            {
                // Resolved against the application base directory on each call; with the default
                // empty file name the result is the base directory itself.
                return Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, mFileName);
            }
        }
        #endregion

        /// <summary>
        /// XMLからインスタンスを作成します。
        /// </summary>
        /// <param name="reader">XMLを読み込むインスタンス。</param>
        /// <returns>HelpFileInfoインスタンス</returns>
        public static HelpFileInfo Read(XmlReader reader)
        {
            HelpFileInfo result = new HelpFileInfo();

            // 現在ノード(<ns1:HelpFile>等)まで移動
            if (!reader.IsStartElement(HelpFileInfo.TAG_HelpFile))
            {
                // When the reader is not already on a HelpFile start tag it moves to the first
                // descendant of that name; ReadStartElement then consumes the tag, and throws
                // XmlException if the reader still is not on it.
                reader.ReadToDescendant(HelpFileInfo.TAG_HelpFile);
            }

            // ネイティブデータベースファイルタグ解析
            reader.ReadStartElement(HelpFileInfo.TAG_HelpFile);
            // Stops at the HelpFile end tag or at end of file. Known children are consumed whole
            // by ReadElementContentAs*, which leaves the reader on the next node, while any other
            // node advances by a single Read, so the children of an unknown element pass through
            // this same loop.
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != HelpFileInfo.TAG_HelpFile)
            {
                // ファイルの終端に来たら解析を終了する
                if (reader.EOF)
                {
                    break;
                }

                if (reader.IsStartElement())
                {
                    // <ns1:FileName>
                    switch (reader.Name)
                    {
                        case HelpFileInfo.TAG_No:
                            // ReadElementContentAsInt throws when the content is not an integer,
                            // and the exception propagates out of Read.
                            result.mNo = reader.ReadElementContentAsInt();
                            break;
                        case HelpFileInfo.TAG_FileName:
                            result.mFileName = reader.ReadElementContentAsString();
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
            // Consumes the HelpFile end tag, so the caller's loop continues at the following
            // sibling without an extra Read.
            reader.ReadEndElement();

            return result;
        }
    }

    /// <summary>
    /// ヘルプ情報を提供します。
    /// </summary>
    public class HelpInfo
    {
        #region 定数
        private class Const
        {
            /// <summary>ヘルプ設定ディレクトリ名 </summary>
            public static readonly string HelpFolderName = "HelpSettings";

            /// <summary>カルチャ</summary>
            public static readonly string CultureName = "ja";

            /// <summary>ヘルプ設定ファイル名 </summary>
            public static readonly string HelpFileName = "HelpInfo.xml";

            #region リソースキー
            public struct ResourceKey
            {
                public struct Message
                {
                    /// <summary>ヘルプ設定情報ファイルが見つかりません。</summary>
                    public static readonly string W_NotFoundHelpSettings = "Message.W_NotFoundHelpSettings";

                    /// <summary>ヘルプ設定情報ファイルを開いていません。</summary>
                    public static readonly string W_NotLoadHelpSettings = "Message.W_NotLoadHelpSettings";

                    /// <summary>ファイルIDが重複しています。(No={0})</summary>
                    public static readonly string W_MultipleFileID = "Message.W_MultipleFileID";

                    /// <summary>ファイルID({0})がありません。</summary>
                    public static readonly string W_NotFoundFileID = "Message.W_NotFoundFileID";

                }
            }
            #endregion
        }
        #endregion

        private const string TAG_HelpInfo = @"ns1:HelpInfo";
        private const string TAG_HelpFiles = @"ns1:HelpFiles";

        #region プロパティ
        /// <summary>
        /// File entries keyed by their No, filled by ReadHelpFiles, which rejects duplicate
        /// numbers.
        /// </summary>
        private Dictionary<int, HelpFileInfo> mHelpFileInfos;
        /// <summary>
        /// One collection per &lt;ns1:HelpPages&gt; element, in document order; the first one is
        /// the fallback in ShowHelp.
        /// </summary>
        private List<HelpPageInfoCollection> mHelpPageInfoCollections;
        #endregion

        #region フィールド
        /// <summary>
        /// 管理工具向けにヘルプを開くIF処理を提供する
        /// </summary>
        private static HelpInfo mHelpInfo;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HelpInfo()
        {
            // 初期化
            mHelpFileInfos = new Dictionary<int, HelpFileInfo>();
            // Both containers must exist before LoadHelpInfo runs, because the readers add to
            // them; any loading error propagates out of the constructor.
            mHelpPageInfoCollections = new List<HelpPageInfoCollection>();

            // ヘルプ情報を読み込み
            LoadHelpInfo();
        }
        #endregion

        #region ヘルプ制御
        /// <summary>
        /// ヘルプをオープンします。
        /// </summary>
        /// <param name="helpId">ヘルプID</param>
        public static void ShowHelp(string helpId)
        {
            // An empty project type selects a collection whose ProjectType is empty, otherwise the
            // first collection.
            string projectType = string.Empty;

            ShowHelp(helpId, projectType);
        }

        /// <summary>
        /// ヘルプをオープンします。
        /// </summary>
        /// <param name="helpId">ヘルプID</param>
        /// <param name="projectType">プロジェクトタイプ</param>
        public static void ShowHelp(string helpId, string projectType)
        {
            // インスタンス存在チェック
            if (HelpInfo.mHelpInfo == null)
            {
                // Settings are loaded on the first call and later calls reuse this instance; if
                // the constructor throws, the field stays null and the next call tries to load
                // again.
                HelpInfo.mHelpInfo = new HelpInfo();
            }
            List<HelpPageInfoCollection> helpPageInfoCollections = HelpInfo.mHelpInfo.mHelpPageInfoCollections;

            // 一致するプロジェクトが見つからない場合
            // → 1つ目のプロジェクトを使用する
            HelpPageInfoCollection helpPageInfoCollection = null;
            // ProjectType is compared as an exact string, and the first match wins.
            foreach (var item in helpPageInfoCollections)
            {
                if (item.ProjectType == projectType)
                {
                    helpPageInfoCollection = item;
                    break;
                }
            }
            // Example: collections for project types A and B and a request for C use the A
            // collection; with no collections at all the exception below is thrown.
            if (helpPageInfoCollection == null && helpPageInfoCollections.Count > 0)
            {
                helpPageInfoCollection = helpPageInfoCollections[0];
            }

            if (helpPageInfoCollection == null)
            {
                // ヘルプ設定情報ファイルを開いていません。
                string message = Manager.App.GetBaseString(Const.ResourceKey.Message.W_NotLoadHelpSettings);
                throw new InvalidOperationException(message);
            }

            // ヘルプ設定情報を取得
            HelpPageInfo helpPageInfo = helpPageInfoCollection.GetPageInfo(helpId);

            // Acrobatコントロール
            AcrobatReader.Run(HelpInfo.mHelpInfo.GetFileInfo(helpPageInfo.FileNo).FilePath, helpPageInfo.Page);
        }

        /// <summary>
        /// ヘルプファイル情報を取得する
        /// </summary>
        /// <param name="fileNo">ファイルNO</param>
        /// <returns>ヘルプファイル情報</returns>
        public HelpFileInfo GetFileInfo(int fileNo)
        {
            HelpFileInfo result;
            try
            {
                // The dictionary indexer throws KeyNotFoundException for a missing number; the
                // catch turns that into the fallback steps below.
                result = this.mHelpFileInfos[fileNo];
            }
            catch
            {
                // 見つからなかった場合は共通の第0ファイルの設定から取得する
                result = null;
            }

            // The lookup tries the requested number, then file 0, then file 1. Example: with files
            // 0 and 1, a request for 5 gives file 0; with files 1 and 2 it gives file 1; with only
            // file 2 the exception names 5, the number originally requested.
            if (result == null)
            {
                // 第0ファイルを使用する
                try
                {
                    result = this.mHelpFileInfos[0];
                }
                catch
                {
                    result = null;
                }
            }

            if (result == null)
            {
                // 第0ファイルもない場合は従来通り第1ファイルを使用する
                try
                {
                    result = this.mHelpFileInfos[1];
                }
                catch (Exception e)
                {
                    // ファイルID({0})がありません。
                    string message = Manager.App.GetBaseString(Const.ResourceKey.Message.W_NotFoundFileID, fileNo);
                    throw new InvalidOperationException(message, e);
                }
            }
            return result;
        }
        #endregion

        #region プライベートメッソド
        /// <summary>
        /// Builds &lt;application base&gt;\HelpSettings\&lt;folder&gt;\HelpInfo.xml, where the
        /// folder comes from LibCulture.GetCultureFolderName for the current UI culture, and reads
        /// the first &lt;ns1:HelpInfo&gt; element; a document without that element leaves both
        /// containers empty, which ShowHelp then reports.
        /// </summary>
        private void LoadHelpInfo()
        {
            // 汎用ディレクトリフォルダ存在チェック
            CultureInfo currentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            string helpSettingsFolderPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, Const.HelpFolderName);
            string fileFolderName = LibCulture.GetCultureFolderName(helpSettingsFolderPath, currentUICulture, Const.HelpFileName);
            // A null or empty folder name is treated as the settings file not being found and
            // raises FileNotFoundException before any file is opened.
            if (string.IsNullOrEmpty(fileFolderName))
            {
                // ヘルプ設定情報ファイルが見つかりません。
                string message = Manager.App.GetBaseString(Const.ResourceKey.Message.W_NotFoundHelpSettings);
                throw new FileNotFoundException(message);
            }
            string folderPath = Path.Combine(helpSettingsFolderPath, fileFolderName);
            string filePath = Path.Combine(folderPath, Const.HelpFileName);

            // パフォーマンス改善のためXmlReaderを利用。
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.CheckCharacters = true;                            // 禁止文字を検査するか？
            settings.ConformanceLevel = ConformanceLevel.Document;      // ドキュメントタイプ
            settings.IgnoreComments = true;                             // コメントは読み飛ばす
            settings.IgnoreProcessingInstructions = true;               // 処理命令は読み飛ばす
            settings.IgnoreWhitespace = true;                           // 無意味な空白文字は読み飛ばす
            // Ignore skips a DOCTYPE declaration instead of throwing, which is what the default
            // Prohibit setting would do.
            settings.DtdProcessing = DtdProcessing.Ignore;              // DTD宣言は無視する。
            // XmlReader.Create throws if the file cannot be opened; the using block disposes the
            // reader even when a parse error propagates.
            using (XmlReader reader = XmlReader.Create(filePath, settings))
            {
                if (reader.ReadToDescendant(HelpInfo.TAG_HelpInfo))
                {
                    // ヘルプ設定情報
                    this.ReadHelpInfo(reader);
                }
            }
        }

        /// <summary>
        /// Dispatches each child of &lt;ns1:HelpInfo&gt;: HelpFiles goes to ReadHelpFiles, and each
        /// HelpPages goes to HelpPageInfoCollection.Read, whose result is appended to the list.
        /// </summary>
        private void ReadHelpInfo(XmlReader reader)
        {
            // 現在ノード(<ns1:HelpInfo>等)まで移動
            if (!reader.IsStartElement(HelpInfo.TAG_HelpInfo))
            {
                reader.ReadToDescendant(HelpInfo.TAG_HelpInfo);
            }

            // ネイティブデータベースフォーマットタグ解析
            reader.ReadStartElement(HelpInfo.TAG_HelpInfo);
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != HelpInfo.TAG_HelpInfo)
            {
                // ファイルの終端に来たら解析を終了する
                if (reader.EOF)
                {
                    break;
                }

                if (reader.IsStartElement())
                {
                    // <ns1:HelpFiles>
                    switch (reader.Name)
                    {
                        case HelpInfo.TAG_HelpFiles:
                            this.ReadHelpFiles(reader);
                            break;
                        // Every HelpPages element adds its own collection, so their order in the
                        // file decides which one ShowHelp uses as the default.
                        case "ns1:HelpPages":
                            HelpPageInfoCollection pageInfoCollection = HelpPageInfoCollection.Read(reader);
                            this.mHelpPageInfoCollections.Add(pageInfoCollection);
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

            reader.ReadEndElement();
        }

        /// <summary>
        /// ヘルプファイル群情報を取得します。
        /// </summary>
        private void ReadHelpFiles(XmlReader reader)
        {
            // Because the dictionary is cleared here, only the entries of the last HelpFiles
            // element remain when the document has several.
            this.mHelpFileInfos.Clear();

            // 現在ノード(<ns1:HelpFiles>)まで移動
            if (!reader.IsStartElement(HelpInfo.TAG_HelpFiles))
            {
                reader.ReadToDescendant(HelpInfo.TAG_HelpFiles);
            }

            // ネイティブデータベースフォーマットタグ解析
            reader.ReadStartElement(HelpInfo.TAG_HelpFiles);
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != HelpInfo.TAG_HelpFiles)
            {
                // ファイルの終端に来たら解析を終了する
                if (reader.EOF)
                {
                    break;
                }

                if (reader.IsStartElement())
                {
                    // <ns1:HelpFile>
                    if (reader.Name == HelpFileInfo.TAG_HelpFile)
                    {
                        // Read consumes the whole entry including its end tag, so the loop
                        // continues without an extra Read.
                        HelpFileInfo help = HelpFileInfo.Read(reader);
                        // Example: two HelpFile entries with No 1 load the first and throw
                        // FileFormatException on the second, with 1 in the message.
                        if (this.mHelpFileInfos.ContainsKey(help.No))
                        {
                            // ファイルID({0})が被っています。
                            string message = Manager.App.GetBaseString(Const.ResourceKey.Message.W_MultipleFileID, help.No);
                            throw new FileFormatException(message);
                        }

                        this.mHelpFileInfos.Add(help.No, help);
                    }
                    else
                    {
                        // 不明なタグ
                        reader.Read();
                    }
                }
                else
                {
                    // 要素タグでなければスキップ
                    reader.Read();
                }
            }
            // Leaves the reader after </ns1:HelpFiles> for the loop in ReadHelpInfo.
            reader.ReadEndElement();
        }
        #endregion
    }
}
