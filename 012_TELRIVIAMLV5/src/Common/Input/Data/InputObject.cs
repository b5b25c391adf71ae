using System;
using System.Reflection;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクトの基底クラス
    /// The common part of every object on the input screen (input field, text, image, button,
    /// line and the figures): its ID and name, its place and size, its drawing order, whether it
    /// sits in the header or in the rows, and its place in the input order. The layout file stores
    /// the objects in InputSettings.InputObjects, one element per concrete type.
    /// </summary>
    [Serializable]
    public abstract class InputObject : MLDataBase
    {
        #region Fields
        /// <summary>オブジェクトの型 (派生クラスのコンストラクタが設定する)</summary>
        protected EnumInputObjectType m_eInputObjectType;

        /// <summary>
        /// ID and name start as empty strings, not null.
        /// </summary>
        private string m_sObjectID = string.Empty;
        private string m_sName = string.Empty;
        private int m_nX;
        private int m_nY;
        private int m_nWidth;
        private int m_nHeight;
        private int m_nZOrder;
        private bool m_bIsRow;
        /// <summary>
        /// Objects can be moved and resized with the mouse unless this is turned off.
        /// </summary>
        private bool m_bCanMouseOperation = true;
        #endregion

        #region Properties
        /// <summary>オブジェクトの型</summary>
        [XmlIgnore]
        public EnumInputObjectType InputObjectType
        {
            get { return this.m_eInputObjectType; }
        }

        /// <summary>オブジェクトID</summary>
        public string ObjectID
        {
            get { return this.m_sObjectID; }
            set
            {
                // A notice is raised only on a real change. This pattern holds for every setter in
                // this class.
                if (value != this.m_sObjectID)
                {
                    this.m_sObjectID = value;
                    this.NotifyPropertyChanged("ObjectID");
                }
            }
        }

        /// <summary>オブジェクト名</summary>
        public string Name
        {
            get { return this.m_sName; }
            set
            {
                if (value != this.m_sName)
                {
                    this.m_sName = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>左端座標 (回転前)</summary>
        public virtual int X
        {
            get { return this.m_nX; }
            set
            {
                if (value != this.m_nX)
                {
                    this.m_nX = value;
                    this.NotifyPropertyChanged("X");
                }
            }
        }

        /// <summary>上端座標 (回転前)</summary>
        public virtual int Y
        {
            get { return this.m_nY; }
            set
            {
                if (value != this.m_nY)
                {
                    this.m_nY = value;
                    this.NotifyPropertyChanged("Y");
                }
            }
        }

        /// <summary>幅 (回転前)</summary>
        public virtual int Width
        {
            get { return this.m_nWidth; }
            set
            {
                if (value != this.m_nWidth)
                {
                    this.m_nWidth = value;
                    this.NotifyPropertyChanged("Width");
                }
            }
        }

        /// <summary>高さ (回転前)</summary>
        public virtual int Height
        {
            get { return this.m_nHeight; }
            set
            {
                if (value != this.m_nHeight)
                {
                    this.m_nHeight = value;
                    this.NotifyPropertyChanged("Height");
                }
            }
        }

        /// <summary>重なり順</summary>
        public int ZOrder
        {
            get { return this.m_nZOrder; }
            set
            {
                if (value != this.m_nZOrder)
                {
                    this.m_nZOrder = value;
                    this.NotifyPropertyChanged("ZOrder");
                }
            }
        }

        /// <summary>明細(行)に置かれたオブジェクトかどうか。false ならヘッダー</summary>
        public virtual bool IsRow
        {
            get { return this.m_bIsRow; }
            set
            {
                if (value != this.m_bIsRow)
                {
                    this.m_bIsRow = value;
                    this.NotifyPropertyChanged("IsRow");
                }
            }
        }

        /// <summary>マウスで移動・変形できるかどうか</summary>
        public bool CanMouseOperation
        {
            get { return this.m_bCanMouseOperation; }
            set
            {
                if (value != this.m_bCanMouseOperation)
                {
                    this.m_bCanMouseOperation = value;
                    this.NotifyPropertyChanged("CanMouseOperation");
                }
            }
        }

        /// <summary>入力順を持つかどうか (入力項目とボタン)</summary>
        [XmlIgnore]
        public virtual bool HasInputOrder
        {
            // The base returns false. InputOrder, InputLength and InputMaxLength below drop writes
            // unless a derived class overrides them, so setting them on other objects has no
            // effect.
            get { return false; }
        }

        /// <summary>入力順 (入力順を持たないオブジェクトは 0)</summary>
        [XmlIgnore]
        public virtual int InputOrder
        {
            get { return 0; }
            set { }
        }

        /// <summary>入力桁数 (入力項目以外は 0)</summary>
        [XmlIgnore]
        public virtual int InputLength
        {
            get { return 0; }
            set { }
        }

        /// <summary>入力最大桁数 (入力項目以外は 0)</summary>
        [XmlIgnore]
        public virtual int InputMaxLength
        {
            get { return 0; }
            set { }
        }

        /// <summary>使うフォントが見つからないかどうか</summary>
        [XmlIgnore]
        public virtual bool IsWindowsFontError
        {
            get { return false; }
        }

        /// <summary>使われない設定のフォントが見つからないかどうか</summary>
        [XmlIgnore]
        public virtual bool IsWindowsFontErrorOnNotUse
        {
            get { return false; }
        }

        /// <summary>回転後の上端座標 (回転しないオブジェクトは Y)</summary>
        [XmlIgnore]
        public virtual int RotatedTop
        {
            // For objects that do not rotate, the rotated values map straight onto X, Y, Width and
            // Height.
            get { return this.Y; }
            set
            {
                // The Y setter raises only "Y", and only on a change. The rotated names are always
                // raised here, even when the value is the same.
                this.Y = value;
                this.NotifyPropertyChanged("RotatedTop");
                // RotatedPrintPointTop is read through RotatedTop in this class, so it changes
                // with it.
                this.NotifyPropertyChanged("RotatedPrintPointTop");
            }
        }

        /// <summary>回転後の左端座標 (回転しないオブジェクトは X)</summary>
        [XmlIgnore]
        public virtual int RotatedLeft
        {
            get { return this.X; }
            set
            {
                this.X = value;
                this.NotifyPropertyChanged("RotatedLeft");
                this.NotifyPropertyChanged("RotatedPrintPointLeft");
            }
        }

        /// <summary>回転後の印字上端座標</summary>
        [XmlIgnore]
        public virtual int RotatedPrintPointTop
        {
            get { return this.RotatedTop; }
            // Both accessors go through RotatedTop, so an override of RotatedTop also applies here
            // and raises its notices.
            set { this.RotatedTop = value; }
        }

        /// <summary>回転後の印字左端座標</summary>
        [XmlIgnore]
        public virtual int RotatedPrintPointLeft
        {
            // Both accessors go through RotatedLeft, for the same reason as RotatedPrintPointTop.
            get { return this.RotatedLeft; }
            set { this.RotatedLeft = value; }
        }

        /// <summary>回転後の幅 (回転しないオブジェクトは Width)</summary>
        [XmlIgnore]
        public virtual int RotatedWidth
        {
            get { return this.Width; }
            set
            {
                this.Width = value;
                this.NotifyPropertyChanged("RotatedWidth");
            }
        }

        /// <summary>回転後の高さ (回転しないオブジェクトは Height)</summary>
        [XmlIgnore]
        public virtual int RotatedHeight
        {
            get { return this.Height; }
            set
            {
                this.Height = value;
                this.NotifyPropertyChanged("RotatedHeight");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// 回転後の位置と大きさが変わったことを通知する (X, Y, Width, Height を直接変えた後)
        /// </summary>
        public void NotifyRotatedAll()
        {
            // The X, Y, Width and Height setters raise only their own names. Call this after
            // changing them directly, or bindings to the rotated values stay stale.
            this.NotifyPropertyChanged("RotatedTop");
            this.NotifyPropertyChanged("RotatedLeft");
            this.NotifyPropertyChanged("RotatedWidth");
            this.NotifyPropertyChanged("RotatedHeight");
            this.NotifyPropertyChanged("RotatedPrintPointTop");
            this.NotifyPropertyChanged("RotatedPrintPointLeft");
        }

        /// <summary>グローバル変数を参照するかどうか (入力項目のみ)</summary>
        public virtual bool IsGlobalVariable()
        {
            return false;
        }

        /// <summary>見つからないフォントの情報をリカバリします。</summary>
        public virtual void WindowsFontRecovery()
        {
        }

        /// <summary>
        /// 複製: copies every field of the concrete object; the derived classes then copy their
        /// reference members again so the copy shares no settings object with the source. The copy
        /// starts with no change listeners.
        /// </summary>
        public override object Clone()
        {
            // MemberwiseClone copies reference fields shallowly. Each derived Clone must copy its
            // own settings objects, or the copy and the source share them.
            InputObject oClone = (InputObject)this.MemberwiseClone();
            // The event's backing field in MLDataBase is found by the name "PropertyChanged". If
            // that field is renamed or stops being a plain field, GetField returns null and the
            // copy keeps the source's listeners.
            FieldInfo oEvent = typeof(MLDataBase).GetField("PropertyChanged", BindingFlags.Instance | BindingFlags.NonPublic);
            if (oEvent != null)
            {
                // Without this, changes on the copy would notify whoever listens to the source.
                oEvent.SetValue(oClone, null);
            }
            return oClone;
        }
        #endregion
    }
}
