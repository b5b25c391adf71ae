using System;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
    /// <summary>
    /// 마우스 이동기록에 대한 EnvetArgs
    /// </summary>
    public class DesignCanvasMouseMoved : EventArgs
    {
        #region Enum
        /// <summary>
        /// Moving carries a zero-size Rect at the pointer, Dragging carries the drag rectangle, and
        /// Leave carries Rect.Empty with no dot location.
        /// </summary>
        public enum EnumMode
        {
            Moving,
            Dragging,
            Leave,
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// 일반모드
        /// </summary>
        private EnumMode m_eMode;

        /// <summary>
        /// 좌표
        /// </summary>
        private Rect m_oRect;

        /// <summary>
        /// 점중심
        /// </summary>
        private IntPoint m_oDotLocation;
        #endregion

        #region Constructor
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="oMovePoint">좌표</param>
        /// <param name="oDotLocation">점중심</param>
        public DesignCanvasMouseMoved(Point oMovePoint, IntPoint oDotLocation)
        {
            m_eMode = EnumMode.Moving;
            // A zero-size Rect lets one Rect property serve both a point and a drag area; for
            // example, a move to (12, 40) gives X=12, Y=40, Width=0, Height=0.
            m_oRect = new Rect(oMovePoint, new Size());
            m_oDotLocation = oDotLocation;
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="oDragRect">Rect</param>
        /// <param name="oDotLocation">점중심</param>
        public DesignCanvasMouseMoved(Rect oDragRect, IntPoint oDotLocation)
        {
            m_eMode = EnumMode.Dragging;
            m_oRect = oDragRect;
            m_oDotLocation = oDotLocation;
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public DesignCanvasMouseMoved()
        {
            // DotLocation stays at the IntPoint default here, so receivers should check Mode
            // before reading it.
            m_eMode = EnumMode.Leave;
            // Rect.Empty has infinite position and negative-infinite size, not a zero rectangle at
            // the origin.
            m_oRect = Rect.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// 일반모드
        /// </summary>
        public EnumMode Mode
        {
            get { return m_eMode; }
        }

        /// <summary>
        /// 좌표
        /// </summary>
        public Rect Rect
        {
            get { return m_oRect; }
        }

        /// <summary>
        /// 점중심
        /// </summary>
        public IntPoint DotLocation
        {
            get { return m_oDotLocation; }
        }
        #endregion
    }
}
