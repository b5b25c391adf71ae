namespace Telrivia.MultiLabelist.LayoutFile
{
    using System;
    using Convert = Telrivia.MultiLabelist.Convert;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;

    using Telrivia.MultiLabelist;

    /// <summary>Provides an interface for layout main data.</summary>
    /// <example>None.</example>
    /// <remarks>None.</remarks>
    /// <seealso cref="Telrivia.MultiLabelist.ObjectWrapper"/>
    public partial class LayoutMainData : ObjectWrapper
    {
        /// <summary>
        /// Filled on first read of LayoutImage and never cleared in this file, so the same wrapper
        /// is returned on every later read.
        /// </summary>
        private BitmapEx _layoutImage;
        private LayoutData _layoutMain;
        private VariableData _variableMain;
        private TableData _tableMain;
        private CheckData _checkMain;
        private GraphicData _graphicMain;
        private EudcData _eudcMain;
        private LayoutPrintSettings _layoutPrintMain;

        /// <summary>Initializes a new instance of this type.</summary>
        /// <param name="pLayoutMainData">A layout main data structure.
        /// This pointer can not be null.</param>
        /// <returns>None.</returns>
        /// <exception cref="System.InvalidOperationException"/>
        /// <exception cref="System.ArgumentException"/>
        /// <exception cref="System.ArgumentNullException"/>
        /// <example>None.</example>
        /// <remarks>None.</remarks>
        protected unsafe LayoutMainData(CLayoutMainData* pLayoutMainData)
            : base((CObject*)pLayoutMainData)
        {
            // Stays false until every member is set; the finally block uses it to release the base
            // wrapper if the constructor body throws.
            Boolean fComplete = false;

            try
            {
                // Initializes members.
                _layoutImage = null;
                _layoutMain = null;
                _variableMain = null;
                _tableMain = null;
                _checkMain = null;
                _graphicMain = null;
                _eudcMain = null;
                _layoutPrintMain = null;
                fComplete = true;
            }
            finally
            {
                // Only an exception before the last assignment reaches this branch, so a fully
                // built instance is never released here.
                if (!fComplete)
                {
                    // Releases all resources used by this type.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>Gets the data type.</summary>
        /// <remarks>None.</remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.LayoutDataTypes"/>
        public unsafe LayoutDataTypes DataType
        {
            get
            {
                // Base.Pointer is read on every access rather than cached, so a wrapper whose
                // native pointer has been cleared throws instead of reading freed memory.
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    // A null native pointer is reported as NullReferenceException, the same as
                    // every other getter in these files.
                    throw new NullReferenceException();
                }
                
                return (LayoutDataTypes)pLayoutMainData->DataType;
            }
        }

        /// <summary>Gets the creator name.</summary>
        /// <remarks>None.</remarks>
        public unsafe String CreatorName
        {
            get
            {
                String __retVal;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Convert.ToString copies the native text into a managed string; KeepAlive keeps
                // this wrapper, and the native object it holds, alive until the copy is done.
                __retVal = Convert.ToString(pLayoutMainData->CreatorName);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the creation date.</summary>
        /// <remarks>None.</remarks>
        public unsafe DateTime CreateDate
        {
            get
            {
                DateTime __retVal;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // The native date is converted into a managed DateTime before returning, so the
                // value does not depend on the native object afterwards.
                __retVal = Convert.ToDateTime(pLayoutMainData->CreateDate);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the update date.</summary>
        /// <remarks>None.</remarks>
        public unsafe DateTime UpdateDate
        {
            get
            {
                DateTime __retVal;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                __retVal = Convert.ToDateTime(pLayoutMainData->UpdateDate);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the version information.</summary>
        /// <remarks>
        /// This property returns the version information of an assembly, 
        /// that has created data of this type.
        /// </remarks>
        public unsafe String ExeVersion
        {
            get
            {
                String __retVal;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                __retVal = Convert.ToString(pLayoutMainData->ExeVersion);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the layout image.</summary>
        /// <remarks>None.</remarks>
        /// <seealso cref="Telrivia.MultiLabelist.BitmapEx"/>
        public unsafe BitmapEx LayoutImage
        {
            get
            {
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Create a objecwrapper instance on first reference.
                if (_layoutImage == null)
                {
                    // The BitmapEx is built over the address of the embedded LayoutImage field,
                    // not over a separate allocation, so it is valid only while this object's
                    // native data is.
                    _layoutImage = new BitmapEx(&(pLayoutMainData->LayoutImage));
                }
                
                return _layoutImage;
            }
        }

        /// <summary>Gets a flag that indicates whether 'unnecessary information was removed from layout file' or not.</summary>
        public unsafe Boolean Compact
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Convert.ToBoolean maps any nonzero native value to true and zero to false.
                return Convert.ToBoolean(pLayoutMainData->Compact);
            }
        }

        /// <summary>Gets a flag that indicates whether 'autosave' is enabled or not.</summary>
        public unsafe Boolean AutoSave
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pLayoutMainData->AutoSave);
            }
        }

        /// <summary>Gets the path type.</summary>
        public unsafe PathTypes PathType
        {
            get
            {
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // The cast does not check the value, so a native number with no matching PathTypes
                // member still comes back as that number.
                return (PathTypes)pLayoutMainData->PathType;
            }
        }

        /// <summary>Gets the autosave cycle.</summary>
        public unsafe UInt32 AutoSaveCycle
        {
            get
            {
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // The native value is cast to UInt32 unchecked; a negative native value would wrap
                // to a large number.
                return (UInt32)pLayoutMainData->AutoSaveCycle;
            }
        }

        /// <summary>Gets the layout data.</summary>
        /// <remarks>
        /// This property returns a null reference (no object) 
        /// if layout data is not available.
        /// </remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.LayoutData"/>
        public unsafe LayoutData LayoutMain
        {
            get
            {
                CLayoutData* pLayoutMain;
                LayoutData __item;
                LayoutData __instance;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // The child pointer is read fresh on each access because the native side may
                // replace or clear it between reads.
                pLayoutMain = pLayoutMainData->LayoutMain;
                
                // Checks if the cache is stale or not.
                __item = _layoutMain;
                
                // A cached wrapper over an old address is disposed and dropped, so callers never
                // get a wrapper for a replaced child. Example: cached at address A, native now B,
                // so A is disposed and a new wrapper is built over B.
                if (__item != null && (IntPtr)(__item.Pointer) != (IntPtr)(pLayoutMain))
                {
                    __instance = _layoutMain;
                    
                    if (__instance != null)
                    {
                        ((IDisposable)(__instance)).Dispose();
                    }
                    
                    // Cleared before the create step so a null native pointer makes this property
                    // return null instead of a disposed wrapper.
                    _layoutMain = null;
                }
                
                // Create a objecwrapper instance on first reference.
                if (_layoutMain == null && pLayoutMain != null)
                {
                    // Only created when the native pointer is non-null; otherwise the property
                    // returns null, as its remarks state.
                    _layoutMain = new LayoutData(pLayoutMain);
                }
                
                return _layoutMain;
            }
        }

        /// <summary>Gets the main variable data.</summary>
        /// <remarks>
        /// This property returns a null reference (no object) 
        /// if variable data is not available.
        /// </remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.VariableData"/>
        public unsafe VariableData VariableMain
        {
            get
            {
                CItemData* pVariableMain;
                VariableData __item;
                VariableData __instance;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Same staleness rule as LayoutMain: the wrapper is rebuilt whenever the native
                // address changes.
                pVariableMain = pLayoutMainData->VariableMain;
                
                // Checks if the cache is stale or not.
                __item = _variableMain;
                
                if (__item != null && (IntPtr)(__item.Pointer) != (IntPtr)(pVariableMain))
                {
                    __instance = _variableMain;
                    
                    if (__instance != null)
                    {
                        ((IDisposable)(__instance)).Dispose();
                    }
                    
                    _variableMain = null;
                }
                
                // Create a objecwrapper instance on first reference.
                if (_variableMain == null && pVariableMain != null)
                {
                    // The native type here is CItemData, wrapped as VariableData.
                    _variableMain = new VariableData(pVariableMain);
                }
                
                return _variableMain;
            }
        }

        /// <summary>Gets the table data.</summary>
        /// <remarks>
        /// This property returns a null reference (no object) 
        /// if table data is not available.
        /// </remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.TableData"/>
        public unsafe TableData TableMain
        {
            get
            {
                CTableData* pTableMain;
                TableData __item;
                TableData __instance;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Same staleness rule as LayoutMain, for the table child.
                pTableMain = pLayoutMainData->TableMain;
                
                // Checks if the cache is stale or not.
                __item = _tableMain;
                
                if (__item != null && (IntPtr)(__item.Pointer) != (IntPtr)(pTableMain))
                {
                    __instance = _tableMain;
                    
                    if (__instance != null)
                    {
                        ((IDisposable)(__instance)).Dispose();
                    }
                    
                    _tableMain = null;
                }
                
                // Create a objecwrapper instance on first reference.
                if (_tableMain == null && pTableMain != null)
                {
                    _tableMain = new TableData(pTableMain);
                }
                
                return _tableMain;
            }
        }

        /// <summary>Gets the check data.</summary>
        /// <remarks>
        /// This property returns a null reference (no object) 
        /// if check data is not available.
        /// </remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.CheckData"/>
        public unsafe CheckData CheckMain
        {
            get
            {
                CCheckData* pCheckMain;
                CheckData __item;
                CheckData __instance;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Same staleness rule as LayoutMain, for the check child.
                pCheckMain = pLayoutMainData->CheckMain;
                
                // Checks if the cache is stale or not.
                __item = _checkMain;
                
                if (__item != null && (IntPtr)(__item.Pointer) != (IntPtr)(pCheckMain))
                {
                    __instance = _checkMain;
                    
                    if (__instance != null)
                    {
                        ((IDisposable)(__instance)).Dispose();
                    }
                    
                    _checkMain = null;
                }
                
                // Create a objecwrapper instance on first reference.
                if (_checkMain == null && pCheckMain != null)
                {
                    _checkMain = new CheckData(pCheckMain);
                }
                
                return _checkMain;
            }
        }

        /// <summary>Gets the graphic data.</summary>
        /// <remarks>
        /// This property returns a null reference (no object) 
        /// if graphic data is not available.
        /// </remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.GraphicData"/>
        public unsafe GraphicData GraphicMain
        {
            get
            {
                CGraphicData* pGraphicMain;
                GraphicData __item;
                GraphicData __instance;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Same staleness rule as LayoutMain, for the graphic child.
                pGraphicMain = pLayoutMainData->GraphicMain;
                
                // Checks if the cache is stale or not.
                __item = _graphicMain;
                
                if (__item != null && (IntPtr)(__item.Pointer) != (IntPtr)(pGraphicMain))
                {
                    __instance = _graphicMain;
                    
                    if (__instance != null)
                    {
                        ((IDisposable)(__instance)).Dispose();
                    }
                    
                    _graphicMain = null;
                }
                
                // Create a objecwrapper instance on first reference.
                if (_graphicMain == null && pGraphicMain != null)
                {
                    _graphicMain = new GraphicData(pGraphicMain);
                }
                
                return _graphicMain;
            }
        }

        /// <summary>Gets the gaiji data.</summary>
        /// <remarks>
        /// This property returns a null reference (no object) 
        /// if gaiji data is not available.
        /// </remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.EudcData"/>
        public unsafe EudcData EudcMain
        {
            get
            {
                CGaijiData* pGaijiMain;
                EudcData __item;
                EudcData __instance;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // The native member is named GaijiMain but is wrapped and cached as EudcData; the
                // staleness rule is the same as LayoutMain.
                pGaijiMain = pLayoutMainData->GaijiMain;
                
                // Checks if the cache is stale or not.
                __item = _eudcMain;
                
                if (__item != null && (IntPtr)(__item.Pointer) != (IntPtr)(pGaijiMain))
                {
                    __instance = _eudcMain;
                    
                    if (__instance != null)
                    {
                        ((IDisposable)(__instance)).Dispose();
                    }
                    
                    _eudcMain = null;
                }
                
                // Create a objecwrapper instance on first reference.
                if (_eudcMain == null && pGaijiMain != null)
                {
                    _eudcMain = new EudcData(pGaijiMain);
                }
                
                return _eudcMain;
            }
        }

        /// <summary>Gets the print settings for the layout data.</summary>
        /// <remarks>
        /// This property returns a null reference (no object) 
        /// if print settings are not available.
        /// </remarks>
        /// <seealso cref="Telrivia.MultiLabelist.LayoutFile.LayoutPrintSettings"/>
        public unsafe LayoutPrintSettings LayoutPrintMain
        {
            get
            {
                CLayoutPrnProp* pLayoutPrintMain;
                LayoutPrintSettings __item;
                LayoutPrintSettings __instance;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                // Same staleness rule as LayoutMain, for the print settings child of type
                // CLayoutPrnProp.
                pLayoutPrintMain = pLayoutMainData->LayoutPrintMain;
                
                // Checks if the cache is stale or not.
                __item = _layoutPrintMain;
                
                if (__item != null && (IntPtr)(__item.Pointer) != (IntPtr)(pLayoutPrintMain))
                {
                    __instance = _layoutPrintMain;
                    
                    if (__instance != null)
                    {
                        ((IDisposable)(__instance)).Dispose();
                    }
                    
                    _layoutPrintMain = null;
                }
                
                // Create a objecwrapper instance on first reference.
                if (_layoutPrintMain == null && pLayoutPrintMain != null)
                {
                    _layoutPrintMain = new LayoutPrintSettings(pLayoutPrintMain);
                }
                
                return _layoutPrintMain;
            }
        }

        /// <summary>Gets the global data name.</summary>
        public unsafe String GlobalDataName
        {
            get
            {
                String __retVal;
                CLayoutMainData* pLayoutMainData = (CLayoutMainData*)(base.Pointer);
                
                if (pLayoutMainData == null)
                {
                    throw new NullReferenceException();
                }
                
                __retVal = Convert.ToString(pLayoutMainData->GlobalDataName);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the pointer to the object that is associated with this type.</summary>
        /// <remarks>None.</remarks>
        internal unsafe CLayoutMainData* Pointer
        {
            get
            {
                // Hides the base Pointer with a typed view; it does no null check, so callers must
                // check it themselves.
                return (CLayoutMainData*)(base.Pointer);
            }
        }
        
        /// <summary>Releases all operating system resources and the memory from a layout main data object.</summary>
        /// <remarks>
        /// This method is called by Dispose method or Finalizer.
        /// </remarks>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]Boolean disposing)
        {
            // A true value means an explicit Dispose call: managed child wrappers are released
            // first, and the base is released even if that throws.
            if (disposing)
            {
                try
                {
                    // Releases managed code resources, if explicit call (disposing == true).
                    DisposeManagedResources();
                }
                finally
                {
                    // Must call the base class implementation.
                    base.Dispose(true);
                }
            }
            else
            {
                // A false value means the finalizer path: managed fields may already be finalized,
                // so only unmanaged release runs before the base.
                try
                {
                    // Releases unmanaged code resources, if implicit call (disposing == false).
                    DisposeUnmanagedResources();
                }
                finally
                {
                    // Always reached, so the base releases its native hold even if unmanaged
                    // cleanup throws.
                    base.Dispose(false);
                }
            }
        }
    }
}
