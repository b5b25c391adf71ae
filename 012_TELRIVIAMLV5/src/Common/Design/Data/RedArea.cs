/*
 * Defines two design objects placed on a printer's print area: RedArea, a horizontal band with a
 * head-block setting, and Reverse, a rectangular inverted region with its own width and height.
 * Each keeps its dot sizes in private fields and mirrors them into the base shape rectangle. The
 * overridden AreaShape setters all route through FitToAreaShapeSize, so the fields and the base
 * rectangle stay in step whichever property an editor changes. Instances are built either by the
 * parameterless constructor with properties set afterwards, or by CreateDefaultDataInstance, which
 * sizes the object from a drawn rectangle and the current printer area.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// データ設定対象外エリアオブジェクトクラス
    /// </summary>
    [Serializable]
    public class RedArea : DesignObject
    {

        /// <summary>
        /// Nested structs group the defaults and lower bounds; the Min values are public so other
        /// code can share the same bounds, while the defaults stay internal.
        /// </summary>
        public class Const
        {
            internal struct HeadBlock
            {
                /// <summary>
                /// 既定値：両面縁あき
                /// </summary>
                internal const EnumHeadBlock Default = EnumHeadBlock.BothSides;
            }
            public struct Height
            {
                /// <summary>
                /// 既定値：１ドット
                /// </summary>
                internal const int Default = 1;
                /// <summary>
                /// 最小値：１ドット
                /// </summary>
                public const int Min = 1;
            }
        }

        // ----------フィールド変数----------
        private int m_nHeight;                  // 高さ（ドット単位）
        /// <summary>
        /// Head shape shown in TypeString; it is stored but never affects the shape rectangle.
        /// </summary>
        private EnumHeadBlock m_eHeadBlock;     // ヘッド形状

        // ----------コンストラクタ----------
        /// <summary>
        /// インスタンスの初期化
        /// </summary>
        public RedArea() : base(EnumObjectType.RedArea){}

        /// <summary>
        /// 既定値のインスタンスを作成して返す
        /// </summary>
        /// <param name="oRect">作成対象区画</param>
        /// <returns>作成したインスタンス</returns>
        public static RedArea CreateDefaultDataInstance(IntRect oRect)
        {
            // Goes through the private constructor, so the rectangle's height is validated against
            // the printer area before the object exists.
            return new RedArea(oRect);
        }

        /// <summary>
        /// インスタンスの初期化
        /// </summary>
        /// <param name="oRect">印字エリアの区画</param>
        private RedArea(IntRect oRect) : base(EnumObjectType.RedArea)
        {
            // Fields are assigned directly rather than through the setters, so no property-changed
            // notifications fire while the object is being built.
            m_eHeadBlock = Const.HeadBlock.Default;         // ヘッド分割
            // The drawn height is passed to GetRangeValue with 1 dot as the minimum, the printer
            // area height as the maximum and 1 dot as the default; the width is not checked.
            m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, Const.Height.Default);
            // Assigned through base so the overridden AreaShapeRect setter, which would call
            // FitToAreaShapeSize and the Height setter, is bypassed; the stored height must
            // already be set here.
            base.AreaShapeRect = new IntRect(oRect.Location, new IntSize(oRect.Width, m_nHeight));    // 印字エリア内図形区画
        }

        // ----------外部参照メソッド----------

        /// <summary>
        /// オブジェクトクラスの位置・サイズを変更可能かを取得
        /// </summary>
        [XmlIgnore]
        public override bool CanEditPos
        {
            get
            {
                return true;        // 変更可能;
            }
        }

        /// <summary>
        /// オブジェクトの名称状態を示す文字列を取得
        /// </summary>
        [XmlIgnore]
        public override string NameString
        {
            get
            {
                return Manager.Design.GetBaseString("ObjectName.RedArea");
            }
        }

        /// <summary>
        /// オブジェクトクラスの種別状態を示す文字列を取得
        /// </summary>
        [XmlIgnore]
        public override string TypeString
        {
            get
            {
                try
                {
                    // The head-block enum is turned into its display text first, and that text is
                    // fed into the localized type string.
                    return Manager.Design.GetBaseString("ObjectType.RedArea", DisplayStringAttributeDesign.GetEnumDisplayString(typeof(EnumHeadBlock), this.HeadBlock));
                }
                catch
                {
                    // Any failure in the lookup or formatting yields an empty type string instead
                    // of an exception reaching the property grid.
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// オブジェクトの印刷データを示す文字列を取得
        /// </summary>
        [XmlIgnore]
        public override string DataString
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 高さ（ドット単位）
        /// </summary>
        public int Height
        {
            set
            {
                // Equal values are ignored, so re-assigning the same height raises no notification
                // and leaves the base rectangle untouched.
                if (value != this.m_nHeight)
                {
                    this.m_nHeight = value;
                    NotifyPropertyChanged("Height");
                    // Keeps base.AreaShapeHeight equal to m_nHeight after every real change; width
                    // is never touched here.
                    this.UpdateAreaShapeRect();
                }
            }

            get
            {
                return this.m_nHeight;
            }
        }

        /// <summary>
        /// ヘッド形状を取得／設定
        /// </summary>
        public EnumHeadBlock HeadBlock
        {
            set
            {
                if (value != this.m_eHeadBlock)
                {
                    this.m_eHeadBlock = value;
                    NotifyPropertyChanged("HeadBlock");
                }
            }
            get
            {
                return this.m_eHeadBlock;
            }
        }

        /// <summary>
        /// オブジェクトクラスはパラメータ簡易設定ができるか
        /// </summary>
        [XmlIgnore]
        public override bool CanCompactSetting
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// オブジェクトクラスはパラメータ基本設定ができるか
        /// </summary>
        [XmlIgnore]
        public override bool CanBasicSetting
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画の幅
        /// </summary>
        [XmlIgnore]
        public override int AreaShapeWidth
        {
            set
            {
                // Width changes keep the current height, so they reach FitToAreaShapeSize
                // unchanged in height and only the width moves.
                this.FitToAreaShapeSize(value, this.AreaShapeHeight);
            }
            get
            {
                return base.AreaShapeWidth;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画の高さ
        /// </summary>
        [XmlIgnore]
        public override int AreaShapeHeight
        {
            set
            {
                // Reads the current width through the override, which returns the base value, then
                // applies the new height via the Height setter.
                this.FitToAreaShapeSize(this.AreaShapeWidth, value);
            }
            get
            {
                return base.AreaShapeHeight;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画の大きさ
        /// </summary>
        [XmlIgnore]
        public override IntSize AreaShapeSize
        {
            set
            {
                this.FitToAreaShapeSize(value.Width, value.Height);
            }
            get
            {
                return base.AreaShapeSize;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画
        /// </summary>
        [XmlIgnore]
        public override IntRect AreaShapeRect
        {
            get
            {
                return base.AreaShapeRect;
            }
            set
            {
                // Location is moved before resizing so that the size update is applied to the new
                // position.
                this.Location = value.Location;                    // 基準位置
                this.FitToAreaShapeSize(value.Width, value.Height); // 印字エリア内図形区画
            }
        }

        /// <summary>
        /// オブジェクトが書式上書き設定の有効になっているか
        /// </summary>
        [XmlIgnore]
        public override bool CanFormOverLay
        {
            get
            {
                // Overlay only counts when the object actually prints; any other print mode
                // disables it.
                if(this.PrintMode != EnumPrintMode.Print){
                    return false;           //無効
                }else{
                    return true;            //有効
                }
            }
        }

        // ----------継承メソッド----------

        public override object Clone()
        {
            // The base clone is cast back to RedArea, then the type's own fields are copied
            // through the setters.
            RedArea areaClone = (RedArea)base.Clone();
            // The setters act only when the value differs, so notifications and the rectangle
            // update fire only if the base clone did not already carry these values.
            areaClone.Height = this.Height;
            areaClone.HeadBlock = this.HeadBlock;
            return areaClone;
        }

        /// <summary>
        /// 物理座標変換
        /// </summary>
        /// <param name="nOldDpm">旧ドットピッチ（mmあたりのドットピッチ）</param>
        /// <param name="nNewDpm">新ドットピッチ（mmあたりのドットピッチ）</param>
        /// <param name="oNewPrinterInfo">プリンタ基本情報</param>
        /// <param name="oDeviceType">描画対象デバイス種別</param>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // The base converts the shared geometry first; the Height setter below then resyncs
            // base.AreaShapeHeight to the converted dot height.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            //プリンタの解像度変更
            this.Height = Library.ExchangeDpm(this.Height, nOldDpm, nNewDpm);
        }

        // ----------内部制御メソッド----------
        private void UpdateAreaShapeRect()
        {
            // Only the height is mirrored, because the RedArea width lives solely in the base
            // rectangle.
            base.AreaShapeHeight = this.Height;             // 印字エリア内図形区画
        }

        /// <summary>
        /// 印刷範囲に収まるようにサイズを設定
        /// </summary>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        private void FitToAreaShapeSize(int newWidth, int newHeight)
        {
            // サイズを調整
            base.AreaShapeWidth = newWidth;
            // Width goes straight to base, while height goes through the setter so m_nHeight, the
            // notification and the base height change together.
            this.Height = newHeight;
        }
    }

    /// <summary>
    /// 反転オブジェクトクラス
    /// </summary>
    [Serializable]
    public class Reverse : DesignObject
    {

        /// <summary>
        /// Defaults are in millimetres and are converted to dots with the design's dot density; the
        /// minimums are already in dots.
        /// </summary>
        public class Const
        {
            internal struct Height
            {
                /// <summary>
                /// 既定値 10mm
                /// </summary>
                internal const double Default = 10;
                /// <summary>
                /// 高さの最小値 8ドット
                /// </summary>
                public const int Min = 8;
            }
            internal struct Width
            {
                /// <summary>
                /// 既定値 10mm
                /// </summary>
                internal const double Default = 10;
                /// <summary>
                /// 幅の最小値 8ドット
                /// </summary>
                public const int Min = 8;
            }
        }

        //フィールド変数
        private int m_nHeight;                  // 高さ（ドット単位）
        /// <summary>
        /// Width and height are kept here as well as in the base rectangle because GetPrintingMode
        /// reads these fields.
        /// </summary>
        private int m_nWidth;                   // 幅（ドット単位）
        
        // ----------コンストラクタ----------
        /// <summary>
        /// インスタンスの初期化
        /// </summary>
        public Reverse() : base(EnumObjectType.Reverse){}

        /// <summary>
        /// 既定値のインスタンスを作成して返す
        /// </summary>
        /// <param name="sName">作成項目の名称</param>
        /// <param name="oRect">作成対象区画</param>
        /// <param name="eRotation">印刷回転方向</param>
        /// <returns>作成したインスタンス</returns>
        public static Reverse CreateDefaultDataInstance(string sName, IntRect oRect, EnumRotation eRotation)
        {
            return new Reverse(sName, oRect, eRotation);
        }

        /// <summary>
        /// インスタンスの初期化
        /// </summary>
        /// <param name="sName">項目の名称</param>
        /// <param name="oRect">項目の区画</param>
        /// <param name="eRotation">印刷方向</param>
        private Reverse(string sName, IntRect oRect, EnumRotation eRotation) : base(EnumObjectType.Reverse, sName)
        {
            // Set when either dimension differs from the drawn rectangle; only then is the origin
            // moved for rotated layouts.
            bool bChangeRect = false;           //区画を変更するかをチェック

            // Each rotation group converts 10 mm to dots and passes it to GetRangeValue as the
            // default, with 8 dots as the minimum and the printer area height as the maximum.
            switch (eRotation)
            {
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    //反転領域の高さ
                    int nHeightLimit = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                    this.m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, nHeightLimit);
                    // For example, a 5-dot drawn height comes back different from the stored value
                    // once the 8-dot minimum applies, which marks the rectangle as changed.
                    if (oRect.Height != this.m_nHeight)
                    {
                        //作成区画が反転領域の値では無い場合
                        bChangeRect = true;
                    }

                    //反転領域の幅
                    int nWidthLimit = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                    // The width bound is taken from the same printer area height that is used for
                    // the height.
                    this.m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, nWidthLimit);
                    if (oRect.Width != this.m_nWidth)
                    {
                        //作成区画が反転領域の値では無い場合
                        bChangeRect = true;
                    }
                    break;

                // Quarter turns run the same size checks as the group above; only the origin shift
                // afterwards depends on the rotation.
                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    //反転領域の高さ
                    int nWidthLimitOther = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                    this.m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, nWidthLimitOther);
                    if (oRect.Height != this.m_nHeight)
                    {
                        //作成区画が反転領域の値では無い場合
                        bChangeRect = true;
                    }

                    //反転領域の幅
                    int nHeightLimitOther = Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default);
                    this.m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, nHeightLimitOther);
                    if (oRect.Width != this.m_nWidth)
                    {
                        //作成区画が反転領域の値では無い場合
                        bChangeRect = true;
                    }
                    break;

                default:
                    // ここはありえない
                    break;
            }

            // The origin starts at the drawn rectangle's location and is shifted below only when
            // the size was adjusted.
            IntPoint oPoint = oRect.Location;
            IntSize oSize = new IntSize(this.m_nWidth, this.m_nHeight);

            // Data is laid out as it would be at rotation 0, where the origin is the lower-left
            // corner, so a resized area must move its origin back by the new size to keep the same
            // visible corner.
            if (bChangeRect)
            {
                switch (eRotation)
                {
                    case EnumRotation.Rotation0:
                        break;

                    // For example, a location Y of 50 and a stored height of 80 gives an origin Y
                    // of -30.
                    case EnumRotation.Rotation90:
                        // 回転は０でのデータ配置イメージで行う
                        // なので０のデータでは原点が左下となっているので、原点の位置を変更
                        oPoint.Y = oRect.Location.Y - this.m_nHeight;
                        break;

                    // Both axes shift: location (200, 100) with width 60 and height 40 becomes
                    // (140, 60).
                    case EnumRotation.Rotation180:
                        // 回転は０でのデータ配置イメージで行う
                        // なので０のデータでは原点が左下となっているので、原点の位置を変更
                        oPoint.X = oRect.Location.X - this.m_nWidth;
                        oPoint.Y = oRect.Location.Y - this.m_nHeight;
                        break;

                    // Only X moves here; with location X 200 and width 60 the origin becomes X
                    // 140.
                    case EnumRotation.Rotation270:
                        // 回転は０でのデータ配置イメージで行う
                        // なので０のデータでは原点が左下となっているので、原点の位置を変更
                        oPoint.X = oRect.Location.X - this.m_nWidth;
                        break;

                    default:
                        break;
                }
            }
            // Assigned through base so the override's Location/FitToAreaShapeSize path is skipped;
            // the fields were already set above.
            base.AreaShapeRect = new IntRect(oPoint, oSize);            // 印字エリア内図形区画
            // Rotation is applied after the rectangle, so the rectangle is already in its
            // rotation-0 layout when the angle is set.
            this.Rotation = eRotation;                                  // 回転について
        }

        // ----------データプロパティ----------

        /// <summary>
        /// オブジェクトクラスの位置・サイズを変更可能かを取得
        /// </summary>
        [XmlIgnore]
        public override bool CanEditPos
        {
            get
            {
                return true;        // 変更可能;
            }
        }

        /// <summary>
        /// オブジェクトの名称状態を示す文字列を取得
        /// </summary>
        [XmlIgnore]
        public override string NameString
        {
            get
            {
                return Manager.Design.GetBaseString("ObjectName.Reverse");
            }
        }

        /// <summary>
        /// オブジェクトクラスの種別状態を示す文字列を取得
        /// </summary>
        [XmlIgnore]
        public override string TypeString
        {
            get
            {
                //オブジェクトクラスの種別状態を示す文字列を取得
                try
                {
                    return Manager.Design.GetBaseString("ObjectType.Reverse");
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// オブジェクトの印刷データを示す文字列を取得
        /// </summary>
        [XmlIgnore]
        public override string DataString
        {
            get
            {
                //オブジェクトの印刷データを示す文字列を取得
                return string.Empty;
            }
        }

        /// <summary>
        /// 高さ（ドット単位）
        /// </summary>
        public int Height
        {
            set
            {
                if (value != this.m_nHeight)
                {
                    this.m_nHeight = value;
                    NotifyPropertyChanged("Height");
                    // PrintingMode is also announced because GetPrintingMode depends on the height
                    // and width checked against the printer's reverse command.
                    this.NotifyPropertyChanged("PrintingMode");
                    this.UpdateAreaShapeRect();
                }
            }

            get
            {
                return this.m_nHeight;
            }
        }

        /// <summary>
        /// 幅（ドット単位）
        /// </summary>
        public int Width
        {
            set
            {
                if (value != this.m_nWidth)
                {
                    this.m_nWidth = value;
                    NotifyPropertyChanged("Width");
                    this.NotifyPropertyChanged("PrintingMode");
                    this.UpdateAreaShapeRect();
                }
            }

            get
            {
                return this.m_nWidth;
            }
        }

        /// <summary>
        /// オブジェクトクラスはパラメータ簡易設定ができるか
        /// </summary>
        [XmlIgnore]
        public override bool CanCompactSetting
        {
            get
            {
                // オブジェクトクラスはパラメータ簡易設定を可能か
                return true;
            }
        }

        /// <summary>
        /// オブジェクトクラスはパラメータ基本設定ができるか
        /// </summary>
        [XmlIgnore]
        public override bool CanBasicSetting
        {
            get
            {
                // オブジェクトクラスはパラメータ基本設定を可能か
                return true;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画の幅
        /// </summary>
        [XmlIgnore]
        public override int AreaShapeWidth
        {
            set
            {
                // Like the other AreaShape setters, this goes through FitToAreaShapeSize, which
                // updates both fields and then both base dimensions.
                this.FitToAreaShapeSize(value, this.AreaShapeHeight);
            }
            get
            {
                return base.AreaShapeWidth;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画の高さ
        /// </summary>
        [XmlIgnore]
        public override int AreaShapeHeight
        {
            set
            {
                this.FitToAreaShapeSize(this.AreaShapeWidth, value);
            }
            get
            {
                return base.AreaShapeHeight;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画の大きさ
        /// </summary>
        [XmlIgnore]
        public override IntSize AreaShapeSize
        {
            set
            {
                this.FitToAreaShapeSize(value.Width, value.Height);
            }
            get
            {
                return base.AreaShapeSize;
            }
        }

        /// <summary>
        /// 印字エリア内図形区画
        /// </summary>
        [XmlIgnore]
        public override IntRect AreaShapeRect
        {
            set
            {
                // The location is applied first, then width and height each go through their
                // setters and resync the base rectangle.
                this.Location = value.Location;                     // 基準位置
                this.FitToAreaShapeSize(value.Width, value.Height); // 印字エリア内図形区画
            }
            get
            {
                return base.AreaShapeRect;
            }
        }

        /// <summary>
        /// オブジェクトが書式上書き設定の有効になっているか
        /// </summary>
        [XmlIgnore]
        public override bool CanFormOverLay
        {
            get
            {
                // Reverse areas never take part in form overlay, whatever their print mode.
                return false;        // 無効
            }
        }

        // ----------継承メソッド----------
        
        //複製
        public override object Clone()
        {
            // Width and height are re-applied on the clone through the setters, which act only
            // where the values differ from the base copy.
            Reverse reverseClone = (Reverse)base.Clone();
            reverseClone.Height = this.Height;
            reverseClone.Width = this.Width;
            return reverseClone;
        }

        /// <summary>
        /// 物理座標変換
        /// </summary>
        /// <param name="nOldDpm">旧ドットピッチ（mmあたりのドットピッチ）</param>
        /// <param name="nNewDpm">新ドットピッチ（mmあたりのドットピッチ）</param>
        /// <param name="oNewPrinterInfo">プリンタ基本情報</param>
        /// <param name="oDeviceType">描画対象デバイス種別</param>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // The base converts the shared geometry; each dimension is then converted and bounded
            // below, and each setter call resyncs the base rectangle and notifies.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            //プリンタの解像度変更
            this.Height = Library.ExchangeDpm(this.Height, nOldDpm, nNewDpm);
            // The converted height is bounded to between 8 dots and the new printer's area height,
            // so a lower resolution cannot shrink the area below the minimum.
            this.Height = Library.RoundRange(this.Height, Const.Height.Min, oNewPrinterInfo.Area.Height);
            this.Width = Library.ExchangeDpm(this.Width, nOldDpm, nNewDpm);
            this.Width = Library.RoundRange(this.Width, Const.Width.Min, oNewPrinterInfo.Area.Height);
        }

        // ----------定義データ設定／参照メソッド----------

        /// <summary>
        /// 生成に必要なデータをセット
        /// </summary>
        /// <param name="sName">項目の名称</param>
        /// <param name="oRect">項目の区画</param>
        /// <param name="eRotation">印刷方向</param>
        /// <param name="nDotDensity">ドットピッチ</param>
        public void SetCreateParameter(string sName, IntRect oRect, EnumRotation eRotation, int nDotDensity)
        {
            // Name and location are set before the sizes so that the rectangle updates from the
            // setters apply at the final position.
            this.Name = sName;
            this.Location = oRect.Location;
            // The drawn size is raised to at least 10 mm in dots: if 10 mm converts to 80 dots, a
            // 40-dot rectangle becomes 80 while a 120-dot one stays 120.
            this.Height = Math.Max(Library.MmToDot(nDotDensity, Const.Height.Default), oRect.Height);
            this.Width = Math.Max(Library.MmToDot(nDotDensity, Const.Width.Default), oRect.Width);
            this.Rotation = eRotation;
        }

        /// <summary>
        /// 印刷モード、取得
        /// </summary>
        /// <param name="oPrinterInfo">プリンタ基本情報</param>
        /// <returns>印刷モード</returns>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            // 反転命令の範囲内であれば命令モード
            if (oPrinterInfo.ReverseCommand.InBounds(this.m_nHeight, this.m_nWidth))
            {
                // When the printer's reverse command can cover this height and width, the
                // printer's own command is used; otherwise the area is drawn as graphics.
                return EnumPrintingMode.Command;        //命令モード
            }
            return EnumPrintingMode.Graphic;            //描画モード
        }
        
        // ----------内部制御メソッド----------

        /// <summary>
        /// 図形領域を現在の高さ・幅に合わせる
        /// </summary>
        private void UpdateAreaShapeRect()
        {
            // Both base dimensions are written on every size change, so a Width change also
            // reasserts the stored height.
            base.AreaShapeWidth = this.Width;                  // 印字エリア内図形区画の幅
            base.AreaShapeHeight = this.Height;                // 印字エリア内図形区画の高さ
        }

        /// <summary>
        /// 印刷範囲に収まるようにサイズを設定
        /// </summary>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        private void FitToAreaShapeSize(int newWidth, int newHeight)
        {
            // サイズを調整
            this.Width = newWidth;
            // Width is applied first; each setter calls UpdateAreaShapeRect, so after this line
            // the base rectangle matches both fields.
            this.Height = newHeight;
        }

    }
}
