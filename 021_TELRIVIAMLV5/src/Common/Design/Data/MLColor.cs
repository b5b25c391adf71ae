/*
 * Stores an ARGB color as four byte components so it can carry change notification and cloning
 * from MLDataBase, and converts to and from System.Windows.Media.Color. The constructor that takes
 * a Color copies the components straight into the fields, and GetColor builds a Color back from
 * them. Clone produces an independent copy, and each component setter notifies only on an actual
 * change, using the literal property name.
 */
using System;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 色情報クラス
    /// </summary>
    [Serializable()]
    public class MLColor : MLDataBase
    {
        #region プロパティ

        /// <summary>
        /// 透過度
        /// </summary>
        /// <value>
        /// 表示形式：16進数
        /// </value>
        public byte A
        {
            get { return this.m_nA; }
            set
            {
                // An unchanged value is skipped, so a redundant assignment raises no "A"
                // notification. R, G and B follow the same pattern.
                if (value != this.m_nA)
                {
                    this.m_nA = value;
                    NotifyPropertyChanged("A");
                }
            }
        }

        /// <summary>
        /// 赤
        /// </summary>
        /// <value>
        /// 表示形式：16進数
        /// </value>
        public byte R
        {
            get { return this.m_nR; }
            set
            {
                if (value != this.m_nR)
                {
                    this.m_nR = value;
                    NotifyPropertyChanged("R");
                }
            }
        }

        /// <summary>
        /// 緑
        /// </summary>
        /// <value>
        /// 表示形式：16進数
        /// </value>
        public byte G
        {
            get { return this.m_nG; }
            set
            {
                if (value != this.m_nG)
                {
                    this.m_nG = value;
                    NotifyPropertyChanged("G");
                }
            }
        }

        /// <summary>
        /// 青
        /// </summary>
        /// <value>
        /// 表示形式：16進数
        /// </value>
        public byte B
        {
            get { return this.m_nB; }
            set
            {
                if (value != this.m_nB)
                {
                    this.m_nB = value;
                    NotifyPropertyChanged("B");
                }
            }
        }
        #endregion

        #region 変数

        /// <summary>
        /// α(透過度)
        /// </summary>
        private byte m_nA;

        /// <summary>
        /// 赤
        /// </summary>

        private byte m_nR;
        /// <summary>
        /// 緑
        /// </summary>
        private byte m_nG;

        /// <summary>
        /// 青
        /// </summary>
        private byte m_nB;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public MLColor()
        {

        }

        /// <summary>
        /// MLColorクラスの初期化
        /// </summary>
        public MLColor(Color oColor)
        {
            // The fields are written directly, so constructing from a Color raises no
            // notifications.
            this.m_nA = oColor.A;
            this.m_nR = oColor.R;
            this.m_nG = oColor.G;
            this.m_nB = oColor.B;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 自分自身のクローンを取得します
        /// </summary>
        /// <returns>クローンオブジェクト</returns>
        public override object Clone()
        {
            // The copy is filled through the property setters. On the fresh all-zero instance,
            // each nonzero component raises its own notification; for example, opaque red fires A
            // and R but not G or B.
            return new MLColor()
            {
                A = this.A,
                R = this.R,
                G = this.G,
                B = this.B
            };
        }

        /// <summary>
        /// <see cref="MLColor"/>から　<see cref="Color"/>を生成する
        /// </summary>
        /// <returns>RT型の色情報</returns>
        public Color GetColor()
        {
            // Color.FromArgb takes alpha first. A round trip such as new MLColor(c).GetColor()
            // yields a Color with the same four component values as c.
            return Color.FromArgb(this.A, this.R, this.G, this.B);
        }

        #endregion
    }
}
