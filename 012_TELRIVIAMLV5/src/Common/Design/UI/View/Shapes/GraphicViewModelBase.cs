/*
 * Base view model for graphic shapes. It keeps the Graphic's size, ratios and area in step with
 * its print method, and builds a preview bitmap from its print pixel data. Preview applies when
 * the view is not in edit mode and CanPreview is true. UpdateBitmap and UpdateGraphicSize both
 * branch on that condition, and UpdatePrintMethod recalculates the ratios and area when the method
 * changes.
 */
#region Using Directives

using System.Windows.Media.Imaging;

using TELRIVIA.MLV5.Common.Design.Data;

#endregion

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
	public class GraphicViewModelBase : ShapesViewModelBase
	{
		public GraphicViewModelBase(Graphic oObjectData)
			: base(oObjectData)
		{
		}

		public Graphic MyData
		{
			get
			{
				return ObjectData as Graphic;
			}
		}

		public virtual bool HasGlobal
		{
			get
			{
				return false;
			}
		}

		#region add by 20181012 , TELRIVIA-Global原圖發送Local機種列印修正(#51028)
		/// <summary>
		/// Returns true whenever preview applies, even with no pixel data, in which case oBitmap
		/// stays null; otherwise returns false.
		/// </summary>
		public virtual bool UpdateBitmap(out BitmapSource oBitmap, out string sBitmapError)
		{
			oBitmap = null;
			sBitmapError = string.Empty;

			if (this.IsEditMode == false && this.MyData.CanPreview == true)
			{
				if (MyData.PrintGraphicData != null && MyData.PrintGraphicData.Length > 0)
				{
					// With no conversion the print data is read as 32bpp pixels; any other method
					// reads it as 1bpp.
					if (MyData.ActualConvertMethod == EnumConvertMethod.None)
						oBitmap = LibImage.GetBitmapSourceFrom32bppPixels(MyData.PrintPixelWidth, MyData.PrintPixelHeight, MyData.PrintGraphicData, true);
					else
						oBitmap = LibImage.GetBitmapSourceFrom1bppPixels(MyData.PrintPixelWidth, MyData.PrintPixelHeight, MyData.PrintGraphicData);
				}

				return true;
			}

			return false;
		}
		#endregion

		public virtual void UpdateGraphicSize(IntSize oSize, bool bResize = false)
		{
			// DefaultSize is set first because the Rate branch scales it.
			MyData.DefaultSize = oSize;

			switch (MyData.PrintMethod)
			{
				case EnumPrintMethod.Area:

					// In preview the shape keeps its current size without resizing; outside
					// preview only an explicit resize changes the image and shape.
					if (this.IsEditMode == false && this.MyData.CanPreview == true)
					{
						this.MyData.UpdateNonResizeShapeSize(new IntSize(MyData.SizeWidth, MyData.SizeHeight));
					}
					else
					{
						if (bResize == true)
						{
							/* 圖形：縮放比例無須與背板同步，除非開啟固定比例才例外 */
							this.MyData.AdjustImageSize(new IntSize(MyData.SizeWidth, MyData.SizeHeight), MyData.Rotation);
							this.MyData.UpdateResizeShapeSize(new IntSize(MyData.SizeWidth, MyData.SizeHeight));
						}
					}

					break;

				case EnumPrintMethod.Size:

					if (this.IsEditMode == false && this.MyData.CanPreview == true)
					{
						this.MyData.UpdateNonResizeShapeSize(new IntSize(MyData.SizeWidth, MyData.SizeHeight));
					}
					else
					{
						if (bResize == true)
						{
							/* 圖形：縮放比例無須與背板同步，除非開啟固定比例才例外 */
							this.MyData.AdjustImageSize(new IntSize(MyData.SizeWidth, MyData.SizeHeight), MyData.Rotation);
							this.MyData.UpdateResizeShapeSize(new IntSize(MyData.SizeWidth, MyData.SizeHeight));
						}
					}

					break;

				case EnumPrintMethod.Rate:

					if (bResize == true)
					{
						// Ratios are percentages: a default of 200x100 with ratios 150 and 50
						// gives 300x50.
						double nWidth = ((double)MyData.DefaultSize.Width) * ((double)MyData.RatioWidth / 100);
						double nHeight = ((double)MyData.DefaultSize.Height) * ((double)MyData.RatioHeight / 100);

						// The rounded value goes through a string parse; a failed parse leaves the
						// size 0.
						int.TryParse(System.Math.Round(nWidth, 0).ToString(), out int iWidth);
						int.TryParse(System.Math.Round(nHeight, 0).ToString(), out int iHeight);

						this.MyData.UpdateResizeShapeSize(new IntSize(iWidth, iHeight));
					}
					else
					{
						// 在屬性表變更Ratio，物件需同步變更尺寸
						MyData.UpdateResizeRatio(MyData.RatioWidth, MyData.RatioHeight);
					}

					break;

				case EnumPrintMethod.Printer:

					// The shape takes the passed size without resizing.
					this.MyData.UpdateNonResizeShapeSize(oSize);

					break;
			}
		}

		public virtual void UpdatePrintMethod(IntSize oSize)/* 當列印方式改變的時候，需判斷是否需要啟用圖形顯示之尺寸及倍率 */
		{
			switch (MyData.PrintMethod)
			{
				case EnumPrintMethod.Printer: // 350026 : [v8100.01.09][TELRIVIA-MLV 8000] Defect#374 : BMP Resize應遵守5V 0.13S COM

					// Only Printer takes the area from the passed size; the other methods use the
					// current SizeWidth and SizeHeight.
					MyData.AreaShapeSize = oSize;   // 350026:圖形應同步範圍

					break;

				case EnumPrintMethod.Size:

					MyData.AreaShapeSize = new IntSize(MyData.SizeWidth, MyData.SizeHeight);

					break;

				case EnumPrintMethod.Rate:

					// 當列印方式切換為"比例"，尺寸及倍率也必須連動
					double rateW = ((double)MyData.SizeWidth / (double)MyData.DefaultSize.Width) * 100; // 拼接倍率
					double rateH = ((double)MyData.SizeHeight / (double)MyData.DefaultSize.Height) * 100;

					// Ratios are rounded to one decimal before the range check: for example, width
					// 100 over default 300 gives 33.3.
					MyData.RatioWidth = MyData.CheckRangeRatioWidth(System.Math.Round(rateW, 1));
					MyData.RatioHeight = MyData.CheckRangeRatioHeight(System.Math.Round(rateH, 1)); // 40-垂直方向1~100%(1元+小數第1位)
					MyData.AreaShapeSize = new IntSize(MyData.SizeWidth, MyData.SizeHeight);

					break;

				case EnumPrintMethod.Area:

					// 圖形模式為"範圍"，尺寸直接等同範圍倍率
					MyData.AreaShapeSize = new IntSize(MyData.SizeWidth, MyData.SizeHeight);

					break;
			}
		}
	}
}
