/*
 * Holds the settings of one serializable button input object: what it does when pressed, its
 * label, the external application it starts, and its font, colors, image, tooltip and tab order.
 * Every public setter stores the value and raises a change notification only when the value
 * differs. Colors live in MLColor fields: the Color properties are for binding and are ignored by
 * XML, while ForeColorSerialize and BackColorSerialize write them as ForeColor and BackColor
 * elements. The application path is kept in stored form, and BindApplicationName converts it to
 * and from a display path through Manager.File. Clone deep-copies the nested settings, and
 * WindowsFontRecovery replaces a font that fails validation.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows;

using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクト(ボタン情報)
    /// </summary>
    [Serializable]
    public class Button : InputObject
    {
        /// <summary>
        /// 操作
        /// </summary>
        private EnumOperation m_eOperation = EnumOperation.Print;

        /// <summary>
        /// コンテンツ文字列
        /// </summary>
        private string m_sContent = string.Empty;

        /// <summary>
        /// アプリケーションパス(相対パス)
        /// </summary>
        private string m_sApplicationName = string.Empty;

        /// <summary>
        /// 外部アプリ起動方法
        /// </summary>
        private EnumStartMethod m_eStartMethod;

        /// <summary>
        /// 外部アプリ起動時削除データ
        /// </summary>
        private EnumDataClearTarget m_eDataClearTarget;

        /// <summary>
        /// 外部アプリ用パラメーター文字列
        /// </summary>
        private string m_sCommandArguments = string.Empty;

        /// <summary>
        /// ボタンフォント設定
        /// </summary>
        private InputFontSettings m_oInputFontSettings = new InputFontSettings();

        /// <summary>
        /// 画像タイプ
        /// </summary>
        private EnumBackgroundType m_eBackgroundType;

        /// <summary>
        /// BackgroundTypeが４：Lineのときの文字色
        /// </summary>
        private MLColor m_oForeColorSerialize = new MLColor(Colors.Black);

        /// <summary>
        /// 背景色
        /// </summary>
        private MLColor m_oBackColorSerialize = new MLColor(Colors.LightGray);

        /// <summary>
        /// ボタン画像設定
        /// </summary>
        private ButtonImageSettings m_oButtonImageSettings = new ButtonImageSettings();

        /// <summary>
        /// ツールチップを使用するかどうか
        /// </summary>
        private bool m_bHasToolTip;

        /// <summary>
        /// ツールチップ文字列
        /// </summary>
        private string m_sToolTipContent = string.Empty;

        /// <summary>
        /// 入力順序
        /// </summary>
        private int m_nInputOrder;

        /// <summary>
        /// タブストップが行っているかどうか
        /// </summary>
        private bool m_bCanTabStop = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Button()
        {
            // Tags the base object as a button, so code that reads the base type field sees this
            // object as a Button.
            base.m_eInputObjectType = EnumInputObjectType.Button;
        }

        /// <summary>
        /// 操作
        /// </summary>
        public EnumOperation Operation
        {
            get
            {
                return m_eOperation;
            }
            set
            {
                // Assigning an equal value changes nothing and raises no event, so bound views are
                // not refreshed for no-op writes.
                if (value != m_eOperation)
                {
                    m_eOperation = value;
                    this.NotifyPropertyChanged("Operation");
                }
            }
        }

        /// <summary>
        /// コンテンツ文字列
        /// </summary>
        public string Content
        {
            get
            {
                return m_sContent;
            }
            set
            {
                if (value != m_sContent)
                {
                    m_sContent = value;
                    this.NotifyPropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// 文字色(MLColor)
        /// BackgroundTypeが４：Lineのとき使用する
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.Color ForeColor
        {
            get
            {
                return m_oForeColorSerialize.GetColor();
            }
            set
            {
                // Compares the incoming Color with the one held in the MLColor field, because the
                // field itself is not a Color.
                System.Windows.Media.Color color = m_oForeColorSerialize.GetColor();
                if (value != color)
                {
                    // Replaces the MLColor with a new instance instead of changing the old one, so
                    // an object already returned by ForeColorSerialize keeps its previous color.
                    m_oForeColorSerialize = new MLColor(value);
                    this.NotifyPropertyChanged("ForeColor");
                }
            }
        }

        /// <summary>
        /// アプリケーションパス
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return m_sApplicationName;
            }
            set
            {
                if (value != m_sApplicationName)
                {
                    m_sApplicationName = value;
                    this.NotifyPropertyChanged("ApplicationName");
                    // BindApplicationName is computed from the same field, so both names are
                    // notified whenever the stored path changes.
                    this.NotifyPropertyChanged("BindApplicationName");
                }
            }
        }

        /// <summary>
        /// アプリケーションパス(XAMLバインド用)
        /// 外部アプリケーション起動方法によって、MLFile or Manager.Data.TemporaryFolder or MLFileのあるフォルダ を付与して返す
        /// </summary>
        [XmlIgnore]
        public string BindApplicationName
        {
            get
            {
                // Computed on every read from the stored path and from StartMethod mapped to a
                // path type, so the displayed path depends on StartMethod as well as on
                // ApplicationName.
                return Manager.File.GetDisplayFilePath(m_sApplicationName, Library.ChangeStartMethodToPathType(this.StartMethod));
            }
            set
            {
                // Converts the displayed path back to the stored form before comparing it. Setting
                // a path whose stored form equals the current value raises no notification.
                string relativePath = Manager.File.GetLoadSaveFilePath(value);

                // Sets the field directly instead of going through ApplicationName, then raises
                // the same two notifications that ApplicationName raises.
                if (relativePath != m_sApplicationName)
                {
                    m_sApplicationName = relativePath;
                    this.NotifyPropertyChanged("ApplicationName");
                    this.NotifyPropertyChanged("BindApplicationName");
                }
            }
        }

        /// <summary>
        /// 外部アプリ起動方法
        /// </summary>
        public EnumStartMethod StartMethod
        {
            get
            {
                return m_eStartMethod;
            }
            set
            {
                if (value != m_eStartMethod)
                {
                    m_eStartMethod = value;
                    this.NotifyPropertyChanged("StartMethod");
                }
            }
        }

        /// <summary>
        /// 外部アプリ起動時削除データ
        /// </summary>
        public EnumDataClearTarget DataClearTarget
        {
            get
            {
                return m_eDataClearTarget;
            }
            set
            {
                if (value != m_eDataClearTarget)
                {
                    m_eDataClearTarget = value;
                    this.NotifyPropertyChanged("DataClearTarget");
                }
            }
        }

        /// <summary>
        /// エクスポート時にDataClearTargetをシリアライズするかどうかを返却する
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeDataClearTarget()
        {
            // XmlSerializer calls this method by its ShouldSerialize naming pattern. The result is
            // true when no MLFile is loaded and the ignore flag is false, or when an MLFile is
            // loaded whose MLV6 format version is at least 5. For example, with a loaded file
            // below version 5 the result is false whatever the flag is. With no file loaded and
            // the flag set, it is also false.
            if ((!this.m_bIsIgnoreSerializationMLV6Ver5
                && Manager.File.MLFile == null)
                || (Manager.File.MLFile != null
                && Manager.File.IsMLFileVersionAtLeast(5, EnumMLFileFormat.MLV6)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 外部アプリ足パラメーター文字列
        /// </summary>
        public string CommandArguments
        {
            get
            {
                return m_sCommandArguments;
            }
            set
            {
                if (value != m_sCommandArguments)
                {
                    m_sCommandArguments = value;
                    this.NotifyPropertyChanged("CommandArguments");
                }
            }
        }

        /// <summary>
        /// ボタン文字列フォント設定
        /// </summary>
        public InputFontSettings InputFontSettings
        {
            get
            {
                return m_oInputFontSettings;
            }
            set
            {
                // Notifies only when a different settings object is assigned. Changes made inside
                // the current InputFontSettings object are not reported by this setter.
                if (value != m_oInputFontSettings)
                {
                    m_oInputFontSettings = value;
                    this.NotifyPropertyChanged("InputFontSettings");
                }
            }
        }

        /// <summary>
        /// 画像タイプ
        /// </summary>
        public EnumBackgroundType BackgroundType
        {
            get
            {
                return m_eBackgroundType;
            }
            set
            {
                if (value != m_eBackgroundType)
                {
                    m_eBackgroundType = value;
                    this.NotifyPropertyChanged("BackgroundType");
                }
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.Color BackColor
        {
            get
            {
                return m_oBackColorSerialize.GetColor();
            }
            set
            {
                System.Windows.Media.Color color = m_oBackColorSerialize.GetColor();
                if (value != color)
                {
                    // Same pattern as ForeColor: a new MLColor replaces the field, and the old
                    // instance is left unchanged.
                    m_oBackColorSerialize = new MLColor(value);
                    this.NotifyPropertyChanged("BackColor");
                }
            }
        }

        /// <summary>
        /// ボタン画像設定
        /// </summary>
        public ButtonImageSettings ButtonImageSettings
        {
            get
            {
                return m_oButtonImageSettings;
            }
            set
            {
                if (value != m_oButtonImageSettings)
                {
                    m_oButtonImageSettings = value;
                    this.NotifyPropertyChanged("ButtonImageSettings");
                }
            }
        }

        /// <summary>
        /// ツールチップを使用するかどうか
        /// </summary>
        public bool HasToolTip
        {
            get
            {
                return m_bHasToolTip;
            }
            set
            {
                if (value != m_bHasToolTip)
                {
                    m_bHasToolTip = value;
                    this.NotifyPropertyChanged("HasToolTip");
                }
            }
        }

        /// <summary>
        /// ツールチップ文字列
        /// </summary>
        public string ToolTipContent
        {
            get
            {
                return m_sToolTipContent;
            }
            set
            {
                if (value != m_sToolTipContent)
                {
                    m_sToolTipContent = value;
                    this.NotifyPropertyChanged("ToolTipContent");
                }
            }
        }

        /// <summary>
        /// 入力順序をもつかどうか (Button入力オブジェクトのみ true) (他は falseを応答する)
        /// </summary>
        [XmlIgnore]
        public override bool HasInputOrder { get { return true; } }

        /// <summary>
        /// 入力順序
        /// </summary>
        public override int InputOrder
        {
            get
            {
                return m_nInputOrder;
            }
            set
            {
                if (value != m_nInputOrder)
                {
                    m_nInputOrder = value;
                    this.NotifyPropertyChanged("InputOrder");
                }
            }
        }

        /// <summary>
        /// タブストップがあるかどうか
        /// </summary>
        public bool CanTabStop
        {
            get
            {
                return m_bCanTabStop;
            }
            set
            {
                if (value != m_bCanTabStop)
                {
                    m_bCanTabStop = value;
                    this.NotifyPropertyChanged("CanTabStop");
                }
            }
        }
        
        /// <summary>
        /// フォアカラー　XMLシリアライズ用
        /// </summary>
        [XmlElement(ElementName = "ForeColor")]
        public MLColor ForeColorSerialize
        {
            get
            {
                return m_oForeColorSerialize;
            }
            set
            {
                // Used by XML (de)serialization. It stores the object without raising any
                // notification, so bindings on ForeColor are not refreshed by this setter.
                if (m_oForeColorSerialize != value)
                {
                    m_oForeColorSerialize = value;
                }
            }
        }

        /// <summary>
        /// 背景色　XMLシリアライズ用
        /// </summary>
        [XmlElement(ElementName = "BackColor")]
        public MLColor BackColorSerialize
        {
            get
            {
                return m_oBackColorSerialize;
            }
            set
            {
                // As with ForeColorSerialize, it assigns silently and raises no BackColor
                // notification.
                if (m_oBackColorSerialize != value)
                {
                    m_oBackColorSerialize = value;
                }
            }
        }

        /// <summary>
        /// 設定されているWindowsフォントがエラーかどうか
        /// </summary>
        [XmlIgnore]
        public override bool IsWindowsFontError
        {
            get
            {
                // A missing or empty font name always counts as an error, before any lookup in the
                // installed fonts.
                if (string.IsNullOrEmpty(this.InputFontSettings.FontName))
                {
                    return true;
                }

                //　入力タイプフェースを取得する
                if (!WindowsFontTypeFaces.GetInstance().IsEnableFont(
                    this.InputFontSettings.FontName,
                    this.InputFontSettings.Weight,
                    this.InputFontSettings.Stretch,
                    this.InputFontSettings.Style))
                {
                    // Also an error when WindowsFontTypeFaces does not report the combination of
                    // name, weight, stretch and style as usable. Any one of the four not matching
                    // is enough.
                    return true;
                }

                // No error only when the name is present and the full typeface combination is
                // available.
                return false;
            }
        }

        /// <summary>
        /// MLV6 Ver5のシリアライズ対象から除外するかどうか
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver5;

        /// <summary>
        /// MLV6 Ver5のシリアライズ対象から除外するかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver5
        {
            get
            {
                return this.m_bIsIgnoreSerializationMLV6Ver5;
            }

            set
            {
                if (this.m_bIsIgnoreSerializationMLV6Ver5 != value)
                {
                    this.m_bIsIgnoreSerializationMLV6Ver5 = value;
                    // Only this property's own name is notified. ShouldSerializeDataClearTarget
                    // reads the flag directly when serialization runs.
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver5");
                }
            }
        }

        /// <summary>
        /// クローンを返します。
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            //　基底処理
            Button clone = base.Clone() as Button;

            //　フィールドをコピーする
            clone.Operation = this.Operation;
            // The base Clone supplies the object, and the simple values are then copied through
            // the public setters. Each setter raises a notification on the clone only where the
            // value differs from the clone's current value.
            clone.Content = this.Content;
            clone.ApplicationName = this.ApplicationName;
            clone.StartMethod = this.StartMethod;
            clone.DataClearTarget = this.DataClearTarget;
            clone.CommandArguments = this.CommandArguments;
            clone.BackgroundType = this.BackgroundType;
            clone.HasToolTip = this.HasToolTip;
            clone.ToolTipContent = this.ToolTipContent;
            clone.InputOrder = this.InputOrder;
            clone.CanTabStop = this.CanTabStop;

            // Nested font settings are cloned through their own Clone, so editing the clone's font
            // does not change the original. A null source stays null.
            if (this.InputFontSettings != null)
            {
                clone.InputFontSettings = this.InputFontSettings.Clone() as InputFontSettings;
            }
            else
            {
                clone.InputFontSettings = null;
            }

            clone.BackgroundType = this.BackgroundType;

            if (this.ButtonImageSettings != null)
            {
                // Image settings get the same treatment: a separate copy when present, and null
                // carried over as null.
                clone.ButtonImageSettings = this.ButtonImageSettings.Clone() as ButtonImageSettings;
            }
            else
            {
                clone.ButtonImageSettings = null;
            }

            if (this.ForeColorSerialize != null)
            {
                // Colors are copied through the serialize properties, which assign without
                // notification, and each MLColor is cloned so the two buttons do not share a color
                // instance.
                clone.ForeColorSerialize = this.ForeColorSerialize.Clone() as MLColor;
            }
            else
            {
                clone.ForeColorSerialize = null;
            }

            if (this.BackColorSerialize != null)
            {
                clone.BackColorSerialize = this.BackColorSerialize.Clone() as MLColor;
            }
            else
            {
                clone.BackColorSerialize = null;
            }

            // The clone shares no nested settings object or MLColor instance with this button.
            return clone;
        }

        /// <summary>
        /// 入力オブジェクトのWindowsフォント情報が既存と異なるフォント情報の場合にフォント情報のリカバリをおこなう
        /// </summary>
        public override void WindowsFontRecovery()
        {
            // 　フォントの復旧が必要かどうか判定する
            if (!this.IsWindowsFontError)
            {
                // Nothing changes when the current font passes IsWindowsFontError, so calling this
                // on a valid font is harmless.
                return;
            }

            // Records whether the PUD branch below replaced the font, so the general fallback runs
            // only when it did not.
            bool isRecoveried = false;

            // PUD品番フォントファミリーの場合のみの処理
            if (!string.IsNullOrEmpty(this.InputFontSettings.FontName)
                && string.IsNullOrEmpty(this.InputFontSettings.Win32FamilyName)
                && WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(this.InputFontSettings.FontName))
            {// PUD品番の情報が保存した名称と一致した。

                // デフォルトのPUDフォントタイプフェースの情報を取得する
                TypeFaceItem defPudTypeFaceItem = null;
                // The PUD branch applies only when the font name is set, no Win32 family name is
                // stored, and the name is among the PUD hinban family names. The default PUD
                // typeface is then looked up for the current bold and italic flags. If that lookup
                // fails, control falls through to the general fallback.
                if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(this.InputFontSettings.IsBold, this.InputFontSettings.IsItalic, out defPudTypeFaceItem))
                {
                    // フォント情報を変更する
                    this.InputFontSettings.SetFont(
                        defPudTypeFaceItem.FontFamilyName,
                        defPudTypeFaceItem.FontFamilyNameCulture,
                        defPudTypeFaceItem.FontStyle,
                        defPudTypeFaceItem.FontWeight,
                        defPudTypeFaceItem.FontStretch,
                        defPudTypeFaceItem.Win32FamilyName,
                        defPudTypeFaceItem.Win32FamilyNameCulture,
                        false);
                    // The font now comes from the default PUD typeface, and SetFont received false
                    // as its last argument.
                    isRecoveried = true;
                }
            }

            // 復旧済みの場合は処理終了
            if (isRecoveried)
            {
                // Returning here keeps the general fallback from overwriting the PUD replacement.
                return;
            }

            //　変数
            WindowsFontTypeFaces mgr = WindowsFontTypeFaces.GetInstance();
            // The general fallback starts from the manager's InputTypeface and uses only its Win32
            // family name.
            TypeFaceItem currentTypeFile, typeFace;

            // WinAPI情報から入力オブジェクトフォント情報を取得する
            currentTypeFile = mgr.InputTypeface;
            // Picks the typeface of that Win32 family that matches the button's current bold and
            // italic flags. This keeps the weight and slant style while the family changes. The
            // result is then written through SetFont with true as its last argument, unlike the
            // PUD branch.
            typeFace = mgr.GetTypeFaceFromWin32Family(currentTypeFile.Win32FamilyName, this.InputFontSettings.IsBold, this.InputFontSettings.IsItalic, false);

            // フォント情報を変更する
            this.InputFontSettings.SetFont(
                typeFace.FontFamilyName,
                typeFace.FontFamilyNameCulture,
                typeFace.FontStyle,
                typeFace.FontWeight,
                typeFace.FontStretch,
                typeFace.Win32FamilyName,
                typeFace.Win32FamilyNameCulture,
                true);
        }
    }
}
