/*
 * Exposes the attributes of one native graphic record on a layout and owns one cached managed
 * wrapper, a BitmapEx, around the bitmap data embedded in that record. Plain getters read the
 * native struct on each call. String getters call Module1 helpers with the native pointer and then
 * keep this object alive until the call is done. BitmapData creates its wrapper on first use and
 * keeps it in _bitmapData, and the Dispose override releases that wrapper before the base class is
 * disposed.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for ML図形オブジェクト
    /// </summary>
    ///
    /// <remarks>
    ///	ラベルに配置された図形の属性情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class LayoutGraphic : LayoutObject
    {
        /// <summary>
        /// Created lazily by BitmapData and released by Dispose_NewCode. Null means the wrapper has
        /// not been created yet or has already been released.
        /// </summary>
        private BitmapEx _bitmapData;

        #region rtl_generated_code
        internal LayoutGraphic( CLayoutGraphic* pLayoutGraphic) :base ( (CLayoutObject*)pLayoutGraphic )
        {
            // If the body throws before ok is set, the finally block disposes the base part before
            // the exception leaves the constructor. On success the flag is true and the finally
            // block does nothing.
            bool ok = false;
            try 
            {
                _bitmapData = null;
                ok = true;
            }
            finally
            {
                if ( ok != true )
                {
                    base.Dispose( true );
                }
            }
        }

        /// <summary>
        /// Runs only for an explicit dispose. The field is copied to a local, disposed and then
        /// cleared, so a second dispose finds null and does nothing.
        /// </summary>
        private void Dispose_NewCode()
        {
            BitmapEx bitmap;
            bitmap = _bitmapData;
            if ( bitmap != null ) 
            { 
                bitmap.Dispose();
                _bitmapData = null;
            }
        }

        /// <summary>
        /// This is the hook for the finalizer path. It is empty because the only field in this
        /// class is a managed wrapper, and this path leaves that wrapper alone.
        /// </summary>
        private void Dispose_DeleteCode()
        {
        }


        /// <summary>
        /// オブジェクトの種類を返します
        /// </summary>
        ///
        /// <returns>
        /// オブジェクトの種類列挙型を返します。
        /// </returns>
        public GraphicDataTypes DataType
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (GraphicDataTypes)(pNativeInstance->DataType);
            }
        }

        /// <summary>
        /// 高さ を返します
        /// </summary>
        ///
        /// <returns>
        /// 高さ を返します。
        /// </returns>
        public double Height
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Height;
            }
        }

        /// <summary>
        /// 幅を返します
        /// </summary>
        ///
        /// <returns>
        /// 幅を返します。
        /// </returns>
        public double Width
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Width;
            }
        }

        /// <summary>
        /// 画像のサイズ調整の方法を返します
        /// </summary>
        ///
        /// <returns>
        /// 画像のサイズ調整の方法を返します。
        /// </returns>
        public GraphicSizeModes SizeMode
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // SizeMode, LoadType and GraphicType, like DataType, are cast from the native
                // number with no range check. An unknown value is returned as an unnamed enum
                // value.
                return (GraphicSizeModes)(pNativeInstance->SizeMode);
            }
        }

        /// <summary>
        /// ビットマップオブジェクトを返します
        /// </summary>
        ///
        /// <returns>
        /// ビットマップオブジェクトを返します。
        /// </returns>
        public BitmapEx BitmapData
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                if ( _bitmapData == null )
                {
                    // The wrapper points at the BitmapData struct inside the native record, not at
                    // a copy. Later calls return the same cached instance unchanged. A caller that
                    // disposes it leaves a disposed object in _bitmapData, and later calls still
                    // return that object.
                    _bitmapData = new BitmapEx(&pNativeInstance->BitmapData);
                }

                return _bitmapData;
            }
        }

        /// <summary>
        /// 画像を読み込む方法を返します
        /// </summary>
        ///
        /// <returns>
        /// 画像を読み込む方法を返します。
        /// </returns>
        public GraphicLoadTypes LoadType
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (GraphicLoadTypes)(pNativeInstance->LoadType);
            }
        }

        /// <summary>
        /// 図形名を返します
        /// </summary>
        ///
        /// <returns>
        /// 図形名を返します。
        /// </returns>
        public string FileName
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The Module1 helper reads the file name from the native record, and
                // Convert.ToString turns the result into a managed string on every call.
                String result = Convert.ToString(Module1.CLayoutGraphic_GET_FILE_NAME(pNativeInstance));
                // GC.KeepAlive keeps this wrapper reachable until the native call and the
                // conversion have finished. Without it, the garbage collector could collect the
                // wrapper and run its finalization while pNativeInstance is still in use.
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// リファレンス位置を返します
        /// </summary>
        ///
        /// <returns>
        /// リファレンス位置を返します。
        /// </returns>
        public ReferenceLocationTypes GraphicType
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (ReferenceLocationTypes)(pNativeInstance->GraphicType);
            }
        }

        /// <summary>
        /// 図形番号を返します
        /// </summary>
        ///
        /// <returns>
        /// 図形番号を返します。
        /// </returns>
        public string GraphicNo
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // GraphicNo and GraphicName follow the same read, convert and keep-alive sequence
                // as FileName, each with its own Module1 helper.
                String result = Convert.ToString(Module1.CLayoutGraphic_GET_GRAPHIC_NO(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 画像タイトルを返します
        /// </summary>
        ///
        /// <returns>
        /// 画像タイトルを返します。
        /// </returns>
        public string GraphicName
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                String result = Convert.ToString(Module1.CLayoutGraphic_GET_GRAPHIC_NAME(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        public System.Drawing.Size GraphicSize
        {
            get
            {
                CLayoutGraphic* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The address of the embedded size struct is passed to Convert.ToSize.
                // System.Drawing.Size is a value type, so the caller gets a copy that does not
                // follow later changes to native memory.
                return Convert.ToSize(&pNativeInstance->GraphicSize);
            }
        }

        internal CLayoutGraphic* Pointer
        {
            get
            {
                // Reinterprets the stored base pointer as the graphic struct. This is valid only
                // because the constructor received a CLayoutGraphic.
                return (CLayoutGraphic*)BasePointer;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // A disposing value of true means an explicit Dispose. The cached bitmap wrapper is
            // released first. base.Dispose(true) sits in a finally block, so the base is still
            // disposed if that release throws.
            if ( disposing )
            {
                try
                {
                Dispose_NewCode();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // A disposing value of false is the finalizer path, where the cached managed
                // wrapper is not touched. Only the empty Dispose_DeleteCode and
                // base.Dispose(false) run.
                try
                {
                    Dispose_DeleteCode();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

#endregion //rtl_generated_code
    }
}
