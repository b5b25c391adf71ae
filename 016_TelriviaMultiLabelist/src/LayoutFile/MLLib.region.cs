/*
 * Exposes the attributes of one native string record on a layout: text, font, pitch, scaling,
 * flags, line layout, outline font, check digit and auto start/stop settings. Simple getters read
 * one native field at call time. Text getters call Module1 helpers and keep this object alive
 * until the read ends. Two getters, WindowsFont and CheckDigitSettings, hand out cached managed
 * wrappers held in _winFont and _checkDigitSettings, and replace a wrapper when the native address
 * it points to changes. The Dispose override releases both cached wrappers on explicit disposal
 * before the base wrapper is disposed.
 */
using System;
using Telrivia.MultiLabelist.LayoutFile;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Wrapper for ML文字列オブジェクト
    /// </summary>
    ///
    /// <remarks>
    ///	ラベルに配置された文字列の属性情報を取得します。
    /// </remarks>
    ///
    /// <version>1.00.00</version>
    /// <since>1.02.00</since>
    public unsafe class LayoutString : LayoutObject
    {
        /// <summary>
        /// Cached wrapper for the font struct embedded in the native record. It is created and
        /// replaced by WindowsFont and released by Dispose_NewCode.
        /// </summary>
        private FontEx			  _winFont;
        /// <summary>
        /// Cached wrapper for the native check digit record that the string points to. It stays
        /// null while that native pointer is null.
        /// </summary>
        private CheckDigit		  _checkDigitSettings;
        //=====================================================================

        #region rtl_generated_code
        internal LayoutString( CLayoutString* pLayoutString ) : base ( (CLayoutObject*)pLayoutString )
        {
            // If the body throws before ok becomes true, the finally block disposes the base
            // before the exception leaves the constructor.
            bool ok = false;
            try 
            {
                _winFont			= null;
                _checkDigitSettings	= null;
    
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
        /// Each cached wrapper is copied to a local, disposed and then cleared. A second call
        /// therefore finds both fields null and does nothing. The font wrapper is released before
        /// the check digit wrapper.
        /// </summary>
        private void Dispose_NewCode()
        {
            CheckDigit checkDigit;
            FontEx font = _winFont;
            if ( font != null ) 
            { 
                font.Dispose();
                _winFont = null;
            }
            checkDigit = _checkDigitSettings;
            if ( checkDigit != null ) 
            { 
                checkDigit.Dispose();
                _checkDigitSettings = null;
            }
        }

        /// <summary>
        /// This is the hook for the finalizer path. It is empty because this class holds only
        /// managed wrappers, which that path leaves alone.
        /// </summary>
        private void Dispose_DeleteCode()
        {
        }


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
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // DataType and the other enum getters below cast the native number with no range
                // check, so an unknown value is returned as an unnamed enum value.
                return (DataTypes)(pNativeInstance->DataType);
            }
        }

        /// <summary>
        /// 書体コードを返します
        /// </summary>
        ///
        /// <returns>
        /// 書体コードを返します。
        /// </returns>
        public int FontKind
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Returned as a raw integer code rather than mapped to an enum.
                return pNativeInstance->FontKind;
            }
        }

        /// <summary>
        /// 文字列を返します
        /// </summary>
        ///
        /// <returns>
        /// 文字列を返します。
        /// </returns>
        public string FixedString
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The Module1 helper returns the fixed text, and Convert.ToString builds a managed
                // string from it. GC.KeepAlive keeps this wrapper reachable until that work is
                // done.
                String result = Convert.ToString(Module1.CLayoutString_GET_FIXED(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 文字列を返します
        /// </summary>
        ///
        /// <returns>
        /// 文字列を返します。
        /// </returns>
        public byte[] FixedByteText
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Uses the same helper as FixedString, but Convert.ToArray turns the result into a
                // byte array instead of a string.
                Byte[] result = Convert.ToArray(Module1.CLayoutString_GET_FIXED(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// ピッチの種類を返します
        /// </summary>
        ///
        /// <returns>
        /// ピッチの種類列挙型を返します。
        /// </returns>
        public PitchTypes PitchType
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (PitchTypes)(pNativeInstance->PitchType);
            }
        }

        /// <summary>
        /// ピッチを返します
        /// </summary>
        ///
        /// <returns>
        /// ピッチを返します。
        /// </returns>
        public double Pitch
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Pitch, the scale factors and Rotation2 are returned as stored, with no unit
                // conversion or normalisation.
                return pNativeInstance->Pitch;
            }
        }

        /// <summary>
        /// 縦倍率を返します
        /// </summary>
        ///
        /// <returns>
        /// 縦倍率を返します。
        /// </returns>
        public int ScaleFactorY
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->ScaleFactorY;
            }
        }

        /// <summary>
        /// 横倍率を返します
        /// </summary>
        ///
        /// <returns>
        /// 横倍率を返します。
        /// </returns>
        public int ScaleFactorX
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->ScaleFactorX;
            }
        }

        /// <summary>
        /// 旧文字列回転角度を返します
        /// </summary>
        ///
        /// <returns>
        /// 旧文字列回転角度を返します。
        /// </returns>
        public int Rotation2
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->Rotation2;
            }
        }

        /// <summary>
        /// 日本語プリンタ互換を返します
        /// </summary>
        ///
        /// <returns>
        /// 日本語プリンタ互換が指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool Compatibility
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Convert.ToBoolean maps the raw native flag value to a bool. Every flag getter in
                // this class uses the same conversion.
                return Convert.ToBoolean(pNativeInstance->Compatibility);
            }
        }

        /// <summary>
        /// ボールドを返します
        /// </summary>
        ///
        /// <returns>
        /// ボールドが指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool Bold
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return Convert.ToBoolean(pNativeInstance->Bold);
            }
        }

        /// <summary>
        /// アンチエイリアスを返します
        /// </summary>
        ///
        /// <returns>
        /// アンチエイリアスが指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool Smoothing
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return Convert.ToBoolean(pNativeInstance->Smoothing);
            }
        }

        /// <summary>
        /// プロポーショナルを返します
        /// </summary>
        ///
        /// <returns>
        /// プロポーショナルが指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool Proportional
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return Convert.ToBoolean(pNativeInstance->Proportional);
            }
        }

        /// <summary>
        /// 反転印刷を返します
        /// </summary>
        ///
        /// <returns>
        /// 反転印刷が指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool Reverse
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return Convert.ToBoolean(pNativeInstance->Reverse);
            }
        }

        /// <summary>
        /// 改行無効を返します
        /// </summary>
        ///
        /// <returns>
        /// 改行無効が指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool CarriageReturnAvailable
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return Convert.ToBoolean(pNativeInstance->CarriageReturnAvailable);
            }
        }

        /// <summary>
        /// 一行の文字数を返します
        /// </summary>
        ///
        /// <returns>
        /// 一行の文字数を返します。
        /// </returns>
        public uint LineLength
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // The native value is cast to uint. If the native field is signed, C#'s default
                // unchecked context makes a negative value wrap to a large unsigned number instead
                // of throwing.
                return (uint)(pNativeInstance->LineLength);
			}
		}

        /// <summary>
        /// 行幅を返します
        /// </summary>
        ///
        /// <returns>
        /// 行幅を返します。
        /// </returns>
        public double LineWidth
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // LineWidth and LineFeedPitch are returned exactly as stored.
                return pNativeInstance->LineWidth;
            }
        }

        /// <summary>
        /// 改行ピッチを返します
        /// </summary>
        ///
        /// <returns>
        /// 改行ピッチを返します。
        /// </returns>
        public double LineFeedPitch
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->LineFeedPitch;
            }
        }

        /// <summary>
        /// アウトライン書体の書体の種類を返します
        /// </summary>
        ///
        /// <returns>
        /// アウトライン書体の書体の種類列挙型を返します。
        /// </returns>
        public OutlineFontTypes OutlineFontType
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (OutlineFontTypes)(pNativeInstance->OutlineFontType);
			}
		}

        /// <summary>
        /// アウトライン書体の文字高さを返します
        /// </summary>
        ///
        /// <returns>
        /// アウトライン書体の文字高さを返します。
        /// </returns>
        public double OutlineFontHeight
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Outline font height and width are separate native fields, and neither is derived
                // from the other here.
                return pNativeInstance->OutlineFontHeight;
            }
        }

        /// <summary>
        /// アウトライン書体の文字幅を返します
        /// </summary>
        ///
        /// <returns>
        /// アウトライン書体の文字幅を返します。
        /// </returns>
        public double OutlineFontWidth
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return pNativeInstance->OutlineFontWidth;
            }
        }

        /// <summary>
        /// アウトライン書体の文字種別を返します
        /// </summary>
        ///
        /// <returns>
        /// アウトライン書体の文字種別を返します。
        /// </returns>
        public OutlineFontShapes OutlineFontShape
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (OutlineFontShapes)(pNativeInstance->OutlineFontShape);
            }
        }

        /// <summary>
        /// ウィンドウズ書体の単位がポイントかどうかを返します
        /// </summary>
        ///
        /// <returns>
        /// ポイント単位が指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool WindowsFontUnitPoint
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // Reports the unit flag only. Nothing in this class applies the flag to the
                // WindowsFont wrapper.
                return Convert.ToBoolean(pNativeInstance->WindowsFontUnitPoint);
            }
        }

        /// <summary>
        /// ウィンドウズ書体オブジェクトを返します
        /// </summary>
        ///
        /// <returns>
        /// ウィンドウズ書体オブジェクトを返します
        /// </returns>
        public FontEx WindowsFont
        {
            get
            {
                CLayoutString*		pNativeInstance = Pointer	;
                CFontEx*		  ptr							;
                FontEx			  current						;

                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }
                // ptr is the address of the font struct stored inside the native record, so it
                // changes only when the record's own address changes.
                ptr		= &pNativeInstance->WindowsFont	;
                current	= _winFont						;
                // A cached wrapper for a different address is disposed and dropped before a new
                // one is made. For example, a first call at address A creates FontEx(A), and a
                // later call still at A returns that same wrapper. A call where the address is now
                // B disposes FontEx(A) and returns a new FontEx(B).
                if ( ( current != null ) && ( current.Pointer != ptr ) )
                {
                    current.Dispose();
                    _winFont = null;
                }
                // ptr is a field address inside a non-null record, so this branch creates the
                // wrapper whenever the cache is empty.
                if ( ( _winFont == null ) && ( ptr != null ) )
                {
                    _winFont = new FontEx(ptr);
                }


                // Callers share this cached instance. If a caller disposes it, _winFont keeps the
                // disposed object until the address changes.
                return _winFont;
            }
        }

        /// <summary>
        /// チェックデジットのチェックを返します
        /// </summary>
        ///
        /// <returns>
        /// チェックデジットのチェックが指定されている場合は true、指定されていない場合は false を返します。
        /// </returns>
        public bool AutoCheckDigit
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return Convert.ToBoolean(pNativeInstance->AutoCheckDigit);
            }
        }

        /// <summary>
        /// チェックデジットのチェックデジットの情報クラスを返します
        /// </summary>
        ///
        /// <returns>
        /// チェックデジットのチェックデジットの情報クラスを返します。
        /// </returns>
        public CheckDigit CheckDigitSettings
        {
            get
            {
                CLayoutString*	pNativeInstance = Pointer	;
                CCheckDigit*	ptr							;
                CheckDigit		current						;

                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }
                // Unlike WindowsFont, this value is a pointer stored in the native record, not the
                // address of an embedded struct, so it can be null.
                ptr		= pNativeInstance->CheckDigitSettings	;
                current	= _checkDigitSettings					;
                // Uses the same replace rule as WindowsFont. If the native pointer becomes null,
                // the cached wrapper no longer matches and is disposed, creation is skipped, and
                // the getter returns null. For example, with a cache at P and a native field that
                // is now null, the wrapper at P is disposed and null is returned.
                if ( ( current != null ) && ( current.Pointer != ptr ) )
                {
                    current.Dispose();
                    _checkDigitSettings = null;
                }
                if ( ( _checkDigitSettings == null ) && ( ptr != null ) )
                {
                    _checkDigitSettings = new CheckDigit(ptr);
                }


                // Callers share the cached wrapper. If a caller disposes it, _checkDigitSettings
                // keeps the disposed object until the native pointer changes.
                return _checkDigitSettings;
            }
        }

        /// <summary>
        /// 自動スタート/ストップの動作を返します
        /// </summary>
        ///
        /// <returns>
        /// 自動スタート/ストップの動作を返します。
        /// </returns>
        public AutoStartStopBehaviors AutoStartStopBehavior
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                return (AutoStartStopBehaviors)(pNativeInstance->AutoStartStopBehavior);
			}
		}

        /// <summary>
        /// 自動スタート文字を返します
        /// </summary>
        ///
        /// <returns>
        /// 自動スタート文字を返します。
        /// </returns>
        public string AutoStartCharacter
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                // AutoStartCharacter and AutoStopCharacter are read by separate Module1 helpers.
                // Each result is converted to a new managed string, with GC.KeepAlive holding this
                // wrapper until the read is complete.
                String result = Convert.ToString(Module1.CLayoutString_GET_STRING_ITEM01(pNativeInstance));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// 自動ストップ文字を返します
        /// </summary>
        ///
        /// <returns>
        /// 自動ストップ文字を返します。
        /// </returns>
        public string AutoStopCharacter
        {
            get
            {
                CLayoutString* pNativeInstance = Pointer;
                if ( pNativeInstance == null )
                {
                    throw new NullReferenceException();
                }

                String result = Convert.ToString(Module1.CLayoutString_GET_STRING_ITEM02(pNativeInstance));
                GC.KeepAlive(this);
                return result;
			}
		}

        internal CLayoutString* Pointer
        {
            get
            {
                // Valid only because the constructor took a CLayoutString. The cast does not check
                // the type.
                return (CLayoutString*)BasePointer;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // An explicit dispose releases both cached wrappers first. base.Dispose(true) is in a
            // finally block, so the base is disposed even if one of them throws.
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
                // On the finalizer path the cached managed wrappers are left alone, and only the
                // empty hook and base.Dispose(false) run.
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
