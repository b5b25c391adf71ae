/*
 * Holds the settings of a GS1 composite barcode design object and turns them into a drawable
 * symbol. The settings are two data parts, given either as pasted text or as two variable
 * references, plus the symbol type, magnification, height and segment count. The data and symbol
 * setters raise a change notification only when the new value differs. SetPreviewData splits
 * preview text at the first '|' into two encoded byte arrays; CreateSymbol reads them back through
 * GetSymbolData, and GetSymbol rejoins them with an encoded '|' for the GS1CompositeSymbol drawing
 * class. OptimizePrintAreaShapeSize writes the measured size into the area shape, and the variable
 * methods keep both references in step with the global and local variable stores.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Print;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// コンポジットシンボルのデータを持つクラスの定義を行います。
	/// </summary>
    [Serializable]
    public class CompositeSymbol : DesignObject
    {
        #region コンスタント

        /// <summary>
        /// CompositeSymbolクラスの定数定義を行います。
        /// </summary>
        public new class Const
        {
            /// <summary>
            /// 拡大倍率の定数定義を行います。
            /// </summary>
            public struct Magnification
            {
				/// <summary>初期値は1</summary>
                internal const int Default = 1;
				/// <summary>最小値は1</summary>
                public const int Min = 1;
				/// <summary>最大値は36</summary>
                public const int Max = 36;
                /// <summary>Gs1DataBarの最大値は12</summary>
                public const int Gs1DataBarMax = 12;
            }

            /// <summary>
            /// コンポジットシンボルの縦倍率用定数定義を行います。
            /// </summary>
            public struct CompositeHeight
            {
                /// <summary>最小値は1</summary>
                public const int Min = 1;
                /// <summary>最大値は500</summary>
                public const int Max = 500;
            }

			/// <summary>
			/// セグメントプロパティの定数定義を行います。
			/// </summary>
			public struct Segment
			{
				/// <summary>初期値は22</summary>
				internal const int Default = 22;
				/// <summary>最小値は4</summary>
				public const int Min = 4;
				/// <summary>最大値は22</summary>
				public const int Max = 22;
			}

            /// <summary>
            /// コンポジットシンボルの種類の初期値用の定数定義を行います。
            /// </summary>
            internal struct CompositeType
            {
                /// <summary>初期値は【Gs1DataBarOmnidirectionalComposite】</summary>
                internal const EnumSymbolTypes Default = EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite;
            }

            /// <summary>
            /// データタイプ プロパティの定数定義を行います。
            /// </summary>
            internal struct DataType
            {
                /// <summary>初期値は貼り付け</summary>
                internal const EnumDataType Default = EnumDataType.Paste;
            }

            /// <summary>
            /// 変数参照先プロパティの定数定義を行います。
            /// </summary>
            internal struct VariableReference
            {
                /// <summary>初期値はローカル</summary>
                internal const EnumVariableReference Default = EnumVariableReference.Local;
            }

            /// <summary>
            /// 末尾スペース除去フラグ プロパティの定数定義を行います。
            /// </summary>
            internal struct IsRemoveTrailingSpaces
            {
                /// <summary>初期値はfalse(しない)</summary>
                internal const bool Default = false;
            }
        }

        #endregion

        #region メンバ変数
        
		/// <summary>データタイプ プロパティのメンバ変数</summary>
		private EnumDataType m_eDataType;
		/// <summary>貼り付けデータ1 プロパティのメンバ変数</summary>
		private string m_sPasteData1;
		/// <summary>貼り付けデータ2 プロパティのメンバ変数</summary>
		private string m_sPasteData2;
        /// <summary>変数1のグループ プロパティのメンバ変数</summary>
		private EnumVariableReference m_eVariableReference;
        /// <summary>変数1 プロパティのメンバ変数</summary>
		private VariableNumber m_oVariableNumber1;
        /// <summary>変数2のグループ プロパティのメンバ変数</summary>
		private EnumVariableReference m_eVariableReference2;
        /// <summary>変数2 プロパティのメンバ変数</summary>
		private VariableNumber m_oVariableNumber2;
        /// <summary>変数データの最後のスペースを除外するかを管理しているメンバ変数</summary>
        private bool m_bIsRemoveTrailingSpaces;
        
		/// <summary>印字モード プロパティのメンバ変数</summary>
        private EnumSymbolTypes m_eCompositeType;
		/// <summary>拡大倍率 プロパティのメンバ変数</summary>
		private int m_nMagnification;
        /// <summary>縦倍率 プロパティのメンバ変数</summary>
        private int m_nCompositeHeight;
		/// <summary>スエグメント プロパティのメンバ変数</summary>
		private	int m_nSegment;

        /// <summary>プレビューのデータ情報を保持するメンバ変数</summary>
        /// <remarks>Xmlシリアライズから除外します。</remarks>
        [NonSerialized]
        private string m_sPreviewDataText1;

        /// <summary>プレビューのデータ情報を保持するメンバ変数</summary>
        /// <remarks>Xmlシリアライズから除外します。</remarks>
        [NonSerialized]
        private byte[] m_oPreviewDataByte1;

        /// <summary>プレビューの複合対象のデータ情報を保持するメンバ変数</summary>
        /// <remarks>Xmlシリアライズから除外します。</remarks>
        [NonSerialized]
        private string m_sPreviewDataText2;

        /// <summary>プレビューの複合対象のデータ情報を保持するメンバ変数</summary>
        /// <remarks>Xmlシリアライズから除外します。</remarks>
        [NonSerialized]
        private byte[] m_oPreviewDataByte2;

        #endregion

        #region コンストラクタ

        /// <summary>
		/// インスタンスを初期化します。
		/// </summary>
        public CompositeSymbol() : base(EnumObjectType.CompositeSymbol)
        {
            // Both constructors pass the same object type to the base and then run the shared
            // Constructor, so every default is set in one place.
            this.Constructor();
        }

		/// <summary>
		/// 引数付きコンストラクタ
		/// </summary>
		/// <param name="sName">表示名称</param>
        public CompositeSymbol(string sName) : base(EnumObjectType.CompositeSymbol, sName)
		{
 			// Same defaults as the parameterless constructor; only the display name handed to the
 			// base differs.
 			this.Constructor();
       }

		/// <summary>
		/// 共通のコンストラクタ
		/// </summary>
        private void Constructor()
        {
            // Paste is the default data type, so a new object reports EnumDataReferenceType.Other
            // until it is switched to variable data.
            m_eDataType = Const.DataType.Default;

            m_sPasteData1 = string.Empty;
            m_sPasteData2 = string.Empty;
            m_eVariableReference = Const.VariableReference.Default;
            // Each slot gets its own VariableNumber instance; VariableChanged changes Number in
            // place, which would hit both slots if they shared one object.
            m_oVariableNumber1 = new VariableNumber();
            m_oVariableNumber2 = new VariableNumber();
            m_bIsRemoveTrailingSpaces = Const.IsRemoveTrailingSpaces.Default;

            m_eCompositeType = Const.CompositeType.Default;
            m_nMagnification = Const.Magnification.Default;
            // Height starts at its minimum of 1, as Const.CompositeHeight has no separate default.
            m_nCompositeHeight = Const.CompositeHeight.Min;
            // Segment starts at 22, which is also Const.Segment.Max.
            m_nSegment = Const.Segment.Default;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 編集モードに依存したプロパティの表示の可・不可の状態を返します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override bool IsVisibleHistorySaveSetting
        {
            get { return true; }
        }

        /// <summary>
        /// 位置の編集が可能かどうかを返します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override bool CanEditPos
        {
            get { return true; }
        }

        /// <summary>
        /// このオブジェクトが参照しているグローバル項目の参照状態を返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override EnumDataReferenceType DataReferenceType
        {
            // Checks run in order: pasted data first, then whether any slot references the global
            // store, then whether at least one of the two numbers is valid.
            get
            {
                // 貼り付けデータの場合は変数を参照しない
                if (this.DataType == EnumDataType.Paste)
                {
                    return EnumDataReferenceType.Other;
                }

                // Either slot being global is enough for a global result, even if the other slot
                // is local.
                if (this.VariableReference1 == EnumVariableReference.Global
                    || this.VariableReference2 == EnumVariableReference.Global)
                {
                    if (this.VariableNumber1.IsValid
                        || this.VariableNumber2.IsValid)
                    {
                        return EnumDataReferenceType.Global;
                    }
                    else
                    {
                        return EnumDataReferenceType.GlobalInValid;
                    }
                }
                else
                {
                    if (this.VariableNumber1.IsValid
                        || this.VariableNumber2.IsValid)
                    {
                        return EnumDataReferenceType.Local;
                    }
                    else
                    {
                        return EnumDataReferenceType.LocalInValid;
                    }
                }
            }
        }

        /// <summary>
        /// このオブジェクト（を含む全ての子オブジェクト）がグローバル項目を参照中かを返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override bool HasGlobalDataReference
        {
            get
            {
                // Only a fully valid Global result counts here; GlobalInValid, Local and the rest
                // fall through to what the base class reports.
                if (this.DataReferenceType == EnumDataReferenceType.Global || base.HasGlobalDataReference)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// このオブジェクト（を含む全ての子オブジェクト）が 参照情報としてグローバル項目を参照中かを返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override bool HasGlobalInfoReference
        {
            get
            {
                // Uses the same test on this object as HasGlobalDataReference; only the base part
                // differs.
                if (this.DataReferenceType == EnumDataReferenceType.Global || base.HasGlobalInfoReference)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// オブジェクトの名称（表示名でない）を返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override string NameString
        {
            // The name comes from the design manager's resource strings, not from the user-given
            // display name.
            get { return Manager.Design.GetBaseString("ObjectName.CompositeSymbol"); }
        }

        /// <summary>
        /// オブジェクトの種類の名称を返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override string TypeString
        {
            get
            {
                try
                {
                    // The printer's symbol table is indexed by the composite type; any exception
                    // from the lookup is swallowed.
                    Symbol symbol = Manager.Printer.Symbols[this.CompositeType];
                    if (symbol != null)
                    {
                        return symbol.ToString();
                    }
                }
                catch
                {
                    // 情報が取得できないのは正常なため、エラー処理は行わない
                }
                // Callers get null, not an empty string, when no symbol name is available.
                return null;
            }
        }

        /// <summary>
        /// オブジェクトの表示名を返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override string DataString
        {
            get
            {
                string sValue = string.Empty;
                // Only pasted data has a display string; variable data yields an empty string.
                if (this.DataType == EnumDataType.Paste)
                {
                    sValue = GetDataStringForCompositeSymbolPaste();
                }
                return sValue;
            }
        }

        /// <summary>
		/// データタイプ プロパティの取得設定を行います。
		/// </summary>
		public EnumDataType DataType
		{
			get { return this.m_eDataType; }

			set
			{
				// Setters in this class compare before assigning, so setting the same value twice
				// notifies once.
				if (value != this.m_eDataType)
				{
					this.m_eDataType = value;
					NotifyPropertyChanged("DataType");
				}
			}
		}

		/// <summary>
		/// 貼り付けデータ１ プロパティの取得設定を行います。
		/// </summary>
		public string PasteData1
		{
			get { return this.m_sPasteData1; }

			set
			{
				// Strings compare by value, so assigning equal text in a new string instance
				// raises no notification.
				if (value != this.m_sPasteData1)
				{
					this.m_sPasteData1 = value;
					NotifyPropertyChanged("PasteData1");
				}
			}
		}

		/// <summary>
		/// 貼り付けデータ２ プロパティの取得設定を行います。
		/// </summary>
		public string PasteData2
		{
			get { return this.m_sPasteData2; }

			set
			{
				if (value != this.m_sPasteData2)
				{
					this.m_sPasteData2 = value;
					NotifyPropertyChanged("PasteData2");
				}
			}
		}

		/// <summary>
		/// 変数1のグループ プロパティの取得設定を行います。
		/// </summary>
		public EnumVariableReference VariableReference1
		{
			get { return this.m_eVariableReference; }

			set
			{
				if (value != this.m_eVariableReference)
				{
					this.m_eVariableReference = value;
					NotifyPropertyChanged("VariableReference1");
				}
			}
		}

		/// <summary>
		/// 変数1 プロパティの取得設定を行います。
		/// </summary>
		public VariableNumber VariableNumber1
		{
			get { return this.m_oVariableNumber1; }

			set
			{
				// The object casts force a reference comparison: a different instance holding the
				// same number still notifies, while reassigning the same instance does not.
				if ((object)value != (object)this.m_oVariableNumber1)
				{
					this.m_oVariableNumber1 = value;
					NotifyPropertyChanged("VariableNumber1");
                    // VariableName1 is computed from VariableNumber1, so its listeners are told
                    // about the change as well.
                    NotifyPropertyChanged("VariableName1");
				}
			}
		}

        /// <summary>
        /// 変数名 プロパティの取得設定を行います。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string VariableName1
        {
            get
            {
                string sValue;
                // The name is looked up through the variable manager on every read; the getter
                // returns whatever the out parameter receives.
                Manager.Variable.GetVariableName(this.VariableNumber1, out sValue);
                return sValue;
            }
        }

		/// <summary>
		/// 変数2のグループ プロパティの取得設定を行います。
		/// </summary>
		public EnumVariableReference VariableReference2
		{
			get { return this.m_eVariableReference2; }

			set
			{
				if (value != this.m_eVariableReference2)
				{
					this.m_eVariableReference2 = value;
					NotifyPropertyChanged("VariableReference2");
				}
			}
		}

		/// <summary>
		/// 変数2 プロパティの取得設定を行います。
		/// </summary>
		public VariableNumber VariableNumber2
		{
			get { return this.m_oVariableNumber2; }

			set
			{
				if ((object)value != (object)this.m_oVariableNumber2)
				{
					this.m_oVariableNumber2 = value;
					NotifyPropertyChanged("VariableNumber2");
                    // VariableName2 depends on this slot, so it is announced together with
                    // VariableNumber2.
                    NotifyPropertyChanged("VariableName2");
				}
			}
		}

        /// <summary>
        /// 変数名2 プロパティの取得設定を行います。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string VariableName2
        {
            get
            {
                string sValue;
                Manager.Variable.GetVariableName(this.VariableNumber2, out sValue);
                return sValue;
            }
        }

        /// <summary>
        /// 変数の末尾スペース除去フラグ プロパティの取得設定を行います。
        /// </summary>
        public bool IsRemoveTrailingSpaces
        {
            get { return this.m_bIsRemoveTrailingSpaces; }

            set
            {
                if (value != m_bIsRemoveTrailingSpaces)
                {
                    m_bIsRemoveTrailingSpaces = value;
                    NotifyPropertyChanged("IsRemoveTrailingSpaces");
                }
            }
        }

		/// <summary>
		/// 印字モード プロパティの取得設定を行います。
		/// </summary>
		public EnumSymbolTypes CompositeType
		{
			get { return this.m_eCompositeType; }

			set
			{
				if (value != this.m_eCompositeType)
				{
					this.m_eCompositeType = value;
					NotifyPropertyChanged("CompositeType");
				}
			}
		}

		/// <summary>
		/// 拡大倍率 プロパティの取得設定を行います。
		/// </summary>
		public int Magnification
		{
			get { return this.m_nMagnification; }

			set
			{
				// The setter applies no range check; callers keep the value within
				// Const.Magnification (1 to 36), and OptimizePrintAreaShapeSize divides by it.
				if (value != this.m_nMagnification)
				{
					this.m_nMagnification = value;
					NotifyPropertyChanged("Magnification");
				}
			}
		}

        /// <summary>
        /// 縦倍率 プロパティの取得設定を行います。
        /// </summary>
        public int CompositeHeight
        {
            get { return this.m_nCompositeHeight; }

            set
            {
                // No range check here either; callers keep the value within Const.CompositeHeight
                // (1 to 500).
                if (value != this.m_nCompositeHeight)
                {
                    this.m_nCompositeHeight = value;
                    NotifyPropertyChanged("CompositeHeight");
                }
            }
        }

        /// <summary>
		/// スエグメント プロパティの取得設定を行います。
		/// </summary>
		public int Segment
		{
			get { return this.m_nSegment; }

			set
			{
				// Callers keep the value within Const.Segment (4 to 22); GetSymbol takes the
				// larger of this and a caller minimum.
				if (value != this.m_nSegment)
				{
					this.m_nSegment = value;
					NotifyPropertyChanged("Segment");
				}
			}
		}

        /// <summary>
        /// 簡易設定タブに遷移できるかを返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override bool CanCompactSetting
        {
            // Composite objects offer neither the compact nor the basic setting tab.
            get { return false; }
        }

        /// <summary>
        /// 基本設定タブに遷移できるかを返します。（読み取り専用）
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override bool CanBasicSetting
        {
            get { return false; }
        }

        /// <summary>
        /// 領域の幅を設定・取得します。
        /// </summary>
        /// <remarks>
        /// コンポジットではサイズの指定が出来ないため、これらの値を設定した場合は、
        /// 内部でFitToAreaShapeSizeを呼び出す。
        /// </remarks>
        [System.Xml.Serialization.XmlIgnore()]
        public override int AreaShapeWidth
        {
            get { return base.AreaShapeWidth; }
            // Setting the width keeps the current height and sends both through
            // FitToAreaShapeSize, which writes them to the base properties.
            set { this.FitToAreaShapeSize(value, this.AreaShapeHeight);}
        }

        /// <summary>
        /// 領域の高さを設定・取得します。
        /// </summary>
        /// <remarks>
        /// コンポジットではサイズの指定が出来ないため、これらの値を設定した場合は、
        /// 内部でFitToAreaShapeSizeを呼び出す。
        /// </remarks>
        [System.Xml.Serialization.XmlIgnore()]
        public override int AreaShapeHeight
        {
            get { return base.AreaShapeHeight; }
            // Mirror of AreaShapeWidth: the current width is kept and only the height changes.
            set { this.FitToAreaShapeSize(this.AreaShapeWidth, value); }
        }

        /// <summary>
        /// 領域のサイズを設定・取得します。
        /// </summary>
        /// <remarks>
        /// コンポジットではサイズの指定が出来ないため、これらの値を設定した場合は、
        /// 内部でFitToAreaShapeSizeを呼び出す。
        /// </remarks>
        [System.Xml.Serialization.XmlIgnore()]
        public override IntSize AreaShapeSize
        {
            get { return base.AreaShapeSize; }
            // The size is split into width and height and written in one FitToAreaShapeSize call.
            set { this.FitToAreaShapeSize(value.Width, value.Height); }
        }

        /// <summary>
        /// 領域の矩形を設定・取得します。
        /// </summary>
        /// <remarks>
        /// コンポジットではサイズの指定が出来ないため、これらの値を設定した場合は、
        /// 内部でFitToAreaShapeSizeを呼び出す。
        /// </remarks>
        [System.Xml.Serialization.XmlIgnore()]
        public override IntRect AreaShapeRect
        {
            get { return base.AreaShapeRect; }
            set
            {
                // Location is applied before the size, so one rectangle both moves and resizes the
                // object.
                this.Location = value.Location;
                this.FitToAreaShapeSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// 帳票連携が可能かどうかを返します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public override bool CanFormOverLay
        {
            get
            {
                // Form overlay needs pasted data and an object that is actually printed; variable
                // data or any other print mode returns false.
                if (this.DataType != EnumDataType.Paste)
                {
                    return false;
                }

                if (this.PrintMode != EnumPrintMode.Print)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// プレビューのデータ情報プロパティの取得設定を行います。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string PreviewDataText1
        {
            get { return this.m_sPreviewDataText1; }
            // The setter is private, so preview values change only through SetPreviewData.
            private set
            {
                if (this.m_sPreviewDataText1 != value)
                {
                    this.m_sPreviewDataText1 = value;
                    NotifyPropertyChanged("PreviewDataText1");
                }
            }
        }

        /// <summary>
        /// プレビューのデータ情報プロパティの取得設定を行います。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public byte[] PreviewDataByte1
        {
            get { return this.m_oPreviewDataByte1; }
            private set
            {
                // Byte arrays compare by reference, so a new array with identical contents still
                // notifies, while writing null over null does not.
                if (this.m_oPreviewDataByte1 != value)
                {
                    this.m_oPreviewDataByte1 = value;
                    NotifyPropertyChanged("PreviewDataByte1");
                }
            }
        }

        /// <summary>
        /// プレビューの複合対象のデータ情報プロパティの取得設定を行います。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public string PreviewDataText2
        {
            get { return this.m_sPreviewDataText2; }
            private set
            {
                if (this.m_sPreviewDataText2 != value)
                {
                    this.m_sPreviewDataText2 = value;
                    NotifyPropertyChanged("PreviewDataText2");
                }
            }
        }

        /// <summary>
        /// プレビューの複合対象のデータ情報プロパティの取得設定を行います。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public byte[] PreviewDataByte2
        {
            get { return this.m_oPreviewDataByte2; }
            private set
            {
                if (this.m_oPreviewDataByte2 != value)
                {
                    this.m_oPreviewDataByte2 = value;
                    NotifyPropertyChanged("PreviewDataByte2");
                }
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// オブジェクトのインスタンスを複製を行います。
        /// </summary>
        /// <returns>複製したインスタンス</returns>
        public override object Clone()
        {
            // The base clone is cast back to this type, so the base must produce a CompositeSymbol
            // instance or the cast throws.
            CompositeSymbol cloneObj = (CompositeSymbol)base.Clone();

            // Values are copied through the public setters, which notify on the clone only where
            // its value differs from its current one.
            cloneObj.DataType = this.DataType;

            cloneObj.PasteData1 = this.PasteData1;
            cloneObj.PasteData2 = this.PasteData2;
            cloneObj.VariableReference1 = this.VariableReference1;
            if (this.VariableNumber1 != null)
            {
                // Variable numbers are cloned and written straight to the fields, so original and
                // copy never share a VariableNumber and no notification fires; a null number stays
                // null.
                cloneObj.m_oVariableNumber1 = (this.VariableNumber1.Clone() as VariableNumber);
            }
            else
            {
                cloneObj.m_oVariableNumber1 = null;
            }
            cloneObj.VariableReference2 = this.VariableReference2;
            if (this.VariableNumber2 != null)
            {
                cloneObj.m_oVariableNumber2 = (this.VariableNumber2.Clone() as VariableNumber);
            }
            else
            {
                cloneObj.m_oVariableNumber2 = null;
            }

            cloneObj.IsRemoveTrailingSpaces = this.IsRemoveTrailingSpaces;

            cloneObj.CompositeType = this.CompositeType;
            cloneObj.Magnification = this.Magnification; 
            cloneObj.CompositeHeight = this.CompositeHeight;

            cloneObj.Segment = this.Segment;

            return cloneObj;
        }

        /// <summary>
        /// DPM数変更
        /// </summary>
        /// <param name="nOldDpm">変更前DPM</param>
        /// <param name="nNewDpm">変更後DPM</param>
        /// <param name="oNewPrinterInfo">新しいプリンタ情報</param>
        /// <param name="oDeviceType">デバイスタイプ</param>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, TELRIVIA.MLV5.Common.Printer.PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // 親の処理
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            // このオブジェクトの処理
            this.Magnification = Math.Max(Library.ExchangeDpm(this.Magnification, nOldDpm, nNewDpm), 1);
            // The height follows the same DPM conversion as the magnification above, and the
            // magnification is also kept at 1 or more so it cannot be scaled down to 0.
            this.CompositeHeight = Library.ExchangeDpm(this.CompositeHeight, nOldDpm, nNewDpm);
        }

        /// <summary>
        /// デザインオブジェクトが持つグローバル数値変数の参照を解除し、
        /// ローカル数値変数の参照にします。
        /// </summary>
        /// <param name="oGlobalVariableNumber">グローバル数値変数番号</param>
        /// <param name="oLocalVariableNumber">ローカル数値変数番号</param>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            // 親の処理
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

            // このオブジェクトの処理
            if (this.VariableReference1 == EnumVariableReference.Global)
            {
                // A slot is switched only when it is global and its number equals the given one;
                // it gets a clone of the local number. Both slots are checked independently, so
                // both may switch in one call, and Equals is called on the stored numbers, so they
                // must be non-null.
                if (this.VariableNumber1.Equals(oGlobalVariableNumber))
                {
                    this.VariableReference1 = EnumVariableReference.Local;
                    this.VariableNumber1 = oLocalVariableNumber.Clone() as VariableNumber;
                }
            }
            if (this.VariableReference2 == EnumVariableReference.Global)
            {
                if (this.VariableNumber2.Equals(oGlobalVariableNumber))
                {
                    this.VariableReference2 = EnumVariableReference.Local;
                    this.VariableNumber2 = oLocalVariableNumber.Clone() as VariableNumber;
                }
            }
        }

        /// <summary>
        /// デザインオブジェクトが持つグローバル数値変数の参照を行います。
        /// </summary>
        /// <param name="oLocalVariableNumber">ローカル数値変数番号</param>
        /// <param name="oGlobalVariableNumber">グローバル数値変数番号</param>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            // 親の処理
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

            // このオブジェクトの処理
            if (this.VariableReference1 == EnumVariableReference.Local)
            {
                // Reverse of ImportVariable, except the caller's global instance is stored itself
                // rather than a clone, so later changes to that object show through the slot.
                if (this.VariableNumber1.Equals(oLocalVariableNumber))
                {
                    this.VariableReference1 = EnumVariableReference.Global;
                    this.VariableNumber1 = oGlobalVariableNumber;
                }
            }
            if (this.VariableReference2 == EnumVariableReference.Local)
            {
                if (this.VariableNumber2.Equals(oLocalVariableNumber))
                {
                    this.VariableReference2 = EnumVariableReference.Global;
                    this.VariableNumber2 = oGlobalVariableNumber;
                }
            }
        }

        /// <summary>
        /// デザインオブジェクトが持つグローバル変数の一覧を取得します。
        /// </summary>
        /// <returns>グローバル変数番号リスト</returns>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            // 親の処理
            List<VariableNumber> lstVariables = base.GetGlobalVariableNumbers();

            // 値がコンストラクタで初期化されない場合がある為、チェックを行う
            if (this.DataType == EnumDataType.Variable)
            {
                // このオブジェクトの処理
                if (this.VariableReference1 == EnumVariableReference.Global)
                {
                    // Only variable data contributes. A slot adds its number when it references
                    // the global store and the number is non-null and valid, appended after the
                    // base list. Both slots can add an equal number, so duplicates are possible.
                    if (this.VariableNumber1 != null && this.VariableNumber1.IsValid)
                    {
                        lstVariables.Add(this.VariableNumber1);
                    }
                }
                if (this.VariableReference2 == EnumVariableReference.Global)
                {
                    if (this.VariableNumber2 != null && this.VariableNumber2.IsValid)
                    {
                        lstVariables.Add(this.VariableNumber2);
                    }
                }
            }
            return lstVariables;
        }

        /// <summary>
        /// デザインオブジェクトが持つローカル変数の一覧を取得します。
        /// </summary>
        /// <returns>ローカル変数番号リスト</returns>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            // 親の処理
            List<VariableNumber> lstVariables = base.GetLocalVariableNumbers();

            // 値がコンストラクタで初期化されない場合がある為、チェックを行う
            if (this.DataType == EnumDataType.Variable)
            {
                // このオブジェクトの処理
                if (this.VariableReference1 == EnumVariableReference.Local)
                {
                    // Same rules as GetGlobalVariableNumbers for local references; for example
                    // slot 1 local and valid with slot 2 global puts only slot 1's number in this
                    // list.
                    if (this.VariableNumber1 != null && this.VariableNumber1.IsValid)
                    {
                        lstVariables.Add(this.VariableNumber1);
                    }
                }
                if (this.VariableReference2 == EnumVariableReference.Local)
                {
                    if (this.VariableNumber2 != null && this.VariableNumber2.IsValid)
                    {
                        lstVariables.Add(this.VariableNumber2);
                    }
                }
            }
            return lstVariables;
        }

        /// <summary>
        /// デザインオブジェクトが参照している数値変数の情報が変更されたとき呼び出します。
        /// </summary>
        public override void VariableChanged()
        {
            // 親の処理
            base.VariableChanged();

            // このオブジェクトの処理
            if (this.VariableReference1 == EnumVariableReference.Local)
            {
                // A local number the variable manager no longer has is reset by setting Number to
                // 0 on the existing object; global references are not checked here.
                if (Manager.Variable.HasVariable(this.VariableNumber1) == false)
                {
                    this.VariableNumber1.Number = 0;
                }
            }
            if (this.VariableReference2 == EnumVariableReference.Local)
            {
                if (Manager.Variable.HasVariable(this.VariableNumber2) == false)
                {
                    this.VariableNumber2.Number = 0;
                }
            }
            // Number was changed in place rather than through the setters, so nothing was
            // announced yet; all variable-related properties and DataString are announced
            // unconditionally so bound views refresh.
            this.NotifyPropertyChanged("VariableNumber1");
            this.NotifyPropertyChanged("VariableName1");
            this.NotifyPropertyChanged("VariableReference1");
            this.NotifyPropertyChanged("VariableNumber2");
            this.NotifyPropertyChanged("VariableName2");
            this.NotifyPropertyChanged("VariableReference2");
            this.NotifyPropertyChanged("DataString");
        }

        /// <summary>
        /// プレビューへ表示文字列を設定します。
        /// </summary>
        /// <param name="sPreviewData">プレビュー文字列</param>
        /// <param name="oEncoding">エンコーディング情報</param>
        /// <remarks>
        /// 「|」で文字列を分割し、前部を <see cref="PreviewDataText1"/> に、
        /// 後部を <see cref="PreviewDataText2"/> に設定する。
        /// ※「|」が設定されていない場合は、 <see cref="PreviewDataText1"/> にデータ全体を設定し、
        /// <see cref="PreviewDataText2"/>には string.Empty を設定する。
        /// </remarks>
        public override void SetPreviewData(string sPreviewData, Encoding oEncoding)
        {
            // コンポジットの文字列を分割
            int nIndex = sPreviewData.IndexOf('|');
            // Only the first '|' splits: "ABC|DEF" gives index 3, Text1 "ABC" and Text2 "DEF",
            // while "A|B|C" gives Text2 "B|C". A null argument throws at IndexOf.
            if (nIndex == 0)
            {
                // |から始まる場合は、共通コード部がない
                this.PreviewDataText1 = string.Empty;
                this.PreviewDataText2 = sPreviewData.Substring(1);
                // An empty part gets null bytes rather than an empty array; GetSymbol later treats
                // null as empty.
                this.PreviewDataByte1 = null;
                this.PreviewDataByte2 = CommandBuilder.GetByteData(this.PreviewDataText2, oEncoding, false);
            }
            else if (nIndex == -1)
            {
                // |が見つからない場合は、共通コード部のみ
                this.PreviewDataText1 = sPreviewData;
                this.PreviewDataText2 = string.Empty;
                this.PreviewDataByte1 = CommandBuilder.GetByteData(this.PreviewDataText1, oEncoding, false);
                this.PreviewDataByte2 = null;
            }
            else
            {
                this.PreviewDataText1 = sPreviewData.Substring(0, nIndex);
                this.PreviewDataText2 = sPreviewData.Substring(nIndex + 1);
                this.PreviewDataByte1 = CommandBuilder.GetByteData(this.PreviewDataText1, oEncoding, false);
                this.PreviewDataByte2 = CommandBuilder.GetByteData(this.PreviewDataText2, oEncoding, false);
            }
            // The base runs last, with the unsplit string, after both parts are already set.
            base.SetPreviewData(sPreviewData, oEncoding);
        }

        /// <summary>
        /// 印刷履歴に表示する値を返します。
        /// </summary>
        public string GetPrintHistoryValue(string value, MLEncoding mlEncoding)
        {
            // Encoding to bytes and decoding back with the same encoding makes the history show
            // the text rebuilt from the produced bytes rather than the raw input.
            byte[] data = CommandBuilder.GetByteData(value, mlEncoding.Encoding, false);
            return mlEncoding.Encoding.GetString(data);
        }

        /// <summary>
        /// プリンタ情報を元に、適正なサイズに変更を行います。
        /// </summary>
        /// <param name="oPrinter">プリンタオブジェクト</param>
        /// <returns>成功した場合はtrue, 失敗した場合はfalse</returns>
        public override bool OptimizePrintAreaShapeSize(Printer.Printer oPrinter)
        {
            // 念のため親メソッドの処理を呼んでおく
            try
            {
                // Only ArgumentNullException from the base becomes false; any other exception
                // propagates to the caller.
                base.OptimizePrintAreaShapeSize(oPrinter);
            }
            catch (ArgumentNullException)
            {
                return false;
            }

            // 最適化を開始
            object symObj = this.CreateSymbol(oPrinter);
            // バーコードシンボルの場合
            if (symObj is LanbeVo.Designer.Drawing.GS1CompositeSymbol)
            {
                LanbeVo.Designer.Drawing.GS1CompositeSymbol sym = symObj as LanbeVo.Designer.Drawing.GS1CompositeSymbol;

                // 拡大倍率
                int useMagnification = this.Magnification;
                int useHeight = 1;
                // Example: with CompositeHeight 10 and Magnification 3, the non-GS1-128 branch
                // gives 10/3 = 3 by integer division. With CompositeHeight 2 and Magnification 3
                // it gives 0, which is raised to 1. The GS1-128 types keep 10 as is.
                if (sym.SymbolType == LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1128CCAB
                    || sym.SymbolType == LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1128CCC)
                {
                    // Composite 印字高さのみ効果あり
                    useHeight = Math.Max(this.CompositeHeight, 1);
                }
                else
                {
                    // Magnification も CompositeHeight も効果あり
                    // ※拡大倍率と印字高さのデータ構造が標準化されていない為この計算
                    useHeight = Math.Max(this.CompositeHeight / this.Magnification, 1);
                }

                // The drawing class measures the symbol for these factors; a zero or negative
                // dimension is ignored, and an unchanged dimension is not rewritten.
                System.Drawing.Size drawingSize = sym.GetDrawingSize(useMagnification, useHeight);
                if (drawingSize.Width > 0 && this.AreaShapeWidth != drawingSize.Width)
                {
                    // Assigning through AreaShapeWidth routes into FitToAreaShapeSize with the
                    // current height.
                    this.AreaShapeWidth = drawingSize.Width;
                }
                if (drawingSize.Height > 0 && this.AreaShapeHeight != drawingSize.Height)
                {
                    this.AreaShapeHeight = drawingSize.Height;
                }
            }
            // Returns true even when no symbol was built or it was not a GS1 composite, leaving
            // the size as it was.
            return true;
        }

        #region コンポジット

        /// <summary>
        /// GS1コンポジットクラスの列挙値を返します。
        /// </summary>
        /// <returns>GS1コンポジットクラスの列挙値</returns>
        /// <exception cref="System.InvalidOperationException">指定のシンボルタイプが取得できない場合</exception>
        public LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes GetGS1CompositeSymbolType()
        {
            // Maps each supported composite type to the drawing class's own enum; any other value
            // throws InvalidOperationException, which GetSymbol catches and turns into a null
            // result.
            switch (this.CompositeType)
            {
                case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarOmnidirectional;
                case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarTruncated;
                case EnumSymbolTypes.Gs1DataBar_StackedComposite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarStacked;
                case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarStackedOmnidirectional;
                case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarLimited;
                case EnumSymbolTypes.Gs1DataBar_ExpandedComposite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarExpanded;
                case EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1DatabarExpandedStacked;
                case EnumSymbolTypes.UpcA_Composite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.UpcA;
                case EnumSymbolTypes.UpcE_Composite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.UpcE;
                case EnumSymbolTypes.Ean13_Composite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.Ean13;
                case EnumSymbolTypes.Ean8_Composite:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.Ean8;
                case EnumSymbolTypes.Gs1_128_CompositeCCAB:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1128CCAB;
                case EnumSymbolTypes.Gs1_128_CompositeCCC:
                    return LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes.GS1128CCC;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// GS1コンポジットシンボルを作成して返します。
        /// </summary>
        /// <returns>GS1コンポジットシンボル。作成できない場合はnull</returns>
        public object GetSymbol(byte[] data1, byte[] data2, int minSegment, Printer.Printer oPrinter)
        {
            // Missing parts become empty arrays so the length arithmetic below never meets null.
            if (data1 == null)
            {
                data1 = new byte[0];
            }
            if (data2 == null)
            {
                data2 = new byte[0];
            }

            object symbolObj = null;
            if (symbolObj == null)
            {
                try
                {
                    // システム上のエンコードを取得
                    Encoding encoding = null;
                    try
                    {
                        // Without a printer the system default encoding is used; a codepage that
                        // cannot be resolved falls back the same way in the catch.
                        if (oPrinter == null)
                        {
                            encoding = Encoding.Default;
                        }
                        else
                        {
                            encoding = Encoding.GetEncoding(oPrinter.BasicInfo.Codepage);
                        }
                    }
                    catch
                    {
                        encoding = Encoding.Default;
                    }

                    LanbeVo.Designer.Drawing.GS1CompositeSymbol.SymbolTypes symbolType = this.GetGS1CompositeSymbolType();
                    // The larger of the object's Segment and the caller's minimum is used;
                    // CreateSymbol passes 0, so Segment alone decides there.
                    int minSeg = Math.Max(this.Segment, minSegment);

                    // The separator is encoded with the same encoding as the data, so its byte
                    // length follows that encoding.
                    byte[] sep = encoding.GetBytes("|");
                    // The buffer has room for the separator only when data2 has data, since the
                    // separator is not copied otherwise.
                    byte[] newData = new byte[data1.Length + (data2.Length > 0 ? sep.Length : 0) + data2.Length];
                    // Example: data1 of 3 bytes, data2 of 2 bytes and a one-byte separator give a
                    // 6-byte buffer, with data1 at 0 to 2, the separator at 3 and data2 at 4 to 5.
                    // With data2 empty the buffer holds only data1's 3 bytes.
                    if (data1.Length > 0)
                    {
                        Array.Copy(data1, 0, newData, 0, data1.Length);
                    }
                    if (data2.Length > 0)
                    {
                        if (sep.Length > 0)
                        {
                            Array.Copy(sep, 0, newData, data1.Length, sep.Length);
                        }
                        Array.Copy(data2, 0, newData, data1.Length + sep.Length, data2.Length);
                    }
                    // Only InvalidOperationException is caught, leaving null; other exceptions
                    // from copying or construction reach the caller.
                    symbolObj = new LanbeVo.Designer.Drawing.GS1CompositeSymbol(symbolType, minSeg, newData);
                }
                catch (InvalidOperationException) { }
            }

            return symbolObj;
        }

        /// <summary>
        /// 貼り付けデータ 文字列を返します。
        /// </summary>
        protected string GetDataStringForCompositeSymbolPaste()
        {
            try
            {
                // Each paste part has newlines removed and is shortened with LibString.Left at 64
                // before both fill the ObjectData.Pastes resource text; any failure yields an
                // empty string.
                string pastData1 = LibString.TrimNewLine(this.PasteData1);
                pastData1 = LibString.Left(pastData1, 64);
                string pastData2 = LibString.TrimNewLine(this.PasteData2);
                pastData2 = LibString.Left(pastData2, 64);
                return Manager.Design.GetBaseString("ObjectData.Pastes",pastData1,pastData2);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 領域サイズを最適なものにします。
        /// </summary>
        /// <param name="nNewWidth">新しい領域の幅</param>
        /// <param name="nNewHeight">新しい領域の高さ</param>
        private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
        {
            // Writes go to the base properties directly, because this class's own AreaShape
            // setters call this method and would recurse without end.
            base.AreaShapeWidth = nNewWidth;
            base.AreaShapeHeight = nNewHeight;
        }

        /// <summary>
        /// シンボルの作成を行います。
        /// </summary>
        /// <param name="oPrinter">プリンタオブジェクト</param>
        /// <returns>作成に成功したらSymbol</returns>
        private object CreateSymbol(TELRIVIA.MLV5.Common.Printer.Printer oPrinter)
        {
            Encoding encoding;
            object symbolObj = null;

            try
            {
                // A null printer or an unknown codepage lands in the catch and falls back to the
                // system default encoding.
                encoding = Encoding.GetEncoding(oPrinter.BasicInfo.Codepage);
            }
            catch
            {
                encoding = Encoding.Default;
            }

            try
            {
                // The data comes from the preview byte arrays, so SetPreviewData must have run for
                // the symbol to carry real content; otherwise GetSymbol receives nulls and builds
                // from empty data.
                byte[][] dataArray = this.GetSymbolData();
                if (this.DataType == EnumDataType.Variable)
                {
                    // With variable data, and when LibUI.IsRemoveLastByte returns true for this
                    // object, a 16-character first part starting with "01" is shortened. Example:
                    // "0112345678901231" becomes "011234567890123" after the last character is
                    // dropped, then "1234567890123", the 13 characters after the leading "01".
                    if (LibUI.IsRemoveLastByte(this))
                    {
                        if (dataArray[0] != null)
                        {
                            string str = encoding.GetString(dataArray[0]);
                            if (!string.IsNullOrEmpty(str))
                            {
                                if (str.Length == 16)
                                {
                                    if (str.StartsWith("01"))
                                    {
                                        str = str.Substring(0, 15);
                                        str = str.Substring(2, 13);
                                        // Only the element of the fresh outer array is replaced;
                                        // PreviewDataByte1 keeps its original bytes.
                                        dataArray[0] = encoding.GetBytes(str);
                                    }
                                }
                            }
                        }
                    }
                }
                symbolObj = this.GetSymbol(dataArray[0], dataArray[1], 0, oPrinter);
            }
            catch (Exception ex)
            {
                // Any failure is handed to Manager.Error.HandleException and null is returned, so
                // OptimizePrintAreaShapeSize leaves the size unchanged.
                Manager.Error.HandleException(ex, false);
            }
            return symbolObj;
        }

        #endregion

        #region Private

        /// <summary>
        /// プレビュー用のデータを返します。
        /// </summary>
        /// <returns></returns>
        private byte[][] GetSymbolData()
        {
            // The preview arrays are returned without copying inside a new two-element array, with
            // index 0 holding the part before '|' and index 1 the part after.
            byte[] data1 = this.PreviewDataByte1;
            byte[] data2 = this.PreviewDataByte2;
            return new byte[][] { data1, data2 };
        }

        #endregion

        #endregion
    }
}
