/*
 * A WPF user control base for shapes on a design surface. The main constructor sets a shape view
 * model as the DataContext, keeps the shape kind and the design view model, and subscribes to the
 * design object's PropertyChanged and the design view model's PrinterChanged. Those events reach
 * virtual hooks (Data_PropertyChanged, OnPrinterChanged) that derived shapes override, and the
 * other lifecycle hooks are empty here. Dispose detaches both handlers and OnRemoved detaches only
 * the data one, so a discarded shape should be disposed to drop the references the view models
 * hold to it.
 */
using System;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ShapeBase : LingualUserControl, IDisposable
    {
        /*****************************************************************************/
        /* Member variables                                                          */
        /*****************************************************************************/
        protected DesignViewModelBase m_oViewModel;

        private EnumShapeType m_eShapeType;

        /*****************************************************************************/
        /* Constructors and destructor                                               */
        /*****************************************************************************/
        public ShapeBase()
        {
        }

        /// <summary>
        /// Parameterless construction skips all of this, so such a shape has no DataContext, no
        /// subscriptions and no design view model.
        /// </summary>
        public ShapeBase(EnumShapeType eShapeType, ShapesViewModelBase oObjectViewModel, DesignViewModelBase oViewModel)
        {
            // This must come first: ObjectData reads DataContext, so subscribing before this
            // assignment would see null and attach nothing.
            base.DataContext = oObjectViewModel;

            m_eShapeType = eShapeType;

            m_oViewModel = oViewModel;

            this.SnapsToDevicePixels = true;

            // A view model without a design object is tolerated; the shape then gets no
            // data-change notifications.
            if (this.ObjectData != null)
                this.ObjectData.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.Data_PropertyChanged);

            if (m_oViewModel != null)
                m_oViewModel.PrinterChanged += new EventHandler(Design_PrinterChanged);

            // The Loaded and Unloaded handlers are empty here, so these subscriptions have no
            // effect yet.
            this.Loaded += new System.Windows.RoutedEventHandler(this.ShapeBase_Loaded);
            this.Unloaded += new System.Windows.RoutedEventHandler(this.ShapeBase_Unloaded);
        }

        /*****************************************************************************/
        /* Properties                                                                */
        /*****************************************************************************/
        public EnumShapeType ShapeType
        {
            get { return this.m_eShapeType; }
        }

        public ShapesViewModelBase ObjectViewModel
        {
            get { return this.DataContext as ShapesViewModelBase; }
        }

        public DesignObject ObjectData
        {
            get
            {
                if (this.ObjectViewModel != null)
                {
                    return this.ObjectViewModel.ObjectData;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns false only for the two SPEC_* design-area kinds and true for every other shape
        /// type.
        /// </summary>
        public bool IsDesignArea
        {
            get
            {
                switch (this.ShapeType)
                {
                    case EnumShapeType.SPEC_BASE_DESIGN_AREA:
                    case EnumShapeType.SPEC_RESULT_DESIGN_AREA:
                        return false;
                }

                return true;
            }
        }

        public virtual bool CanDropVariable
        {
            get;
            protected set;
        }

        /*****************************************************************************/
        /* Public methods                                                            */
        /*****************************************************************************/
        public bool EqualsObjectData(DesignObject oObjectData)
        {
            // Compares using DesignObject's == operator, letting callers find the shape that
            // displays a given data object.
            return this.ObjectData == oObjectData;
        }

        /*****************************************************************************/
        /* Protected methods                                                         */
        /*****************************************************************************/
        protected virtual void OnPlaced(bool bCreatingNew)
        {
        }

        public virtual void OnAdded()
        {
        }

        /// <summary>
        /// Removing a handler that was never attached does nothing, so calling this and then
        /// Dispose is harmless.
        /// </summary>
        public virtual void OnRemoved()
        {
            if (this.ObjectData != null)
                this.ObjectData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.Data_PropertyChanged);
        }

        public virtual void OnOverlayUpdated()
        {
        }

        public virtual void OnZOrderChanged()
        {
        }

        public virtual void OnRefresh()
        {
        }

        /// <summary>
        /// The base returns a default IntPoint without looking at the vector, so shapes that can
        /// move must override this.
        /// </summary>
        public virtual IntPoint GetPointAfterMove(IntVector oVector)
        {
            return new IntPoint();
        }

        protected virtual void OnPrinterChanged()
        {
        }

        public virtual void Dispose()
        {
            // A new delegate over the same instance and method matches the one attached in the
            // constructor, so removal succeeds.
            if (this.ObjectData != null)
                this.ObjectData.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.Data_PropertyChanged);

            if (m_oViewModel != null)
                m_oViewModel.PrinterChanged -= new EventHandler(Design_PrinterChanged);
        }

        protected ErrorTip CreateErrorTip(string sMessage)
        {
            // ObjectData must be non-null here, or reading its Name throws NullReferenceException.
            return new ErrorTip(this.ObjectData.Name, sMessage);
        }

        /*****************************************************************************/
        /* Event handler                                                             */
        /*****************************************************************************/
        protected virtual void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void ShapeBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void ShapeBase_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Forwards to a parameterless hook so derived shapes can react to printer changes without
        /// handling event arguments.
        /// </summary>
        private void Design_PrinterChanged(object sender, EventArgs e)
        {
            this.OnPrinterChanged();
        }
    }
}
