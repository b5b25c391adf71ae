/*
 * Exposes the attributes of one native digital watermark record on a layout as read-only
 * properties. The class keeps no managed state. Each getter takes the typed native pointer from
 * Pointer, throws if it is null, and reads one field at call time, so two reads can differ if the
 * native record changes between them. Numeric fields are returned unchanged and coded fields are
 * cast to enums. The two text fields are fetched through Module1 helpers and converted by
 * Convert.ToString. There is no Dispose override, so disposal is left entirely to the base
 * wrapper.
 */
using System;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for ML電子透かしオブジェクト
    /// </summary>
    ///
    /// <remarks>
    ///	ラベルに配置された電子透かしの属性情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class LayoutDigitalMark : LayoutObject
    {
        #region rtl_generated_code
        /// <summary>
        /// The typed pointer is upcast for the base class, and Pointer casts it back when a getter
        /// needs it.
        /// </summary>
        internal LayoutDigitalMark( CLayoutDigitalMark* pLayoutDigitalMark) :base ( (CLayoutObject*)pLayoutDigitalMark )        { }

        /// <summary>
        /// データの種類を返します
        /// </summary>
        ///
        /// <returns>
        /// データの種類列挙型を返します。
        /// </returns>
        public DataTypes DataType
        {
            get
            {
                // The local copy keeps the null test and the field read on one pointer value. A
                // null pointer becomes a NullReferenceException rather than a dereference.
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // There is no range check, so a native value with no DataTypes member is returned
                // as an unnamed enum value.
                return (DataTypes)(pNativeInstance->DataType);
            }
        }

        /// <summary>
        /// 固定文字列を返します
        /// </summary>
        ///
        /// <returns>
        /// 固定文字列を返します。
        /// </returns>
        public string FixedString
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Convert.ToString builds a managed string from what the Module1 helper returns,
                // and it does so on every access, so repeated reads convert again.
                String result = Convert.ToString(Module1.CLayoutDigitalMark_GET_FIXED(pNativeInstance));
                // Keeps this wrapper reachable until the native read has finished, so it cannot be
                // collected and finalized while pNativeInstance is still in use.
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 電子透かし作成アプリケーション種類を返します
        /// </summary>
        ///
        /// <returns>
        /// 電子透かし作成アプリケーション種類を返します。
        /// </returns>
        public DigitalMarkKinds DigitalMarkKind
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Cast without validation, like DataType. An unknown native code passes through as
                // an unnamed DigitalMarkKinds value.
                return (DigitalMarkKinds)(pNativeInstance->DigitalMarkKind);
            }
        }

        /// <summary>
        /// 高さを返します
        /// </summary>
        ///
        /// <returns>
        /// 高さを返します。
        /// </returns>
        public double Height
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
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
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Height, Width and both line widths are passed through as the stored doubles,
                // with no unit conversion or rounding.
                return pNativeInstance->Width;
            }
        }

        /// <summary>
        /// アプリケーションDL線幅を返します
        /// </summary>
        ///
        /// <returns>
        /// アプリケーションDL線幅を返します。
        /// </returns>
        public double VerticalLineWidth
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->VerticalLineWidth;
            }
        }

        /// <summary>
        /// 上下DL線幅を返します
        /// </summary>
        ///
        /// <returns>
        /// 上下DL線幅を返します。
        /// </returns>
        public double HorizontalLineWidth
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->HorizontalLineWidth;
            }
        }

        /// <summary>
        /// ビットマップの読み込み方式を返します
        /// </summary>
        ///
        /// <returns>
        /// ビットマップの読み込み方式を返します。
        /// </returns>
        public BitmapLoadTypes LoadType
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // This getter and BitmapFile are independent reads. Nothing in this class relates
                // the file name to the load type.
                return (BitmapLoadTypes)(pNativeInstance->LoadType);
            }
        }

        /// <summary>
        /// ビットマップファイル名を返します
        /// </summary>
        ///
        /// <returns>
        /// ビットマップファイル名を返します。
        /// </returns>
        public string BitmapFile
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Same read, convert and keep-alive sequence as FixedString, using the bitmap name
                // helper instead.
                String result = Convert.ToString(Module1.CLayoutDigitalMark_GET_BMP_NAME(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 明度を返します
        /// </summary>
        ///
        /// <returns>
        /// 明度を返します。
        /// </returns>
        public int Brightness
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The integer settings from Brightness through UserID are returned exactly as
                // stored, with no range checks, clamping or scaling.
                return pNativeInstance->Brightness;
            }
        }

        /// <summary>
        /// 申請DPIを返します
        /// </summary>
        ///
        /// <returns>
        /// 申請DPIを返します。
        /// </returns>
        public int DPI
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->DPI;
            }
        }

        /// <summary>
        /// 電子透かし強度を返します
        /// </summary>
        ///
        /// <returns>
        /// 電子透かし強度を返します。
        /// </returns>
        public int Strength
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Strength;
            }
        }

        /// <summary>
        /// 印刷DPIを返します
        /// </summary>
        ///
        /// <returns>
        /// 印刷DPIを返します。
        /// </returns>
        public int WPI
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->WPI;
            }
        }

        /// <summary>
        /// 2値化閾値を返します
        /// </summary>
        ///
        /// <returns>
        /// 2値化閾値を返します。
        /// </returns>
        public int Threshold
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Threshold;
            }
        }

        /// <summary>
        /// モードを返します
        /// </summary>
        ///
        /// <returns>
        /// モードを返します。
        /// </returns>
        public int Mode
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Mode;
            }
        }

        /// <summary>
        /// モードの種類を返します
        /// </summary>
        ///
        /// <returns>
        /// モードの種類を返します。
        /// </returns>
        public ModeTableTypes TableType
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Cast to ModeTableTypes without validation. The Mode getter above stays a plain
                // int, and nothing here links the two values.
                return (ModeTableTypes)(pNativeInstance->TableType);
            }
        }

        /// <summary>
        /// ＤＬコードを返します
        /// </summary>
        ///
        /// <returns>
        /// ＤＬコードを返します。
        /// </returns>
        public int Key
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Key is the raw stored integer, returned without decoding or transformation.
                return pNativeInstance->Key;
            }
        }

        /// <summary>
        /// アプリケーションＶＥＲを返します
        /// </summary>
        ///
        /// <returns>
        /// アプリケーションＶＥＲを返します。
        /// </returns>
        public int UserID
        {
            get
            {
                CLayoutDigitalMark* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->UserID;
            }
        }

        /// <summary>
        /// The cast is unchecked and is valid only because the constructor received a
        /// CLayoutDigitalMark. A null BasePointer gives null, which the getters turn into an
        /// exception.
        /// </summary>
        internal CLayoutDigitalMark* Pointer
        {
            get
            {
                return (CLayoutDigitalMark*)BasePointer;
            }
        }
        #endregion //rtl_generated_code
    }
}
