namespace Telrivia.MultiLabelist.PrinterFile
{
    using System;
    using Convert = Telrivia.MultiLabelist.Convert;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;

    using Telrivia.MultiLabelist;

    #region LogFont Structure

    /// <summary>The LOGFONT structure defines the attributes of a font.</summary>
    /// <example>None.</example>
    /// <remarks>None.</remarks>
    /// <seealso cref="Telrivia.MultiLabelist.PrinterFile.PrinterFont"/>
    /// <seealso cref="Telrivia.MultiLabelist.PrinterFile.PrinterFontArray"/>
    public struct LogFont
    {
        /// <summary>Value of the lfHeight member.</summary>
        public Int32 lfHeight;
        /// <summary>Value of the lfWidth member.</summary>
        public Int32 lfWidth;
        /// <summary>Value of the lfEscapement member.</summary>
        public Int32 lfEscapement;
        /// <summary>Value of the lfOrientation member.</summary>
        public Int32 lfOrientation;
        /// <summary>Value of the lfWeight member.</summary>
        public Int32 lfWeight;
        /// <summary>Value of the lfItalic member.</summary>
        public Byte lfItalic;
        /// <summary>Value of the lfUnderline member.</summary>
        public Byte lfUnderline;
        /// <summary>Value of the lfStrikeOut member.</summary>
        public Byte lfStrikeOut;
        /// <summary>Value of the lfCharSet member.</summary>
        public Byte lfCharSet;
        /// <summary>Value of the lfOutPrecision member.</summary>
        public Byte lfOutPrecision;
        /// <summary>Value of the lfClipPrecision member.</summary>
        public Byte lfClipPrecision;
        /// <summary>Value of the lfQuality member.</summary>
        public Byte lfQuality;
        /// <summary>Value of the lfPitchAndFamily member.</summary>
        public Byte lfPitchAndFamily;
        /// <summary>Value of the lfFaceName member.</summary>
        public String lfFaceName;
        
        /// <summary>Converts the specified unmanaged code structure to a structure of this type.</summary>
        /// <param name="pLogFont"><see cref="Telrivia.MultiLabelist.PrinterFile.LogFont"/> structure of unmanaged code to convert.
        /// This pointer can not be null.</param>
        /// <returns>None.</returns>
        /// <example>None.</example>
        /// <remarks>None.</remarks>
        internal unsafe LogFont(tagLOGFONTA* pLogFont)
        {
            // Each field is copied out of the native LOGFONTA, so the struct stays valid after the
            // native font is gone.
            this.lfHeight = pLogFont->lfHeight;
            this.lfWidth = pLogFont->lfWidth;
            this.lfEscapement = pLogFont->lfEscapement;
            this.lfOrientation = pLogFont->lfOrientation;
            this.lfWeight = pLogFont->lfWeight;
            this.lfItalic = pLogFont->lfItalic;
            this.lfUnderline = pLogFont->lfUnderline;
            this.lfStrikeOut = pLogFont->lfStrikeOut;
            this.lfCharSet = pLogFont->lfCharSet;
            this.lfOutPrecision = pLogFont->lfOutPrecision;
            this.lfClipPrecision = pLogFont->lfClipPrecision;
            this.lfQuality = pLogFont->lfQuality;
            this.lfPitchAndFamily = pLogFont->lfPitchAndFamily;
            // The face name is an ANSI character array in LOGFONTA; Convert.ToString turns it into
            // a managed string.
            this.lfFaceName = Convert.ToString(pLogFont->lfFaceName);
        }
    }

    #endregion

    #region PrinterFont Class

    /// <summary>Provides features of a font.</summary>
    /// <example>None.</example>
    /// <remarks>None.</remarks>
    /// <seealso cref="Telrivia.MultiLabelist.ObjectWrapper"/>
    /// <seealso cref="Telrivia.MultiLabelist.PrinterFile.PrinterFontArray"/>
    public class PrinterFont : ObjectWrapper
    {
        /// <summary>Initializes a new instance of this type.</summary>
        /// <param name="pPrinterFont">A printer font structure.
        /// This pointer can not be null.</param>
        /// <returns>None.</returns>
        /// <exception cref="System.InvalidOperationException"/>
        /// <exception cref="System.ArgumentException"/>
        /// <exception cref="System.ArgumentNullException"/>
        /// <example>None.</example>
        /// <remarks>None.</remarks>
        internal unsafe PrinterFont(CPrinterFont* pPrinterFont)
            : base((CObject*)pPrinterFont)
        {
        }

        /// <summary>Gets the serial number.</summary>
        public unsafe UInt32 No
        {
            get
            {
                // A pointer check on every read, so a disposed wrapper throws instead of reading
                // freed memory.
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // An unchecked cast to UInt32.
                return (UInt32)pPrinterFont->No;
            }
        }

        /// <summary>Gets the font name.</summary>
        public unsafe String Name
        {
            get
            {
                String __retVal;
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // The name is copied; KeepAlive holds the wrapper alive until the copy is done.
                __retVal = Convert.ToString(pPrinterFont->Name);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the font type.</summary>
        public unsafe FontTypes FontType
        {
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // The cast is not checked against the defined FontTypes members.
                return (FontTypes)pPrinterFont->FontType;
            }
        }

        /// <summary>Gets the font size range as an outline font.</summary>
        /// <remarks>None.</remarks>
        public unsafe String OutlineFontSizeRange
        {
            get
            {
                String __retVal;
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // The range is returned as the native text and is not parsed into numbers here.
                __retVal = Convert.ToString(pPrinterFont->OutlineFontSizeRange);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets a flag that indicates whether a font smoothing is available or not.</summary>
        public unsafe Boolean SmoothingAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // Any nonzero native value reads as true.
                return Convert.ToBoolean(pPrinterFont->SmoothingAvailable);
            }
        }

        /// <summary>Gets the range of font smoothing.</summary>
        /// <remarks>None.</remarks>
        public unsafe String SmoothingRange
        {
            get
            {
                String __retVal;
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // Returned as raw native text, not parsed into numbers.
                __retVal = Convert.ToString(pPrinterFont->SmoothingRange);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets a flag that indicates whether bold printing is available or not.</summary>
        public unsafe Boolean BoldAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterFont->BoldAvailable);
            }
        }

        /// <summary>Gets the available range of number for bold printing.</summary>
        /// <remarks>None.</remarks>
        public unsafe String BoldRange
        {
            get
            {
                String __retVal;
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // Returned as raw native text, not parsed into numbers.
                __retVal = Convert.ToString(pPrinterFont->BoldRange);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets a flag that indicates whether a proportional character generation is available or not.</summary>
        public unsafe Boolean ProportionalAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterFont->ProportionalAvailable);
            }
        }

        /// <summary>Gets a flag that indicates whether reverse printing will available or not.</summary>
        public unsafe Boolean ReverseAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterFont->ReverseAvailable);
            }
        }

        /// <summary>Gets a flag that indicates whether two-color printing will available or not.</summary>
        public unsafe Boolean TwoColorPrintAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterFont->TwoColorPrintAvailable);
            }
        }

        /// <summary>Gets a flag that indicates whether a 'font-switch command' is available or not.</summary>
        public unsafe Boolean DescriptionAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterFont->DescriptionAvailable);
            }
        }

        /// <summary>Gets the 'font-switch command'.</summary>
        /// <remarks>None.</remarks>
        public unsafe String DescriptionCommand
        {
            get
            {
                String __retVal;
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // Returned as a managed copy of the native command text.
                __retVal = Convert.ToString(pPrinterFont->DescriptionCommand);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets characters that can be used as normal text data.</summary>
        /// <remarks>None.</remarks>
        /// <example>None.</example>
        public unsafe String PrintableCharacters
        {
            get
            {
                String __retVal;
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                __retVal = Convert.ToString(pPrinterFont->PrintableCharacters);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the original font settings.</summary>
        /// <remarks>None.</remarks>
        /// <seealso cref="Telrivia.MultiLabelist.PrinterFile.LogFont"/>
        public unsafe LogFont LogFontSetting
        {
            get
            {
                LogFont __retVal;
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // Builds a value copy of the embedded LogFontSetting field, so later native
                // changes do not reach the returned struct.
                __retVal = new LogFont(&(pPrinterFont->LogFontSetting));
                return __retVal;
            }
        }

        /// <summary>Gets the ML Pro. 3 font-type value.</summary>
        public unsafe Int32 MLProFontNo
        {
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                // The raw native number is returned unchanged.
                return pPrinterFont->MLProFontNo;
            }
        }

        /// <summary>Gets the font size.</summary>
        public unsafe System.Drawing.Size FontSize
        {
            get
            {
                CPrinterFont* pPrinterFont = (CPrinterFont*)(base.Pointer);
                
                if (pPrinterFont == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToSize(&(pPrinterFont->FontSize));
            }
        }

        /// <summary>Gets the pointer to the object that is associated with this type.</summary>
        /// <remarks>None.</remarks>
        internal unsafe CPrinterFont* Pointer
        {
            get
            {
                // A typed view of the base pointer with no null check.
                return (CPrinterFont*)(base.Pointer);
            }
        }
    }

    #endregion
}
