/*
 * Holds a color printer's print settings: a driver name, a paper size code, a paper source code
 * and the orientation, each as a change-notifying property. All four setters follow one pattern: a
 * value equal to the current one is ignored, otherwise the field is stored and
 * NotifyPropertyChanged is raised with the matching name from the nested PropertyName constants.
 * Clone writes the four fields straight into a new instance, so the copy raises no change
 * notifications while it is filled.
 */
using System;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data{
	/// <summary>
	/// カラープリンタ印字設定
	/// </summary>
	[Serializable]
	public class ColorPrinterSettings : MLDataBase{
		/// <summary>
		/// PaperKind(紙サイズ)のCustom
		/// </summary>
		public const int CustomPaperKind = 999;

		/// <summary>
		/// 印刷ドライバー名(独自)
		/// </summary>
		private String m_sDriverName = String.Empty;
		/// <summary>
		/// PaperKind(紙サイズ)
		/// </summary>
		private int m_nPaperKind = CustomPaperKind;
		/// <summary>
		/// PaperSourceKind(給紙源)
		/// </summary>
		private int m_nPaperSourceKind = 256;
		/// <summary>
		/// 向き(横：true/縦：false)
		/// </summary>
		private bool m_bLandScape = false;

		/// <summary>
		/// 印刷ドライバー名(独自)
		/// </summary>
		public String DriverName{
			get{ return m_sDriverName; }
			set{
				// Because the values are compared first, assigning the same name twice raises no
				// notification; strings compare by value here.
				if(value != this.m_sDriverName){
					this.m_sDriverName = value;
					NotifyPropertyChanged(PropertyName.DriverName);
				}
			}
		}
		/// <summary>
		/// PaperKind(紙サイズ)
		/// </summary>
		public int PaperKind{
			get{ return m_nPaperKind; }
			set{
				// PaperKind starts at CustomPaperKind (999), and any int is accepted with no range
				// check.
				if(value != this.m_nPaperKind){
					this.m_nPaperKind = value;
					NotifyPropertyChanged(PropertyName.PaperKind);
				}
			}
		}
		/// <summary>
		/// PaperSourceKind(給紙源)
		/// </summary>
		public int PaperSourceKind{
			get{ return m_nPaperSourceKind; }
			set{
				if(value != this.m_nPaperSourceKind){
					this.m_nPaperSourceKind = value;
					NotifyPropertyChanged(PropertyName.PaperSourceKind);
				}
			}
		}
		/// <summary>
		/// 向き(横：true/縦：false)
		/// </summary>
		public bool LandScape{
			get{ return m_bLandScape; }
			set{
				if(value != this.m_bLandScape){
					this.m_bLandScape = value;
					NotifyPropertyChanged(PropertyName.LandScape);
				}
			}
		}

		/// <summary>
		/// クローン
		/// </summary>
		/// <returns>このインスタンスの複製</returns>
		public override object Clone() {
			ColorPrinterSettings oClone = new ColorPrinterSettings();
			// The fields are set directly rather than through the properties, so no
			// PropertyChanged event fires on the new object.
			oClone.m_sDriverName = this.DriverName;
			oClone.m_nPaperKind = this.PaperKind;
			oClone.m_nPaperSourceKind = this.PaperSourceKind;
			oClone.m_bLandScape = this.LandScape;

			return oClone;
		}

		/// <summary>
		/// プロパティ名称群
		/// </summary>
		public class PropertyName{
			/// <summary>印刷ドライバー名(独自)</summary>
			public const string DriverName = "DriverName";
			/// <summary>PaperKind(紙サイズ)</summary>
			public const string PaperKind = "PaperKind";
			/// <summary>PaperSourceKind(給紙源)</summary>
			public const string PaperSourceKind = "PaperSourceKind";
			/// <summary>向き(横：true/縦：false)</summary>
			public const string LandScape = "LandScape";
		}
	}
}
