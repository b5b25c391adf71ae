using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Documents;
using System;
using Point = System.Windows.Point;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives;
using ErrorTip = TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives.ErrorTip;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// DesignObject의 뷰를 생성
    /// </summary>
    public class ShapeBase : LingualUserControl, IDisposable
    {
        protected DesignViewModelBase                   m_oViewModel;
        protected ShapeAdorner                          m_oSelectedAdorner;

        /// <summary>
        /// Shape Type
        /// </summary>
        private EnumShapeType                           m_eShapeType;

        private bool                                    m_bAddDroppableAdorner;
        private FrameAdorner                            m_oDroppableAdorner;

        #region ■ 생성자 ■
        public ShapeBase()
        {

        }

        /// <summary>
        /// Both adorners are created only in edit mode, so outside it m_oSelectedAdorner stays null
        /// and m_oDroppableAdorner must not be shown.
        /// </summary>
        public ShapeBase(EnumShapeType eShapeType, ShapesViewModelBase oObjectViewModel, DesignViewModelBase oViewModel)
        {
            // DataContext is set first because ObjectData reads the object view model back from
            // it; the PropertyChanged subscription below depends on this order.
            this.DataContext        = oObjectViewModel;
            this.m_eShapeType       = eShapeType;
            this.m_oViewModel       = oViewModel;

            if (oObjectViewModel.IsEditMode)
            {
                m_oDroppableAdorner     = new FrameAdorner(this, EnumFrameAdorner.Droppable);
            }

            this.SnapsToDevicePixels = true;

            // Merged per instance, so every shape carries its own copy of the string dictionary.
            this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Common/Design/UI/View/Shapes/ShapeBaseString.xaml"));

            if (oObjectViewModel.IsEditMode)
            {
                m_oSelectedAdorner = new ShapeAdorner(this);
                m_oSelectedAdorner.Resizing += SelectedAdorner_Resizing;
            }

            // ObjectData is null when the object view model does not supply one; the shape then
            // gets no property change notifications.
            if (ObjectData != null)
            {
                ObjectData.PropertyChanged += Data_PropertyChanged;
            }

            if (m_oViewModel != null)
            {
                m_oViewModel.PrinterChanged += Design_PrinterChanged;
            }

            // Loaded and Unloaded can fire repeatedly as the shape enters and leaves the visual
            // tree, so the Resizing handler is reattached and detached there.
            Loaded   += ShapeBase_Loaded;
            Unloaded += ShapeBase_Unloaded;
        }

        #endregion

        #region ■ 속성 ■

        /// <summary>
        /// Shape의 타입을 리턴
        /// </summary>
        public EnumShapeType ShapeType
        {
            get { return this.m_eShapeType; }
        }

        /// <summary>
        /// ShapeViewModel을 리턴
        /// </summary>
        public ShapesViewModelBase ObjectViewModel
        {
            get { return this.DataContext as ShapesViewModelBase; }
        }

        /// <summary>
        /// DesignObject를 리턴 (자식 클래스의 ViewModel에서 ObjectData를 구현하지 않았으면 null)
        /// </summary>
        public DesignObject ObjectData
        {
            get
            {
				return this.ObjectViewModel != null ? this.ObjectViewModel.ObjectData : null;
            }
        }

        /// <summary>
        /// 디자인 영역에 속한 Shape인지 확인
        /// </summary>
        public bool IsDesignArea
        {
            get
            {
                switch (this.ShapeType)
                {
                    case EnumShapeType.OutCommand:       // 경보 팝업
                    case EnumShapeType.OutRfid:      // 키패드
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 가변 데이터 드랍 가능 유무 (각 Shape 클래스에서 가변 데이터 가능 유무 판단)
        /// </summary>
        public virtual bool CanDropVariable
        {
            get;
            protected set;
        }

        #endregion

        #region ■ public Method ■

        /// <summary>
        /// 동일한DesignObject인지 체크
        /// </summary>
        /// <param name="oObjectData"></param>
        /// <returns></returns>
        public bool EqualsObjectData(DesignObject oObjectData)
        {
            return this.ObjectData == oObjectData;
        }

        /// <summary>
        /// 디자인 영역에 배치 했을 시
        /// </summary>
        protected virtual void OnPlaced(bool bCreatingNew)
        {

        }

        /// <summary>
        /// 디자인 영역에 추가 됐을 때 호출되는 함수 (각각의 클래스에서 만들어야함)
        /// </summary>
        public virtual void OnAdded()
        {
            
        }

        /// <summary>
        /// 디자인 영역에 제거 됐을 때 호출되는 함수 (각각의 클래스에서 만들어야함) 
        /// </summary>
        public virtual void OnRemoved()
        {
            // Only the data subscription is dropped here; the printer subscription stays until
            // Dispose.
            if (ObjectData != null)
            {
                ObjectData.PropertyChanged -= Data_PropertyChanged;
            }
        }

        /// <summary>
        /// 디자인 영역의 그래픽(Tiff) 데이터가 업데이트 됐을 놀리는 함수
        /// </summary>
        public virtual void OnOverlayUpdated()
        {

        }

        /// <summary>
        /// 디자인 영역에서 Z order 변경되었을 시 호출되는 함수.
        /// </summary>
        public virtual void OnZOrderChanged()
        {

        }

        /// <summary>
        /// 새로고침하고 싶을 때 호출되는 함수
        /// </summary>
        public virtual void OnRefresh()
        {

        }

        /// <summary>
        /// 오브젝트를 움직이면서 움직인 후의 좌표를 리턴 받을 때 호출함
        /// 좌표는 실제 좌표이며, 캔버스 상의 좌표가 아님
        /// </summary>
        /// <param name="oVector"></param>
        /// <returns></returns>
        public virtual IntPoint GetPointAfterMove(IntVector oVector)
        {
            return new IntPoint();
        }

        /// <summary>
        /// Shape위에 Droppable Adorner표시
        /// </summary>
        /// <param name="nScale"></param>
        public void ShowDroppableAdorner(double nScale)
        {
            // The adorner is added to the layer once and tracked by m_bAddDroppableAdorner; later
            // calls only refresh its transform and frame.
            if (m_bAddDroppableAdorner == false)
            {
                AdornerLayer oAdornerLayer   = AdornerLayer.GetAdornerLayer(this);

                // Before the shape is in a tree that has an adorner layer, nothing is shown and
                // the flag stays false, so the next call tries again.
                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Add(m_oDroppableAdorner);

                    m_oDroppableAdorner.AllowDrop       = true;

                    m_bAddDroppableAdorner              = true;
                }
                else
                {
                    return;
                }
            }

            // Copied on every call so the frame follows the shape's current rotation or scale.
            m_oDroppableAdorner.RenderTransform     = this.RenderTransform;
            m_oDroppableAdorner.Show(new Rect(0, 0, this.Width, this.Height), nScale);
        }

        /// <summary>
        /// Shape 위에 있는 Droppable Adorner 숨김
        /// </summary>
        public void HideDroppableAdorner()
        {
            if (m_bAddDroppableAdorner)
            {
                AdornerLayer oAdornerLayer   = AdornerLayer.GetAdornerLayer(this);

                if (oAdornerLayer != null)
                {
                    oAdornerLayer.Remove(m_oDroppableAdorner);
                }

                // Cleared even when no layer is found, so a later ShowDroppableAdorner adds the
                // adorner again.
                m_bAddDroppableAdorner = false;
            }
        }

        /// <summary>
        /// 프린터가 변경되었을 때 호출
        /// </summary>
        protected virtual void OnPrinterChanged()
        {

        }

        #endregion 

        #region ■ IDisposable ■
        /// <summary>
        /// Undoes the subscriptions made in the constructor; the Resizing handler is released by
        /// Unloaded instead.
        /// </summary>
        public virtual void Dispose()
        {
            if (ObjectData != null)
            {
                ObjectData.PropertyChanged -= Data_PropertyChanged;
            }

            if (m_oViewModel != null)
            {
                m_oViewModel.PrinterChanged -= Design_PrinterChanged;
            }
        }

        #endregion

        #region ■ Protected Method ■

        protected ErrorTip CreateErrorTip(string sMessage)
        {
            // Needs ObjectData to be non-null.
            return new ErrorTip(ObjectData.Name, sMessage);
        }

        #endregion
        #region ■ Event Method ■
     
        /// <summary>
        /// DesignObject의 속성이 변경되었을 때 발생할 Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
        }
        protected virtual void SelectedAdorner_Resizing(object sender, ShapeAdorner.ResizingEventArgs e)
        {

        }
        /// <summary>
        /// Removing before adding keeps exactly one handler attached, whether the constructor's
        /// subscription is still present or Unloaded has removed it.
        /// </summary>
        private void ShapeBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_oSelectedAdorner != null)
            {
                m_oSelectedAdorner.Resizing -= SelectedAdorner_Resizing;
                m_oSelectedAdorner.Resizing += SelectedAdorner_Resizing;
            }
        }

        private void ShapeBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_oSelectedAdorner != null)
            {
                m_oSelectedAdorner.Resizing -= SelectedAdorner_Resizing;
            }
        }

        /// <summary>
        /// 프린터가 변경되었을 때 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Design_PrinterChanged(object sender, EventArgs e)
        {
            OnPrinterChanged();
        }

        #endregion
    }
}
