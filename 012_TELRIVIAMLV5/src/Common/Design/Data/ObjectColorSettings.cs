/*
 * Holds a layout object's color either as a fixed color or as a value taken from a variable, and
 * works out which color actually prints. The fixed color lives in one MLColor field reached
 * through two properties: Color converts it to and from a WPF Color, and ColorSerialize exposes
 * the MLColor itself as the XML element named Color. When IsVariable is set and VariableValue
 * holds text, PrintColor tries to parse that text as a color and otherwise falls back to the fixed
 * color. Clone deep-copies the MLColor and the VariableNumber.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;


namespace TELRIVIA.MLV5.Common.Design.Data{
	/// <summary>
	/// カラーオブジェクトのカラー設定
	/// </summary>
	[Serializable]
	public class ObjectColorSettings : MLDataBase{
		/// <summary>
		/// フォントカラー設定
		/// </summary>
		MLColor m_oColor;
		/// <summary>
		/// 変数かどうか
		/// </summary>
		bool m_bIsVariable;
		/// <summary>
		/// データの種類
		/// </summary>
		EnumDataType m_eDataType;
		/// <summary>
		/// 変数値を使用した文字列
		/// </summary>
		string m_sVariableValue;
		/// <summary>
		/// 変数参照
		/// </summary>
		Variable.EnumVariableReference m_eVariableReference;
		/// <summary>
		/// 変数番号
		/// </summary>
		VariableNumber m_oVariableNumber;

		/// <summary>
		/// データの種類
		/// </summary>
		public EnumDataType DataType {
			get { return m_eDataType; }
			set {
				if (value != m_eDataType) {
					this.m_eDataType = value;
					this.NotifyPropertyChanged("DataType");
				}
			}
		}
		/// <summary>
		/// 変数番号
		/// </summary>
		public VariableNumber VariableNumber {
			get { return m_oVariableNumber; }
			set {
				if (value != this.m_oVariableNumber) {
					this.m_oVariableNumber = value;
					this.NotifyPropertyChanged("VariableNumber");
					// VariableName is computed from the number, so it is announced as changed too,
					// letting bound views read it again.
					this.NotifyPropertyChanged("VariableName");
				}
			}
		}
		/// <summary>
		/// 変数名
		/// </summary>
		[XmlIgnore]
		public string VariableName {
			get {
				String sVarName;
				// The name is looked up through Manager.Variable on every read; it is not cached
				// and is not written to XML.
				Manager.Variable.GetVariableName(this.VariableNumber, out sVarName);
				return sVarName;
			}
		}
		/// <summary>
		/// フォントカラー設定
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public System.Windows.Media.Color Color{
			// Reads go through m_oColor, so it must first be set by a color-taking constructor or
			// through ColorSerialize.
			get{ return m_oColor.GetColor(); }
			set{
				if(m_oColor.GetColor() != value){
					this.m_oColor = new MLColor(value);
				}
				// Unlike most setters here, this one raises the notification even when the color
				// was equal and left unchanged; the IsVariable setter does the same.
				this.NotifyPropertyChanged("Color");
			}
		}

		/// <summary>
		/// 文字列の色シリアライズ用
		/// </summary>
		[XmlElement(ElementName = "Color")]
		public MLColor ColorSerialize {
			get { return this.m_oColor; }
			set {
				// The field is replaced without any PropertyChanged event, unlike the Color
				// setter.
				if (this.m_oColor != value) {
					this.m_oColor = value;
				}
			}
		}

		/// <summary>
		/// 印刷色(変数である場合は変数入力値)
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Color PrintColor {
			get { return this.GetPrintColor(); }
		}

		/// <summary>
		/// 変数かどうか
		/// </summary>
		public bool IsVariable{
			get{ return m_bIsVariable; }
			set{
				if (this.m_bIsVariable != value) {
					this.m_bIsVariable = value;
				}
				NotifyPropertyChanged("IsVariable");
			}
		}

		/// <summary>
		/// 変数参照(ラベルの種類)
		/// </summary>
		public Variable.EnumVariableReference VariableReference {
			get { return m_eVariableReference; }
			set {
				if (value != this.m_eVariableReference) {
					this.m_eVariableReference = value;
					this.NotifyPropertyChanged("VariableReference");
				}
			}
		}

		/// <summary>
		/// 変数値を使用した文字列
		/// </summary>
		[XmlIgnore]
		public string VariableValue {
			get { return m_sVariableValue; }
			set {
				if (value != this.m_sVariableValue) {
					this.m_sVariableValue = value;
					this.NotifyPropertyChanged("VariableValue");
				}
			}
		}

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public ObjectColorSettings() {

		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="oColor">フォントカラー設定</param>
		public ObjectColorSettings(System.Windows.Media.Color oColor){
			m_oColor = new MLColor(oColor);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="oColor">カラー設定</param>
		/// <param name="bIsVariable">変数かどうか</param>
		/// <param name="oDataType">データの種類</param>
		public ObjectColorSettings(System.Windows.Media.Color oColor, bool bIsVariable, EnumDataType oDataType) {
			m_oColor = new MLColor(oColor);
			m_bIsVariable = bIsVariable;
			m_eDataType = oDataType;
			// Only this constructor creates a VariableNumber; the other constructors leave it
			// null, and Clone handles that case.
			m_oVariableNumber = new VariableNumber();
		}

		/// <summary>
		/// 全プロパティのコピーを行う
		/// </summary>
		/// <returns>コピー値</returns>
		public override object Clone() {
			ObjectColorSettings oClone = new ObjectColorSettings();
			// The color and the variable number are copied through their own Clone methods, so the
			// copy shares neither object with the source.
			if (this.ColorSerialize != null) {
				oClone.ColorSerialize = this.ColorSerialize.Clone() as MLColor;
			}
			else {
				oClone.ColorSerialize = null;
			}
			oClone.m_bIsVariable = this.IsVariable;
			oClone.m_eDataType = this.DataType;
			oClone.m_eVariableReference = this.VariableReference;
			if (this.VariableNumber != null) {
				oClone.m_oVariableNumber = this.VariableNumber.Clone() as VariableNumber;
			}
			else {
				oClone.m_oVariableNumber = null;
			}
			oClone.m_sVariableValue = this.VariableValue;
			return (oClone);
		}

		/// <summary>
		/// 実際印字に使用する印刷色を取得
		/// </summary>
		/// <returns>印刷色</returns>
		private System.Windows.Media.Color GetPrintColor() {
			// 元の色
			Object oPrintColor = this.Color;
			// 印字色が設定できたかどうか
			bool bIsSetPrintColor = false;
			// 色文字列変換
			System.Windows.Media.ColorConverter oColorConv = new ColorConverter();
			// 変数色設定かつ変数値が設定されている場合
			if (m_bIsVariable && (false == string.IsNullOrEmpty(m_sVariableValue))) {
				// #付の文字列を色に変換を試みる
				try {
					// Example: the value FF0000 becomes #FF0000 and parses as red. The value Red
					// becomes #Red and fails here, and the second attempt below then parses it as
					// a named color.
					oPrintColor = oColorConv.ConvertFromInvariantString("#" + m_sVariableValue);
					bIsSetPrintColor = true;
				}
				catch {
					bIsSetPrintColor = false;
				}
				// #付の文字列変換が失敗したか
				if (false == bIsSetPrintColor) {
					// #付の文字列が入ってないことを確認して
					// #付が無しの文字列の場合に色変換を試みる
					try {
						// Text that already contains # and failed above is not tried again, so a
						// value such as #XYZ keeps the fixed color.
						if (m_sVariableValue.Contains("#") == false){
							oPrintColor = oColorConv.ConvertFromInvariantString(m_sVariableValue);
						}
					}
					catch {
						// 変換失败
					}
				}
			}
			// Any failed conversion leaves the fixed Color read at the start, so a color is always
			// returned.
			return (Color)oPrintColor;
		}
	}
}
