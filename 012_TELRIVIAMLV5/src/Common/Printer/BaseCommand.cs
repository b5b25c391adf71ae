using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタのヘッダ・フッタの基本コマンド1件
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.labelprinter.example/MLV5/PrinterInfoSchema")]
    public class BaseCommand
    {
        #region フィールド

        private String m_sCommand; // コマンド文字列
        private Byte[] m_aryBinaryData; // バイナリデータ
        /// <summary>
        /// The mode and side flags below are independent booleans. This class does not stop a
        /// command from being marked for several modes or both sides.
        /// </summary>
        private EnumCaseCommands m_eCase; // 出力条件
        private Int32 m_nBlock; // ブロック数
        private Boolean m_bStandard; // 通常印刷で使用
        private Boolean m_bFormoverlayLoad; // フォームオーバーレイ呼出で使用
        private Boolean m_bFormoverlaySave; // フォームオーバーレイ登録で使用
        private Boolean m_bExpanded; // 拡張印刷で使用
        private Boolean m_bExpandedLoad; // 拡張呼出で使用
        private Boolean m_bExpandedSave; // 拡張登録で使用
        private Boolean m_bFrontSide; // 表面で使用
        private Boolean m_bBackSide; // 裏面で使用

        #endregion

        #region 生成

        public BaseCommand()
        {
            Initialize();
        }

        /// <summary>
        /// The fields are reset before the stream values are read, so any field absent from the
        /// stream keeps the defaults below.
        /// </summary>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // By default the command string is empty, there is no binary data, the case is
            // Required, and no mode or side flag is set.
            m_sCommand = string.Empty;
            m_aryBinaryData = null;
            m_eCase = EnumCaseCommands.Required;
            m_nBlock = 0;
            m_bStandard = false;
            m_bFormoverlayLoad = false;
            m_bFormoverlaySave = false;
            m_bExpanded = false;
            m_bExpandedLoad = false;
            m_bExpandedSave = false;
            m_bFrontSide = false;
            m_bBackSide = false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// コマンド文字列
        /// </summary>
        public String Command { get { return m_sCommand; } set { m_sCommand = value; } }
        /// <summary>
        /// バイナリデータ
        /// </summary>
        public Byte[] BinaryData { get { return m_aryBinaryData; } set { m_aryBinaryData = value; } }
        /// <summary>
        /// 出力条件
        /// </summary>
        public EnumCaseCommands Case { get { return m_eCase; } set { m_eCase = value; } }
        /// <summary>
        /// ブロック数
        /// </summary>
        public Int32 Block { get { return m_nBlock; } set { m_nBlock = value; } }
        /// <summary>
        /// 通常印刷で使用
        /// </summary>
        public Boolean Standard { get { return m_bStandard; } set { m_bStandard = value; } }
        /// <summary>
        /// フォームオーバーレイ呼出で使用
        /// </summary>
        public Boolean FormoverlayLoad { get { return m_bFormoverlayLoad; } set { m_bFormoverlayLoad = value; } }
        /// <summary>
        /// フォームオーバーレイ登録で使用
        /// </summary>
        public Boolean FormoverlaySave { get { return m_bFormoverlaySave; } set { m_bFormoverlaySave = value; } }
        /// <summary>
        /// 拡張印刷で使用
        /// </summary>
        public Boolean Expanded { get { return m_bExpanded; } set { m_bExpanded = value; } }
        /// <summary>
        /// 拡張呼出で使用
        /// </summary>
        public Boolean ExpandedLoad { get { return m_bExpandedLoad; } set { m_bExpandedLoad = value; } }
        /// <summary>
        /// 拡張登録で使用
        /// </summary>
        public Boolean ExpandedSave { get { return m_bExpandedSave; } set { m_bExpandedSave = value; } }
        /// <summary>
        /// 表面で使用
        /// </summary>
        public Boolean FrontSide { get { return m_bFrontSide; } set { m_bFrontSide = value; } }
        /// <summary>
        /// 裏面で使用
        /// </summary>
        public Boolean BackSide { get { return m_bBackSide; } set { m_bBackSide = value; } }

        /// <summary>
        /// 【参照のみ】タイトル行のテキスト
        /// </summary>
        [XmlIgnore]
        public String TitleText
        {
            get
            {
                // The twelve columns must match ParameterText in order, so change both together.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"\t\"{11}\"",
                    "コマンド文字列", "バイナリデータ", "出力条件", "ブロック数", "通常印刷で使用", "フォームオーバーレイ呼出で使用", "フォームオーバーレイ登録で使用", "拡張印刷で使用", "拡張呼出で使用", "拡張登録で使用", "表面で使用", "裏面で使用");
            }
        }

        /// <summary>
        /// 【参照のみ】パラメータ行のテキスト
        /// </summary>
        [XmlIgnore]
        public String ParameterText
        {
            get
            {
                // A byte array formats as its type name "System.Byte[]", not its contents, and
                // null formats as an empty string. Boolean values are written as True or False.
                return string.Format("\"{0}\"\t\"{1}\"\t\"{2}\"\t\"{3}\"\t\"{4}\"\t\"{5}\"\t\"{6}\"\t\"{7}\"\t\"{8}\"\t\"{9}\"\t\"{10}\"\t\"{11}\"",
                    m_sCommand, m_aryBinaryData, m_eCase, m_nBlock, m_bStandard, m_bFormoverlayLoad, m_bFormoverlaySave, m_bExpanded, m_bExpandedLoad, m_bExpandedSave, m_bFrontSide, m_bBackSide);
            }
        }

        #endregion
    }
}
