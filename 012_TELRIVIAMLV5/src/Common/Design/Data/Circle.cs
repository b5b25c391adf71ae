/*
 * Models a circle or arc shape on a label design, sized in dots, drawn with a line colour and an
 * optional background fill, each of which may be bound to a global or local variable. The private
 * constructor limits the requested size and shifts the origin for rotation. After that, the Width
 * and Height setters push their values into the base area size, and the area width, height, size
 * and rectangle setters are overridden to route through them. ExchangeDpm rescales and re-limits
 * sizes when the printer density changes, and GetPrintingMode chooses printer arc commands or a
 * rendered bitmap. The variable methods move colour bindings between global and local numbering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>サークルオブジェクト</summary>
	[Serializable()]
	public class Circle : DesignObject
	{
		#region フィールド
		/// <summary>線の属性</summary>
		private EnumLineType m_eLineType;
		/// <summary>線の太さ</summary>
		private int m_nBorderThickness;
		/// <summary>切取り方向</summary>
		private EnumArc m_eArc;
		/// <summary>背景塗りつぶし設定</summary>
		private bool m_bIsBackground;
		/// <summary>高さ</summary>
		private int m_nHeight;
		/// <summary>幅</summary>
		private int m_nWidth;
		/// <summary>線色設定</summary>
		private ObjectColorSettings m_oLineColor;
		/// <summary>背景色設定</summary>
		private ObjectColorSettings m_oBackGroundColor;
		#endregion

		#region ctor

		/// <summary>ctor①</summary>
		public Circle() :base(EnumObjectType.Circle)
		{

		}

		/// <summary>新規オブジェクトの生成</summary>
		/// <param name="sName"></param>
		/// <param name="oRect"></param>
		public static Circle CreateDefaultDataInstance(string sName, IntRect oRect, EnumRotation eRotation)
		{
			// Public entry point for a sized instance; the parameterless constructor above sets no
			// size, colours or defaults of its own.
			return new Circle(sName, oRect, eRotation);
		}

		/// <summary>ctor②</summary>
		private Circle(string sName, IntRect oRect, EnumRotation eRotation) : base(EnumObjectType.Circle, sName)
		{
			// Defaults come from the nested Const class; both colours start as non-variable
			// settings, with a black line and a transparent background.
			this.m_eLineType = Const.LineType.Default;
			this.m_nBorderThickness = Const.BorderThickness.Default;
			this.m_eArc = Const.Arc.Default;
			this.m_bIsBackground = Const.IsBackground.Default;
			this.m_oLineColor = new ObjectColorSettings(System.Windows.Media.Colors.Black, Const.IsVariable.Default, Const.DataType.Default);
			this.m_oBackGroundColor = new ObjectColorSettings(System.Windows.Media.Colors.Transparent, Const.IsVariable.Default, Const.DataType.Default);
			// bRotate records whether the requested size had to be changed; the origin is shifted
			// below only in that case.
			bool bRotate = false;
			switch (eRotation)
			{
				case EnumRotation.Rotation0:
				case EnumRotation.Rotation180:
					// Height becomes GetRangeValue's result for the requested height, bounded by
					// Const.Height.Min (8) and the printer's print-area height, with the 10 mm
					// default converted to dots at the design density; any difference from the
					// request sets bRotate.
					this.m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default));
					if (oRect.Height != this.m_nHeight)
					{
						bRotate = true;
					}
					// Width is limited the same way, and its upper bound is also the print-area
					// height.
					this.m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default));
					if (oRect.Width != this.m_nWidth)
					{
						bRotate = true;
					}
					break;
				// The 90 and 270 branch applies exactly the same limits as the 0 and 180 branch;
				// width and height are not swapped.
				case EnumRotation.Rotation90:
				case EnumRotation.Rotation270:
					this.m_nHeight = LibNumber<int>.GetRangeValue(oRect.Height, Const.Height.Min, Manager.Design.PrinterInfo.Area.Height, Library.MmToDot(Manager.Design.DotDensity, Const.Height.Default));
					if (oRect.Height != this.m_nHeight)
					{
						bRotate = true;
					}
					this.m_nWidth = LibNumber<int>.GetRangeValue(oRect.Width, Const.Width.Min, Manager.Design.PrinterInfo.Area.Height, Library.MmToDot(Manager.Design.DotDensity, Const.Width.Default));
					if (oRect.Width != this.m_nWidth)
					{
						bRotate = true;
					}
					break;
			}
			var rotratePoint = oRect.Location;
			var rotratetSize = new IntSize(this.m_nWidth, this.m_nHeight);
			// When a size was adjusted, the origin is moved back by the resulting height and/or
			// width depending on rotation; for example, Rotation180 at (500,400) with an 80×80
			// result gives (420,320), while Rotation0 keeps the origin.
			if (bRotate)
			{
				switch (eRotation)
				{
					case EnumRotation.Rotation90:
						rotratePoint.Y = oRect.Location.Y - this.m_nHeight;
						break;
					case EnumRotation.Rotation180:
						rotratePoint.X = (oRect.Location.X - this.m_nWidth);
						rotratePoint.Y = (oRect.Location.Y - this.m_nHeight);
						break;
					case EnumRotation.Rotation270:
						rotratePoint.X = oRect.Location.X - this.m_nWidth;
						break;
				}
			}

			// Assigned through the base setter, which skips this class's AreaShapeRect override;
			// that override would route through Location and the Width and Height setters.
			base.AreaShapeRect = new IntRect(rotratePoint, rotratetSize);
			// Rotation is set after the rectangle; GetCommandLocate reads it to choose the offset
			// directions.
			this.Rotation = eRotation;
		}
		#endregion

		#region 公開プロパティ
		/// <summary>移動可能か</summary>
		[XmlIgnore]
		public override bool CanEditPos
		{
			get
			{
				return true;
			}
		}

		/// <summary>種類を表す文字列</summary>
		[XmlIgnore]
		public override string NameString
		{
			get
			{
				return Manager.Design.GetBaseString("ObjectName.Circle");
			}
		}

		/// <summary>種類を表す文字列</summary>
		[XmlIgnore]
		public override string TypeString
		{
			get
			{
				// Unlike NameString, a failing resource lookup here yields an empty string instead
				// of propagating.
				try
				{
					return Manager.Design.GetBaseString("ObjectType.Circle");
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>GLOBAL変数参照している場合、true</summary>
		[XmlIgnore]
		public override bool HasGlobalInfoReference
		{
			get
			{
				// True when the base reports a global reference or when either colour is
				// variable-bound with a Global reference.
				bool bRefGlobalInfo = false;
				if (base.HasGlobalInfoReference)
				{
					bRefGlobalInfo = true;
				}
				else if (this.BackGroundColor.IsVariable && this.BackGroundColor.VariableReference == EnumVariableReference.Global)
				{
					bRefGlobalInfo = true;
				}
				else if (this.LineColor.IsVariable && this.LineColor.VariableReference == EnumVariableReference.Global)
				{
					bRefGlobalInfo = true;
				}
				return bRefGlobalInfo;
			}
		}

		/// <summary>データ部分を表す文字列</summary>
		[XmlIgnore]
		public override string DataString
		{
			get { return string.Empty; }
		}

		/// <summary>線の属性</summary>
		public EnumLineType LineType
		{
			get
			{
				return this.m_eLineType;
			}
			set
			{
				if(value != this.m_eLineType)
				{
					this.m_eLineType = value;
					this.NotifyPropertyChanged("LineType");
					// GetPrintingMode reads line type, thickness, background fill, height and
					// width, so a change to any of these also announces PrintingMode; Arc and the
					// colours are not read there and do not.
					this.NotifyPropertyChanged("PrintingMode");
				}
			}
		}

		/// <summary>線の太さ</summary>
		public int BorderThickness
		{
			get
			{
				return this.m_nBorderThickness;
			}
			set
			{
				if(value != this.m_nBorderThickness)
				{
					this.m_nBorderThickness = value;
					this.NotifyPropertyChanged("BorderThickness");
					this.NotifyPropertyChanged("PrintingMode");
				}
			}
		}

		/// <summary>切取り方向</summary>
		public EnumArc Arc
		{
			get
			{
				return this.m_eArc;
			}
			set
			{
				if(value != this.m_eArc)
				{
					this.m_eArc = value;
					this.NotifyPropertyChanged("Arc");
				}
			}
		}

		/// <summary>背景塗りつぶし設定</summary>
		public bool IsBackground
		{
			get
			{
				return this.m_bIsBackground;
			}
			set
			{
				if(value != this.m_bIsBackground)
				{
					this.m_bIsBackground = value;
					this.NotifyPropertyChanged("IsBackground");
					this.NotifyPropertyChanged("PrintingMode");
				}
			}
		}

		/// <summary>高さ</summary>
		public int Height
		{
			get
			{
				return this.m_nHeight;
			}
			set
			{
				if(value != this.m_nHeight)
				{
					// The field must be stored before UpdateAreaShapeRect runs, because that
					// method builds the base area size from the current Width and Height.
					this.m_nHeight = value;
					this.NotifyPropertyChanged("Height");
					this.NotifyPropertyChanged("PrintingMode");

					//範囲プロパティの高さと一致させる
					this.UpdateAreaShapeRect();
				}
			}
		}

		/// <summary>幅</summary>
		public int Width
		{
			get
			{
				return this.m_nWidth;
			}
			set
			{
				if(value != this.m_nWidth)
				{
					// Same order as Height: the field is set first, then the base area size is
					// rebuilt.
					this.m_nWidth = value;
					this.NotifyPropertyChanged("Width");
					this.NotifyPropertyChanged("PrintingMode");

					//範囲プロパティの幅と一致させる
					this.UpdateAreaShapeRect();
				}
			}
		}

		/// <summary>線色設定</summary>
		public ObjectColorSettings LineColor
		{
			get
			{
				return this.m_oLineColor;
			}
			set
			{
				// Compared by reference: assigning an equal but distinct settings object still
				// notifies, while changing the current object in place raises nothing here.
				if(!object.ReferenceEquals(value, this.m_oLineColor))
				{
					this.m_oLineColor = value;
					this.NotifyPropertyChanged("LineColor");
				}
			}
		}

		/// <summary>背景色設定</summary>
		public ObjectColorSettings BackGroundColor
		{
			get
			{
				return this.m_oBackGroundColor;
			}
			set
			{
				if(!object.ReferenceEquals(value, this.m_oBackGroundColor))
				{
					this.m_oBackGroundColor = value;
					this.NotifyPropertyChanged("BackGroundColor");
				}
			}
		}

		/// <summary>簡易設定をサポートしているか</summary>
		[XmlIgnore]
		public override bool CanCompactSetting
		{
			get
			{
				return true;
			}
		}

		/// <summary>基本設定をサポートしているか</summary>
		[XmlIgnore]
		public override bool CanBasicSetting
		{
			get
			{
				return true;
			}
		}

		/// <summary>範囲プロパティ値：幅</summary>
		[XmlIgnore]
		public override int AreaShapeWidth
		{
			get
			{
				return base.AreaShapeWidth;
			}
			// Setting only the area width keeps the current area height, and FitToAreaShapeSize
			// keeps the base area size in step; for example, with an 80×60 area, AreaShapeWidth =
			// 100 gives Width 100, Height 60 and an area of 100×60.
			set
			{
				//AreaShapeプロパティの幅と高さを固定にすることで、
				//獲得値の幅が高さに等しくなるように制限する
				this.FitToAreaShapeSize(value, this.AreaShapeHeight);
			}
		}

		/// <summary>範囲プロパティ値：高さ</summary>
		[XmlIgnore]
		public override int AreaShapeHeight
		{
			get
			{
				return base.AreaShapeHeight;
			}
			// Mirror of AreaShapeWidth: the current area width is kept.
			set
			{
				//AreaShapeプロパティの幅と高さを固定にすることで、
				//獲得値の幅が高さに等しくなるように制限する
				this.FitToAreaShapeSize(this.AreaShapeWidth, value);
			}
		}

		/// <summary>範囲プロパティ値：サイズ</summary>
		[XmlIgnore]
		public override IntSize AreaShapeSize
		{
			get
			{
				return base.AreaShapeSize;
			}
			set
			{
				//AreaShapeプロパティの幅と高さを固定にすることで、
				//獲得値の幅が高さに等しくなるように制限する
				this.FitToAreaShapeSize(value.Width, value.Height);
			}
		}

		/// <summary>範囲プロパティの矩形を返却または設定する</summary>
		[XmlIgnore]
		public override IntRect AreaShapeRect
		{
			get
			{
				return base.AreaShapeRect;
			}
			// Location is applied first, so the size change through FitToAreaShapeSize lands at
			// the new position.
			set
			{
				//Locationをプロパティに設定
				this.Location = value.Location;

				//AreaShapeプロパティの幅と高さを固定にすることで、
				//獲得値の幅が高さに等しくなるように制限する
				this.FitToAreaShapeSize(value.Width, value.Height);
			}
		}

		/// <summary>重ね印刷で使用可能か</summary>
		[XmlIgnore]
		public override bool CanFormOverLay
		{
			get
			{
				//発行モードがコマンドモードは不可
				if (this.PrintMode != EnumPrintMode.Print)
				{
					return false;
				}
				return true;
			}
		}
		#endregion

		#region 定数
		/// <summary>定数情報クラス</summary>
		public class Const
		{
			/// <summary>ctor</summary>
			public Const()
			{
			}

			/// <summary>高さ</summary>
			public struct Height
			{
				/// <summary>初期化値</summary>
				internal const double Default = 10;
				/// <summary>最小値</summary>
				public const int Min = 8;
				/// <summary>最大値</summary>
				public const decimal Max = 1456;
            }

            /// <summary>幅</summary>
            public struct Width
			{
				/// <summary>初期化値</summary>
				internal const double Default = 10;
				/// <summary>最小値</summary>
				public const int Min = 8;
				/// <summary>最大値</summary>
				public const decimal Max = 1456;
            }

            /// <summary>線の属性</summary>
            internal struct LineType
			{
				/// <summary>初期化値</summary>
				internal const EnumLineType Default = EnumLineType.Solid;
			}

			/// <summary>切取り方向</summary>
			internal struct Arc
			{
				/// <summary>初期化値</summary>
				internal const EnumArc Default = EnumArc.FullCircle;
			}

			/// <summary>線の太さ</summary>
			public struct BorderThickness
			{
				/// <summary>初期化値</summary>
				internal const int Default = 2;
				/// <summary>最小値</summary>
				public const int Min = 1;
				/// <summary>最大値</summary>
				public const int Max = 99;
				/// <summary>線の太さ上限mm数</summary>
				public const double MmMax = 100;
			}

			/// <summary>背景塗りつぶし設定</summary>
			internal struct IsBackground
			{
				/// <summary>初期化値</summary>
				internal const bool Default = false;
			}

			/// <summary>データ種類</summary>
			public struct DataType
			{
				/// <summary>初期化値</summary>
				public const EnumDataType Default = EnumDataType.Variable;
			}

			/// <summary>有効化</summary>
			public struct IsVariable
			{
				/// <summary>初期化値</summary>
				public const bool Default = false;
			}
		}
		#endregion

		#region 公開メソッド

		/// <summary>複製データの返却</summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The base clone is cast to Circle, so base.Clone must produce a Circle; values are
			// then copied through the property setters, which raise notifications on the copy
			// where they differ.
			Circle oCircle = (Circle)base.Clone();
			oCircle.LineType = this.LineType;
			oCircle.BorderThickness = this.BorderThickness;
			oCircle.Arc = this.Arc;
			oCircle.IsBackground = this.IsBackground;
			// The Height and Width setters also rebuild the copy's base area size from these
			// values.
			oCircle.Height = this.Height;
			oCircle.Width = this.Width;
			// Colour settings are cloned so the copy and the original do not share them; a null
			// colour stays null.
			if (this.LineColor != null)
			{
				oCircle.m_oLineColor = this.LineColor.Clone() as ObjectColorSettings;
			}
			else
			{
				oCircle.m_oLineColor = null;
			}
			if (this.BackGroundColor != null)
			{
				oCircle.m_oBackGroundColor = this.BackGroundColor.Clone() as ObjectColorSettings;
			}
			else
			{
				oCircle.m_oBackGroundColor = null;
			}
			return oCircle;
		}

        /// <summary>プリンタの解像度が変化した際に、座標等を変換する</summary>
        /// <param name="nOldDpm">元の解像度</param>
        /// <param name="nNewDpm">新しい解像度</param>
        /// <param name="oNewPrinterInfo">新しいプリンタの情報</param>
        /// <param name="oDeviceType"></param>
        public override void ExchangeDpm(double nOldDpm, double nNewDpm, PrinterInfo oNewPrinterInfo, 
            EnumDeviceType oDeviceType)
		{
			// The base is converted first; thickness, height and width are then each scaled from
			// nOldDpm to nNewDpm and re-limited against an upper bound that depends on the device.
			base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            this.BorderThickness = Library.ExchangeDpm(this.BorderThickness, nOldDpm, nNewDpm);
            var maxThickness = 0;
            // On the Telrivia printer the thickness cap is the fixed 99; on other devices it is
            // 100 mm converted to dots at the new density.
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                maxThickness = Const.BorderThickness.Max;
            }
            else
            {
                maxThickness = Library.MmToDot(nNewDpm, Const.BorderThickness.MmMax);
            }
            // RoundRange bounds the scaled value between Const.BorderThickness.Min (1) and that
            // cap.
            this.BorderThickness = Library.RoundRange(this.BorderThickness, Const.BorderThickness.Min, maxThickness);

            this.Height = Library.ExchangeDpm(this.Height, nOldDpm, nNewDpm);
            // On the printer, height is bounded by the new print-area height; elsewhere it is
            // bounded by Const.Height.Max (1456 mm) in dots. Each assignment goes through the
            // setter, so the base area size follows.
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                this.Height = Library.RoundRange(this.Height, Const.Height.Min, oNewPrinterInfo.Area.Height);
            }
            else
            {
                var maxHeigh = Library.MmToDot(nNewDpm, Const.Height.Max);
                this.Height = Library.RoundRange(this.Height, Const.Height.Min, maxHeigh);
            }

            this.Width = Library.ExchangeDpm(this.Width, nOldDpm, nNewDpm);
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // On the printer, width is bounded by the new print area's Height, the same limit
                // the constructor uses.
                this.Width = Library.RoundRange(this.Width, Const.Width.Min, oNewPrinterInfo.Area.Height);
            }
            else
            {
                var maxWidth = Library.MmToDot(nNewDpm, Const.Width.Max);
                this.Width = Library.RoundRange(this.Width, Const.Width.Min, maxWidth);
            }
        }

		/// <summary>横書きの時の印刷モードを取得　※発行モードがオートの時のみ有効</summary>
		/// <param name="oPrinterInfo"></param>
		/// <returns></returns>
		public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
		{
			// Command output needs a solid line, no background fill, and a height, width and
			// thickness that the printer's ArcCommand accepts; any non-Solid line type or an
			// enabled fill falls through to Graphic.
			if (this.m_eLineType == EnumLineType.Solid && !this.m_bIsBackground &&
				oPrinterInfo.ArcCommand.InBounds(this.m_nHeight, this.m_nWidth, this.m_nBorderThickness))
			{
				return EnumPrintingMode.Command;
			}

			//コマンドで印刷できない場合はグラフィック
			return EnumPrintingMode.Graphic;
		}

		/// <summary>横書きの時のグラフィックデータを取得する</summary>
		/// <param name="bDebugSaveFile"></param>
		/// <param name="nPixelWidth">グラフィックのPixel幅が返却される</param>
		/// <param name="nPixelHeight">グラフィックのPixel高さが返却される</param>
		/// <returns></returns>
		public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
		{
			// The pen uses GetOnColor and the brush is opaque white (alpha and all channels 0xff).
			// convertDot is the identity because Width and Height are already in dots, and the
			// shape is rendered at Width×Height and then halftoned.
			var penColor = this.GetOnColor();
			var brushColor = System.Windows.Media.Color.FromArgb(0xff, 0xff, 0xff, 0xff);
			var convertDot = new Func<int, double>(nDot => nDot);
			Geometry geometry;
			var brush = CircleShapeContent.GetBrush(this, new System.Windows.Size(this.m_nWidth, this.m_nHeight), penColor, brushColor,
				convertDot, true, out geometry, EnumDeviceType.TelriviaPrinter, null);
			return base.CreateGraphicDataCore(brush, EnumConvertMethod.HalfTone, bDebugSaveFile, this.m_nWidth, this.m_nHeight,
				out nPixelWidth, out nPixelHeight);
		}
	
		/// <summary>半径を返却</summary>
		/// <returns></returns>
		public int GetRadius()
		{
			// Integer half of Width only; Height is ignored, so an odd width of 81 gives 40.
			return this.Width / 2;
		}

		/// <summary>コマンドにおける配置座標を返却</summary>
		/// <returns></returns>
		public IntPoint GetCommandLocate()
		{
			// Offsets X and Y by the radius in directions chosen by Rotation; with X=100, Y=200
			// and Width=80, Rotation0 gives (140,240), 90 gives (140,160), 180 gives (60,160) and
			// 270 gives (60,240).
			if (this.Rotation == EnumRotation.Rotation90)
			{
				return new IntPoint(this.X + GetRadius(), this.Y - GetRadius());
			}
			else if (this.Rotation == EnumRotation.Rotation180)
			{
				return new IntPoint(this.X - GetRadius(), this.Y - GetRadius());
			}
			else if (this.Rotation == EnumRotation.Rotation270)
			{
				return new IntPoint(this.X - GetRadius(), this.Y + GetRadius());
			}
			return new IntPoint(this.X + GetRadius(), this.Y + GetRadius());
		}

		/// <summary>ローカル変数から変数番号を埋め込む</summary>
		/// <param name="oGlobalVariableNumber"></param>
		/// <param name="oLocalVariableNumber"></param>
		public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
		{
			//親処理実行
			base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

			//線色
			if (this.m_oLineColor != null)
			{
				// A colour is rebound only if it is variable-typed, currently Global, and its
				// number equals oGlobalVariableNumber; it then becomes Local with its own clone of
				// oLocalVariableNumber.
				if (this.m_oLineColor.DataType == EnumDataType.Variable
					&& this.m_oLineColor.VariableReference == EnumVariableReference.Global
					&& this.m_oLineColor.VariableNumber != null
					&& this.m_oLineColor.VariableNumber.Equals(oGlobalVariableNumber))
				{
					this.m_oLineColor.VariableReference = EnumVariableReference.Local;
					this.m_oLineColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
				}
			}

			//背景色
			if (this.m_oBackGroundColor != null)
			{
				if (this.m_oBackGroundColor.DataType == EnumDataType.Variable
					&& this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global
					&& this.m_oBackGroundColor.VariableNumber != null
					&& this.m_oBackGroundColor.VariableNumber.Equals(oGlobalVariableNumber))
				{
					this.m_oBackGroundColor.VariableReference = EnumVariableReference.Local;
					this.m_oBackGroundColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
				}
			}
		}


		/// <summary>ローカル変数を変数番号から埋め戻し</summary>
		/// <param name="oLocalVariableNumber"></param>
		/// <param name="oGlobalVariableNumber"></param>
		public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
		{
			//親処理実行
			base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

			//線色
			if (this.m_oLineColor != null)
			{
				// Reverse of ImportVariable, except that the given global number instance itself
				// is stored rather than a clone.
				if (this.m_oLineColor.DataType == EnumDataType.Variable
					&& this.m_oLineColor.VariableReference == EnumVariableReference.Local
					&& this.m_oLineColor.VariableNumber != null
					&& this.m_oLineColor.VariableNumber.Equals(oLocalVariableNumber))
				{
					this.m_oLineColor.VariableReference = EnumVariableReference.Global;
					this.m_oLineColor.VariableNumber = oGlobalVariableNumber;
				}
			}

			//背景色
			if (this.m_oBackGroundColor != null)
			{
				if (this.m_oBackGroundColor.DataType == EnumDataType.Variable
					&& this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local
					&& this.m_oBackGroundColor.VariableNumber != null
					&& this.m_oBackGroundColor.VariableNumber.Equals(oLocalVariableNumber))
				{
					this.m_oBackGroundColor.VariableReference = EnumVariableReference.Global;
					this.m_oBackGroundColor.VariableNumber = oGlobalVariableNumber;
				}
			}
		}


		/// <summary>参照しているグローバル変数番号を参照リストで返却 データ値部分</summary>
		/// <returns></returns>
		public override List<VariableNumber> GetGlobalVariableNumbers()
		{
			// Extends the base list with each colour's number when that colour is variable-typed,
			// Global and valid; if both colours use the same number, it is added twice.
			List<VariableNumber> oList = base.GetGlobalVariableNumbers();

			//線色
			if (this.m_oLineColor != null)
			{
				if (this.m_oLineColor.DataType == EnumDataType.Variable
					&& this.m_oLineColor.VariableReference == EnumVariableReference.Global
					&& this.m_oLineColor.VariableNumber != null
					&& this.m_oLineColor.VariableNumber.IsValid)
				{
					oList.Add(this.m_oLineColor.VariableNumber);
				}
			}

			//背景色
			if (this.m_oBackGroundColor != null)
			{
				if (this.m_oBackGroundColor.DataType == EnumDataType.Variable
					&& this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global
					&& this.m_oBackGroundColor.VariableNumber != null
					&& this.m_oBackGroundColor.VariableNumber.IsValid)
				{
					oList.Add(this.m_oBackGroundColor.VariableNumber);
				}
			}
			return oList;
		}

		/// <summary>参照しているローカル変数番号を参照リストで返却 データ値部分</summary>
		/// <returns></returns>
		public override List<VariableNumber> GetLocalVariableNumbers()
		{
			// Same filter as GetGlobalVariableNumbers, but for Local references.
			List<VariableNumber> oList = base.GetLocalVariableNumbers();

			//線色
			if (this.m_oLineColor != null)
			{
				if (this.m_oLineColor.DataType == EnumDataType.Variable
					&& this.m_oLineColor.VariableReference == EnumVariableReference.Local
					&& this.m_oLineColor.VariableNumber != null
					&& this.m_oLineColor.VariableNumber.IsValid)
				{
					oList.Add(this.m_oLineColor.VariableNumber);
				}
			}

			//背景色
			if (this.m_oBackGroundColor != null)
			{
				if (this.m_oBackGroundColor.DataType == EnumDataType.Variable
					&& this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local
					&& this.m_oBackGroundColor.VariableNumber != null
					&& this.m_oBackGroundColor.VariableNumber.IsValid)
				{
					oList.Add(this.m_oBackGroundColor.VariableNumber);
				}
			}
			return oList;
		}

		/// <summary>変数が外部的に変更された場合に発生する処理</summary>
		public override void VariableChanged()
		{
			// Base handling runs first, then VariableNumber is announced so that views showing
			// variable numbers refresh.
			base.VariableChanged();

			//変数番号の表示更新を促す
			this.NotifyPropertyChanged("VariableNumber");
		}
		#endregion

		#region プライベートメソッド
		/// <summary>範囲プロパティの高さを表示オブジェクトの高さと一致させる</summary>
		private void UpdateAreaShapeRect()
		{
			// Uses the base setter directly, because this class's AreaShapeSize override would
			// call back into Width and Height.
			base.AreaShapeSize = new IntSize(this.Width, this.Height);
		}

		/// <summary>指定した範囲プロパティの幅と高さに一致させようとした際に
		/// サイズ制限できる項目の制限を行った後、
		/// 高さと一致させる</summary>
		/// <param name="nNewWidth"></param>
		/// <param name="nNewHeight"></param>
		private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
		{
			// Width is applied before Height, and each setter rebuilds the base area size, so
			// between the two calls the area is the new width by the old height; a value equal to
			// the current one changes nothing.
			this.Width = nNewWidth;
			this.Height = nNewHeight;
		}
		#endregion
	}
}
