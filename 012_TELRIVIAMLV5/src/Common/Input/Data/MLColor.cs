/*
 * Stores the four ARGB bytes of a WPF Color as separate properties, each raising a change
 * notification through the base class only when its value changes, and converts them back with
 * GetColor. The parameterless constructor leaves every channel at 0, which is fully transparent
 * black, while the Color constructor copies the channels into the fields without notifications.
 */
using System;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [Serializable]
    public class MLColor : MLDataBase
    {
        #region メンバー変数

        /// <summary>透明度</summary>
        private byte m_nA;
        /// <summary>R-コード</summary>
        private byte m_nR;
        /// <summary>G-コード</summary>
        private byte m_nG;
        /// <summary>B-コード</summary>
        private byte m_nB;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MLColor()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oColor"></param>
        public MLColor(Color oColor)
        {
            this.m_nA = oColor.A;
            this.m_nR = oColor.R;
            this.m_nG = oColor.G;
            this.m_nB = oColor.B;
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 透明度
        /// </summary>
        public byte A
        {
            get { return this.m_nA; }
            set
            {
                // As with every channel setter here, assigning the current value stores nothing
                // and raises no notification.
                if (value != this.m_nA)
                {
                    this.m_nA = value;
                    this.NotifyPropertyChanged("A");
                }
            }
        }

        /// <summary>
        /// Ｒ
        /// </summary>
        public byte R
        {
            get { return this.m_nR; }
            set
            {
                if (value != this.m_nR)
                {
                    this.m_nR = value;
                    this.NotifyPropertyChanged("R");
                }
            }
        }

        /// <summary>
        /// Ｇ
        /// </summary>
        public byte G
        {
            get { return this.m_nG; }
            set
            {
                if (value != this.m_nG)
                {
                    this.m_nG = value;
                    this.NotifyPropertyChanged("G");
                }
            }
        }

        /// <summary>
        /// Ｂ
        /// </summary>
        public byte B
        {
            get { return this.m_nB; }
            set
            {
                if (value != this.m_nB)
                {
                    this.m_nB = value;
                    this.NotifyPropertyChanged("B");
                }
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// クローン作成
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Clone goes through the setters, so on the new instance each channel that is not 0
            // raises a change notification as it is copied.
            return new MLColor()
            {
                A = this.A,
                R = this.R,
                G = this.G,
                B = this.B,
            };
        }

        /// <summary>
        /// Colorの取得
        /// </summary>
        /// <returns></returns>
        public Color GetColor()
        {
            // Color.FromArgb takes alpha first, matching the order in which the bytes are kept.
            return Color.FromArgb(A, R, G, B);
        }

        /// <summary>
        /// Colorの取得（透明度無しの値を返す）
        /// </summary>
        /// <returns></returns>
        public Color GetColorAlphaDisable()
        {
            // Alpha is forced to 255, so the result is fully opaque whatever A holds: A = 128 with
            // R = 255, G = 0, B = 0 gives opaque red rather than half-transparent red.
            return Color.FromArgb(255, R, G, B);
        }
        #endregion
    }
}
