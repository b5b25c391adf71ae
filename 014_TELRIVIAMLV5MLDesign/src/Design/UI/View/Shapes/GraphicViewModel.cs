/*
 * Produces the preview bitmap for a graphic shape and checks that its source is usable, following
 * the graphic type. Pasted graphics come from a file path or from captured pixel data. Called
 * graphics come from stored preset pixels or from a registered local or global graphic. Input
 * graphics only need a suitable variable, and no image is produced for them. File images pass
 * through ReadGraphicImage, which converts them the same way as the printer data.
 * UpdatePrintMethod fits the size to the printer's limits before the base class uses it.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class GraphicViewModel : global::TELRIVIA.MLV5.Common.Design.UI.View.Shapes.GraphicViewModelBase
    {
        public GraphicViewModel(global::TELRIVIA.MLV5.Common.Design.Data.Graphic oObjectData)
            : base(oObjectData)
        {
            this.IsEditMode = true;
        }

        /// <summary>
        /// Reports whether Manager.File currently has a global information file, which the Global
        /// branches below also require.
        /// </summary>
        public override bool HasGlobal
        {
            get { return Manager.File.HasGlobal; }
        }

        /// <summary>
        /// Loaded through LibResource on each access; it stands in for the preview whenever no real
        /// image is available.
        /// </summary>
        public static BitmapSource DefaultGraphicBitmapSource
        {
            get
            {
                return LibResource.GetBitmapImage("Design/InvalidGraphic.png");
            }
        }

        /// <summary>
        /// Returns true when a preview could be built or, for input graphics, when the bound
        /// variable is valid. On failure sBitmapError holds a resource message, and oBitmap is
        /// usually the placeholder image.
        /// </summary>
        public override bool UpdateBitmap(out BitmapSource oBitmap, out string sBitmapError)
        {
            // Starting from the placeholder means early returns still hand back something
            // drawable.
            oBitmap = DefaultGraphicBitmapSource;
            sBitmapError = string.Empty;

            bool result;

            if (this.MyData.GraphicType == Common.Design.EnumGraphicType.Paste)
            {
                switch (this.MyData.EntryMethod)
                {
                    case EnumEntryMethod.Path:
                        {
                            if (string.IsNullOrEmpty(this.MyData.FileName))
                            {
                                sBitmapError = Manager.Design.GetString("ErrorTip.FileNameEmpty");

                                return false;
                            }

                            var fullFilePath = Manager.File.GetAbsoluteFilePath(this.MyData.FileName);
                            oBitmap = this.ReadGraphicImage(fullFilePath, out sBitmapError);
                            // The specific message from ReadGraphicImage, such as a missing file
                            // or an unreadable image, is replaced by the general ShowBitmapFailed
                            // message.
                            if (oBitmap == null)
                            {
                                oBitmap = DefaultGraphicBitmapSource;
                                sBitmapError = Manager.Design.GetString("ErrorTip.ShowBitmapFailed");

                                return false;
                            }

                            return true;
                        }
                    case EnumEntryMethod.Capture:
                        // Cleared so that if neither stored pixels nor a file name produce an
                        // image, the check below switches to the placeholder and reports
                        // InvalidGraphicData.
                        oBitmap = null;
                        // When no pixel data is stored, the image falls back to the file name;
                        // with no name either, oBitmap stays null.
                        if (this.MyData.GraphicData == null)
                        {
                            if (!string.IsNullOrEmpty(this.MyData.FileName))
                            {
                                var fullFileName = Manager.File.GetAbsoluteFilePath(this.MyData.FileName);
                                oBitmap = this.ReadGraphicImage(fullFileName, out sBitmapError);
                            }
                        }
                        else
                        {
                            // Pasted pixel data is 32bpp when the convert method is None,
                            // otherwise 1bpp, so it must be decoded in the same format. Data that
                            // does not match the stored width and height is logged and handled as
                            // invalid data.
                            try
                            {
                                if (this.MyData.ActualConvertMethod == EnumConvertMethod.None)
                                {
                                    oBitmap = LibImage.GetBitmapSourceFrom32bppPixels(this.MyData.PastePixelWidth, this.MyData.PastePixelHeight, this.MyData.GraphicData, true);
                                }
                                else
                                {
                                    oBitmap = LibImage.GetBitmapSourceFrom1bppPixels(this.MyData.PastePixelWidth, this.MyData.PastePixelHeight, this.MyData.GraphicData);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Decode errors are logged and treated as invalid data, not passed
                                // on to the caller.
                                Manager.App.OutputExceptionLog(ex);
                                oBitmap = null;
                            }
                        }

                        if (oBitmap == null)
                        {
                            oBitmap = DefaultGraphicBitmapSource;
                            sBitmapError = Manager.Design.GetString("ErrorTip.InvalidGraphicData");

                            return false;
                        }

                        return true;
                }
            }
            // A pasted graphic whose entry method the switch above does not list falls through
            // these blocks and ends with UnknownGraphic.
            if (this.MyData.GraphicType == Common.Design.EnumGraphicType.Call)
            {
                if (string.IsNullOrEmpty(this.MyData.CallName))
                {
                    sBitmapError = Manager.Design.GetString("ErrorTip.CallNameEmpty");

                    return false;
                }

                switch (this.MyData.CallType)
                {
                    // Preset pixels are always decoded as 1bpp, whatever the convert method.
                    case EnumCallType.Preset:
                        try
                        {
                            oBitmap = LibImage.GetBitmapSourceFrom1bppPixels(this.MyData.PastePixelWidth, this.MyData.PastePixelHeight, this.MyData.GraphicData);
                        }
                        catch (Exception ex)
                        {
                            Manager.App.OutputExceptionLog(ex);
                            oBitmap = null;
                        }

                        if (oBitmap == null)
                        {
                            oBitmap = DefaultGraphicBitmapSource;
                            sBitmapError = Manager.Design.GetString("ErrorTip.InvalidGraphicData");

                            return false;
                        }

                        return true;
                    case EnumCallType.Local:
                        // The call name is looked up in the local graphic registry held by
                        // Manager.Graphic.
                        var localGraphic = Manager.Graphic.GetGraphic(this.MyData.CallName);
                        if (localGraphic == null)
                        {
                            sBitmapError = Manager.Design.GetString("ErrorTip.LocalGraphicUnregistered");

                            return false;
                        }
                        // If the registered graphic has no bitmap, the method returns false with
                        // oBitmap null rather than the placeholder.
                        oBitmap = localGraphic.BitmapSource;
                        if (oBitmap == null)
                        {
                            sBitmapError = Manager.Design.GetString("ErrorTip.LocalGraphicInvalidData");

                            return false;
                        }
                        if (oBitmap == null)
                        {
                            sBitmapError = Manager.Design.GetString("ErrorTip.ShowBitmapFailed");

                            return false;
                        }

                        return true;
                    case EnumCallType.Global:
                        if (!Manager.File.HasGlobal)
                        {
                            sBitmapError = Manager.Design.GetString("ErrorTip.GlobalInfoFileUnregistered");

                            return false;
                        }
                        // The global branch needs a loaded global file and reads the graphic from
                        // its own graphic table. A missing bitmap is handled the same way as in
                        // the local branch.
                        var globalGraphic = Manager.File.GlobalFile.Graphics.GetGraphic(this.MyData.CallName);
                        if (globalGraphic == null)
                        {
                            sBitmapError = Manager.Design.GetString("ErrorTip.GlobalGraphicUnregistered");

                            return false;
                        }
                        oBitmap = globalGraphic.BitmapSource;
                        if (oBitmap == null)
                        {
                            sBitmapError = Manager.Design.GetString("ErrorTip.GlobalGraphicInvalidData");

                            return false;
                        }
                        if (oBitmap == null)
                        {
                            sBitmapError = Manager.Design.GetString("ErrorTip.ShowBitmapFailed");

                            return false;
                        }
                        return true;
                }
            }
            // Input graphics are only validated here: the method returns true with the placeholder
            // still in oBitmap.
            if (this.MyData.GraphicType == Common.Design.EnumGraphicType.Input)
            {
                if (!this.MyData.VariableNumber.IsValid)
                {
                    sBitmapError = Manager.Design.GetString("ErrorTip.VariableEmpty");

                    return false;
                }

                switch (this.MyData.VariableReference)
                {
                    case EnumVariableReference.Local:
                        {
                            VariableItem varItem;
                            result = Manager.Variable.GetVariable(this.MyData.VariableNumber, out varItem);
                            if (!result)
                            {
                                sBitmapError = Manager.Design.GetString("ErrorTip.LocalVariableUnregistered");

                                return false;
                            }
                            // The variable must be an Input variable whose input type is Graphic;
                            // either mismatch is rejected.
                            if (varItem.Type != Common.Variable.EnumVariableType.Input ||
                                varItem.InputSettings.InputType != Common.Variable.EnumVariableInputType.Graphic)
                            {
                                sBitmapError = Manager.Design.GetString("ErrorTip.LocalVariableNotInputGraphic");

                                return false;
                            }
                            return true;
                        }
                    case EnumVariableReference.Global:
                        {
                            if (!Manager.File.HasGlobal && !Manager.File.HasGlobal)
                            {
                                sBitmapError = Manager.Design.GetString("ErrorTip.GlobalInfoFileUnregistered");

                                return false;
                            }
                            var globalVarItem = Manager.File.GlobalFile.Variables.GetVariable(this.MyData.VariableNumber);
                            if (globalVarItem == null)
                            {
                                sBitmapError = Manager.Design.GetString("ErrorTip.GlobalVariableUnregistered");

                                return false;
                            }
                            if (globalVarItem.Type != Common.Variable.EnumVariableType.Input ||
                                globalVarItem.InputSettings.InputType != Common.Variable.EnumVariableInputType.Graphic)
                            {
                                sBitmapError = Manager.Design.GetString("ErrorTip.GlobalVariableNotInputGraphic");

                                return false;
                            }
                            return true;
                        }
                }
            }

            // Reached for any graphic type not handled above, and for any unmatched entry method,
            // call type or variable reference.
            sBitmapError = Manager.Design.GetString("ErrorTip.UnknownGraphic");

            return false;
        }

        public override bool CheckPrintCondition(out string sError)
        {
            return Manager.Design.CheckPrintCondition(this.MyData, out sError);
        }

        /// <summary>
        /// The base class receives the size after CheckImageSizeRange has adjusted it, never the
        /// requested size as given.
        /// </summary>
        public override void UpdatePrintMethod(IntSize oSize)
        {
            var imgSize = this.CheckImageSizeRange(oSize);
            base.UpdatePrintMethod(imgSize);
        }

        #region サブ

        /// <summary>
        /// Works in three stages: the file must exist, it must decode as an image, and it must
        /// convert to printer pixels. The first two failures give null with a message. Conversion
        /// failures are logged and give null with an empty message.
        /// </summary>
        private BitmapSource ReadGraphicImage(string sFileFullPath, out string sBitmapError)
        {
            sBitmapError = string.Empty;

            BitmapSource bmp = null;
            if (!System.IO.File.Exists(sFileFullPath))
            {
                sBitmapError = Manager.Design.GetString("ErrorTip.FileNotExists");

                return null;
            }

            BitmapSource result = null;

            try
            {
                result = LibImage.GetBitmapSource(sFileFullPath);
            }
            catch (Exception)
            {
                sBitmapError = Manager.Design.GetString("ErrorTip.NotGraphicFile");

                return null;
            }

            try
            {
                byte[] pixels;
                // Converts the image the same way the printer will receive it, so the preview
                // shows the printed result: 32bpp for None, 1bpp otherwise.
                switch (this.MyData.ActualConvertMethod)
                {
                    case EnumConvertMethod.None:
                        pixels = LibImage.Get32bppPixelsFromBitmapSource(result, true);
                        break;
                    case EnumConvertMethod.Simple:
                        // Simple conversion uses the shape's SimpleGraphicAdjust setting, while
                        // HalfTone conversion uses no extra setting.
                        pixels = LibImage.Get1bppPixelsFromBitmapSource(result, this.MyData.SimpleGraphicAdjust);
                        break;
                    case EnumConvertMethod.HalfTone:
                        pixels = LibImage.Get1bppPixelsFromHalftonBitmapSource(result);
                        break;
                    // An unlisted convert method throws here; the catch below logs it, and the
                    // method returns null.
                    default:
                        throw new InvalidOperationException();
                }
                // A null pixel result leaves bmp null, so the caller sees a failed read.
                if (pixels != null)
                {
                    if (this.MyData.ActualConvertMethod == EnumConvertMethod.None)
                    {
                        // The rebuilt bitmap takes its width and height from the decoded file, not
                        // from the stored paste dimensions.
                        bmp = LibImage.GetBitmapSourceFrom32bppPixels(result.PixelWidth, result.PixelHeight, pixels, true);
                    }
                    else
                    {
                        bmp = LibImage.GetBitmapSourceFrom1bppPixels(result.PixelWidth, result.PixelHeight, pixels);
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
            }

            return bmp;
        }

        /// <summary>
        /// Returns a default IntSize when no printer information is available; otherwise
        /// MyData.CheckSizeRange works out the size against the current printer's information.
        /// </summary>
        private IntSize CheckImageSizeRange(IntSize oSize)
        {
            var result = new IntSize();

            if (Manager.Design.PrinterInfo == null)
            {
                return result;
            }

            // ビットマップの印刷サイズがプリンタの印刷スピード、メモリ割り当てに対して適したサイズかどうか判定する
            result = this.MyData.CheckSizeRange(oSize, Manager.Design.PrinterInfo);

            return result;
        }
        #endregion
    }
}
