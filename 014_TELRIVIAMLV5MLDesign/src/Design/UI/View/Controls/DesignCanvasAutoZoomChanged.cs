using System;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
    /// <summary>
    /// Auto Zoom 변경사항에 대한 EventArgs
    /// </summary>
    public class DesignCanvasAutoZoomChanged : EventArgs
    {
        #region Member Variables
        /// <summary>
        /// 줌값
        /// </summary>
        private int m_nZoom;
        #endregion

        #region Constructor
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="nZoom">줌값</param>
        public DesignCanvasAutoZoomChanged(int nZoom)
        {
            // The zoom value is stored as given; no range check is made here, so receivers must
            // handle any int.
            m_nZoom = nZoom;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 줌값
        /// </summary>
        public int Zoom
        {
            get { return m_nZoom; }
        }
        #endregion
    }
}
