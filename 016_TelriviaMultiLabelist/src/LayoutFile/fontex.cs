/*
 * Wraps a native font record and returns its font handle and the values of its font-description
 * structure. Each property reads one field through Pointer at call time, and the record is never
 * cached in the wrapper. A null record pointer makes every property throw NullReferenceException.
 * A null font handle makes only Font return null.
 */
using System;
using System.Drawing;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// フォントを照会します。
    /// </summary>
    /// <remarks>
    /// レイアウトファイルで指定したフォントを照会します。<br/>
    /// 照会を終了する場合は、IDispose インターフェイスの Dispose メソッドを必ず呼び出してください。<br/>
    /// </remarks>
    // [CLASS] C/C++ API - Font Information
    public class FontEx : ObjectWrapper
    {
        /// <summary>
        /// The class stores nothing of its own, so values always reflect the native record's
        /// current contents at the time of the read.
        /// </summary>
        [CLSCompliant(false)]
        // [OPERATION] Constructor
        unsafe internal FontEx(CFontEx* pFontEx)
            : base((CObject*)pFontEx)
        {
        }

        /// <summary>
        /// フォント情報を返します。
        /// </summary>
        public unsafe Font Font
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                HFONT__* hFont = self->csFont;
                global::System.Drawing.Font returnValue = null;
                // A null font handle is not an error: Font then returns null, so callers must
                // check the result before using it.
                if (hFont != null) { returnValue = Convert.ToFont(hFont); }
                // KeepAlive keeps this wrapper reachable until the conversion has finished with
                // the native handle.
                GC.KeepAlive(this);
                return returnValue;
            }
        }

        /// <summary>
        /// 書体の名のれ取得する
        /// </summary>
        public unsafe string FaceName
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Unlike Font, this does not depend on the font handle; the name is read from the
                // structure even when csFont is null.
                string returnValue = Convert.ToString(self->csLogFontEx.lfFaceName);
                return returnValue;
            }
        }

        /// <summary>
        /// 高さ指定(0.1mm単位)
        /// </summary>
        public unsafe int LogFontHeight
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // The value is returned exactly as stored, and no unit scaling happens in this
                // getter.
                return self->csLogFontEx.lfHeight;
            }
        }

        /// <summary>
        /// 幅指定(0.1mm単位)
        /// </summary>
        public unsafe int LogFontWidth
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Read the same way as the height; a stored zero is passed through unchanged.
                return self->csLogFontEx.lfWidth;
            }
        }

        /// <summary>
        /// 太さ
        /// </summary>
        public unsafe int LogFontWeight
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Weight is returned as a number and is not mapped to a bold flag.
                return self->csLogFontEx.lfWeight;
            }
        }

        /// <summary>
        /// 斜体
        /// </summary>
        public unsafe int LogFontItalic
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Returned as an int as stored, not converted to bool; the caller decides how to
                // treat zero and non-zero values.
                return self->csLogFontEx.lfItalic;
            }
        }

        /// <summary>
        /// 下線
        /// </summary>
        public unsafe int LogFontUnderLine
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // A raw flag value, like LogFontItalic.
                return self->csLogFontEx.lfUnderLine;
            }
        }

        /// <summary>
        /// 截線（取り消し線）
        /// </summary>
        public unsafe int LogFontStrikeOut
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csLogFontEx.lfStrikeOut;
            }
        }

        /// <summary>
        /// 文字セット
        /// </summary>
        public unsafe int LogFontCharSet
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // The structure keeps two character-set values, one for the font and one for the
                // data; this getter reads only the font value.
                return self->csLogFontEx.lfCharSet;
            }
        }

        /// <summary>
        /// データの文字セット
        /// </summary>
        public unsafe int LogFontDataCharSet
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Read independently of LogFontCharSet, so the two may hold different values.
                return self->csLogFontEx.lfDataCharSet;
            }
        }

        /// <summary>
        /// 文字送り方向のベースライン回転角度
        /// </summary>
        public unsafe int LogFontEscapement
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Escapement and orientation are separate fields, each returned unchanged with no
                // angle normalisation.
                return self->csLogFontEx.lfEscapement;
            }
        }

        /// <summary>
        /// 回転角度
        /// </summary>
        public unsafe int LogFontOrientation
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csLogFontEx.lfOrientation;
            }
        }

        /// <summary>
        /// 出力精度
        /// </summary>
        public unsafe int LogFontOutPrecision
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                // Precision, quality and pitch-and-family values are passed through raw and are
                // not mapped to enums.
                return self->csLogFontEx.lfOutPrecision;
            }
        }

        /// <summary>
        /// クリッピング精度
        /// </summary>
        public unsafe int LogFontClipPrecision
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csLogFontEx.lfClipPrecision;
            }
        }

        /// <summary>
        /// 出力品質
        /// </summary>
        public unsafe int LogFontQuality
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csLogFontEx.lfQuality;
            }
        }

        /// <summary>
        /// ピッチおよびファミリ
        /// </summary>
        public unsafe int LogFontPitchAndFamily
        {
            get
            {
                CFontEx* self = this.Pointer;
                if (self == null) { throw new NullReferenceException(); }
                return self->csLogFontEx.lfPitchAndFamily;
            }
        }

        [CLSCompliant(false)]
        // [PROPERTY] C/C++ API - Font Information
        unsafe internal CFontEx* Pointer
        {
            get
            {
                // Reinterprets the base pointer as the font structure; every property above reads
                // through this cast.
                return (CFontEx*)base.Pointer;
            }
        }

    }
}
