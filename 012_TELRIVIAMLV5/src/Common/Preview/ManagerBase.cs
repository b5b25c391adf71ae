using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.Print;
using DevExpress.Data.Filtering;
using TELRIVIA.MLV5.Common.Preview.UI.View;

namespace TELRIVIA.MLV5.Common.Preview
{
    /// <summary>
    /// 라벨 Preview 기능을 사용하기 위한 추상 클래스
    /// </summary>
    public abstract class ManagerBase : CommonManagerBase
    {
        #region Constance

        /// <summary>
        /// Hides the base class's Const with a preview-specific one.
        /// </summary>
        private new class Const
        {

            /// <summary>
            /// 프리뷰 zoom비율에 대한 상수 클래스
            /// </summary>
            public struct Zoom
            {
                /// <summary>
                /// Zoom is a percentage. 10 means 10% and 500 means 500%, and both limits are
                /// inclusive.
                /// </summary>
                public const int Min = 10, Max = 500;
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Preview View를 가져오거나 설정
        /// </summary>
        public PreviewView PreviewView { get; protected set; }

        /// <summary>
        /// Preview ViewModel을 가져오거나 설정
        /// </summary>
        public PreviewViewModelBase ViewModel
        {
            // Null when no view is attached. The navigation and zoom methods dereference ViewModel
            // without checking, so a view must be set first.
            get { return this.PreviewView == null ? null : this.PreviewView.ViewModel; }
        }

        protected PreviewDataParser m_oPreviewDataParser;

        /// <summary>
        /// Checks the backing field, not the abstract property. Subclasses must set
        /// m_oPreviewDataParser for navigation to work.
        /// </summary>
        public bool HasPreviewData { get { return m_oPreviewDataParser != null; } }

        public abstract PreviewDataParser PreviewDataParser { get; protected set; }

        #endregion

        #region Delegate Event
        public delegate void PreviewStatusChangedEventHandler();

        protected class PreviewResult
        {
            public Exception Exception { get; set; }
            public EnumResult Result { get; set; }
            public PreviewDataFileInfo PreviewDataFileInfo { get; set; }
            public PreviewInputCheckInfo PreviewInputCheckInfo { get; set; }
        }

        protected delegate void PreviewThreadCompletedEvent(PreviewResult e);
        #endregion

        #region Constructor

        protected ManagerBase()
        {
            // Each new instance registers itself globally, so the most recently constructed
            // manager wins.
            Manager.Preview = this;
        }

        #endregion

        #region CommonManagerBase Method

        public override bool Initialize(out string sError)
        {
            sError = string.Empty;

            return true;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Preview Page를 처음 Page로 이동
        /// </summary>
        /// <returns> 성공할 경우 true, 실패할 경우 false 반환</returns>
        public bool MoveTopPage()
        {
            // The view's page is updated only after the parser reports a successful move. A failed
            // move leaves the display unchanged.
            if (this.HasPreviewData && this.PreviewDataParser.MoveTop())
            {
                this.ViewModel.Page = this.PreviewDataParser.Page;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preview Page를 이전 Page로 이동
        /// </summary>
        /// <returns> 성공할 경우 true, 실패할 경우 false 반환</returns>
        public bool MovePrevPage()
        {
            if (this.HasPreviewData && this.PreviewDataParser.MovePrevPage())
            {
                this.ViewModel.Page = this.PreviewDataParser.Page;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Preview Page를 이전 Detail로 이동
        /// </summary>
        /// <returns> 성공할 경우 true, 실패할 경우 false 반환</returns>
        public bool MovePrevDetail()
        {
            if (this.HasPreviewData && this.PreviewDataParser.MovePrevDetail())
            {
                this.ViewModel.Page = this.PreviewDataParser.Page;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preview Page를 다음 Detail로 이동
        /// </summary>
        /// <returns> 성공할 경우 true, 실패할 경우 false 반환</returns>
        public bool MoveNextDetail()
        {
            if (this.HasPreviewData && this.PreviewDataParser.MoveNextDetail())
            {
                this.ViewModel.Page = this.PreviewDataParser.Page;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preview Page를 다음 Page로 이동
        /// </summary>
        /// <returns> 성공할 경우 true, 실패할 경우 false 반환</returns>
        public bool MoveNextPage()
        {
            if (this.HasPreviewData && this.PreviewDataParser.MoveNextPage())
            {
                this.ViewModel.Page = this.PreviewDataParser.Page;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preview Page를 마지막 Page로 이동
        /// </summary>
        /// <returns> 성공할 경우 true, 실패할 경우 false 반환</returns>
        public bool MoveLastPage()
        {
            if (this.HasPreviewData && this.PreviewDataParser.MoveLast())
            {
                this.ViewModel.Page = this.PreviewDataParser.Page;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preview Page의 zoom 비율을 조정
        /// </summary>
        /// <param name="nZoomRatio"> 변경 지정 zoom 비율 </param>
        /// <returns> zoom 비율이 범위 안에 속하면 true, 벗어나면 false 반환</returns>
        public bool UpdateZoom(int nZoomRatio)
        {
            // Out-of-range values are rejected without changes. For example, 600 returns false and
            // keeps the current zoom.
            if ((nZoomRatio < Const.Zoom.Min) || (nZoomRatio > Const.Zoom.Max))
            {
                return false;
            }

            // Auto zoom is turned off first, so an explicit ratio is not overridden by fitting.
            this.ViewModel.IsAutoZoom = false;
            this.ViewModel.ZoomRatio = nZoomRatio;

            return true;
        }

        /// <summary>
        /// 다른 프로그램에서 실시간 Preview에 대한 기능을 명령하는 메소드
        /// </summary>
        /// <param name="oPreviewWorkInfos"> PreviewWorkInfo 를 가진 리스트</param>
        /// <returns></returns>
        public virtual EnumResult OnExecuteRealtimePreview(out List<PreviewWorkInfo> oPreviewWorkInfos)
        {
            // Base version does nothing: it returns an empty list and Error. Subclasses that
            // support realtime preview override it.
            oPreviewWorkInfos = new List<PreviewWorkInfo>();
            return EnumResult.Error;
        }

        #endregion
    }
}
