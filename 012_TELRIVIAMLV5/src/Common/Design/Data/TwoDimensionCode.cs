/*
 * Holds the design data for a two-dimensional barcode on a label and builds a symbol object from
 * it to size the printed area. The content comes either from pasted text or from a local or global
 * variable, with an optional prefix and suffix. TwoDimensionCodeType picks the symbology, and a
 * separate settings object, one of the settings classes listed on TwoDimensionCodeSettings,
 * carries that symbology's options. Setters raise change notifications only when a value really
 * changes, and the import, export and variable-list overrides keep the variable reference in step
 * with the variable manager. OptimizePrintAreaShapeSize takes the preview bytes and passes them to
 * GetSymbol, which tries the QR, PDF417, Data Matrix and MaxiCode builders in that order, each
 * falling through on InvalidOperationException. It then copies the resulting drawing size into the
 * area shape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;

using LanbeVo.Designer.Drawing;
using TELRIVIA.MLV5.Common.Design.Data.Base;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using CommandBuilder = TELRIVIA.MLV5.Common.Print.CommandBuilder;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// 二次元コードを管理するクラスのため
	/// 上記クラスのために作りました
	/// </summary>
	[Serializable]
	public class TwoDimensionCode : DesignObject
	{
		#region Const宣言

		/// <summary>
		/// 情報を保持する定数クラス
		/// </summary>
		public class Const
		{
			/// <summary>
			/// DataType, VariableReference, IsRemoveTrailingSpaces and TwoDimensionCodeType each
			/// carry a Default constant that Constructor reads, so changing one here changes what
			/// every newly created code starts with.
			/// </summary>
			internal struct DataType
			{
				/// <summary>
				/// Pasted text is the starting source, so DataString and CanFormOverLay begin on
				/// their paste branches.
				/// </summary>
				internal const EnumDataType Default = EnumDataType.Paste;
			} // end of internal struct DataType

			internal struct VariableReference
			{
				internal const EnumVariableReference Default = EnumVariableReference.Local;
			} // end of internal struct VariableReference

			internal struct IsRemoveTrailingSpaces
			{
				internal const bool Default = true;
			} // end of internal struct IsRemoveTrailingSpaces

			internal struct TwoDimensionCodeType
			{
				/// <summary>
				/// QR Model 2 matches the QRModelTwoSettings object that both constructors create.
				/// Changing only one of the two leaves type and settings out of step, and then the
				/// parameter helpers throw InvalidOperationException.
				/// </summary>
				internal const EnumSymbolTypes Default = EnumSymbolTypes.QrCode_Model2;
			} // end of internal struct TwoDimensionCodeType

			/// <summary>
			/// Maxiコードの表示時拡大率
			/// </summary>
			/// <remarks>8dpm時の表示倍率を2倍にするための値</remarks>
			internal struct MaxiCode
			{
				/// <summary>
				/// Maxiコードの表示時拡大率
				/// </summary>
				/// <remarks>8dpm時の表示倍率を2倍にするための値</remarks>
				internal const int DrawingDefaultDpm = 8;
			} // end of internal struct MaxiCode

		} // end of public class Const

		#endregion // Const宣言

		#region メンバ変数

		/// <summary>
		/// Chooses whether m_sPasteData or the variable fields supply the content. The unused group
		/// keeps its values, but DataString and the variable-number lists ignore it.
		/// </summary>
		private EnumDataType m_eDataType;
		private String m_sPasteData;
		private EnumVariableReference m_eVariableReference;
		/// <summary>
		/// The setter compares this field by reference, while ImportVariable and ExportVariable
		/// compare it with Equals. VariableChanged may set its Number to 0 in place.
		/// </summary>
		private VariableNumber m_oVariableNumber;
		private String m_sVariablePrefix;
		private String m_sVariableSuffix;
		private bool m_bIsRemoveTrailingSpaces;
		private EnumSymbolTypes m_eTwoDimensionCodeType;
		/// <summary>
		/// Typed as object so that XML serialization can store any of the settings classes named on
		/// TwoDimensionCodeSettings. Nothing here ties its concrete type to
		/// m_eTwoDimensionCodeType.
		/// </summary>
		private object m_oTwoDimensionCodeSettings;

		#endregion // メンバ変数

		#region コンストラクタ

		/// <summary>
		/// 二次元コードクラスのデフォルトコンストラクタ
		/// </summary>
		public TwoDimensionCode()
			: base(EnumObjectType.TwoDimensionCode)
		{
			// Constructor sets every field except the settings object, so each constructor has to
			// assign m_oTwoDimensionCodeSettings itself afterwards.
			this.Constructor();

			this.m_oTwoDimensionCodeSettings = new QRModelTwoSettings();
		} // end of TwoDimensionCode()

		/// <summary>
		/// 二次元コードクラスのコンストラクタ
		/// </summary>
		/// <param name="sName">オブジェクト名</param>
		/// <param name="nDensity">密度</param>
		public TwoDimensionCode(String sName, int nDensity)
			: base(EnumObjectType.TwoDimensionCode, sName)
		{
			this.Constructor();

			// nDensity goes only to the QR Model 2 settings constructor; the base class receives
			// just the name.
			this.m_oTwoDimensionCodeSettings = new QRModelTwoSettings(nDensity);
		} // end of TwoDimensionCode()

		/// <summary>
		/// インスタンス準備
		/// </summary>
		private void Constructor()
		{
			this.m_eDataType = TwoDimensionCode.Const.DataType.Default;
			this.m_sPasteData = String.Empty;

			this.m_eVariableReference = TwoDimensionCode.Const.VariableReference.Default;
			this.m_oVariableNumber = new VariableNumber();
			this.m_sVariablePrefix = String.Empty;
			this.m_sVariableSuffix = String.Empty;
			this.m_bIsRemoveTrailingSpaces = TwoDimensionCode.Const.IsRemoveTrailingSpaces.Default;

			this.m_eTwoDimensionCodeType = TwoDimensionCode.Const.TwoDimensionCodeType.Default;
		} // end of Constructor()

		#endregion // コンストラクタ

		#region 外部公開プロパティ

		/// <summary>
		/// 履歴保存設定情報が表示可能か取得します
		/// </summary>
		[XmlIgnore]
		public override bool IsVisibleHistorySaveSetting
		{
			get
			{
				return true;
			} // end of get
		} // end of IsVisibleHistorySaveSetting

		/// <summary>
		/// 座標値の編集可能か取得します
		/// </summary>
		[XmlIgnore]
		public override bool CanEditPos
		{
			get
			{
				return true;
			} // end of get
		} // end of CanEditPos

		/// <summary>
		/// オブジェクトの名称(id)を取得する
		/// </summary>
		[XmlIgnore]
		public override String NameString
		{
			get
			{
				// 二次元コード
				return Manager.Design.GetBaseString("ObjectName.TwoDimensionCode");
			} // end of get
		} // end of NameString

		/// <summary>
		/// オブジェクトのスタイルを取得する
		/// </summary>
		[XmlIgnore]
		public override String TypeString
		{
			get
			{
				try
				{
					// Looks up the printer's symbol entry keyed by the current symbology. A
					// missing entry, or any exception during the lookup, yields null instead of an
					// error.
					Symbol symbol = Manager.Printer.Symbols[this.TwoDimensionCodeType];
					if (symbol != null)
					{
						return symbol.ToString();
					} // end of if
				} // end of try
				catch
				{
				} // end of catch

				return null;
			} // end of get
		} // end of TypeString

		/// <summary>
		/// オブジェクトのデータ情報を取得する
		/// </summary>
		[XmlIgnore]
		public override String DataString
		{
			get
			{
				String sDataString = String.Empty;
				// Paste shows the stored text. Variable content is described only for local
				// references, so a global reference, or any other data type, leaves the result as
				// String.Empty.
				switch (this.DataType)
				{
					case EnumDataType.Paste:
						sDataString = GetDataStringForPaste(this.PasteData);
						break;
					case EnumDataType.Variable:
						// Globalの文字列情報は取得しない
						if (this.VariableReference == EnumVariableReference.Local)
						{
							// HasVariableWithText is true only when a prefix or suffix is set, and
							// it picks the formatter that shows that text around the variable
							// name.
							if (!this.HasVariableWithText)
							{
								sDataString = GetDataStringForLocalVariable(this.VariableName);
							} // end of if
							else
							{
								sDataString = GetDataStringForLocalVariableWithText(
									this.VariableName, this.VariablePrefix, this.VariableSuffix);
							} // end of else
						} // end of if
						break;
				} // end of switch
				return sDataString;
			} // end of get
		} // end of DataString

		/// <summary>
		/// 設定の基底となるデータが有効かどうか
		/// </summary>
		[XmlIgnore]
		public override EnumDataReferenceType DataReferenceType
		{
			get
			{
				// Paste content always gives Other. Variable content gives Local or Global, each
				// paired with the result of VariableNumber.IsValid. Example: DataType Variable,
				// reference Global and an invalid number give GlobalInValid.
				EnumDataReferenceType eResult;

				if (this.DataType == EnumDataType.Paste)
				{
					eResult = EnumDataReferenceType.Other;
				} // end of if
				else
				{
					if (this.VariableReference == EnumVariableReference.Local)
					{
						if (this.VariableNumber.IsValid)
						{
							eResult = EnumDataReferenceType.Local;
						} // end of if
						else
						{
							eResult = EnumDataReferenceType.LocalInValid;
						} // end of else
					} // end of if
					else
					{
						if (this.VariableNumber.IsValid)
						{
							eResult = EnumDataReferenceType.Global;
						} // end of if
						else
						{
							eResult = EnumDataReferenceType.GlobalInValid;
						} // end of else
					} // end of else
				} // end of else

				return eResult;
			} // end of get
		} // end of DataReferenceType

		/// <summary>
		/// Globalなデータを参照しているかどうか
		/// </summary>
		[XmlIgnore]
		public override bool HasGlobalDataReference
		{
			get
			{
				// Only a valid global reference counts. A GlobalInValid result does not, so a
				// broken global link leaves the answer to the base class.
				if ((this.DataReferenceType == EnumDataReferenceType.Global) || (base.HasGlobalDataReference))
				{
					return true;
				} // end of if
				return false;
			} // end of get
		} // end of HasGlobalDataReference

		/// <summary>
		/// Globalなデータを参照しているかどうか
		/// </summary>
		[XmlIgnore]
		public override bool HasGlobalInfoReference
		{
			get
			{
				// Uses the same own-reference test as HasGlobalDataReference, combined with the
				// base class's answer for info references.
				if ((this.DataReferenceType == EnumDataReferenceType.Global) || (base.HasGlobalInfoReference))
				{
					return true;
				} // end of if
				return false;
			} // end of get
		} // end of HasGlobalInfoReference

		#endregion // 外部公開プロパティ

		#region バインド用プロパティ

		/// <summary>
		/// データタイプを取得する、設定する
		/// </summary>
		public EnumDataType DataType
		{
			get
			{
				return this.m_eDataType;
			} // end of get
			set
			{
				// Every setter here follows one pattern: store and notify only when the value
				// differs, so assigning the same value again raises no PropertyChanged event.
				if (value != this.m_eDataType)
				{
					this.m_eDataType = value;
					this.NotifyPropertyChanged("DataType");
				} // end of if
			} // end of set
		} // end of DataType

		/// <summary>
		/// ペーストデータを取得する、設定する
		/// </summary>
		public String PasteData
		{
			get
			{
				return this.m_sPasteData;
			} // end of get
			set
			{
				if (value != this.m_sPasteData)
				{
					this.m_sPasteData = value;
					this.NotifyPropertyChanged("PasteData");
				} // end of if
			} // end of set
		} // end of PasteData

		/// <summary>
		/// 参照タイプを取得する、設定する
		/// </summary>
		public EnumVariableReference VariableReference
		{
			get
			{
				return this.m_eVariableReference;
			} // end of get
			set
			{
				if (value != this.m_eVariableReference)
				{
					this.m_eVariableReference = value;
					this.NotifyPropertyChanged("VariableReference");
				} // end of if
			} // end of set
		} // end of VariableReference

		/// <summary>
		/// バリアブル番号を取得する、設定する
		/// </summary>
		public VariableNumber VariableNumber
		{
			get
			{
				return this.m_oVariableNumber;
			} // end of get
			set
			{
				// The object casts force a reference comparison, so assigning a distinct but equal
				// VariableNumber still stores it and notifies. VariableName is notified as well
				// because it is computed from this number.
				if ((object)value != (object)this.m_oVariableNumber)
				{
					this.m_oVariableNumber = value;
					this.NotifyPropertyChanged("VariableNumber");

					this.NotifyPropertyChanged("VariableName");
				} // end of if
			} // end of set
		} // end of VariableNumber

		/// <summary>
		/// バリアブル名称を取得する
		/// </summary>
		[XmlIgnore]
		public string VariableName
		{
			get
			{
				String sName;
				// The name is looked up through the variable manager on each read and never
				// cached, so it reflects the manager's current state once VariableName is
				// notified.
				Manager.Variable.GetVariableName( this.VariableNumber, out sName );
				return sName;
			} // end of get
		} // end of VariableName

		/// <summary>
		/// バリアブルとともに付加情報(Prefix;Suffix)が設定されているか取得する
		/// </summary>
		[XmlIgnore]
		public bool HasVariableWithText
		{
			get
			{
				// Pasted content never counts as having prefix or suffix text, even if those
				// fields still hold values from an earlier variable setup.
				if ( this.DataType != EnumDataType.Variable )
				{
					return false;
				} // end of if
				// Either side alone is enough: a prefix of "No." with an empty suffix returns
				// true.
				return (!LibString.IsEmpty( this.VariablePrefix ) || !LibString.IsEmpty( this.VariableSuffix ));
			} // end of get
		} // end of HasVariableWithText

		/// <summary>
		/// バリアブル左に付加するデータを取得する、設定する
		/// </summary>
		public String VariablePrefix
		{
			get
			{
				return this.m_sVariablePrefix;
			} // end of get
			set
			{
				// The comparison runs before null is turned into String.Empty. So setting null
				// while the field is already empty still passes the check, stores the empty string
				// and raises a notification.
				if (value != this.m_sVariablePrefix)
				{
					this.m_sVariablePrefix = value ?? String.Empty;
					this.NotifyPropertyChanged("VariablePrefix");
				} // end of if
			} // end of set
		} // end of VariablePrefix

		/// <summary>
		/// バリアブル右に付加するデータを取得する、設定する
		/// </summary>
		public String VariableSuffix
		{
			get
			{
				return this.m_sVariableSuffix;
			} // end of get
			set
			{
				// Same rule as VariablePrefix: null is stored as String.Empty, and the comparison
				// is made against the raw incoming value.
				if (value != this.m_sVariableSuffix)
				{
					this.m_sVariableSuffix = value ?? String.Empty;
					this.NotifyPropertyChanged("VariableSuffix");
				} // end of if
			} // end of set
		} // end of VariableSuffix

		/// <summary>
		/// Starts as Const.IsRemoveTrailingSpaces.Default (true) and is copied by Clone; it
		/// notifies only on a real change.
		/// </summary>
		public bool IsRemoveTrailingSpaces
		{
			get
			{
				return this.m_bIsRemoveTrailingSpaces;
			} // end of get
			set
			{
				if (value != this.m_bIsRemoveTrailingSpaces)
				{
					this.m_bIsRemoveTrailingSpaces = value;
					this.NotifyPropertyChanged("IsRemoveTrailingSpaces");
				} // end of if
			} // end of set
		} // end of IsRemoveTrailingSpaces

		/// <summary>
		/// 二次元コードタイプを取得する、設定する
		/// </summary>
		public EnumSymbolTypes TwoDimensionCodeType
		{
			get
			{
				return this.m_eTwoDimensionCodeType;
			} // end of get
			set
			{
				// Changing the symbology does not replace TwoDimensionCodeSettings. Unless a
				// matching settings object is also assigned, the parameter helpers throw
				// InvalidOperationException and GetSymbol, with bDefaultSymbolData false, finds no
				// builder and returns null.
				if (value != this.m_eTwoDimensionCodeType)
				{
					this.m_eTwoDimensionCodeType = value;
					this.NotifyPropertyChanged("TwoDimensionCodeType");
				} // end of if
			} // end of set
		} // end of TwoDimensionCodeType

		/// <summary>
		/// 二次元コードオプション設定を取得する、設定する
		/// </summary>
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(PDF417Settings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(MicroPDFSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(DataMatrixECC200Settings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(GS1DataMatrixSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(QRModelOneSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(QRModelTwoSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(GS1QRSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(MicroQRSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(RMQRSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(SecurityQRSettings))]
		[XmlElement(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(MAXICodeSettings))]
		public object TwoDimensionCodeSettings
		{
			// Each XmlElement attribute maps one concrete settings class, so XmlSerializer names
			// the element after the stored object's type and can only write types listed there.
			get
			{
				return this.m_oTwoDimensionCodeSettings;
			} // end of get
			set
			{
				// This is a reference comparison on object, so replacing the settings with an
				// equal copy still notifies.
				if (value != this.m_oTwoDimensionCodeSettings)
				{
					this.m_oTwoDimensionCodeSettings = value;
					this.NotifyPropertyChanged("TwoDimensionCodeSettings");
				} // end of if
			} // end of set
		} // end of TwoDimensionCodeSettings

		#endregion // バインド用プロパティ

		#region overrideメソッド

		/// <summary>
		/// 簡易設定が可能かどうかを取得する
		/// </summary>
		[XmlIgnore]
		public override bool CanCompactSetting
		{
			get
			{
				return true;
			} // end of get
		} // end of CanCompactSetting

		/// <summary>
		/// 基本編集が可能かどうかを取得する
		/// </summary>
		[XmlIgnore]
		public override bool CanBasicSetting
		{
			get
			{
				return true;
			} // end of get
		} // end of CanBasicSetting

		/// <summary>
		/// フォームオーバーレイに出力されるかどうか
		/// </summary>
		[XmlIgnore]
		public override bool CanFormOverLay
		{
			get
			{
				// Only pasted content in Print mode goes to the form overlay. Variable-driven
				// content, or any other print mode, returns false.
				if ( this.DataType != EnumDataType.Paste) { return false; }
				if ( this.PrintMode != EnumPrintMode.Print ) { return false; }

				return true;
			} // end of get
		} // end of CanFormOverLay

		/// <summary>
		/// 等価を複写する
		/// </summary>
		/// <returns>複写結果</returns>
		public override object Clone()
		{
			TwoDimensionCode oResult = (TwoDimensionCode)base.Clone();

			// Scalar and string values are copied through the public setters, so the clone's own
			// change notifications fire for any value that differs.
			oResult.DataType = this.DataType;
			oResult.PasteData = this.PasteData;

			oResult.VariableReference = this.VariableReference;
			// The variable number is cloned straight into the field, so the copy never shares the
			// original's VariableNumber object and no notification fires. A null number stays
			// null.
			if ( this.VariableNumber != null )
			{
				oResult.m_oVariableNumber = this.VariableNumber.Clone() as VariableNumber;
			} // end of if
			else
			{
				oResult.m_oVariableNumber = null;
			} // end of else
			oResult.VariablePrefix = this.VariablePrefix;
			oResult.VariableSuffix = this.VariableSuffix;

			oResult.IsRemoveTrailingSpaces = this.IsRemoveTrailingSpaces;

			oResult.TwoDimensionCodeType = this.TwoDimensionCodeType;
			// The settings are cloned by testing each concrete type in turn. Any other type, or
			// null, leaves the copy's settings null. Any exception during this step is replaced by
			// a plain System.Exception.
			try
			{
				if (this.TwoDimensionCodeSettings is PDF417Settings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as PDF417Settings).Clone() as PDF417Settings;
				}
				else if (this.TwoDimensionCodeSettings is MicroPDFSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as MicroPDFSettings).Clone() as MicroPDFSettings;
				}
				else if (this.TwoDimensionCodeSettings is DataMatrixECC200Settings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as DataMatrixECC200Settings).Clone() as DataMatrixECC200Settings;
				}
				else if (this.TwoDimensionCodeSettings is GS1DataMatrixSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as GS1DataMatrixSettings).Clone() as GS1DataMatrixSettings;
				}
				else if (this.TwoDimensionCodeSettings is QRModelOneSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as QRModelOneSettings).Clone() as QRModelOneSettings;
				}
				else if (this.TwoDimensionCodeSettings is QRModelTwoSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as QRModelTwoSettings).Clone() as QRModelTwoSettings;
				}
				else if (this.TwoDimensionCodeSettings is MicroQRSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as MicroQRSettings).Clone() as MicroQRSettings;
				}
				else if (this.TwoDimensionCodeSettings is SecurityQRSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as SecurityQRSettings).Clone() as SecurityQRSettings;
				}
				else if (this.TwoDimensionCodeSettings is MAXICodeSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as MAXICodeSettings).Clone() as MAXICodeSettings;
				}
				else if (this.TwoDimensionCodeSettings is GS1QRSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as GS1QRSettings).Clone() as GS1QRSettings;
				}
				else if (this.TwoDimensionCodeSettings is RMQRSettings)
				{
					oResult.m_oTwoDimensionCodeSettings = (this.TwoDimensionCodeSettings as RMQRSettings).Clone() as RMQRSettings;
				}
				else
				{
					oResult.m_oTwoDimensionCodeSettings = null;
				}
			}
			catch (System.Exception)
			{
				throw new System.Exception();
			}

			return oResult;
		} // end of Clone()

		/// <summary>
		/// ドット/ｍｍ値が変更したときに情報を変更する
		/// </summary>
		/// <param name="nOldDpm">変更前のドット/ｍ</param>
		/// <param name="nNewDpm">変更後のドット/ｍｍ</param>
		/// <param name="oNewPrinterInfo">新しいプリンタ情報(デバイスが未変更で、モデルが変更された場合に対処する、通常はnull)</param>
		/// <param name="oDeviceType">プリントモード情報(デバイスが変更した場合に対処する、通常はnull)</param>
		public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
		{
			// Only delegates to the base class; no symbology settings are rescaled here.
			base.ExchangeDpm( nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType );
		} // end of ExchangeDpm()

		/// <summary>
		/// ユーザ変数情報を変更する
		/// </summary>
		/// <param name="oGlobalVariableNumber">変更前のグローバル変数番号</param>
		/// <param name="oLocalVariableNumber">変更後のローカル変数番号</param>
		public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
		{
			base.ImportVariable( oGlobalVariableNumber, oLocalVariableNumber );

			// When this object uses exactly the global variable being imported, it switches to
			// Local and stores a clone of the local number, so later changes to the caller's
			// object do not reach it. The reference is set before the number, and each raises its
			// own notification.
			if (( this.VariableReference == EnumVariableReference.Global ) &&
				( this.VariableNumber.Equals( oGlobalVariableNumber ) ))
			{
				this.VariableReference = EnumVariableReference.Local;
				this.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
			} // end of if
		} // end of ImportVariable()

		/// <summary>
		/// ユーザ変数情報を変更する
		/// </summary>
		/// <param name="oLocalVariableNumber">変更前のローカル変数番号</param>
		/// <param name="oGlobalVariableNumber">変更後のグローバル変数番号</param>
		public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
		{
			base.ExportVariable( oLocalVariableNumber, oGlobalVariableNumber );

			// Mirrors ImportVariable, but the global number is stored as passed, not cloned, so
			// this object and the caller hold the same instance.
			if ( ( this.VariableReference == EnumVariableReference.Local ) &&
				( this.VariableNumber.Equals( oLocalVariableNumber ) ) )
			{
				this.VariableReference = EnumVariableReference.Global;
				this.VariableNumber = oGlobalVariableNumber;
			} // end of if
		} // end of ExportVariable()

		/// <summary>
		/// 参照しているグローバル変数番号一覧を取得する
		/// </summary>
		/// <returns>グローバルユーザ変数番号一覧</returns>
		public override List<VariableNumber> GetGlobalVariableNumbers()
		{
			// Adds to the base list only for Variable content with a global reference and a
			// non-null, valid number; pasted content adds nothing.
			List<VariableNumber> oResult = base.GetGlobalVariableNumbers();
			if ( ( this.DataType == EnumDataType.Variable ) &&
				 ( this.VariableReference == EnumVariableReference.Global ) &&
				 ( this.VariableNumber != null ) &&
				 ( this.VariableNumber.IsValid ) )
			{
				oResult.Add( this.VariableNumber );
			} // end of if
			return oResult;
		} // end of GetGlobalVariableNumbers()

		/// <summary>
		/// 参照しているローカル変数番号一覧を取得する
		/// </summary>
		/// <returns>ローカルユーザ変数番号一覧</returns>
		public override List<VariableNumber> GetLocalVariableNumbers()
		{
			// Same filter as GetGlobalVariableNumbers, but for a valid local reference.
			List<VariableNumber> oResult = base.GetLocalVariableNumbers();
			if ( ( this.DataType == EnumDataType.Variable ) &&
				 ( this.VariableReference == EnumVariableReference.Local ) &&
				 ( this.VariableNumber != null ) &&
				 ( this.VariableNumber.IsValid ) )
			{
				oResult.Add( this.VariableNumber );
			} // end of if
			return oResult;
		} // end of GetLocalVariableNumbers()

		/// <summary>
		/// 付加情報(Prefix;Suffix)を取得する
		/// </summary>
		/// <param name="sVariablePrefix">バリアブル左に付加するデータ</param>
		/// <param name="sVariableSuffix">バリアブル右に付加するデータ</param>
		/// <returns>バリアブルとともに付加情報(Prefix;Suffix)が設定されているか</returns>
		public override bool GetVariableWithText(out string sVariablePrefix, out string sVariableSuffix)
		{
			// The base call gives both out parameters their values first. They are replaced by
			// this object's text only when HasVariableWithText is true.
			base.GetVariableWithText( out sVariablePrefix, out sVariableSuffix );
			if (this.HasVariableWithText)
			{
				sVariablePrefix = this.VariablePrefix;
				sVariableSuffix = this.VariableSuffix;
				return true;
			} // end of if
			return false;
		} // end of GetVariableWithText()

		/// <summary>
		/// バリアブル値が変更したことを設定する
		/// </summary>
		public override void VariableChanged()
		{
			base.VariableChanged();
			// A local reference whose variable no longer exists in the manager has its Number
			// reset to 0 on the held VariableNumber object. The notifications below then fire in
			// every case, so bound views refresh the number, name, reference and DataString even
			// when nothing changed.
			if ((this.VariableReference == EnumVariableReference.Local) && 
				 (!Manager.Variable.HasVariable( this.VariableNumber )))
			{
				this.VariableNumber.Number = 0;
			} // end of if
			this.NotifyPropertyChanged("VariableNumber");

			this.NotifyPropertyChanged("VariableName");
			this.NotifyPropertyChanged("VariableReference");

			this.NotifyPropertyChanged("DataString");
		} // end of VariableChanged()

		/// <summary>
		/// 印字履歴の取得用の印字文字列を取得する
		/// </summary>
		/// <param name="value">印字文字列</param>
		/// <param name="mlEncoding">エンコーディング情報</param>
		public string GetPrintHistoryValue( string value, MLEncoding mlEncoding )
		{
			// Encodes the value with the print command builder using the target encoding, then
			// decodes it back. The history string therefore shows what that encoding turns the
			// input into, not the raw input.
			byte[] byteValue = CommandBuilder.GetByteData( value, mlEncoding.Encoding, false );
			return mlEncoding.Encoding.GetString( byteValue );
		} // end of GetPrintHistoryValue()

		/// <summary>
		/// 描画エリアの形状を最適化する
		/// </summary>
		/// <param name="oPrinter">印字データを送信するプリンタオブジェクト</param>
		public override bool OptimizePrintAreaShapeSize(TELRIVIA.MLV5.Common.Printer.Printer oPrinter)
		{
			// プリンタ未選択時,印刷オブジェクトにnullの場合は処理をしない。
			try
			{
				// Only ArgumentNullException is turned into a false result; any other exception
				// from the base call propagates to the caller.
				base.OptimizePrintAreaShapeSize(oPrinter);
			}
			catch (ArgumentNullException)
			{
				// プリンタ未選択時の動き
				return false;
			}

			// GetSymbolData throws InvalidOperationException when CanPreview is false, and nothing
			// here catches it. If GetSymbol returns null, none of the branches below match, the
			// area keeps its size, and the method still returns true.
			byte[] symbolData = this.GetSymbolData();
			object symbol = this.GetSymbol( symbolData, oPrinter );
			if (symbol is QRSymbol)
			{
				// Modelは使用しなくなったのでここで初期化
				int nCellSize;
				int nCellCount;
				object settings = this.TwoDimensionCodeSettings;
				// The cell size and version come from whichever QR settings class is present. Any
				// other settings type falls back to cell size 1 and version 0.
				if (settings is QRModelOneSettings)
				{
					nCellSize = (settings as QRModelOneSettings).CellSize;
					nCellCount = (int)(settings as QRModelOneSettings).Version;
				}
				else if (settings is QRModelTwoSettings)
				{
					nCellSize = (settings as QRModelTwoSettings).CellSize;
					nCellCount = (int)(settings as QRModelTwoSettings).Version;
				}
				else if (settings is MicroQRSettings)
				{
					nCellSize = (settings as MicroQRSettings).CellSize;
					nCellCount = (int)(settings as MicroQRSettings).Version;
				}
				else if (settings is SecurityQRSettings)
				{
					nCellSize = (settings as SecurityQRSettings).CellSize;
					nCellCount = (int)(settings as SecurityQRSettings).Version;
				}
				else if (settings is GS1QRSettings)
				{
					nCellSize = (settings as GS1QRSettings).CellSize;
					nCellCount = (int)(settings as GS1QRSettings).Version;
				}
				else if (settings is RMQRSettings)
				{
					nCellSize = (settings as RMQRSettings).CellSize;
					nCellCount = (int)(settings as RMQRSettings).Version;
				}
				else
				{
					nCellSize = 1;
					nCellCount = 0;
				}

				Size oQRCode = (symbol as QRSymbol).GetDrawingSize(nCellSize, nCellCount);
				// The size is applied per axis and only when that axis is positive and different.
				// A 0×0 result is empty and changes nothing, while a 120×0 result updates only the
				// width.
				if (!oQRCode.IsEmpty)
				{
					if (oQRCode.Width > 0)
					{
						if (AreaShapeWidth != oQRCode.Width) AreaShapeWidth = oQRCode.Width;
					}
					if (oQRCode.Height > 0)
					{
						if (AreaShapeHeight != oQRCode.Height) AreaShapeHeight = oQRCode.Height;
					}
				}
			}
			else if (symbol is Pdf417Symbol)
			{
				// Modelは使用しなくなったのでここで初期化
				int nModuleWidth;
				int nModulePitch;
				object settings = this.TwoDimensionCodeSettings;
				// PDF417 and MicroPDF use their minimum module width and pitch. Any other settings
				// type falls back to 1 and 1.
				if (settings is PDF417Settings)
				{
					PDF417Settings oSettings = (PDF417Settings)settings;
					nModuleWidth = oSettings.MinModuleWidth;
					nModulePitch = oSettings.MinModulePitch;
				}
				else if (settings is MicroPDFSettings)
				{
					MicroPDFSettings oSettings = (MicroPDFSettings)settings;
					nModuleWidth = oSettings.MinModuleWidth;
					nModulePitch = oSettings.MinModulePitch;
				}
				else
				{
					nModuleWidth = 1;
					nModulePitch = 1;
				}

				Size oQRPDF417 = (symbol as Pdf417Symbol).GetDrawingSize(nModuleWidth, nModulePitch);
				if (!oQRPDF417.IsEmpty)
				{
					if (oQRPDF417.Width > 0)
					{
						if (AreaShapeWidth != oQRPDF417.Width) AreaShapeWidth = oQRPDF417.Width;
					}
					if (oQRPDF417.Height > 0)
					{
						if (AreaShapeHeight != oQRPDF417.Height) AreaShapeHeight = oQRPDF417.Height;
					}
				}
			}
			else if (symbol is DataMatrixSymbol)
			{
				int nCellSizeH;
				int nCellSizeV;
				object settings = this.TwoDimensionCodeSettings;
				// Both cell sizes are read through the shared BaseDataMatrixSettings type;
				// anything that is not one falls back to 1×1.
				BaseDataMatrixSettings oBaseDataMatrixSettings = settings as BaseDataMatrixSettings;
				if (oBaseDataMatrixSettings == null)
				{
					// Modelは使用しなくなったのでここで初期化
					nCellSizeH = 1;
					nCellSizeV = 1;
				}
				else
				{
					nCellSizeH = oBaseDataMatrixSettings.CellSizeH;
					nCellSizeV = oBaseDataMatrixSettings.CellSizeV;
				}

				Size oDataMatrix = (symbol as DataMatrixSymbol).GetDrawingSize(nCellSizeH, nCellSizeV);
				if (!oDataMatrix.IsEmpty)
				{
					if (oDataMatrix.Width > 0)
					{
						if (AreaShapeWidth != oDataMatrix.Width) AreaShapeWidth = oDataMatrix.Width;
					}
					if (oDataMatrix.Height > 0)
					{
						if (AreaShapeHeight != oDataMatrix.Height) AreaShapeHeight = oDataMatrix.Height;
					}
				}
			}
			else if (symbol is MaxiSymbol)
			{
				// MaxiCode's drawing size needs no settings. It is then scaled from 8 dpm to the
				// device's dpm. The positivity checks use the unscaled size, but the scaled value
				// is what gets stored. Example: 200×190 at 12 dpm becomes 300×285.
				Size siz = (symbol as MaxiSymbol).GetDrawingSize();
				if (!siz.IsEmpty)
				{
					Size dotSiz = new Size() { Width = siz.Width, Height = siz.Height };

					//横幅計算//
					int width = this.GetMaxiCodeWidth(dotSiz, oPrinter.PrinterInfo.Device.Dpm);
					if (siz.Width > 0)
					{
						if (AreaShapeWidth != width) AreaShapeWidth = width;
					}

					//高さ計算//
					int height = this.GetMaxiCodeHeight(dotSiz, oPrinter.PrinterInfo.Device.Dpm);
					if (siz.Height > 0)
					{
						if (AreaShapeHeight != height) AreaShapeHeight = height;
					}

				}
			}

			return true;
		} // end of OptimizePrintAreaShapeSize()

		#endregion // overrideメソッド

		#region パラメータ取得メソッド

		/// <summary>
		/// QRコードを作成するために必要なパラメータを取得
		/// </summary>
		public QRSymbol.SymbolTypes GetQRSymbolType()
		{
			QRSymbol.SymbolTypes eResult;

			// Only the six QR-family types map. Every other symbology throws
			// InvalidOperationException, which GetSymbol treats as the signal to try the next
			// family.
			switch (this.TwoDimensionCodeType)
			{
				case EnumSymbolTypes.QrCode_Model1:
					eResult = QRSymbol.SymbolTypes.QR1;
					break;
				case EnumSymbolTypes.QrCode_Model2:
					eResult = QRSymbol.SymbolTypes.QR2;
					break;
				case EnumSymbolTypes.MicroQr:
					eResult = QRSymbol.SymbolTypes.MicroQR;
					break;
				case EnumSymbolTypes.SecurityQr:
					eResult = QRSymbol.SymbolTypes.SecurityQR;
					break;
				case EnumSymbolTypes.Gs1_QrCode:
					eResult = QRSymbol.SymbolTypes.GS1QR;
					break;
				case EnumSymbolTypes.RmQr:
					eResult = QRSymbol.SymbolTypes.RMQR;
					break;
				default:
					throw new InvalidOperationException();
			} // end of switch

			return eResult;
		} // end of GetQRSymbolType()

		/// <summary>
		/// QRコードを作成するために必要なパラメータを取得
		/// </summary>
		public QRSymbol.ErrorCorrectionLevelTypes GetQRErrorCorrectionLevel()
		{
			QRSymbol.ErrorCorrectionLevelTypes eResult;

			object settings = this.TwoDimensionCodeSettings;
			// BaseQRModelSettings and SecurityQRSettings share the four-level enum. MicroQR offers
			// L, M and Q, and rMQR only M and H, each through its own enum. Any level outside
			// those sets, and any non-QR settings object, throws.
			if (settings is BaseQRModelSettings || settings is SecurityQRSettings)
			{
				EnumErrorCorrectionLevel eLevel;
				if (settings is BaseQRModelSettings)
				{
					eLevel = (settings as BaseQRModelSettings).ErrorCorrectionLevel;
				}
				else if (settings is SecurityQRSettings)
				{
					eLevel = (settings as SecurityQRSettings).ErrorCorrectionLevel;
				}
				else
				{
					throw new InvalidOperationException();
				}
				switch (eLevel)
				{
					case EnumErrorCorrectionLevel.L_7:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.L7;
						break;
					case EnumErrorCorrectionLevel.M_15:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.M15;
						break;
					case EnumErrorCorrectionLevel.Q_25:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.Q25;
						break;
					case EnumErrorCorrectionLevel.H_30:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.H30;
						break;
					default:
						throw new InvalidOperationException();
				} // end of switch
			}
			else if (settings is MicroQRSettings)
			{
				switch ((settings as MicroQRSettings).ErrorCorrectionLevel)
				{
					case EnumMicroQRErrorCorrectionLevel.L_7:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.L7;
						break;
					case EnumMicroQRErrorCorrectionLevel.M_15:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.M15;
						break;
					case EnumMicroQRErrorCorrectionLevel.Q_25:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.Q25;
						break;
					default:
						throw new InvalidOperationException();
				} // end of switch
			}
			else if (settings is RMQRSettings)
			{
				switch ((settings as RMQRSettings).ErrorCorrectionLevel)
				{
					case EnumRMQRErrorCorrectionLevel.M_15:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.M15;
						break;
					case EnumRMQRErrorCorrectionLevel.H_30:
						eResult = QRSymbol.ErrorCorrectionLevelTypes.H30;
						break;
					default:
						throw new InvalidOperationException();
				} // end of switch
			}
			else
			{
				throw new InvalidOperationException();
			}

			return eResult;
		} // end of GetQRErrorCorrectionLevel()

		/// <summary>
		/// QRコードを作成するために必要なパラメータを取得
		/// </summary>
		public QRSymbol.ModeTypes GetQRMode()
		{
			EnumInputMode eInputMode;
			QRSymbol.ModeTypes eResult;

			object settings = this.TwoDimensionCodeSettings;
			// All four QR settings kinds share EnumInputMode, so one switch below maps whichever
			// of them is present.
			if (settings is BaseQRModelSettings)
			{
				eInputMode = (settings as BaseQRModelSettings).InputMode;
			}
			else if (settings is SecurityQRSettings)
			{
				eInputMode = (settings as SecurityQRSettings).InputMode;
			}
			else if (settings is MicroQRSettings)
			{
				eInputMode = (settings as MicroQRSettings).InputMode;
			}
			else if (settings is RMQRSettings)
			{
				eInputMode = (settings as RMQRSettings).InputMode;
			}
			else
			{
				throw new InvalidOperationException();
			}

			switch (eInputMode)
			{
				case EnumInputMode.Auto:
					eResult = QRSymbol.ModeTypes.Auto;
					break;
				case EnumInputMode.Numeric:
					eResult = QRSymbol.ModeTypes.Numeric;
					break;
				case EnumInputMode.AlphaNumeric:
					eResult = QRSymbol.ModeTypes.AlphaNumeric;
					break;
				case EnumInputMode.Multibyte:
					eResult = QRSymbol.ModeTypes.Multibyte;
					break;
				case EnumInputMode.Binary:
					eResult = QRSymbol.ModeTypes.Binary;
					break;
				default:
					throw new InvalidOperationException();
			} // end of switch

			return eResult;
		} // end of GetQRMode

		/// <summary>
		/// rMQRコードの指定可能な最大行数を取得
		/// </summary>
		public int GetRowFixed()
		{
			// 7 is returned for any settings object that is not RMQRSettings. GetSymbol passes
			// this value to every QRSymbol it builds, whatever the QR type.
			int rowFixed = 7;
			var settings = this.TwoDimensionCodeSettings;
			if (settings is RMQRSettings)
			{
				rowFixed = (settings as RMQRSettings).RowFixed;
			}

			return rowFixed;
		} // end of GetRowFixed

		/// <summary>
		/// PDF417コードを作成するために必要なパラメータを取得
		/// </summary>
		public Pdf417Symbol.SymbolTypes GetPdf417SymbolType()
		{
			Pdf417Symbol.SymbolTypes eResult;

			// Only Pdf417 and MicroPdf map; other types throw so that GetSymbol moves on to the
			// next family.
			switch (this.TwoDimensionCodeType)
			{
				case EnumSymbolTypes.Pdf417:
					eResult = Pdf417Symbol.SymbolTypes.Pdf417;
					break;
				case EnumSymbolTypes.MicroPdf:
					eResult = Pdf417Symbol.SymbolTypes.MicroPdf417;
					break;
				default:
					throw new InvalidOperationException();
			} // end of switch

			return eResult;
		} // end of GetPdf417SymbolType()

		/// <summary>
		/// PDF417コードを作成するために必要なパラメータを取得
		/// </summary>
		public int GetPdf417SecurityLevel(Object twoDimensionCodeSettings)
		{
			int nResult;
			// The PDF417 helpers take the settings as a parameter instead of reading the property,
			// so GetSymbol can pass default settings when bDefaultSymbolData is true. MicroPDF
			// gives security level 0 here.
			if (twoDimensionCodeSettings is PDF417Settings)
			{
				nResult = (twoDimensionCodeSettings as PDF417Settings).SecurityLevel;
			}
			else if (twoDimensionCodeSettings is MicroPDFSettings)
			{
				nResult = 0;
			}
			else
			{
				throw new InvalidOperationException();
			}
			return nResult;
		} // end of GetPdf417SecurityLevel()

		/// <summary>
		/// PDF417コードを作成するために必要なパラメータを取得
		/// </summary>
		public int GetPdf417DataCodeWord(Object twoDimensionCodeSettings)
		{
			int nResult;
			if (twoDimensionCodeSettings is PDF417Settings)
			{
				PDF417Settings oPdf417Settings = twoDimensionCodeSettings as PDF417Settings;
				// PDF417 sends 0 when the data code word count is automatic, while MicroPDF always
				// sends its stored value.
				if (oPdf417Settings.IsAutoDataCodeWord)
				{
					nResult = 0;
				}
				else
				{
					nResult = oPdf417Settings.DataCodeWord;
				}
			}
			else if (twoDimensionCodeSettings is MicroPDFSettings)
			{
				nResult = (twoDimensionCodeSettings as MicroPDFSettings).DataCodeWord;
			}
			else
			{
				throw new InvalidOperationException();
			}
			return nResult;
		} // end of GetPdf417DataCodeWord()

		/// <summary>
		/// PDF417コードを作成するために必要なパラメータを取得
		/// </summary>
		public int GetPdf417SymbolLineCount(Object twoDimensionCodeSettings)
		{
			int nResult;
			if (twoDimensionCodeSettings is PDF417Settings)
			{
				PDF417Settings oPdf417Settings = (PDF417Settings)twoDimensionCodeSettings;
				// Same rule as the data code words: an automatic line count for PDF417 is sent as
				// 0, and MicroPDF passes its stored count.
				if (oPdf417Settings.IsAutoSymbolLineCount)
				{
					nResult = 0;
				}
				else
				{
					nResult = oPdf417Settings.SymbolLineCount;
				}
			}
			else if (twoDimensionCodeSettings is MicroPDFSettings)
			{
				nResult = (twoDimensionCodeSettings as MicroPDFSettings).SymbolLineCount;
			}
			else
			{
				throw new InvalidOperationException();
			}
			return nResult;
		} // end of GetPdf417SymbolLineCount()

		/// <summary>
		/// PDF417コードを作成するために必要なパラメータを取得
		/// </summary>
		public bool GetPdf417Reduced(Object twoDimensionCodeSettings)
		{
			bool bResult;
			if (twoDimensionCodeSettings is PDF417Settings)
			{
				// For PDF417 the truncation-print flag becomes the reduced option; MicroPDF always
				// gives false.
				bResult = (twoDimensionCodeSettings as PDF417Settings).IsTruncationPrint;
			}
			else if (twoDimensionCodeSettings is MicroPDFSettings)
			{
				bResult = false;
			}
			else
			{
				throw new InvalidOperationException();
			}
			return bResult;
		} // end of GetPdf417Reduced()

		/// <summary>
		/// PDF417コードを作成するために必要なパラメータを取得
		/// </summary>
		public bool GetPdf417BinaryMode(Object twoDimensionCodeSettings)
		{
			bool bResult;
			// PDF417 always gives false; MicroPDF gives true only when its Mode is Binary.
			if (twoDimensionCodeSettings is PDF417Settings)
			{
				bResult = false;
			}
			else if (twoDimensionCodeSettings is MicroPDFSettings)
			{
				bResult = (twoDimensionCodeSettings as MicroPDFSettings).Mode == EnumMicroPDFMode.Binary;
			}
			else
			{
				throw new InvalidOperationException();
			}
			return bResult;
		} // end of GetPdf417BinaryMode

		/// <summary>
		/// データマトリックスコードを作成するために必要なパラメータを取得
		/// </summary>
		public DataMatrixSymbol.SymbolTypes GetDataMatrixSymbolType()
		{
			DataMatrixSymbol.SymbolTypes eResult;

			// Only DataMatrix and Gs1_DataMatrix map; any other type throws so GetSymbol
			// continues.
			switch (this.TwoDimensionCodeType)
			{
				case EnumSymbolTypes.DataMatrix:
					eResult = DataMatrixSymbol.SymbolTypes.DataMatrixECC200;
					break;
				case EnumSymbolTypes.Gs1_DataMatrix:
					eResult = DataMatrixSymbol.SymbolTypes.GS1DataMatrix;
					break;
				default:
					throw new InvalidOperationException();
			} // end of switch

			return eResult;
		} // end of GetDataMatrixSymbolType()

		/// <summary>
		/// Maxiコードを作成するために必要なパラメータを取得
		/// </summary>
		public MaxiSymbol.ModeTypes GetMaxiMode()
		{
			MaxiSymbol.ModeTypes eResult;

			// The mode always comes from this object's own settings, before GetSymbol looks at
			// bDefaultSymbolData. So non-MaxiCode settings throw here even when default settings
			// would be used.
			var settings = this.TwoDimensionCodeSettings as MAXICodeSettings;
			if (settings == null)
			{
				throw new InvalidOperationException();
			}
			switch (settings.Mode)
			{
				case EnumMAXICodeMode.Delivery_Numeric:
					eResult = MaxiSymbol.ModeTypes.DeliveryNumeric;
					break;
				case EnumMAXICodeMode.Delivery_AlphaNumeric:
					eResult = MaxiSymbol.ModeTypes.DeliveryAlphaNumeric;
					break;
				case EnumMAXICodeMode.Standard:
					eResult = MaxiSymbol.ModeTypes.Standard;
					break;
				case EnumMAXICodeMode.Reader:
					eResult = MaxiSymbol.ModeTypes.Reader;
					break;
				default:
					throw new InvalidOperationException();
			} // end of switch

			return eResult;
		} // end of GetMaxiMode()

		/// <summary>
		/// Maxiコードを横幅を取得
		/// </summary>
		public int GetMaxiCodeWidth(Size oMaxiCodeDefaultSize, double nDpm)
		{
			int width = 0;
			// Scales by nDpm/8 and the int cast truncates: a width of 101 at 12 dpm gives 151.5,
			// stored as 151. A width that is not positive gives 0. The divisor 8 equals
			// Const.MaxiCode.DrawingDefaultDpm.
			if (oMaxiCodeDefaultSize.Width > 0)
			{
				//base50の設定に合わせた
				width = (int)(oMaxiCodeDefaultSize.Width * (nDpm / 8));
			}
			return width;
		}

		/// <summary>
		/// Maxiコードを高さを取得
		/// </summary>
		public int GetMaxiCodeHeight(Size oMaxiCodeDefaultSize, double nDpm)
		{
			int height = 0;
			// Same scaling as GetMaxiCodeWidth: a height of 95 at 12 dpm gives 142.5, stored as
			// 142.
			if (oMaxiCodeDefaultSize.Height > 0)
			{
				//base50の設定に合わせた
				height = (int)(oMaxiCodeDefaultSize.Height * (nDpm / 8));
			}
			return height;
		}
		

		#endregion // パラメータ取得メソッド

		#region Private処理

		/// <summary>
		/// QRコードを生成するための文字列を取得
		/// </summary>
		private byte[] GetSymbolData()
		{
			byte[] data;
			// Preview bytes are produced only when CanPreview is true. Otherwise this throws
			// InvalidOperationException, which OptimizePrintAreaShapeSize lets through.
			if (CanPreview)
			{
				data = this.GetPreviewDataByte(false);
				return data;
			}
			else
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// QRコードのインスタンスを取得していいのか確認してインスタンスを格納して返す
		/// </summary>
		/// <param name="data">2次元コードの印字データ</param>
		/// <param name="oPrinter">バーコードパラメータを取得するプリンタ情報</param>
		/// <param name="bDefaultSymbolData">初期化のダミーデータで使用する場合はture、通常だはfalse</param>
		public object GetSymbol(byte[] data, TELRIVIA.MLV5.Common.Printer.Printer oPrinter, bool bDefaultSymbolData = false)
		{
			// プリンタのエンコードを取得
			Encoding oCurrentEncoding;
			object symbol = null;
			try
			{
				// Starts from the printer's code page. For QR settings, a DataEncoding of UTF8,
				// IBM00858 or ShiftJIS overrides it, and any other value keeps the printer
				// encoding. Any exception in this block, including a null printer or an unknown
				// code page, falls back to Encoding.Default.
				oCurrentEncoding = Encoding.GetEncoding(oPrinter.BasicInfo.Codepage);
				BaseQRSettings oQRSettings = this.TwoDimensionCodeSettings as BaseQRSettings;
				if (oQRSettings != null)
				{
					// プリンタのエンコードを取得した場合、設定画面のエンコードの情報を上書きする
					switch (oQRSettings.DataEncoding)
					{
						case EnumDataEncoding.UTF8:
							oCurrentEncoding = Encoding.UTF8;
							break;
						case EnumDataEncoding.IBM00858:
							oCurrentEncoding = Encoding.GetEncoding("IBM00858");
							break;
						case EnumDataEncoding.ShiftJIS:
							oCurrentEncoding = Encoding.GetEncoding("shift_jis");
							break;
					}
				}
			}
			catch
			{
				// プリンタからのエンコードの取得に失敗した場合はデフォルトのエンコードを使用する
				oCurrentEncoding = Encoding.Default;
			}

			// QRコードの削減タイプを取得
			if (symbol == null)
			{
				// Each family block runs only if no earlier block built a symbol. Its helpers
				// throw InvalidOperationException when the type or settings belong to another
				// family, and the empty catch moves on. Other exception types are not caught and
				// leave GetSymbol.
				try
				{
					QRSymbol.SymbolTypes symbolType = this.GetQRSymbolType();
					QRSymbol.ErrorCorrectionLevelTypes errorCorrectionLevel = this.GetQRErrorCorrectionLevel();
					QRSymbol.ModeTypes mode = this.GetQRMode();
					int irowFixed = this.GetRowFixed();

					// セキュリティQRは実際のQRコードに暗号化データを付与する形で表現する
					if (symbolType == QRSymbol.SymbolTypes.SecurityQR)
					{
						symbolType = QRSymbol.SymbolTypes.QR2;
					}

					if (symbolType == QRSymbol.SymbolTypes.SecurityQR)
					{
						SecurityQRSettings oSecurityQRSettings = null;
						if (bDefaultSymbolData == true)
						{
							oSecurityQRSettings = SecurityQRSettings.GetDefaultData(oPrinter.PrinterInfo.Device.Dpm);
						}
						else
						{
							oSecurityQRSettings = this.TwoDimensionCodeSettings as SecurityQRSettings;
						}

						if (oSecurityQRSettings == null)
						{
							throw new InvalidOperationException();
						}
						byte[] encryptionKey = oCurrentEncoding.GetBytes(oSecurityQRSettings.EncryptionKey);

						// セパレータ文字が設定されている場合は控除ゾーンと使用有効ゾーンに分割する
						string separatorSymbol = oSecurityQRSettings.SeparatorSymbol;
						string printData = oCurrentEncoding.GetString(data);
						int nSymbolIndex = printData.IndexOf(separatorSymbol);
						if (nSymbolIndex >= 0)
						{
							string iDeductionZone = printData.Substring(0, nSymbolIndex);
							byte[] deductionData = oCurrentEncoding.GetBytes(iDeductionZone);

							if ((nSymbolIndex + 1) < data.Length)
							{
								string iUseValidZon = printData.Substring(nSymbolIndex + 1);
								byte[] useValidZoneData = oCurrentEncoding.GetBytes(iUseValidZon);

								data = useValidZoneData;
							}
							else
							{
								data = new byte[] { };
							}

							symbol = new QRSymbol(symbolType, errorCorrectionLevel, mode, data, encryptionKey,
												  deductionData, irowFixed);
						}
						else
						{
							symbol = new QRSymbol(symbolType, errorCorrectionLevel, mode, data, encryptionKey, new byte[] { }, irowFixed);
						}
					}
					else
					{
						// A plain QR symbol gets no encryption key and no deduction data. Error
						// level and mode come from this object's settings whatever
						// bDefaultSymbolData says.
						symbol = new QRSymbol(symbolType, errorCorrectionLevel, mode, data, null, null, irowFixed);
					}
				}
				catch (InvalidOperationException)
				{
				}
			}

			// PDF417コードの削減タイプを取得
			if (symbol == null)
			{
				try
				{
					// バーコードのパラメータを取得
					Pdf417Symbol.SymbolTypes symbolType = this.GetPdf417SymbolType();
					object twoDimensionCodeSettings = null;
					// With bDefaultSymbolData the symbol type still comes from this object, but
					// the options come from fresh default settings for that type. The builder then
					// works even when this object's settings belong to another family.
					if (bDefaultSymbolData == true)
					{
						switch (symbolType)
						{
							case Pdf417Symbol.SymbolTypes.Pdf417:
								// Both PDF417 symbol types have a case here, so
								// twoDimensionCodeSettings is always set when default data is
								// requested.
								twoDimensionCodeSettings = PDF417Settings.GetDefaultData();
								break;
							case Pdf417Symbol.SymbolTypes.MicroPdf417:
								twoDimensionCodeSettings = MicroPDFSettings.GetDefaultData();
								break;
						}
					}
					else
					{
						twoDimensionCodeSettings = this.TwoDimensionCodeSettings;
					}
					int securityLevel = this.GetPdf417SecurityLevel(twoDimensionCodeSettings);
					int dataCodeWord = this.GetPdf417DataCodeWord(twoDimensionCodeSettings);
					int symbolLineCount = this.GetPdf417SymbolLineCount(twoDimensionCodeSettings);
					bool bReduced = this.GetPdf417Reduced(twoDimensionCodeSettings);
					bool bBinaryMode = this.GetPdf417BinaryMode(twoDimensionCodeSettings);

					// バーコードのインスタンスを生成
					symbol = new Pdf417Symbol(symbolType, securityLevel, dataCodeWord, symbolLineCount, bReduced, bBinaryMode,
											data);
				}
				catch (InvalidOperationException)
				{
				}
			}

			//データマトリックス
			if (symbol == null)
			{
				try
				{
					// バーコードのパラメータを取得
					DataMatrixSymbol.SymbolTypes symbolType = this.GetDataMatrixSymbolType();

					BaseDataMatrixSettings oSettings = null;
					if (bDefaultSymbolData == true)
					{
						// The default Data Matrix settings come from the shared base type for both
						// ECC200 and GS1 Data Matrix.
						oSettings = BaseDataMatrixSettings.GetDefaultData();
					}
					else
					{
						oSettings = this.TwoDimensionCodeSettings as BaseDataMatrixSettings;
					}
					if (oSettings == null)
					{
						throw new InvalidOperationException();
					}

					// バーコードのインスタンスを生成
					symbol = new DataMatrixSymbol(symbolType, oSettings.CellParLine, oSettings.LineCount, data,
												  oSettings.AutoNullCount);
				}
				catch (InvalidOperationException)
				{
				}
			}

			//マキシコード
			if (symbol == null)
			{
				try
				{
					MaxiSymbol.ModeTypes mode = this.GetMaxiMode();

					MAXICodeSettings settings = null;
					if (bDefaultSymbolData == true)
					{
						settings = MAXICodeSettings.GetDefaultData();
					}
					else
					{
						settings = this.TwoDimensionCodeSettings as MAXICodeSettings;
					}
					if (settings == null)
					{
						throw new System.InvalidOperationException();
					}
					// The post code is converted with the encoding chosen at the top; the service
					// class and country code are passed through unchanged.
					byte[] postCode = oCurrentEncoding.GetBytes(settings.PostCode);

					// バーコードのインスタンスを生成
					symbol = new MaxiSymbol(mode, postCode, settings.ServiceClass, settings.CountryCode, data);
				}
				catch (InvalidOperationException)
				{ 
				}
			}

			// null means no family matched the current type and settings; callers such as
			// OptimizePrintAreaShapeSize then skip resizing.
			return symbol;
		} // end of GetSymbol()

		#endregion // Private処理
	} // end of public class TwoDimensionCode
} // end of namespace TELRIVIA.MLV5.Common.Design.Data
