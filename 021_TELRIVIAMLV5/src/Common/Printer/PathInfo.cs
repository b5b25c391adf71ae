/*
 * Defines three XML-serializable settings types in a printer list schema namespace: a pair of
 * printer info and icon strings, an old printer number, and a driver name. Each type puts its
 * defaults in Initialize. Initialize is called from the parameterless constructor, which
 * XmlSerializer uses. It is also called from an OnDeserializing callback, which runs for
 * formatter-based deserialization that skips constructors. PathInfo can also rewrite the extension
 * of its PrinterInfo string.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// データパスクラス
    /// </summary>
    [Serializable, XmlType(Namespace = "http://www.label-printers.example/MLV5/PrinterListSchema")]
    public class PathInfo
    {
        #region private member variables
        /// <summary>
        /// プリンタアイコンの名称
        /// </summary>
        private string m_sPrinterInfo;
        /// <summary>
        /// レイアウトファイル名
        /// </summary>
        private string m_sPrinterIcon;

        #endregion private member variables

        #region コンストラクタ＆デストラクタ

        /// <summary>
        /// 設定項目クラスのデフォルトコンストラクタ
        /// </summary>
        public PathInfo()
        {
            // Gives both strings empty defaults so a property that is never set reads as an empty
            // string, not null.
            Initialize();
        }

        /// <summary>
        /// デシリアライズ-メソッド
        /// </summary>
        /// <param name="context">シリアライズ-コンテキスト</param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Runs before stored values are applied, so any member missing from the stream keeps
            // the Initialize default.
            Initialize();
        }

        /// <summary>
        /// 初期化-メソッド
        /// </summary>
        protected void Initialize()
        {
            m_sPrinterInfo = string.Empty;
            m_sPrinterIcon = string.Empty;
        }

        #endregion コンストラクタ＆デストラクタ

        #region プロパティ
        /// <summary>
        /// プリンタアイコンの名称
        /// </summary>
        public string PrinterInfo
        {
            get { return m_sPrinterInfo; }
            // The setter stores any value, including null, with no check or notification.
            set { m_sPrinterInfo = value; }
        }
        /// <summary>
        /// レイアウトファイル名
        /// </summary>
        public string PrinterIcon
        {
            get { return m_sPrinterIcon; }
            set { m_sPrinterIcon = value; }
        }
        #endregion プロパティ

        #region public メソッド

        /// <summary>
        /// ファイル名の拡張子を取得し、変更後の拡張子に設定します。
        /// </summary>
        /// <param name="ext">新しいファイル名の拡張子文字列です。</param>
        public void ChangeExtension(string ext)
        {
            // Only PrinterInfo changes and PrinterIcon is left as is; for example 'a.mllay' with
            // 'mllayx' becomes 'a.mllayx', as a missing dot is added, and a null ext removes the
            // extension.
            m_sPrinterInfo = System.IO.Path.ChangeExtension(m_sPrinterInfo, ext);
        }

        #endregion public メソッド

    }
    #region ConvertInfoクラス
    /// <summary>
    /// 設定値変換データのクラスです。
    /// </summary>
    [Serializable, XmlType(Namespace = "http://www.label-printers.example/MLV5/PrinterListSchema")]
    public class ConvertInfo
    {
        #region private member variables
        /// <summary>
        /// 機種の型番です。
        /// </summary>
        private int m_nOldPrinterNo;
        #endregion private member variables

        #region コンストラクタ＆デストラクタ

        /// <summary>
        /// 設定項目クラスのデフォルトコンストラクタ
        /// </summary>
        public ConvertInfo()
        {
            // Sets OldPrinterNo to 0, the value it keeps when the XML has no such element.
            Initialize();
        }

        /// <summary>
        /// デシリアライズ-メソッド
        /// </summary>
        /// <param name="context">シリアライズ-コンテキスト</param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Formatter deserialization does not run the constructor, so this callback supplies
            // the same 0 default.
            Initialize();
        }

        /// <summary>
        /// 初期化-メソッド
        /// </summary>
        protected void Initialize()
        {
            m_nOldPrinterNo = 0;
        }

        #endregion コンストラクタ＆デストラクタ

        #region プロパティ
        /// <summary>
        ///  機種の型番です。
        /// </summary>
        public int OldPrinterNo
        {
            get { return m_nOldPrinterNo; }
            set { m_nOldPrinterNo = value; }
        }
        #endregion プロパティ


    }
    #endregion // ConvertInfoクラス

    #region DriverInfoクラス
    /// <summary>
    /// プリンタドライバを識別するための情報です。
    /// </summary>
    [Serializable, XmlType(Namespace = "http://www.label-printers.example/MLV5/PrinterListSchema")]
    public class DriverInfo
    {
        #region private member variables
        /// <summary>
        /// 機種ドライバ名
        /// </summary>
        private string m_sDriverName;
        #endregion private member variables

        #region コンストラクタ＆デストラクタ

        /// <summary>
        /// 設定項目クラスのデフォルトコンストラクタ
        /// </summary>
        public DriverInfo()
        {
            // Starts DriverName as an empty string, which it keeps if the XML omits it.
            Initialize();
        }

        /// <summary>
        /// デシリアライズ-メソッド
        /// </summary>
        /// <param name="context">シリアライズ-コンテキスト</param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Gives formatter-based deserialization the same empty default as the constructor.
            Initialize();
        }

        /// <summary>
        /// 初期化-メソッド
        /// </summary>
        protected void Initialize()
        {
            m_sDriverName = string.Empty;
        }

        #endregion コンストラクタ＆デストラクタ

        #region プロパティ
        /// <summary>
        /// 機種ドライバ名
        /// </summary>
        public string DriverName
        {
            get { return m_sDriverName; }
            set { m_sDriverName = value; }
        }
        #endregion プロパティ

    }
    #endregion // DriverInfoクラス
}
