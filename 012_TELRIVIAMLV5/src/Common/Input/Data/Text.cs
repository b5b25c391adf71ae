/*
 * Represents a text input object: its content string, font settings and foreground colour. The
 * colour is serialized through the MLColor wrapper under the element name ForeColor. Setters
 * report changes through NotifyPropertyChanged. IsWindowsFontError asks the WindowsFontTypeFaces
 * singleton whether the font described by InputFontSettings is usable. WindowsFontRecovery
 * replaces an unusable font, either with a default PUD typeface when the name is in the PUD list,
 * or with a typeface of the singleton's InputTypeface family. Clone copies the content and clones
 * the font settings and colour.
 */
using System;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクトのとしてのテキストを定義します。
    /// </summary>
    [Serializable]
    public class Text : InputObject
    {
        #region 定数

        /// <summary>
        /// テキスト用定数の値を定義します。
        /// </summary>
        public class Const
        {
            /// <summary>
            /// テキスト用定数の値を定義します。
            /// </summary>
            public struct Text
            {
                /// <summary>
                /// テキスト入力最大バイト数を取得する定数
                /// </summary>
                public const int InputMaxBytes = 1024;
            }
        }

        #endregion
        #region フィールド

        /// <summary>
        /// 入力オブジェクトとしてのフォントプロパティを取得もしくは設定します。
        /// </summary>
        private InputFontSettings m_InputFontSettings = new InputFontSettings();
        /// <summary>
        /// 入力オブジェクトとしてのテキストを取得もしくは設定します。
        /// </summary>
        private string m_Content = String.Empty;
        #region Windows Font...
        /// <summary>
        /// 入力オブジェクトとしてのフォント色を取得もしくは設定します。
        /// </summary>
        private MLColor m_oForeColorSerialize = new MLColor(System.Windows.Media.Colors.Black);
        #endregion
        #endregion

        #region 初期化

        /// <summary>
        /// 入力オブジェクトのとしてのテキストを定義します。
        /// </summary>
        public Text()
        {
            // ドラッグ＆ドロップ用の入力オブジェクトタイプ
            m_eInputObjectType = EnumInputObjectType.Text;
        }
        #endregion

        #region プロパティ(XML Serialize/Deserialize)

        /// <summary>
        /// テキストデータを取得もしくは設定します。
        /// </summary>
        public string Content
        {
            get { return m_Content; }
            set
            {
                // Strings are compared by value, so re-assigning equal text raises no
                // notification.
                if (value != m_Content)
                {
                    m_Content = value;
                    NotifyPropertyChanged("Content");
                }
            }
        }
        #region Windows Font...
        /// <summary>
        /// フォント色を取得もしくは設定します。
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] // XmlSerializerでのシリアライズを無視します。
        public System.Windows.Media.Color ForeColor
        {
            get
            {
                return m_oForeColorSerialize.GetColor();
            }
            set
            {
                // フォント色が変わったか？
                if (value != m_oForeColorSerialize.GetColor())
                {
                    // A new MLColor replaces the old one instead of being edited in place. The
                    // change is detected by comparing Color values, so assigning an equal colour
                    // does nothing.
                    m_oForeColorSerialize = new MLColor(value);

                    this.NotifyPropertyChanged("ForeColor");
                }
            }
        }
        /// <summary>
        /// 入力オブジェクトとしてのフォントプロパティを取得もしくは設定します。
        /// </summary>
        public InputFontSettings InputFontSettings
        {
            get
            {
                return m_InputFontSettings;
            }
            set
            {
                // The settings are compared by reference, so editing the held InputFontSettings
                // does not raise this notification.
                if (value != m_InputFontSettings)
                {
                    m_InputFontSettings = value;
                    this.NotifyPropertyChanged("InputFontSettings");
                }
            }
        }
        #endregion
        #endregion

        #region プロパティ(XmlSerializer用)
        #region Windows Font...
        /// <summary>
        /// Written under the element name ForeColor in place of the XmlIgnore Color; this setter
        /// sends no notification.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "ForeColor")]
        public MLColor ForeColorSerialize
        {
            get { return m_oForeColorSerialize; }
            set
            {
                if (m_oForeColorSerialize != value)
                {
                    m_oForeColorSerialize = value;
                }
            }
        }
        #endregion
        #endregion

        #region プロパティ(WindowsFontError対応用)

        /// <summary>
        /// WindowsFontにエラーがあるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public override bool IsWindowsFontError
        {
            // A null or empty name counts as an error without consulting the font list. Otherwise
            // the name, weight, stretch and style must together be accepted by IsEnableFont. The
            // check reads InputFontSettings directly, so it must not be null here.
            get
            {
                //FontName情報が取得できていない場合
                if (string.IsNullOrEmpty(this.InputFontSettings.FontName))
                {
                    return true;
                }

                //Font情報が使えるかを取得
                if (TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().IsEnableFont(
                    this.InputFontSettings.FontName,
                    this.InputFontSettings.Weight,
                    this.InputFontSettings.Stretch,
                    this.InputFontSettings.Style))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// オブジェクトの複製を作成します。
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            //基底クラスのコピーを含めて複製する。
            Text obj = (Text)base.Clone();
            // Strings are immutable, so sharing Content with the copy is enough.
            obj.Content = Content;

            if (this.InputFontSettings != null)
            {
                // The copy receives the result of InputFontSettings.Clone instead of this object's
                // instance, so the two objects do not share a font settings object.
                obj.InputFontSettings = this.InputFontSettings.Clone() as InputFontSettings;
            }
            else
            {
                obj.InputFontSettings = null;
            }
            #region Windows Font...
            // xmlSerializer用クローン
            if (this.ForeColorSerialize != null)
            {
                obj.ForeColorSerialize = this.ForeColorSerialize.Clone() as MLColor;
            }
            else
            {
                obj.ForeColorSerialize = null;
            }
            #endregion

            return obj;
        }

        /// <summary>
        /// WindowsFont情報の復旧を行う
        /// </summary>
        public override void WindowsFontRecovery()
        {
            //エラーがない場合は何もしない
            if (this.IsWindowsFontError == false)
            {
                // Nothing is changed while the current font is usable, so repeated calls have no
                // further effect.
                return;
            }

            // The PUD route is tried only for a non-empty font name that has no Win32 family name
            // and appears in the PUD family list. This flag records whether that route applied a
            // font, and if so the general fallback below is skipped.
            bool bSetDefaultFont = false;

            //PUD別途フォントか判別。
            if (!string.IsNullOrEmpty(this.InputFontSettings.FontName) &&
                string.IsNullOrEmpty(this.InputFontSettings.Win32FamilyName) &&
                TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(this.InputFontSettings.FontName))
            {
                TELRIVIA.MLV5.Common.App.Data.TypeFaceItem oPUD = null;

                //PUDであれば、そのFontFamilyが使えないケースでは使用
                if (TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(
                    this.InputFontSettings.IsBold,
                    this.InputFontSettings.IsItalic,
                    out oPUD))
                {
                    // The default PUD typeface matching the bold and italic flags overwrites every
                    // font field. If GetDefaultPUDHinban returns false, nothing is set and the
                    // general fallback runs.
                    this.InputFontSettings.SetFont(
                        oPUD.FontFamilyName,
                        oPUD.FontFamilyNameCulture,
                        oPUD.FontStyle,
                        oPUD.FontWeight,
                        oPUD.FontStretch,
                        oPUD.Win32FamilyName,
                        oPUD.Win32FamilyNameCulture,
                        false);

                    bSetDefaultFont = true;
                }
            }

            if (bSetDefaultFont)
            {
                return;
            }

            //InputTypefaceを取得
            TELRIVIA.MLV5.Common.App.Data.WindowsFontTypeFaces obWindwosFontTypeFace = WindowsFontTypeFaces.GetInstance();
            // Fallback: take the Win32 family of the singleton's InputTypeface, ask for the
            // typeface in that family matching the current bold and italic flags, and write all
            // its fields back. The last SetFont argument is true here, whereas the PUD route
            // passes false.
            TELRIVIA.MLV5.Common.App.Data.TypeFaceItem oInputTypeface = obWindwosFontTypeFace.InputTypeface;

            //入力オブジェクトのフォント情報をInputTypefaceのFontで再生成
            TELRIVIA.MLV5.Common.App.Data.TypeFaceItem oSetTypeFace =
                obWindwosFontTypeFace.GetTypeFaceFromWin32Family(
                oInputTypeface.Win32FamilyName,
                this.InputFontSettings.IsBold,
                this.InputFontSettings.IsItalic,
                false);

            //Font情報を再設定
            this.InputFontSettings.SetFont(
                oSetTypeFace.FontFamilyName,
                oSetTypeFace.FontFamilyNameCulture,
                oSetTypeFace.FontStyle,
                oSetTypeFace.FontWeight,
                oSetTypeFace.FontStretch,
                oSetTypeFace.Win32FamilyName,
                oSetTypeFace.Win32FamilyNameCulture,
                true);
        }

        #endregion
    }
}
