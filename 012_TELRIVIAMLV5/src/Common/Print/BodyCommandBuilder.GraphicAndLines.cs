/*
 * Builds the printer body commands for graphic, line and rectangle design objects as one part of
 * BodyCommandBuilder. Each method first checks that the printer has a usable command. It then asks
 * BuildCommadWithPreviousSBPLCommand_* whether a command already produced under the same name can
 * be reused. Only when that returns false does it start a new GeneratedCommand in
 * m_oPregeneratedCommand, fill a template from GetCommand, substitute position and size, and pass
 * the bytes to RegistCommand. Every piece is then recorded with AddPreviousSBPLCommand_* so later
 * calls can reuse it. When IsPreviousCommandDiversion is set, an SBPLCacheData named after the
 * piece travels by ref through the template, locate and register steps.
 */
using System;
using System.Text;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;

using TELRIVIA.MLV5.Common.Input.Data;
using System.Windows;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;

namespace TELRIVIA.MLV5.Common.Print
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;

	/// <summary>
	/// プリンタ向けのビルダ
	/// </summary>
	public partial class BodyCommandBuilder : CommandBuilder
	{
		/// <summary>
		/// グラフィックに対応したコマンドを作成する
		/// </summary>
		/// <param name="oGraphic">対象のグラフィックオブジェクト</param>
		/// <param name="sDesignObjectData">親データ名</param>
		/// <param name="oDesignSettings">方向など</param>
		private void BuildGraphicObjectCommand(Graphic oGraphic, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			// A graphic object can only be printed through the printer's graphic command, so the
			// method stops here before any shared builder state is touched.
			if (!this.m_oPrinter.PrinterInfo.GraphicCommand.Exist)
			{
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}

			string sCommand;
			// The command name starts as the object's own name. It keys both the reuse lookup and
			// the record made after generation, and becomes Name + "Reverse" for the reverse pass
			// further down.
			string sCommandName = oGraphic.Name;
			bool bedIt = false;
			// With a parent data name, reuse is looked up by the object plus that name; otherwise
			// it is looked up by the command name alone. A true result means an earlier command
			// was reused and the whole generation region is skipped, but the object is still
			// recorded below.
			if (!String.IsNullOrEmpty(sDesignObjectData))
			{
				bedIt = this.BuildCommadWithPreviousSBPLCommand_object(oGraphic, sDesignObjectData, oDesignSettings);
			}
			else
			{
				bedIt = this.BuildCommadWithPreviousSBPLCommand_string(oGraphic, sCommandName, oDesignSettings);
			}
			if(!bedIt)
			{
				// For input graphics the print data is reset before it is loaded again. This keeps
				// a previous object's data from carrying over into this one.
				if (oGraphic.GraphicType == EnumGraphicType.Input)
				{
					//印刷データの初期化
					oGraphic.InitPrintGraphicData();
					if (!String.IsNullOrEmpty(sDesignObjectData))
					{
						// The print data is loaded from the layout and global files only when a
						// parent data name exists. Without one, HasPrintGraphic reflects only what
						// InitPrintGraphicData left behind.
						SetPrintInputGraphicData(oGraphic, sDesignObjectData, this.m_oLayoutFile, this.m_oGlobalFile);
					}
					// パレットになにも登録されていないと、HasPrintGraphic == false ( 配置中の登録されている色数が色数以上の場合入る )
					if (!oGraphic.HasPrintGraphic && this.m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
					{
						// This error is raised only when the error settings ask for graphic
						// conversion failures. Otherwise an empty input graphic falls through to
						// the silent return below.
						throw new BodyCommandBuilderException("E_InputGraphic");
					}
				}
				if (oGraphic.HasPrintGraphic == false)
				{
					// Returning here skips the AddPreviousSBPLCommand_* record and the Reverse
					// pass too, so an object without printable data leaves no trace in the
					// builder.
					return;
				}
				#region コマンド生成
				//生成したコマンドを取得します
				this.m_oPregeneratedCommand = new GeneratedCommand();

				// save SBPL command
				SBPLCacheData referenceData;
				// A cache record is built only when command diversion is on. It is named after the
				// graphic so the registered command can be matched by that name; otherwise null is
				// passed through every later step.
				if (this.IsPreviousCommandDiversion)
				{
					referenceData = new SBPLCacheData();
					referenceData.Name = oGraphic.Name;
				}
				else
				{
					referenceData = null;
				}

				// Uses the "Graphic" template. TwoColor is set only for red print color; every
				// other color, including Reverse, gets the single-color form.
				sCommand = this.GetCommand("Graphic", null, new ReplaceAnyCommandParam() { TwoColor = (oGraphic.PrintColor == EnumPrintColor.Red) }, ref referenceData);

				// 位置指定コマンドを書き換えます
				if (oGraphic.PrintMethod == EnumPrintMethod.Area && oGraphic.IsFinenessRatio)
				{
					// アドオンの細線対応

					int iX = oGraphic.X + oGraphic.GetGraphicDataBasePosX(true);
					// In the Area print method with IsFinenessRatio, the position is shifted by
					// the base offset of the graphic data. For example, X = 100 with a base X of 4
					// is located at 104; the other paths use X and Y unchanged.
					int iY = oGraphic.Y + oGraphic.GetGraphicDataBasePosY(true);

					this.ReplaceLocateCommand(oGraphic.Rotation, iX, iY, oDesignSettings, ref sCommand, ref referenceData);
				}
				else
				{
					this.ReplaceLocateCommand(oGraphic.Rotation, oGraphic.X, oGraphic.Y, oDesignSettings, ref sCommand, ref referenceData);
				}

				//Bitmap・・・真っ黒
				if (this.IsLayoutDetectBadBitmap() && BitmapCheck.IsValidateBitmapBlack()) //グラフィックをビットマップで配置して印刷をエラーにする場合
				{
					// The object fails only when both the layout's bad-bitmap detection and
					// BitmapCheck.IsValidateBitmapBlack() return true. The check is made after the
					// locate step has already been applied to the template.
					throw new BodyCommandBuilderException("E_BadBitmapDetected");
				}

				int iWidth = 0;
				int iHeight = 0;

				// The data is one bit per pixel, so a row of iWidth pixels takes iWidth / 8 bytes.
				var bigEndianBiDimensionalArrayData = oGraphic.GetGraphicData(false, out iWidth, out iHeight);

				// The bitmap is accepted only if both sides are positive multiples of 8 and the
				// byte count matches. For example, 64 x 16 needs exactly 128 bytes; a width of 63
				// or a 127-byte array throws.
				if (iWidth <= 0 || iHeight <= 0
					|| (iWidth % 8) != 0 || (iHeight % 8) != 0
					|| bigEndianBiDimensionalArrayData == null || bigEndianBiDimensionalArrayData.Length != ((iWidth * iHeight) / 8)
					)
				{
					throw new BodyCommandBuilderException("E_ConvertGraphic");
				}

				byte[] datas;
				// ConvertGraphicCommand takes the size in 8-pixel units, so 64 x 16 becomes (8,
				// 2). It writes into the template by ref and returns the finished bytes.
				datas = this.ConvertGraphicCommand(iWidth / 8, iHeight / 8, bigEndianBiDimensionalArrayData, ref sCommand);

				// Registration receives the same cache record that the template and locate steps
				// filled in, so the stored entry matches the bytes produced.
				this.RegistCommand(oGraphic, datas, oDesignSettings, referenceData);
				#endregion
			}
			#region 登録済みオブジェクトを宣言
			// The name is recorded whether the command was reused or freshly built. Repeated
			// occurrences of the same object can then reuse it instead of generating again.
			if (!string.IsNullOrEmpty(sDesignObjectData))
			{
				this.AddPreviousSBPLCommand_object(oGraphic, sDesignObjectData);
			}
			else
			{
				this.AddPreviousSBPLCommand_string(oGraphic, sCommandName);
			}
			#endregion

			// Reverse printing adds a second, independent command under Name + "Reverse". It has
			// its own reuse check and record, so it can be reused even when the graphic itself was
			// regenerated.
			if (oGraphic.PrintColor == EnumPrintColor.Reverse)
			{
				sCommandName = oGraphic.Name + "Reverse";
				if (!this.BuildCommadWithPreviousSBPLCommand_string(oGraphic, sCommandName, oDesignSettings))
				{
					// A fresh GeneratedCommand is started because m_oPregeneratedCommand may still
					// hold the graphic command built above.
					this.m_oPregeneratedCommand = new GeneratedCommand();
					// save SBPL command
					SBPLCacheData referenceData;
					if (this.IsPreviousCommandDiversion)
					{
						referenceData = new SBPLCacheData();
						referenceData.Name = sCommandName;
					}
					else
					{
						referenceData = null;
					}

					// The Reverse template gets default parameters, with no two-color flag. It is
					// always located at the unadjusted X and Y, even when the graphic used the
					// fine-line offset.
					sCommand = this.GetCommand("Reverse", null, new ReplaceAnyCommandParam(), ref referenceData);
					this.ReplaceLocateCommand(oGraphic.Rotation, oGraphic.X, oGraphic.Y, oDesignSettings, ref sCommand, ref referenceData);
					// The reverse area is sized from SizeWidth and SizeHeight, not from the
					// bitmap's width and height.
					this.ReplaceBodyParam("[ReverseWidth]", ref sCommand, new object[] { oGraphic.SizeWidth });
					this.ReplaceBodyParam("[ReverseHeight]", ref sCommand, new object[] { oGraphic.SizeHeight });
					//変数を置換する
					byte[] datas = this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);

					// The Reverse command is plain text, so after substitution it is only
					// ASCII-encoded, with no bitmap conversion.
					this.RegistCommand(oGraphic, datas, oDesignSettings, referenceData);
				}

				// Recorded even when reused, matching the handling of the main graphic command.
				this.AddPreviousSBPLCommand_string(oGraphic, sCommandName);
			}
		}

        /// <summary>
		/// ライン系オブジェクトに対応したコマンドを生成する
		/// </summary>
		/// <param name="oLine">対象となるラインオブジェクト</param>
		/// <param name="sDesignObjectData">親データ名</param>
		/// <param name="oDesignSettings">方向など</param>
		private void BuildLineObjectCommand(Line oLine, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			// A line can be drawn with either the line command or the graphic command. The method
			// fails only when the printer has neither.
			if (!this.m_oPrinter.PrinterInfo.LineCommand.Exist && !this.m_oPrinter.PrinterInfo.GraphicCommand.Exist)
			{
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}
			string sCommandName = oLine.Name;
			// Reuse for lines is keyed on the line's name alone, whether or not a parent data name
			// was given.
			if (!this.BuildCommadWithPreviousSBPLCommand_string(oLine, sCommandName, oDesignSettings))
			{
				// GetPrintingMode chooses from the printer info whether the line is drawn as a
				// bitmap or with the line command.
				if (oLine.GetPrintingMode(this.m_oPrinter.PrinterInfo) == EnumPrintingMode.Graphic)
				{
					//生成したコマンドを取得します
					this.m_oPregeneratedCommand = new GeneratedCommand();

					// save SBPL command
					SBPLCacheData referenceData;
					// save SBPL command
					if (this.IsPreviousCommandDiversion)
					{
						// The cache record is named after the line and is created only when
						// diversion is on.
						referenceData = new SBPLCacheData();
						referenceData.Name = oLine.Name;
					}
					else
					{
						referenceData = null;
					}

					// Same template as graphics; red print color selects the two-color form.
					string sCommand = this.GetCommand("Graphic", null, new ReplaceAnyCommandParam() { TwoColor = (oLine.PrintColor == EnumPrintColor.Red) }, ref referenceData);
					// Horizontal and vertical lines are placed at the object's own X and Y. Any
					// other direction takes the free path, whose origin comes from the bitmap call
					// itself.
					if (oLine.Direction == EnumDirection.Horizontal || oLine.Direction == EnumDirection.Vertical)
					{

						// Here the location is substituted before the bitmap is fetched, because
						// the origin is already known.
						this.ReplaceLocateCommand(oLine.Rotation, oLine.X, oLine.Y, oDesignSettings, ref sCommand, ref referenceData);

                        //Bitmap・・・真っ黒
                        if (this.IsLayoutDetectBadBitmap() && BitmapCheck.IsValidateBitmapBlack()) //グラフィックをビットマップで配置して印刷をエラーにする場合
						{
							throw new BodyCommandBuilderException("E_BadBitmapDetected");
						}

						int iWidth = 0;
						int iHeight = 0;

						// The line's bitmap is fetched with the same flag value used for graphics.
						var datas1 = oLine.GetGraphicData(false, out iWidth, out iHeight);

                        // Same validation as for graphics: positive sides, multiples of 8, and
                        // length equal to width x height / 8 (32 x 8 needs 32 bytes).
                        if (iWidth <= 0 || iHeight <= 0
                            || iWidth % 8 != 0 || iHeight % 8 != 0
                            || datas1 == null || datas1.Length != ((iWidth * iHeight) / 8)
                            )
                        {
                            throw new BodyCommandBuilderException("E_ConvertGraphic");
                        }

                        //Byte配列をSBPLにコンバートする

                        byte[] datas = this.ConvertGraphicCommand(iWidth / 8, iHeight / 8, datas1, ref sCommand);
                        // Registers the converted bitmap for horizontal and vertical lines.
                        this.RegistCommand(oLine, datas, oDesignSettings, referenceData);
					}
					else
					{
                        //Byte配列をSBPLにコンバートする

                        //Bitmap・・・真っ黒
                        if (this.IsLayoutDetectBadBitmap() && BitmapCheck.IsValidateBitmapBlack()) //グラフィックをビットマップで配置して印刷をエラーにする場合
						{
							// The bad-bitmap check is made before the bitmap is even built on this
							// path.
							throw new BodyCommandBuilderException("E_BadBitmapDetected");
						}

						int iX, iY;
						int iWidth = 0;
						int iHeight = 0;

						// GetGraphicDataFree returns the origin (iX, iY) together with the bitmap.
						// The locate step therefore has to wait until after this call.
						byte[] datas1 = oLine.GetGraphicDataFree(false, out iX, out iY, out iWidth, out iHeight);

                        if (iWidth <= 0 || iHeight <= 0
                            || iWidth % 8 != 0 || iHeight % 8 != 0
                            || datas1 == null || datas1.Length != ((iWidth * iHeight) / 8)
                            )
                        {
                            // Validation runs before the locate step, so a rejected bitmap leaves
                            // the template unlocated.
                            throw new BodyCommandBuilderException("E_ConvertGraphic");
                        }

                        // Uses the origin returned by the free bitmap call instead of the object's
                        // X and Y.
                        this.ReplaceLocateCommand(oLine.Rotation, iX, iY, oDesignSettings, ref sCommand, ref referenceData);

                        // Same 8-pixel unit conversion as above.
                        byte[] datas = this.ConvertGraphicCommand(iWidth / 8, iHeight / 8, datas1, ref sCommand);
                        this.RegistCommand(oLine, datas, oDesignSettings, referenceData);
					}
				}
				else
				{
					// save SBPL command
					SBPLCacheData referenceData;
					// In line-command mode the cache record is created the same way, but no
					// template is fetched here. The Create*LineCommand helpers receive the record
					// and build the bytes themselves.
					if (this.IsPreviousCommandDiversion)
					{
						referenceData = new SBPLCacheData();
						referenceData.Name = oLine.Name;
					}
					else
					{
						referenceData = null;
					}

					// Only Vertical selects the vertical command. Every other direction, including
					// one that is neither horizontal nor vertical, is sent to the horizontal
					// command.
					if(oLine.Direction == EnumDirection.Vertical)
					{
						this.m_oPregeneratedCommand = new GeneratedCommand();

						//生成したコマンドを取得します
						byte[] datas = this.CreateVerticalLineCommand(oLine.Rotation, oLine.X, oLine.Y, oLine.StrokeThickness, oLine.LineLength, oLine.PrintColor, oDesignSettings, ref referenceData);
						// Registers the vertical line command built from thickness and length.
						this.RegistCommand(oLine, datas, oDesignSettings, referenceData);
					}
					else
					{
						this.m_oPregeneratedCommand = new GeneratedCommand();
						//生成したコマンドを取得します
						byte[] datas = this.CreateHorizontalLineCommand(oLine.Rotation, oLine.X, oLine.Y, oLine.StrokeThickness, oLine.LineLength, oLine.PrintColor, oDesignSettings, ref referenceData);
						// Registers the horizontal line command built from the same fields.
						this.RegistCommand(oLine, datas, oDesignSettings, referenceData);
					}
				}
			}
			#region 登録済みオブジェクトを宣言

			// The line is recorded under its name for every outcome of the reuse check.
			this.AddPreviousSBPLCommand_string(oLine, sCommandName);

			#endregion
		}


		/// <summary>
		/// 四角系オブジェクトに対応したコマンドを生成する
		/// </summary>
		/// <param name="oRectangle">対象となる四角系オブジェクト</param>
		/// <param name="sDesignObjectData">親データ名</param>
		/// <param name="oDesignSettings">方向など</param>
		private void BuildRectangleObjectCommand(Rectangle oRectangle, string sDesignObjectData, DesignSettings oDesignSettings)
		{
			// Rectangles follow the same capability rule as lines: the line command or the graphic
			// command is enough.
			if (!this.m_oPrinter.PrinterInfo.LineCommand.Exist && !this.m_oPrinter.PrinterInfo.GraphicCommand.Exist)
			{
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}

            string sCommandName;

            // In graphic mode the whole rectangle becomes one bitmap under Name + "Graphic". The
            // line-command path instead splits it into separately named pieces.
            if (oRectangle.GetPrintingMode(this.m_oPrinter.PrinterInfo) == EnumPrintingMode.Graphic)
			{
                sCommandName = oRectangle.Name + "Graphic";
				if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
				{
					//生成したコマンドを取得します
					this.m_oPregeneratedCommand = new GeneratedCommand();

					// save SBPL command
					SBPLCacheData referenceData;
					if (this.IsPreviousCommandDiversion)
					{
						referenceData = new SBPLCacheData();
						referenceData.Name = sCommandName;
					}
					else
					{
						referenceData = null;
					}

					// TwoColor again depends only on red print color.
					string sCommand = this.GetCommand("Graphic", null, new ReplaceAnyCommandParam() { TwoColor = (oRectangle.PrintColor == EnumPrintColor.Red) }, ref referenceData);

					// The bitmap is placed at the rectangle's own X and Y, with no base-position
					// offset.
					this.ReplaceLocateCommand(oRectangle.Rotation, oRectangle.X, oRectangle.Y, oDesignSettings, ref sCommand, ref referenceData);

					//Bitmap・・・真っ黒
					if (this.IsLayoutDetectBadBitmap() && BitmapCheck.IsValidateBitmapBlack()) //グラフィックをビットマップで配置して印刷をエラーにする場合
					{
						throw new BodyCommandBuilderException("E_BadBitmapDetected");
					}

					int iWidth = 0;
					int iHeight = 0;
					// Bitmap of the full rectangle, validated the same way as graphics and lines.
					byte[] datas1 = oRectangle.GetGraphicData(false, out iWidth, out iHeight);

					if (iWidth <= 0 || iHeight <= 0
						|| iWidth % 8 != 0 || iHeight % 8 != 0
						|| datas1 == null || datas1.Length != ((iWidth * iHeight) / 8)
						)
					{
						// For example, an 80 x 24 bitmap must be exactly 240 bytes; otherwise this
						// throws.
						throw new BodyCommandBuilderException("E_ConvertGraphic");
					}

					//Byte配列をSBPLにコンバートする

					byte[] datas = this.ConvertGraphicCommand(iWidth / 8, iHeight / 8, datas1, ref sCommand);
					// Registers the converted bitmap of the whole rectangle.
					this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
                }

				// This record is made inside the graphic branch. The shape branch records each of
				// its pieces separately.
				this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
            }
            else
			{
				// p carries the rectangle's position and is passed, together with one element
				// rectangle, to each arc and line helper. The square case instead passes
				// rects[0].X and rects[0].Y directly.
				IntPoint p = new IntPoint(oRectangle.X, oRectangle.Y);

				//四角形の構成エレメントを取得して配置する
				IntRect[] rects;
				// GetRectangleRects classifies the shape and fills the element rectangles. The
				// cases below read one element for square and circle, four for the ovals, and
				// eight for the default rounded rectangle.
				RoundRectType roundRectType = oRectangle.GetRectangleRects(out rects);
				switch (roundRectType)
				{
					// A plain rectangle is a single command. Note that Height is passed before
					// Width, and both vertical and horizontal border thickness are used.
					case RoundRectType.Square:
						{
							//四角形
							sCommandName = oRectangle.Name + "Square";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// The square is drawn from rects[0], with the vertical and
								// horizontal border thickness passed separately.
								byte[] datas = this.CreateRectangleCommand(oRectangle.Rotation, rects[0].X, rects[0].Y, oRectangle.BorderThicknessV, oRectangle.BorderThicknessH, rects[0].Height, rects[0].Width, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							// 登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							break;
						}

					// A circle is one full arc built from rects[0], CornerRadius and the
					// horizontal border thickness.
					case RoundRectType.Circle:
						{
							//円
							sCommandName = oRectangle.Name + "Circle";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Full-circle arc command; only BorderThicknessH is used for its
								// thickness.
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[0], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.FullCircle, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							// 登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							break;
						}

					// A horizontal oval is four pieces, each with its own numbered suffix so each
					// is reused and recorded separately: left and right semicircles from rects[0]
					// and rects[1], then horizontal lines from rects[2] and rects[3].
					case RoundRectType.HorizontalOval://横長楕円
						{
							//上半円
							sCommandName = oRectangle.Name + "HorizontalOval1";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// First piece: left semicircle from rects[0].
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[0], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.LeftSemicircle, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							//下半円
							sCommandName = oRectangle.Name + "HorizontalOval2";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Second piece: right semicircle from rects[1].
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[1], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.RightSemicircle, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							//左線
							sCommandName = oRectangle.Name + "HorizontalOval3";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Third piece: horizontal line from rects[2], built through the
								// overload that takes p and an element rectangle.
								byte[] datas = this.CreateHorizontalLineCommand(oRectangle.Rotation, p, rects[2], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							//右線
							sCommandName = oRectangle.Name + "HorizontalOval4";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Fourth piece: horizontal line from rects[3].
								byte[] datas = this.CreateHorizontalLineCommand(oRectangle.Rotation, p, rects[3], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							break;
						}

					// A vertical oval mirrors the horizontal case: upper and lower semicircles
					// from rects[0] and rects[1], then vertical lines from rects[2] and rects[3].
					case RoundRectType.VerticalOval://縦長楕円
						{
							//右半円
							sCommandName = oRectangle.Name + "VerticalOval1";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Upper semicircle from rects[0].
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[0], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.UpperSemicircle, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							//左半円
							sCommandName = oRectangle.Name + "VerticalOval2";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Lower semicircle from rects[1].
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[1], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.LowerSemicircle, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							//左線
							sCommandName = oRectangle.Name + "VerticalOval3";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Vertical line from rects[2].
								byte[] datas = this.CreateVerticalLineCommand(oRectangle.Rotation, p, rects[2], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							//右線
							sCommandName = oRectangle.Name + "VerticalOval4";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Vertical line from rects[3].
								byte[] datas = this.CreateVerticalLineCommand(oRectangle.Rotation, p, rects[3], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							break;
						}

					// Every other shape type is treated as a rounded rectangle of eight pieces
					// named RoundRct1 to RoundRct8. Four corner quadrants come from rects[0..3],
					// two horizontal edges from rects[4..5], and two vertical edges from
					// rects[6..7].
					default:
						{
							sCommandName = oRectangle.Name + "RoundRct1";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Upper-left corner quadrant from rects[0].
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[0], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.UpperLeftQuadrant, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							sCommandName = oRectangle.Name + "RoundRct2";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Upper-right corner quadrant from rects[1].
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[1], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.UpperRightQuadrant, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							sCommandName = oRectangle.Name + "RoundRct3";
							if (!BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Lower-left corner quadrant from rects[2].
								byte[] datas = CreateArcCommand(oRectangle.Rotation, p, rects[2], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.LowerLeftQuadrant, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							sCommandName = oRectangle.Name + "RoundRct4";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Lower-right corner quadrant from rects[3].
								byte[] datas = this.CreateArcCommand(oRectangle.Rotation, p, rects[3], oRectangle.CornerRadius, oRectangle.BorderThicknessH, EnumArc.LowerRightQuadrant, oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							sCommandName = oRectangle.Name + "RoundRct5";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// First horizontal edge from rects[4].
								byte[] datas = this.CreateHorizontalLineCommand(oRectangle.Rotation, p, rects[4], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							sCommandName = oRectangle.Name + "RoundRct6";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Second horizontal edge from rects[5].
								byte[] datas = this.CreateHorizontalLineCommand(oRectangle.Rotation, p, rects[5], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							sCommandName = oRectangle.Name + "RoundRct7";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// First vertical edge from rects[6].
								byte[] datas = this.CreateVerticalLineCommand(oRectangle.Rotation, p, rects[6], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							sCommandName = oRectangle.Name + "RoundRct8";
							if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
							{
								//生成したコマンドを取得します
								this.m_oPregeneratedCommand = new GeneratedCommand();
								// save SBPL command
								SBPLCacheData referenceData;
								if (this.IsPreviousCommandDiversion)
								{
									referenceData = new SBPLCacheData();
									referenceData.Name = sCommandName;
								}
								else
								{
									referenceData = null;
								}
								// Second vertical edge from rects[7].
								byte[] datas = this.CreateVerticalLineCommand(oRectangle.Rotation, p, rects[7], oRectangle.PrintColor, oDesignSettings, ref referenceData);
								this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
							}
							//登録済みオブジェクトを宣言
							this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
							break;
						}
				}
			}
			// The Reverse pass runs after either the graphic or the shape branch. It adds one more
			// command named Name + "Reverse", with its own reuse check.
			if (oRectangle.PrintColor == EnumPrintColor.Reverse)
			{
				//生成したコマンドを取得します

				sCommandName = oRectangle.Name + "Reverse";
				if (!this.BuildCommadWithPreviousSBPLCommand_string(oRectangle, sCommandName, oDesignSettings))
				{
					// A fresh GeneratedCommand is started so that no piece built above carries
					// into the Reverse command.
					this.m_oPregeneratedCommand = new GeneratedCommand();
					// save SBPL command
					SBPLCacheData referenceData;
					if (this.IsPreviousCommandDiversion)
					{
						referenceData = new SBPLCacheData();
						referenceData.Name = sCommandName;
					}
					else
					{
						referenceData = null;
					}

					// The Reverse template gets default parameters and is located at the
					// rectangle's own X and Y.
					string sCommand = this.GetCommand("Reverse", null, new ReplaceAnyCommandParam(), ref referenceData);
					this.ReplaceLocateCommand(oRectangle.Rotation, oRectangle.X, oRectangle.Y, oDesignSettings, ref sCommand, ref referenceData);
					// Unlike graphics, which use SizeWidth and SizeHeight, the reverse area for
					// rectangles is sized from Width and Height.
					this.ReplaceBodyParam("[ReverseWidth]", ref sCommand, new object[] { oRectangle.Width });
					this.ReplaceBodyParam("[ReverseHeight]", ref sCommand, new object[] { oRectangle.Height });
					//変数を置換する
					byte[] datas = this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);

					// The substituted text is ASCII-encoded and registered as is.
					this.RegistCommand(oRectangle, datas, oDesignSettings, referenceData);
				}

				// Recorded whether the Reverse command was reused or built here.
				this.AddPreviousSBPLCommand_string(oRectangle, sCommandName);
			}
		}

	}

}
