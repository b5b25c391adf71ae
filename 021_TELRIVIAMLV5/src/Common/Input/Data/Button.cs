/*
 * Holds the settings of a button placed on an input form, and most setters raise a property-change
 * notification only when they receive a different value. Colors are kept as MLColor objects in
 * ForeColorSerialize and BackColorSerialize, which the XML serializer writes under the element
 * names ForeColor and BackColor, while the Color-typed ForeColor and BackColor properties convert
 * to and from them and are excluded from XML. Clone starts from the base copy, reassigns each
 * setting, and copies the font, image and color objects through their own Clone.
 * WindowsFontRecovery acts only when IsWindowsFontError reports an unusable font, and then
 * rewrites InputFontSettings.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Linq;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.ExternalData;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	[Serializable()]
	public class Button : InputObject
	{
		/// <summary>
		/// ボタンのオブジェクトを作成する時にオブジェクトの型を指定する。
		/// </summary>
		public Button()
		{
			// Stores the Button type in the inherited type field at construction; no setter in
			// this class changes it afterwards.
			this.m_eInputObjectType = EnumInputObjectType.Button;
		}

		/// <summary>
		/// プロパティ（Operation）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private EnumOperation m_eOperation = EnumOperation.Print;
		public EnumOperation Operation
		{
			get { return m_eOperation; }
			set
			{
				if (value != m_eOperation)
				{
					m_eOperation = value;
					NotifyPropertyChanged("Operation");
				}
			}
		}
		/// <summary>
		/// プロパティ（Content）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private string m_sContent = string.Empty;
		public string Content
		{
			get { return m_sContent; }
			set
			{
				if (value != m_sContent)
				{
					m_sContent = value;
					NotifyPropertyChanged("Content");
				}
			}
		}
		/// <summary>
		/// プロパティ（ForeColor）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		[XmlIgnore()]
		public Color ForeColor
		{
			// Reads through the serialized MLColor, so a new button returns black until a color is
			// set; there is no separate Color field.
			get { return m_oForeColorSerialize.GetColor(); }
			set
			{
				// Compares converted colors rather than MLColor references, so assigning an equal
				// color raises no notification and keeps the existing MLColor object.
				Color oOldValue = m_oForeColorSerialize.GetColor();

				if (value != oOldValue)
				{
					// Replaces the MLColor object instead of changing it, so a reference taken
					// earlier from ForeColorSerialize keeps the old color.
					m_oForeColorSerialize = new MLColor(value);
					NotifyPropertyChanged("ForeColor");
				}
			}
		}
		/// <summary>
		/// プロパティ（ApplicationName）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private string m_sApplicationName = string.Empty;
		public string ApplicationName
		{
			get { return m_sApplicationName; }
			set
			{
				if (value != m_sApplicationName)
				{
					m_sApplicationName = value;
					NotifyPropertyChanged("ApplicationName");
					// Also raises BindApplicationName, so anything bound to that name is told to
					// refresh whenever ApplicationName changes.
					NotifyPropertyChanged("BindApplicationName");
				}
			}
		}
		/// <summary>
		/// プロパティ（StartMethod）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private EnumStartMethod m_eStartMethod;
		public EnumStartMethod StartMethod
		{
			get { return m_eStartMethod; }
			set
			{
				if (value != m_eStartMethod)
				{
					m_eStartMethod = value;
					NotifyPropertyChanged("StartMethod");
				}
			}
		}
		/// <summary>
		/// プロパティ（DataClearTarget）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private EnumDataClearTarget m_eDataClearTarget;
		public EnumDataClearTarget DataClearTarget
		{
			get { return m_eDataClearTarget; }
			set
			{
				if (value != m_eDataClearTarget)
				{
					m_eDataClearTarget = value;
					NotifyPropertyChanged("DataClearTarget");
				}
			}
		}
		/// <summary>
		/// プロパティ（CommandArguments）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private string m_sCommandArguments = string.Empty;
		public string CommandArguments
		{
			get { return m_sCommandArguments; }
			set
			{
				if (value != m_sCommandArguments)
				{
					m_sCommandArguments = value;
					NotifyPropertyChanged("CommandArguments");
				}
			}
		}
		/// <summary>
		/// プロパティ（InputFontSettings）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private InputFontSettings m_oInputFontSettings = new InputFontSettings();
		public InputFontSettings InputFontSettings
		{
			get { return m_oInputFontSettings; }
			set
			{
				// Compares references, so a different InputFontSettings instance with equal
				// contents still replaces the field and raises the notification.
				if ((value != m_oInputFontSettings))
				{
					m_oInputFontSettings = value;
					NotifyPropertyChanged("InputFontSettings");
				}
			}
		}
		/// <summary>
		/// プロパティ（BackgroundType）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private EnumBackgroundType m_eBackgroundType;
		public EnumBackgroundType BackgroundType
		{
			get { return m_eBackgroundType; }
			set
			{
				if (value != m_eBackgroundType)
				{
					m_eBackgroundType = value;
					NotifyPropertyChanged("BackgroundType");
				}
			}
		}
		/// <summary>
		/// プロパティ（BackColor）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		[XmlIgnore()]
		public Color BackColor
		{
			// Reads through BackColorSerialize, whose initial value gives a new button a light
			// gray background.
			get { return m_oBackColorSerialize.GetColor(); }
			set
			{
				Color oOldValue = m_oBackColorSerialize.GetColor();

				if (value != oOldValue)
				{
					// As with ForeColor, a new MLColor replaces the old one only when the
					// converted color differs.
					m_oBackColorSerialize = new MLColor(value);
					NotifyPropertyChanged("BackColor");
				}
			}
		}
		/// <summary>
		/// プロパティ（ButtonImageSettings）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private ButtonImageSettings m_oButtonImageSettings = new ButtonImageSettings();
		public ButtonImageSettings ButtonImageSettings
		{
			get { return m_oButtonImageSettings; }
			set
			{
				if ((value != m_oButtonImageSettings))
				{
					m_oButtonImageSettings = value;
					NotifyPropertyChanged("ButtonImageSettings");
				}
			}
		}
		/// <summary>
		/// プロパティ（HasToolTip）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private bool m_bHasToolTip;
		public bool HasToolTip
		{
			get { return m_bHasToolTip; }
			set
			{
				if (value != m_bHasToolTip)
				{
					m_bHasToolTip = value;
					NotifyPropertyChanged("HasToolTip");
				}
			}
		}
		/// <summary>
		/// プロパティ（ToolTipContent）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private string m_sToolTipContent = string.Empty;
		public string ToolTipContent
		{
			get { return m_sToolTipContent; }
			set
			{
				if (value != m_sToolTipContent)
				{
					m_sToolTipContent = value;
					NotifyPropertyChanged("ToolTipContent");
				}
			}
		}

		/// <summary>
		/// 指定入力順を持つかどうかを取得する
		/// </summary>
		[XmlIgnore()]
		public override bool HasInputOrder
		{
			// A fixed true: buttons always take part in the designated input order held in
			// InputOrder.
			get { return true; }
		}

		/// <summary>
		/// プロパティ（InputOrder）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private int m_nInputOrder;
		public override int InputOrder
		{
			get { return m_nInputOrder; }
			set
			{
				if (value != m_nInputOrder)
				{
					m_nInputOrder = value;
					NotifyPropertyChanged("InputOrder");
				}
			}
		}

		/// <summary>
		/// プロパティ（CanTabStop）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private bool m_bCanTabStop = true;
		public bool CanTabStop
		{
			get { return m_bCanTabStop; }
			set
			{
				if (value != m_bCanTabStop)
				{
					m_bCanTabStop = value;
					NotifyPropertyChanged("CanTabStop");
				}
			}
		}

		/// <summary>
		/// プロパティ（ForeColorSerialize）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private MLColor m_oForeColorSerialize = new MLColor(System.Windows.Media.Colors.Black);
		/// <summary>
		/// XmlSerializer writes this object under the element name ForeColor because the
		/// Color-typed ForeColor is XmlIgnore; the setter raises no notification, so assigning here
		/// is not reported as a ForeColor change.
		/// </summary>
		[XmlElement(ElementName = "ForeColor")]
		public MLColor ForeColorSerialize
		{
			get { return m_oForeColorSerialize; }
			set
			{
				if (value != m_oForeColorSerialize)
				{
					m_oForeColorSerialize = value;
				}
			}
		}

		/// <summary>
		/// プロパティ（BackColorSerialize）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private MLColor m_oBackColorSerialize = new MLColor(System.Windows.Media.Colors.LightGray);
		/// <summary>
		/// Serialized under the element name BackColor; like ForeColorSerialize, it assigns without
		/// any notification.
		/// </summary>
		[XmlElement(ElementName = "BackColor")]
		public MLColor BackColorSerialize
		{
			get { return m_oBackColorSerialize; }
			set
			{
				if (value != m_oBackColorSerialize)
				{
					m_oBackColorSerialize = value;
				}
			}
		}

		/// <summary>
		/// Windowsフォントかつインストールされていない場合にエラーを示す
		/// </summary>
		[XmlIgnore()]
		public override bool IsWindowsFontError
		{
			get
			{
				// An empty or null font name counts as an error, which sends WindowsFontRecovery
				// straight to its fallback typeface.
				if (string.IsNullOrEmpty(this.InputFontSettings.FontName)) { return true; }

				// Otherwise the name, weight, stretch and style together must be usable according
				// to the WindowsFontTypeFaces singleton; any mismatch reports an error.
				if (!WindowsFontTypeFaces.GetInstance().IsEnableFont(this.InputFontSettings.FontName, this.InputFontSettings.Weight, this.InputFontSettings.Stretch, this.InputFontSettings.Style))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// プロパティ（IsIgnoreSerializationMLV6Ver5）
		/// </summary>
		/// <remarks>各プロパティのインスタンス化</remarks>
		private bool m_bIsIgnoreSerializationMLV6Ver5;
		/// <summary>
		/// Excluded from XML output itself; it only stores the flag and notifies when the value
		/// changes.
		/// </summary>
		[XmlIgnore()]
		public bool IsIgnoreSerializationMLV6Ver5
		{
			get { return m_bIsIgnoreSerializationMLV6Ver5; }
			set
			{
				if (m_bIsIgnoreSerializationMLV6Ver5 != value)
				{
					m_bIsIgnoreSerializationMLV6Ver5 = value;
					NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver5");
				}
			}
		}

		/// <summary>
		/// Button クラスのメンバをコピーして、新しいオブジェクトを生成する。
		/// </summary>
		/// <remarks>
		/// Button のメンバを基に、Button クラスの新しいインスタンスを生成する。
		/// </remarks>
		/// <returns>Button クラスのコピーを格納した ObjCommon 型のインスタンス</returns>
		public override object Clone()
		{
			// base.Clone must produce a Button for this cast to succeed; each assignment below
			// then runs a setter, so change notifications fire on the new object only.
			Button newData = (Button)base.Clone();
			newData.Operation = this.Operation;
			newData.Content = this.Content;
			newData.ApplicationName = this.ApplicationName;
			newData.StartMethod = this.StartMethod;
			newData.DataClearTarget = this.DataClearTarget;
			newData.CommandArguments = this.CommandArguments;
			newData.BackgroundType = this.BackgroundType;
			newData.HasToolTip = this.HasToolTip;
			newData.ToolTipContent = this.ToolTipContent;
			newData.InputOrder = this.InputOrder;
			newData.CanTabStop = this.CanTabStop;
			// Font, image and color objects are copied with their own Clone so the copy does not
			// share them with this button; a null source leaves null in the copy.
			if (this.InputFontSettings != null)
			{
				newData.InputFontSettings = this.InputFontSettings.Clone() as InputFontSettings;
			}
			else
			{
				newData.InputFontSettings = null;
			}
			newData.BackgroundType = this.BackgroundType;
			if (this.ButtonImageSettings != null)
			{
				newData.ButtonImageSettings = this.ButtonImageSettings.Clone() as ButtonImageSettings;
			}
			else
			{
				newData.ButtonImageSettings = null;
			}
			if (this.ForeColorSerialize != null)
			{
				newData.ForeColorSerialize = this.ForeColorSerialize.Clone() as MLColor;
			}
			else
			{
				newData.ForeColorSerialize = null;
			}
			if (this.BackColorSerialize != null)
			{
				newData.BackColorSerialize = this.BackColorSerialize.Clone() as MLColor;
			}
			else
			{
				newData.BackColorSerialize = null;
			}
			return newData;

		}

		/// <summary>
		/// 指定されたフォント名のフォント情報が現在の環境に存在しなかった場合の復元対応処理を行う
		/// </summary>
		public override void WindowsFontRecovery()
		{
			// Nothing is changed while the current font is usable.
			if (!IsWindowsFontError) return;

			bool bFinish = false;


			// 品番フォント
			//	→フォント名に品番フォントが入っていてWin32FamilyNameがない場合は、上書きする
			//		IsBoldやIsItalicをみて、対応するフォントに対応する
			if (!string.IsNullOrEmpty(this.InputFontSettings.FontName) &&
				string.IsNullOrEmpty(this.InputFontSettings.Win32FamilyName))
			{

				// First case: a non-empty font name with no Win32 family name, found in the
				// GetPUDHinbanFamilyName result, is replaced by the default PUD hinban typeface
				// matching the current bold and italic flags, with false as the last SetFont
				// argument.
				if (WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(this.InputFontSettings.FontName))
				{
					TypeFaceItem puditem = null;
					if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(this.InputFontSettings.IsBold, this.InputFontSettings.IsItalic, out puditem))
					{
						this.InputFontSettings.SetFont(
							puditem.FontFamilyName,
							puditem.FontFamilyNameCulture,
							puditem.FontStyle,
							puditem.FontWeight,
							puditem.FontStretch,
							puditem.Win32FamilyName,
							puditem.Win32FamilyNameCulture,
							false
							);
						// Marks success so the general fallback below is skipped; if
						// GetDefaultPUDHinban fails, control falls through to that fallback.
						bFinish = true;
					}
				}
			}

			//フォントがなくなっている場合
			if (bFinish) return;

			// Fallback: take the Win32 family of the singleton's InputTypeface, pick the typeface
			// in that family matching the current bold and italic flags, and apply it with true as
			// the last SetFont argument.
			WindowsFontTypeFaces wfAll = WindowsFontTypeFaces.GetInstance();
			var oldtype = wfAll.InputTypeface;
			var newtype = wfAll.GetTypeFaceFromWin32Family(oldtype.Win32FamilyName,
					this.InputFontSettings.IsBold, this.InputFontSettings.IsItalic, false);

			this.InputFontSettings.SetFont(
				newtype.FontFamilyName,
				newtype.FontFamilyNameCulture,
				newtype.FontStyle,
				newtype.FontWeight,
				newtype.FontStretch,
				newtype.Win32FamilyName,
				newtype.Win32FamilyNameCulture,
				true
				);
			return;
		}
	}
}
