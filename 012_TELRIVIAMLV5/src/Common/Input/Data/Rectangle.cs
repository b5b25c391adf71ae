using System;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクトで扱う四角形を定義します。
    /// </summary>
    [Serializable]
    public class Rectangle : FigureBase
    {
        /// <summary>
        /// 入力オブジェクトのとしての四角形を定義します。
        /// </summary>
        public Rectangle()
        {
            // ドラッグ＆ドロップ用の入力オブジェクトタイプ
            m_eInputObjectType = EnumInputObjectType.Rectangle;
        }
    }
}
