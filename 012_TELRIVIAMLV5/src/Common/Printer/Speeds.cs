/*
 * Pairs a print-speed value with an optional localized description. The constructor and the
 * OnDeserializing hook both call Initialize, which sets the speed to an empty string and the
 * description to null. ToString returns only the speed text.
 */
using TELRIVIA.MLV5.Common.File;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// プリンタの印画速度情報の定義を表すクラス
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://www.telrivia.example/MLV5/PrinterInfoSchema")]
    public class Speeds
    {
        #region フィールド

        private String m_sSpeed; //印画速度
        /// <summary>
        /// Stays null until it is set, so code that reads Description must handle that case.
        /// </summary>
        private LocalizeString m_lsDescription; //説明

        #endregion

        #region 生成

        public Speeds()
        {
            Initialize();
        }

        #endregion

        #region デシリアライズにおける初期化処理

        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        protected void Initialize()
        {
            m_sSpeed = string.Empty;
            m_lsDescription = null;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 設定：印画速度
        /// </summary>
        public String Speed { get { return m_sSpeed; } set { m_sSpeed = value; } }
        /// <summary>
        /// 設定：説明
        /// </summary>
        public LocalizeString Description { get { return m_lsDescription; } set { m_lsDescription = value; } }

        #endregion

        #region メソッド

        /// <summary>
        /// テキスト出力
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Depends on Speed being non-null. The empty-string default from Initialize satisfies
            // this, but a null assigned later would throw here.
            return Speed.ToString();
        }

        #endregion
    }
}
