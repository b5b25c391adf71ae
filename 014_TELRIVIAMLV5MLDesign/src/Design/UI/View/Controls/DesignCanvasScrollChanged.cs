using System;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
    /// <summary>
    /// Auto Scroll 변경사항에 대한 EventArgs
    /// </summary>
    public class DesignCanvasScrollChanged : EventArgs
    {
        #region Member Variables
        /// <summary>
        /// 점좌표
        /// </summary>
        private IntPoint m_oDotPoint;
        #endregion

        #region Constructor
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="oDotPoint">점좌표</param>
        public DesignCanvasScrollChanged(IntPoint oDotPoint)
        {
            // The dot-grid position is stored as given and exposed read-only, so a receiver cannot
            // change what other handlers see.
            m_oDotPoint = oDotPoint;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 점좌표
        /// </summary>
        public IntPoint DotPoint
        {
            get { return m_oDotPoint; }
        }
        #endregion
    }
}
