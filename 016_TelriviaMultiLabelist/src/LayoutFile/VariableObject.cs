/*
 * Wraps a native CItemObject structure, reached through the pointer held by the ObjectWrapper
 * base, and exposes its fields as read-only managed properties. Plain number fields are read
 * straight from native memory on each access, and enum fields are cast from their stored integers.
 * Text fields go through Convert helpers, followed by GC.KeepAlive so the wrapper stays reachable
 * until the read ends. Nested native structures are wrapped on first read and cached in private
 * fields; each later read compares the cached wrapper's pointer with the current native pointer
 * and swaps the wrapper out when they differ. Dispose first disposes every cached child wrapper
 * and then lets the base class finish, so children are released before the parent's pointer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace Telrivia.MultiLabelist.LayoutFile
{
    /// <summary>
    /// Read-only view over one CItemObject. It owns the child wrappers it creates and disposes them
    /// when they go stale or when it is itself disposed.
    /// </summary>
    public class VariableObject : ObjectWrapper
    {
        /// <summary>
        /// Cache of wrappers for the ten replace slots. After each ReplaceSettings read, a wrapper
        /// stays here only while some slot still points at its native structure, so repeated reads
        /// hand back the same Replace objects.
        /// </summary>
        private List<Replace> _replaceSettings;
        /// <summary>
        /// Wrapper for the single native check digit structure. It is null until first read, and
        /// also null whenever the native pointer was null at the last read.
        /// </summary>
        private CheckDigit _checkDigitEditSettings;
        /// <summary>
        /// Cache for the five check digit edit object slots, reconciled the same way as the replace
        /// cache.
        /// </summary>
        private List<EditCDObject> _checkDigitEditObjects;
        /// <summary>
        /// This field and the four below hold one child wrapper each. Each is created on first read
        /// of its property and is disposed and replaced when the native pointer it was built from
        /// changes.
        /// </summary>
        private PriceExponent _priceExponentSettings;
        private Arithmetic _arithmeticSettings;
        private DateTimeSettings _dateTime;
        /// <summary>
        /// Holds the merge array as one wrapper rather than one wrapper per element.
        /// </summary>
        private MergeItemArray _mergeItems;
        private JudgeCounterArray _judgeCounterItems;

        /// <summary>
        /// Passes the pointer to the base as a CObject*. The Pointer property below casts it back
        /// to CItemObject*, so the pointer handed in must really address a CItemObject.
        /// </summary>
        internal unsafe VariableObject( CItemObject* pItemObject ) : base( (CObject*)pItemObject )
        {
            // Stays false if anything in the try block throws. The finally block then disposes the
            // base, so a half-built object does not keep holding the native pointer.
            bool succeeded =false;
            try
            {
                // All caches start empty; the property getters build them on demand.
                _replaceSettings = null;
                _checkDigitEditObjects = null;
                _checkDigitEditSettings = null;
                _priceExponentSettings = null;
                _arithmeticSettings = null;
                _dateTime = null;
                _mergeItems = null;
                _judgeCounterItems = null;
                succeeded = true;
            }
            finally
            {
                // Runs only on failure, and the original exception still propagates after the base
                // cleanup.
                if( false == succeeded)
                {
                    base.Dispose( true );
                }
            }
        }
        
        #region Property
        #region ”Å•tî•ñ
        /// <summary>
        /// Reads the native No field afresh on every access. Nothing is cached, so the value
        /// follows any change made in native memory.
        /// </summary>
        public unsafe string No
        {
            get
            {
                // Pointer is the CItemObject* view from the hiding property below. A null pointer
                // means the wrapper holds no native object, and the getter reports it as a
                // NullReferenceException instead of dereferencing it.
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->No);
                // Keeps this wrapper reachable until the conversion above has finished, so a
                // finalizer cannot run on it while the native field is still being read.
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Text form of the native Name field; ByteName returns the same field as raw bytes.
        /// </summary>
        public unsafe string Name
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->Name);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Returns the Name field as a byte array from Convert.ToArray, for callers that need the
        /// stored bytes rather than a converted string.
        /// </summary>
        public unsafe byte[] ByteName
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToArray( p->Name);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Native count returned unchanged. Being UInt32, it can never be negative, and zero comes
        /// back as zero.
        /// </summary>
        [field: Description( "Length" )]
        public unsafe UInt32 Length
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return p->Length;
            }
        }
        /// <summary>
        /// The stored integer is cast to VariableTypes without a range check. A value with no named
        /// member comes back as that bare number, not as an error.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableTypes VariableType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableTypes)p->VariableType;
            }
        }
        /// <summary>
        /// Flags like this one pass their native field through Convert.ToBoolean on every read.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean PadLeftWithZero
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->PadLeftWithZero);
            }
        }
        /// <summary>
        /// Separate native flag; it is not combined with TrimSpecifiedCharacter or TrimmedCharacter
        /// here.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean TrimCrLf
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->TrimCrLf);
            }
        }
        /// <summary>
        /// Independent of TrimmedCharacter: this getter neither reads nor checks that text.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean TrimSpecifiedCharacter
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->TrimSpecifiedCharacter);
            }
        }
        /// <summary>
        /// Converted to a managed string on each read; edits to the returned string do not reach
        /// native memory.
        /// </summary>
        [field: Description( "" )]
        public unsafe string TrimmedCharacter
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->TrimmedCharacter);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// The four tax fields that follow are separate native integers, each cast to its own enum
        /// type. None is checked against the others here.
        /// </summary>
        [field: Description( "" )]
        public unsafe TaxCalculationTypes TaxCalculationType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (TaxCalculationTypes)p->TaxCalculationType;
            }
        }
        /// <summary>
        /// Cast the same way as TaxCalculationType; an unnamed stored value passes through as its
        /// number.
        /// </summary>
        [field: Description( "" )]
        public unsafe TaxRateTypes TaxRateType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (TaxRateTypes)p->TaxRateType;
            }
        }
        /// <summary>
        /// Rounding type and rounding point are two separate reads, so a caller gets both even if
        /// only one is meaningful.
        /// </summary>
        [field: Description( "" )]
        public unsafe TaxRoundingTypes TaxRoundingType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (TaxRoundingTypes)p->TaxRoundingType;
            }
        }
        [field: Description( "" )]
        public unsafe TaxRoundingPointTypes TaxRoundingPointType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (TaxRoundingPointTypes)p->TaxRoundingPointType;
            }
        }
        /// <summary>
        /// The AlignmentTypes enum is used again by DivideAlignmentType, but the two properties
        /// read different native fields.
        /// </summary>
        [field: Description( "" )]
        public unsafe AlignmentTypes AlignmentType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (AlignmentTypes)p->AlignmentType;
            }
        }
        /// <summary>
        /// YenEdit and YenCharacterType, like CommaEdit and CommaCharacterType, are independent
        /// reads. The character type is returned even when its flag is false.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean YenEdit
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->YenEdit);
            }
        }
        [field: Description( "" )]
        public unsafe CharacterTypes YenCharacterType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (CharacterTypes)p->YenCharacterType;
            }
        }
        /// <summary>
        /// Converted with Convert.ToBoolean, like the other flags.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean CommaEdit
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->CommaEdit);
            }
        }
        [field: Description( "" )]
        public unsafe CharacterTypes CommaCharacterType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (CharacterTypes)p->CommaCharacterType;
            }
        }
        /// <summary>
        /// Enum cast with no range check; read independently of AdditionalCharacter.
        /// </summary>
        [field: Description( "" )]
        public unsafe CharacterAdditionTypes CharacterAdditionType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (CharacterAdditionTypes)p->CharacterAdditionType;
            }
        }
        /// <summary>
        /// Text converted on each read, with KeepAlive covering the conversion.
        /// </summary>
        [field: Description( "" )]
        public unsafe string AdditionalCharacter
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->AdditionalCharacter);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Flag for table conversion. The table fields below are returned whether this is true or
        /// false.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean TableConversion
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->TableConversion);
            }
        }
        /// <summary>
        /// ReferenceLocationTypes is shared with InputGraphicTableType, InputEudcTableType and
        /// EudcTableType; each of them reads its own native field.
        /// </summary>
        [field: Description( "" )]
        public unsafe ReferenceLocationTypes TableType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (ReferenceLocationTypes)p->TableType;
            }
        }
        /// <summary>
        /// File name as stored. Nothing here opens or checks the file.
        /// </summary>
        [field: Description( "File name" )]
        public unsafe string TableFileName
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->TableFileName);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Returned as text and not parsed into a number, so leading zeros or other characters are
        /// kept as stored.
        /// </summary>
        [field: Description( "Table No." )]
        public unsafe string TableNo
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->TableNo);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Cast to TableCells straight from the native integer.
        /// </summary>
        [field: Description( "Cell" )]
        public unsafe TableCells TableCell
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (TableCells)p->TableCell;
            }
        }
        /// <summary>
        /// Held as a string in the same form as No. This getter does not check that a variable with
        /// that number exists.
        /// </summary>
        [field: Description( "Source variable No." )]
        public unsafe string TableSourceVariableNo
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->TableSourceVariableNo);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Flag read independently of ReplaceSettings, which builds its array whether this is true
        /// or false.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean ReplaceAvailable
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->ReplaceAvailable);
            }
        }
        /// <summary>
        /// Builds a fresh ten-entry array of Replace wrappers that mirrors the native slots. It
        /// reuses cached wrappers by pointer identity and disposes wrappers whose structures no
        /// slot points at any more.
        /// </summary>
        [field: Description( "" )]
        public unsafe Replace[] ReplaceSettings
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                // The cache is created lazily on first read and kept until Dispose.
                if( null == _replaceSettings)
                    _replaceSettings = new List< Replace >();
                
                // The native ReplaceSettings member is read as ten pointer slots. The returned
                // array always has ten entries, with null wherever a slot is null.
                int pp_len = 10;
                var retList = new Replace[pp_len];
                
                for( int i = 0; i < pp_len; i++)
                {
                    // Slot i is a pointer to a CReplace. A null slot leaves ret null and adds
                    // nothing to the cache.
                    CReplace* item = p->ReplaceSettings[i];
                    Replace ret = null;
                    
                    if( null != item )
                    {
                        // Linear search by native pointer, so callers get the same Replace object
                        // across reads. If two slots hold the same pointer, both entries receive
                        // that one wrapper.
                        foreach( var existing in _replaceSettings )
                        {
                            if( null != existing && existing.Pointer == item )
                            {
                                ret = existing;
                                break;
                            }
                        }
                        
                        if( null == ret )
                        {
                            // First time this pointer is seen, so it is wrapped and the wrapper is
                            // remembered for later reads.
                            ret = new Replace( item);
                            _replaceSettings.Add( ret );
                        }
                    }
                    retList[i] = ret;
                    
                }
                // Second pass: any cached wrapper absent from the new array refers to a structure
                // that no slot references now.
                var deleteList = new List< Replace >();
                foreach( var item in _replaceSettings )
                {
                    var exist = false;
                    
                    for( int i = 0; i < retList.Length; i++)
                    {
                        // Compared by object reference rather than by pointer, since every
                        // non-null entry in retList came out of the cache.
                        if( null != retList[i] && item == retList[i] )
                        {
                            exist = true;
                            break;
                        }
                    }
                    
                    if( false == exist && null != item )
                    {
                        deleteList.Add( item );
                    }
                }
                
                // Stale wrappers are removed after the scan, because removing from a List while a
                // foreach walks it throws. Example: a first read sees slots 0 and 3 filled and
                // makes wrappers A and B; if slot 3 then points elsewhere, the next read wraps it
                // as C and removes and disposes B. An array returned by the earlier read still
                // holds B, now disposed.
                foreach( var item in deleteList)
                {
                    _replaceSettings.Remove( item );
                    if( null != item )
                        item.Dispose();
                }
                
                // A new array on each call. Changing its entries touches neither native memory nor
                // the cache.
                return retList;
            }
        }
        /// <summary>
        /// The three special-edit fields are plain text reads; nothing in these getters loads the
        /// named DLL or calls the function.
        /// </summary>
        [field: Description( "DLL Name" )]
        public unsafe string SpecialEditDllName
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->SpecialEditDllName);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Converted per read and kept alive through the conversion, like the DLL name.
        /// </summary>
        [field: Description( "Function Name" )]
        public unsafe string SpecialEditFunctionName
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->SpecialEditFunctionName);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// The parameter is returned as one string and not split or parsed here.
        /// </summary>
        [field: Description( "Parameter" )]
        public unsafe string SpecialEditParameter
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->SpecialEditParameter);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Cast to VariableInputTypes with no range check.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableInputTypes InputType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableInputTypes)p->InputType;
            }
        }
        /// <summary>
        /// Date-time part enum read from its own native field.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableDateTimeParts InputDateTimePart
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableDateTimeParts)p->InputDateTimePart;
            }
        }
        /// <summary>
        /// The input elapse fields mirror the DateTimeErapse fields further down but read different
        /// native members.
        /// </summary>
        [field: Description( "" )]
        public unsafe DateTimeErapseTypes InputDateTimeErapseType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (DateTimeErapseTypes)p->InputDateTimeErapseType;
            }
        }
        /// <summary>
        /// Returned as text and not parsed as a number or duration, so no overflow can happen here.
        /// </summary>
        [field: Description( "" )]
        public unsafe string InputDateTimeErapseValue
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->InputDateTimeErapseValue);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Variable number kept as a string, in the same form as No.
        /// </summary>
        [field: Description( "Variable No." )]
        public unsafe string InputDateTimeErapseVariableNo
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->InputDateTimeErapseVariableNo);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Graphic type enum cast from the stored integer.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableGraphicTypes InputGraphicType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableGraphicTypes)p->InputGraphicType;
            }
        }
        /// <summary>
        /// Separate from TableType and EudcTableType even though all three use
        /// ReferenceLocationTypes.
        /// </summary>
        [field: Description( "Location" )]
        public unsafe ReferenceLocationTypes InputGraphicTableType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (ReferenceLocationTypes)p->InputGraphicTableType;
            }
        }
        /// <summary>
        /// Another ReferenceLocationTypes field, read on its own.
        /// </summary>
        [field: Description( "Location" )]
        public unsafe ReferenceLocationTypes InputEudcTableType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (ReferenceLocationTypes)p->InputEudcTableType;
            }
        }
        /// <summary>
        /// InputDataFormat and FixedDataFormat share the "Data format" description but use
        /// different enum types and native fields.
        /// </summary>
        [field: Description( "Data format" )]
        public unsafe InputDataFormats InputDataFormat
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (InputDataFormats)p->InputDataFormat;
            }
        }
        /// <summary>
        /// Cast to DataFormatTypes, not InputDataFormats.
        /// </summary>
        [field: Description( "Data format" )]
        public unsafe DataFormatTypes FixedDataFormat
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (DataFormatTypes)p->FixedDataFormat;
            }
        }
        /// <summary>
        /// Fixed text as stored, converted on each read.
        /// </summary>
        [field: Description( "String" )]
        public unsafe string FixedString
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->FixedString);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Location enum for EudcData, read from its own field.
        /// </summary>
        [field: Description( "Location" )]
        public unsafe ReferenceLocationTypes EudcTableType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (ReferenceLocationTypes)p->EudcTableType;
            }
        }
        /// <summary>
        /// Copies ten native string entries into a new managed array on every read. The length is
        /// always 10, however many entries are filled.
        /// </summary>
        [field: Description( "Chara. correspondence table" )]
        public unsafe string[] EudcData
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                var value = new string[10];
                for( int i = 0; i < 10; i++)
                {
                    // Each entry goes through Convert.ToString. Unlike ReplaceSettings, no
                    // wrappers or cache are involved.
                    value[i] = Convert.ToString( p->EudcData[i]);
                }
                
                // Placed after the loop so the wrapper stays reachable through all ten
                // conversions.
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Source variable number as a string; it is not looked up here.
        /// </summary>
        [field: Description( "Copy variable No." )]
        public unsafe string CopyVariableNo
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CopyVariableNo);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Copy type enum cast from the native integer.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableCopyTypes CopyType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableCopyTypes)p->CopyType;
            }
        }
        /// <summary>
        /// CopyStart, CopyEnd and CopyLength are returned exactly as stored. No relation among
        /// them, such as end lying after start, is checked here.
        /// </summary>
        [field: Description( "Copy start column" )]
        public unsafe UInt32 CopyStart
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return p->CopyStart;
            }
        }
        /// <summary>
        /// Raw UInt32 end column.
        /// </summary>
        [field: Description( "Copy end column" )]
        public unsafe UInt32 CopyEnd
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return p->CopyEnd;
            }
        }
        /// <summary>
        /// Raw UInt32 length, read separately from start and end.
        /// </summary>
        [field: Description( "Copy length" )]
        public unsafe UInt32 CopyLength
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return p->CopyLength;
            }
        }
        /// <summary>
        /// Calculation type enum cast with no range check.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableCalculationTypes CalculationType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableCalculationTypes)p->CalculationType;
            }
        }
        /// <summary>
        /// Returns a CheckDigit wrapper for the native check digit structure. The wrapper is built
        /// only when none is cached, and is replaced when the native pointer has changed since it
        /// was built.
        /// </summary>
        [field: Description( "" )]
        public unsafe CheckDigit CheckDigitEditSettings
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                // Read once, so both checks below test the same pointer value.
                var object_pointer = p->CheckDigitEditSettings;
               
                // The cached wrapper is stale once the native structure has moved. It is disposed
                // before any new one is made, so at most one wrapper per field is ever held.
                if( null != _checkDigitEditSettings && _checkDigitEditSettings.Pointer != object_pointer )
                {
                    _checkDigitEditSettings.Dispose();
                    _checkDigitEditSettings = null;
                }
               
                // Covers both the first read and the rebuild after a stale wrapper was dropped. A
                // null native pointer leaves the field null, and the getter returns null. Example:
                // reads at pointer P, then P again, then Q, then null yield wrapper W1, W1 again,
                // a new W2 with W1 disposed, and null with W2 disposed.
                if( null == _checkDigitEditSettings && null != object_pointer )
                {
                    _checkDigitEditSettings = new CheckDigit( object_pointer );
                }
               
                return _checkDigitEditSettings;
            }
        }
        
        /// <summary>
        /// Same reconciliation as ReplaceSettings, over five CEditCDObject slots taken from the
        /// native EditCDObjects member. The result always has five entries, null for empty slots.
        /// </summary>
        public unsafe EditCDObject[] CheckDigitEditObjects
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                if( null == _checkDigitEditObjects)
                    _checkDigitEditObjects = new List< EditCDObject >();
                
                // The loop reads exactly five slots, so the returned array's length is fixed at 5.
                int pp_len = 5;
                var retList = new EditCDObject[pp_len];
                
                for( int i = 0; i < pp_len; i++)
                {
                    CEditCDObject* item = p->EditCDObjects[i];
                    EditCDObject ret = null;
                    
                    if( null != item )
                    {
                        // Reuses the cached wrapper whose pointer matches. Duplicate pointers
                        // across slots share one wrapper.
                        foreach( var existing in _checkDigitEditObjects )
                        {
                            if( null != existing && existing.Pointer == item )
                            {
                                ret = existing;
                                break;
                            }
                        }
                        
                        if( null == ret )
                        {
                            // A new native object gets a new wrapper, which is added to the cache.
                            ret = new EditCDObject( item);
                            _checkDigitEditObjects.Add( ret );
                        }
                    }
                    retList[i] = ret;
                    
                }
                // Finds cached wrappers that no slot of this read returned.
                var deleteList = new List< EditCDObject >();
                foreach( var item in _checkDigitEditObjects )
                {
                    var exist = false;
                    
                    for( int i = 0; i < retList.Length; i++)
                    {
                        if( null != retList[i] && item == retList[i] )
                        {
                            exist = true;
                            break;
                        }
                    }
                    
                    if( false == exist && null != item )
                    {
                        deleteList.Add( item );
                    }
                }
                
                // Removal runs after enumeration so the cache list is not changed mid-foreach;
                // each removed wrapper is disposed.
                foreach( var item in deleteList)
                {
                    _checkDigitEditObjects.Remove( item );
                    if( null != item )
                        item.Dispose();
                }
                
                return retList;
            }
        }
        /// <summary>
        /// Check digit text converted on each read.
        /// </summary>
        [field: Description( "" )]
        public unsafe string CheckDigitEditText
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CheckDigitEditText);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Flag converted with Convert.ToBoolean.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean PriceCheckAfterTaxCalculation
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->PriceCheckAfterTaxCalculation);
            }
        }
        /// <summary>
        /// Error text as stored, converted per read.
        /// </summary>
        [field: Description( "Error string" )]
        public unsafe string PriceCheckErrorCharacter
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->PriceCheckErrorCharacter);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Flag read independently of PriceExponentSettings.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean ExponentAfterTaxCalculation
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->ExponentAfterTaxCalculation);
            }
        }
        /// <summary>
        /// Same stale-pointer check as CheckDigitEditSettings, applied to the PriceExponent
        /// wrapper.
        /// </summary>
        [field: Description( "" )]
        public unsafe PriceExponent PriceExponentSettings
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                var object_pointer = p->PriceExponentSettings;
               
                // Disposes the old wrapper when the native pointer differs from the one it was
                // built on.
                if( null != _priceExponentSettings && _priceExponentSettings.Pointer != object_pointer )
                {
                    _priceExponentSettings.Dispose();
                    _priceExponentSettings = null;
                }
               
                // Creates a wrapper only for a non-null pointer. A null pointer makes the getter
                // return null.
                if( null == _priceExponentSettings && null != object_pointer )
                {
                    _priceExponentSettings = new PriceExponent( object_pointer );
                }
               
                return _priceExponentSettings;
            }
        }
        /// <summary>
        /// Each arithmetic operand has a type field and a text field, read separately.
        /// ArithmeticData1 is returned as text whatever this type says.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableArithmeticDataTypes ArithmeticData1Type
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableArithmeticDataTypes)p->ArithmeticData1Type;
            }
        }
        [field: Description( "" )]
        public unsafe string ArithmeticData1
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->ArithmeticData1);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Second operand type, cast the same way as the first.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableArithmeticDataTypes ArithmeticData2Type
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableArithmeticDataTypes)p->ArithmeticData2Type;
            }
        }
        /// <summary>
        /// Second operand text; it is not parsed into a number here.
        /// </summary>
        [field: Description( "" )]
        public unsafe string ArithmeticData2
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->ArithmeticData2);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Single Arithmetic wrapper, kept or rebuilt by comparing its pointer with the current
        /// native pointer.
        /// </summary>
        [field: Description( "" )]
        public unsafe Arithmetic ArithmeticSettings
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                var object_pointer = p->ArithmeticSettings;
               
                // A changed pointer disposes the old wrapper first.
                if( null != _arithmeticSettings && _arithmeticSettings.Pointer != object_pointer )
                {
                    _arithmeticSettings.Dispose();
                    _arithmeticSettings = null;
                }
               
                if( null == _arithmeticSettings && null != object_pointer )
                {
                    _arithmeticSettings = new Arithmetic( object_pointer );
                }
               
                return _arithmeticSettings;
            }
        }
        /// <summary>
        /// One text field. The comma-separated form named in its description is not split here.
        /// </summary>
        [field: Description( "Main DLL Name,Function Name,Parameter" )]
        public unsafe string SpecialCalculation
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->SpecialCalculation);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Divide type enum cast from the native integer.
        /// </summary>
        [field: Description( "" )]
        public unsafe VariableDivideTypes DivideType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (VariableDivideTypes)p->DivideType;
            }
        }
        /// <summary>
        /// Text converted on each read.
        /// </summary>
        [field: Description( "" )]
        public unsafe string DivideTrimmedCharacter
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->DivideTrimmedCharacter);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Same enum as AlignmentType, read from a different native field.
        /// </summary>
        [field: Description( "" )]
        public unsafe AlignmentTypes DivideAlignmentType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (AlignmentTypes)p->DivideAlignmentType;
            }
        }
        /// <summary>
        /// Flag converted per read.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean DivideAlignmentTrimSpace
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->DivideAlignmentTrimSpace);
            }
        }
        /// <summary>
        /// Raw UInt32 position with no range check.
        /// </summary>
        [field: Description( "Evaluation position" )]
        public unsafe UInt32 DivideCrossCheckPosition
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return p->DivideCrossCheckPosition;
            }
        }
        /// <summary>
        /// Converted with Convert.ToWChar to a single managed Char rather than a string.
        /// </summary>
        [field: Description( "Evaluation" )]
        public unsafe Char DivideCrossCheckCharacter
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToWChar( p->DivideCrossCheckCharacter );
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Variable number kept as a string.
        /// </summary>
        [field: Description( "" )]
        public unsafe string DivideCrossCheckVariableNo
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->DivideCrossCheckVariableNo);
                GC.KeepAlive( this );
                return value;
            }
        }
        [field: Description( "Filling codes" )]
        public unsafe GS1FormatTypes GS1Format
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (GS1FormatTypes)p->DivideType;
            }
        }
        /// <summary>
        /// DateTimeSettings wrapper cached and refreshed with the same pointer comparison as the
        /// other single-object properties.
        /// </summary>
        [field: Description( "" )]
        public unsafe DateTimeSettings DateTime
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                var object_pointer = p->DateTime;
               
                // Disposes the cached wrapper when it was built on a different native pointer.
                if( null != _dateTime && _dateTime.Pointer != object_pointer )
                {
                    _dateTime.Dispose();
                    _dateTime = null;
                }
               
                // Null native pointer means null result, with no wrapper created.
                if( null == _dateTime && null != object_pointer )
                {
                    _dateTime = new DateTimeSettings( object_pointer );
                }
               
                return _dateTime;
            }
        }
        /// <summary>
        /// Elapse type enum, read separately from the input elapse type above.
        /// </summary>
        [field: Description( "" )]
        public unsafe DateTimeErapseTypes DateTimeErapseType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (DateTimeErapseTypes)p->DateTimeErapseType;
            }
        }
        /// <summary>
        /// Elapse value as text, not parsed.
        /// </summary>
        [field: Description( "" )]
        public unsafe string DateTimeErapseValue
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->DateTimeErapseValue);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Elapse part enum cast without a range check.
        /// </summary>
        [field: Description( "" )]
        public unsafe DateTimeErapseParts DateTimeErapsePart
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (DateTimeErapseParts)p->DateTimeErapsePart;
            }
        }
        /// <summary>
        /// Variable number as stored text.
        /// </summary>
        [field: Description( "Variable No." )]
        public unsafe string DateTimeErapseVariableNo
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->DateTimeErapseVariableNo);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// The counter fields below are plain reads. Start, end and step come back as strings, not
        /// numbers, so no arithmetic or overflow happens in these getters.
        /// </summary>
        [field: Description( "" )]
        public unsafe CounterTypes CounterType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (CounterTypes)p->CounterType;
            }
        }
        /// <summary>
        /// Start value text, converted on each read.
        /// </summary>
        [field: Description( "" )]
        public unsafe string CounterStart
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CounterStart);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// End value text. It is not compared with CounterStart here.
        /// </summary>
        [field: Description( "End value" )]
        public unsafe string CounterEnd
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CounterEnd);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Step text as stored.
        /// </summary>
        [field: Description( "" )]
        public unsafe string CounterAdditionalValue
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CounterAdditionalValue);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Counter mode enum cast from the stored integer.
        /// </summary>
        [field: Description( "" )]
        public unsafe CounterModes CounterMode
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (CounterModes)p->CounterMode;
            }
        }
        /// <summary>
        /// Linked variable number as a string.
        /// </summary>
        [field: Description( "Variable No." )]
        public unsafe string CounterInterlockedVariableNo
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CounterInterlockedVariableNo);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Flag converted with Convert.ToBoolean.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean CounterDivide
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->CounterDivide);
            }
        }
        /// <summary>
        /// Save type and save value are independent reads.
        /// </summary>
        [field: Description( "" )]
        public unsafe CounterSaveTypes CounterSaveType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (CounterSaveTypes)p->CounterSaveType;
            }
        }
        [field: Description( "" )]
        public unsafe string CounterSaveValue
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CounterSaveValue);
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Raw UInt32 copy count; zero is returned as zero.
        /// </summary>
        [field: Description( "" )]
        public unsafe UInt32 CounterCommandCopyCount
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return p->CounterCommandCopyCount;
            }
        }
        /// <summary>
        /// The notation type and CounterNotationSystemBase are read separately.
        /// </summary>
        [field: Description( "" )]
        public unsafe CounterNotationSystemTypes CounterNotationSystemType
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return (CounterNotationSystemTypes)p->CounterNotationSystemType;
            }
        }
        /// <summary>
        /// Raw UInt32 base. Zero or other unusual bases are not rejected here.
        /// </summary>
        [field: Description( "" )]
        public unsafe UInt32 CounterNotationSystemBase
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return p->CounterNotationSystemBase;
            }
        }
        /// <summary>
        /// Loop-back flag, converted per read.
        /// </summary>
        [field: Description( "" )]
        public unsafe Boolean CounterLoopBack
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                return Convert.ToBoolean( p->CounterLoopBack);
            }
        }
        /// <summary>
        /// Text converted on each read, kept alive through the conversion.
        /// </summary>
        [field: Description( "" )]
        public unsafe string CounterAnyString
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                var value = Convert.ToString( p->CounterAnyString );
                GC.KeepAlive( this );
                return value;
            }
        }
        /// <summary>
        /// Wraps the whole native merge array as one MergeItemArray object rather than one wrapper
        /// per element, using the same pointer check as the other single-object caches.
        /// </summary>
        [field: Description( "Merge settings" )]
        public unsafe MergeItemArray MergeItems
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                var object_pointer = p->MergeItems;
               
                // A moved native array invalidates the cached wrapper, which is disposed.
                if( null != _mergeItems && _mergeItems.Pointer != object_pointer )
                {
                    _mergeItems.Dispose();
                    _mergeItems = null;
                }
               
                // Built only for a non-null pointer; otherwise the getter returns null.
                if( null == _mergeItems && null != object_pointer )
                {
                    _mergeItems = new MergeItemArray( object_pointer );
                }
               
                return _mergeItems;
            }
        }
        /// <summary>
        /// JudgeCounterArray wrapper handled like MergeItems: cached, compared by pointer, and
        /// rebuilt on change.
        /// </summary>
        [field: Description( "" )]
        public unsafe JudgeCounterArray JudgeCounterItems
        {
            get
            {
                CItemObject* p = Pointer;
                if( null == p )
                    throw new NullReferenceException();
                
                var object_pointer = p->JudgeCounterItems;
               
                // The old wrapper is disposed before being replaced.
                if( null != _judgeCounterItems && _judgeCounterItems.Pointer != object_pointer )
                {
                    _judgeCounterItems.Dispose();
                    _judgeCounterItems = null;
                }
               
                if( null == _judgeCounterItems && null != object_pointer )
                {
                    _judgeCounterItems = new JudgeCounterArray( object_pointer );
                }
               
                return _judgeCounterItems;
            }
        }
        #endregion
        
        #endregion
        
        #region IDisposable Members
        
        /// <summary>
        /// Hides the base Pointer with the CItemObject* type. The cast is valid only because the
        /// constructor accepts nothing but a CItemObject*.
        /// </summary>
        internal new unsafe CItemObject* Pointer
        {
            get
            {
                return ( CItemObject* )base.Pointer;
            }
        }
        
        /// <summary>
        /// The attribute lets this method observe corrupted-state exceptions such as access
        /// violations, which .NET Framework otherwise does not deliver to managed code.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose( Boolean disposing )
        {
            // True means an explicit Dispose call. Child wrappers are managed objects, so they are
            // touched only on this path and never on the finalizer path.
            if( disposing )
            {
                try
                {
                    ReleaseManagedResources();
                }
                finally
                {
                    // Placed in finally so the base still releases its pointer even if a child's
                    // Dispose throws.
                    base.Dispose( true );
                }
            }
            else
            {
                // Finalizer path: other managed objects may already be finalized, so only
                // unmanaged cleanup runs before the base.
                try
                {
                    ReleaseUnmanagedResources();
                }
                finally
                {
                    base.Dispose( false );
                }
            }
        }
        
        /// <summary>
        /// Disposes every cached child before the base releases the parent pointer, since each
        /// child's pointer was read from the parent's native structure.
        /// </summary>
        private void ReleaseManagedResources()
        {
            // Works on a local copy. Each cached wrapper is disposed, then the field is cleared,
            // so a second call finds nothing to dispose.
            var cp = _replaceSettings;
            if( null != cp)
            {
                foreach( var item in cp)
                {
                    if( null != item)
                        item.Dispose();
                }
                if( null != (_replaceSettings as IDisposable))
                    (_replaceSettings as IDisposable).Dispose();
                _replaceSettings = null;
            }
           // The five-slot edit object cache is released the same way as the replace cache.
           var cs = _checkDigitEditObjects;
           if( null != cs)
           {
               foreach( var item in cs)
               {
                   if( null != item)
                       item.Dispose();
               }
               if( null != (_checkDigitEditObjects as IDisposable))
                   (_checkDigitEditObjects as IDisposable).Dispose();
               _checkDigitEditObjects = null;
           }
           {
              // The single-object caches are each disposed and cleared in turn. A null field means
              // that child was never read or had a null native pointer.
              var obj = _checkDigitEditSettings;
              if( null != obj)
              {
                  obj.Dispose();
                  _checkDigitEditSettings = null;
              }
           }
           {
              var obj = _priceExponentSettings;
              if( null != obj)
              {
                  obj.Dispose();
                  _priceExponentSettings = null;
              }
           }
           {
              var obj = _arithmeticSettings;
              if( null != obj)
              {
                  obj.Dispose();
                  _arithmeticSettings = null;
              }
           }
           {
              var obj = _dateTime;
              if( null != obj)
              {
                  obj.Dispose();
                  _dateTime = null;
              }
           }
           {
              // The merge array wrapper is released after the other settings wrappers. No child
              // here depends on another, so the order among them carries no rule.
              var obj = _mergeItems;
              if( null != obj)
              {
                  obj.Dispose();
                  _mergeItems = null;
              }
           }
           {
              var obj = _judgeCounterItems;
              if( null != obj)
              {
                  obj.Dispose();
                  _judgeCounterItems = null;
              }
           }
        }
        
        /// <summary>
        /// Called on the finalizer path before base.Dispose(false). It has no body, so cleanup on
        /// that path comes only from the base.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
        }
        
        #endregion
    }
}
