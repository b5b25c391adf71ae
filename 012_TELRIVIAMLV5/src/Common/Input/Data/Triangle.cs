using System;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクトで扱う三角形を定義します。
    /// Like Rectangle and Circle, everything but the object type comes from FigureBase.
    /// </summary>
    [Serializable]
    public class Triangle : FigureBase
    {
        /// <summary>
        /// 入力オブジェクトのとしての三角形を定義します。
        /// </summary>
        public Triangle()
        {
            // ドラッグ＆ドロップ用の入力オブジェクトタイプ
            m_eInputObjectType = EnumInputObjectType.Triangle;
        }
    }
}
