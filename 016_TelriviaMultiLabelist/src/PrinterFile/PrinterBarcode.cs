/*
 * Exposes one printer barcode definition as read-only properties over a native CPrinterBarcode
 * structure, whose pointer the ObjectWrapper base holds. Each public getter takes base.Pointer,
 * casts it to CPrinterBarcode*, and throws NullReferenceException when it is null; otherwise it
 * reads one field straight from native memory. Enum values are cast, flags go through the
 * library's Convert.ToBoolean, text goes through Convert.ToString followed by GC.KeepAlive, and
 * integer limits are returned as stored. The class keeps no fields of its own and caches nothing,
 * so every read reflects the native structure at that moment.
 */
namespace Telrivia.MultiLabelist.PrinterFile
{
    using System;
    using Convert = Telrivia.MultiLabelist.Convert;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Diagnostics.CodeAnalysis;

    using Telrivia.MultiLabelist;

    /// <summary>Provides features of a barcode.</summary>
    /// <example>None.</example>
    /// <remarks>None.</remarks>
    /// <seealso cref="Telrivia.MultiLabelist.ObjectWrapper"/>
    /// <seealso cref="Telrivia.MultiLabelist.PrinterFile.PrinterBarcodeArray"/>
    public class PrinterBarcode : ObjectWrapper
    {
        /// <summary>Initializes a new instance of this type.</summary>
        /// <param name="pPrinterBarcode">A printer barcode structure.
        /// This pointer can not be null.</param>
        /// <returns>None.</returns>
        /// <exception cref="System.InvalidOperationException"/>
        /// <exception cref="System.ArgumentException"/>
        /// <exception cref="System.ArgumentNullException"/>
        /// <example>None.</example>
        /// <remarks>None.</remarks>
        internal unsafe PrinterBarcode(CPrinterBarcode* pPrinterBarcode)
            : base((CObject*)pPrinterBarcode)
        {
        }

        /// <summary>Gets the serial number.</summary>
        public unsafe UInt32 No
        {
            // Nothing is cached here, so every read goes back to the native structure and reflects
            // its current contents.
            get
            {
                // The base class stores the pointer untyped; this cast recovers the barcode layout
                // so the fields below can be read. Every getter in this class repeats the same
                // step.
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                // A null base pointer is turned into a managed NullReferenceException here, before
                // any field is dereferenced, so no getter reads through a null native pointer.
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The native field is cast explicitly to UInt32 before it is returned.
                return (UInt32)pPrinterBarcode->No;
            }
        }

        /// <summary>Gets the name of barcode symbol family.</summary>
        public unsafe String Name
        {
            get
            {
                String __retVal;
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // Convert.ToString builds a managed String from the native text, so the caller
                // gets its own string rather than a view of native memory.
                __retVal = Convert.ToString(pPrinterBarcode->Name);
                // Keeps this wrapper reachable until the conversion above has finished. Without
                // it, the wrapper could be collected and finalized mid-read, and the native memory
                // being copied could be released under the copy.
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the barcode type.</summary>
        public unsafe BarcodeTypes BarcodeType
        {
            // The raw native value is cast to BarcodeTypes. A C# enum cast does not validate, so a
            // number with no named member is still returned unchanged.
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                return (BarcodeTypes)pPrinterBarcode->BarcodeType;
            }
        }

        /// <summary>Gets a flag that indicates whether "Bar-Ratio 1:2" is available or not.</summary>
        public unsafe Boolean BarRatio1To2Available
        {
            // When the getter is reached through interop, its Boolean result is marshaled as a
            // single byte rather than the default four-byte form. The other flag getters use the
            // same attribute.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The native flag is turned into a Boolean by the library's own Convert class
                // rather than System.Convert, which the alias at the top of the file hides.
                return Convert.ToBoolean(pPrinterBarcode->BarRatio1To2Available);
            }
        }

        /// <summary>Gets a flag that indicates whether "Bar-Ratio 1:3" is available or not.</summary>
        public unsafe Boolean BarRatio1To3Available
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterBarcode->BarRatio1To3Available);
            }
        }

        /// <summary>Gets a flag that indicates whether "Bar-Ratio 2:5" is available or not.</summary>
        public unsafe Boolean BarRatio2To5Available
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterBarcode->BarRatio2To5Available);
            }
        }

        /// <summary>Gets a flag that indicates whether "Bar-Ratio 3:7" is available or not.</summary>
        public unsafe Boolean BarRatio3To7Available
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterBarcode->BarRatio3To7Available);
            }
        }

        /// <summary>Gets a flag that indicates whether "Bar-Ratio Any" is available or not.</summary>
        public unsafe Boolean BarRatioAnyAvailable
        {
            // This flag is read on its own, independently of the four fixed-ratio flags above; the
            // class does not combine them or check them against each other.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                return Convert.ToBoolean(pPrinterBarcode->BarRatioAnyAvailable);
            }
        }

        /// <summary>Gets the maximum width of narrow spaces.</summary>
        public unsafe Int32 NarrowSpaceMaximum
        {
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The narrow-space limit is returned exactly as stored, with no unit conversion or
                // range check. The width, height and scale limits below are handled the same way.
                return pPrinterBarcode->NarrowSpaceMaximum;
            }
        }

        /// <summary>Gets the maximum width of wide spaces.</summary>
        public unsafe Int32 WideSpaceMaximum
        {
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                return pPrinterBarcode->WideSpaceMaximum;
            }
        }

        /// <summary>Gets the maximum width of narrow bars.</summary>
        public unsafe Int32 NarrowBarMaximum
        {
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The same null check and direct read apply to the narrow-bar limit.
                return pPrinterBarcode->NarrowBarMaximum;
            }
        }

        /// <summary>Gets the maximum width of wide bars.</summary>
        public unsafe Int32 WideBarMaximum
        {
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                return pPrinterBarcode->WideBarMaximum;
            }
        }

        /// <summary>Gets the maximum bar height.</summary>
        public unsafe Int32 HeightMaximum
        {
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The bar-height limit is returned as stored, so a negative or zero native value
                // reaches the caller unchanged.
                return pPrinterBarcode->HeightMaximum;
            }
        }

        /// <summary>Gets the maximum scale factor.</summary>
        public unsafe Int32 ScaleFactorMaximum
        {
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The scale limit is an Int32 read directly from the structure; nothing here
                // relates it to the width or height limits.
                return pPrinterBarcode->ScaleFactorMaximum;
            }
        }

        /// <summary>Gets characters that can be used as normal barcode data.</summary>
        /// <remarks>None.</remarks>
        /// <example>None.</example>
        public unsafe String PrintableCharacters
        {
            get
            {
                String __retVal;
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The allowed characters come back as a fresh managed copy, so later changes to
                // the native buffer do not alter the string the caller holds.
                __retVal = Convert.ToString(pPrinterBarcode->PrintableCharacters);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets characters that can be used as composite-component barcode data.</summary>
        /// <remarks>None.</remarks>
        /// <example>None.</example>
        public unsafe String PrintableCompositeComponentCharacters
        {
            get
            {
                String __retVal;
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The composite-component character set is a separate native field from
                // PrintableCharacters and is converted and kept alive in the same way.
                __retVal = Convert.ToString(pPrinterBarcode->PrintableCompositeComponentCharacters);
                GC.KeepAlive(this);
                return __retVal;
            }
        }

        /// <summary>Gets the ML Pro. 3 barcode-type value.</summary>
        public unsafe Int32 MLProBarcodeNo
        {
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The barcode-type number is returned as a plain Int32. It is not cast to
                // BarcodeTypes and is not tied to the BarcodeType property.
                return pPrinterBarcode->MLProBarcodeNo;
            }
        }

        /// <summary>Gets a flag that indicates whether an interleaved barcode (ITF) supports a variable-length data or not.</summary>
        public unsafe Boolean VariableLength
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                CPrinterBarcode* pPrinterBarcode = (CPrinterBarcode*)(base.Pointer);
                
                if (pPrinterBarcode == null)
                {
                    throw new NullReferenceException();
                }
                
                // The variable-length flag is converted like the other flags. It is read for every
                // barcode, whatever its BarcodeType, since this getter does not check the type.
                return Convert.ToBoolean(pPrinterBarcode->VariableLength);
            }
        }

        /// <summary>Gets the pointer to the object that is associated with this type.</summary>
        /// <remarks>None.</remarks>
        internal unsafe CPrinterBarcode* Pointer
        {
            // Unlike the public getters, this internal accessor does no null check and simply
            // returns null when the base pointer is null, so internal callers must check the
            // result themselves before dereferencing it.
            get
            {
                return (CPrinterBarcode*)(base.Pointer);
            }
        }
    }
}
