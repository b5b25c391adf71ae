/*
 * Implements the input-setting manager's bulk edits and layout math: switching mouse operation on
 * or off for every object, reading and applying one font across all row-area inputs, saving the
 * header/row splitter heights, and measuring and placing input objects. Each editing method
 * follows the same sequence: check its Can... guard, open an undo buffer item and an undo record,
 * record each object before changing it, and only if something was recorded store the undo data,
 * register it and refresh the screen. Exceptions are passed to HandleException and turned into
 * EnumResult.Error. The sizing chain measures the item text, the name and the edit-display value,
 * then ArrangeHeaderInputObject positions those three parts and their bounding box becomes the
 * object's Width and Height.
 */
#define _USE_INPUTVIEW

using System;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Media;

using DevExpress.Data.Native;
using DevExpress.Xpf.Grid;


using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.View;
using TELRIVIA.MLV5.Common.UndoRedo.Data;

using Data = TELRIVIA.MLV5.Common.Input.Data;


namespace TELRIVIA.MLV5.Common.InputSetting
{
    public abstract partial class ManagerBase : Common.Input.ManagerBase
    {
        /// <summary>
        /// 全オブジェクトのマウス操作可能
        /// </summary>
        /// <returns></returns>
        public EnumResult EnableMouseOperation()
        {
            // Any exception thrown inside, including one from the undo helpers or a property
            // setter, is caught below and reported as EnumResult.Error instead of reaching the
            // caller.
            try
            {
                // When the command is unavailable the method returns Error before any undo state
                // is created or any object is touched.
                if (!this.CanEnableMouseOperation) return EnumResult.Error;
                //元に戻す用
                var oUndoBufferItem = this.CreateBufferItem(this.TypeName, GetBaseString("UndoOperation.EnableMouseOperation"));
                // The buffer item created above is only registered later if this undo record
                // actually collected something, so opening both here costs nothing when no object
                // changes.
                var oUndoInfo = UndoObject.Begin(GetBaseString("UndoOperation.EnableMouseOperation"));
                //各オブジェクトのマウス操作可能
                foreach (var oElement in this.InputSettings.InputObjects.Where(oElement => !oElement.CanMouseOperation))
                {
                    // The object is recorded before CanMouseOperation is flipped, so the undo
                    // record keeps its prior state. Because of the Where filter, objects that are
                    // already operable are neither recorded nor changed; with three objects of
                    // which one is locked, only that one is recorded and the count is 1.
                    oUndoInfo.Add(EnumObjectEditType.Edit, oElement);
                    oElement.CanMouseOperation = true;
                }
                //元に戻す情報の保存
                if (oUndoInfo.UndoObjectInfos.Count > 0)
                {
                    // Reached only when at least one object changed. The buffer bundles the
                    // recorded objects with snapshots of selection, input order, Z order and
                    // canvas size, plus IsInputActive. If every object was already operable,
                    // nothing is registered and the screen is not refreshed.
                    oUndoBufferItem.SetBufferItems(
                        this.TypeName,
                        MyUndoRedoItem.CreateBufferItem(
                            oUndoInfo.UndoObjectInfos,
                            this.IsInputActive,
                            oUndoInfo.UndoSelectedInfos,
                            oUndoInfo.UndoInputOrderInfos,
                            oUndoInfo.UndoZOrderInfos,
                            oUndoInfo.CanvasWidth,
                            oUndoInfo.CanvasHeight)
                    );
                    //元に戻す情報の登録
                    this.RegisterUndoBufferItem(oUndoBufferItem);

                    //画面更新
                    this.UpdateEdit();
                }
                // OK covers both the case where objects changed and the case where nothing needed
                // changing.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Errors are reported through HandleException and converted into the Error result,
                // so callers only have to check the returned value.
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 全オブジェクトのマウス操作不可
        /// </summary>
        /// <returns></returns>
        public EnumResult DisableMouseOperation()
        {
            try
            {
                // Same guard pattern as EnableMouseOperation, using the disable-side availability
                // flag.
                if (!this.CanDisableMouseOperation) return EnumResult.Error;
                //元に戻す用
                var oUndoBufferItem = this.CreateBufferItem(this.TypeName, GetBaseString("UndoOperation.DisableMouseOperation"));
                var oUndoInfo = UndoObject.Begin(GetBaseString("UndoOperation.DisableMouseOperation"));
                //各オブジェクトのマウス操作不可
                foreach (var oElement in this.InputSettings.InputObjects.Where(oElement => oElement.CanMouseOperation))
                {
                    // Only objects that are currently operable pass the filter. Each one is
                    // recorded in its pre-change state before the flag is cleared, so undo
                    // restores exactly those objects.
                    oUndoInfo.Add(EnumObjectEditType.Edit, oElement);
                    oElement.CanMouseOperation = false;
                }
                //元に戻す情報の保存
                if (oUndoInfo.UndoObjectInfos.Count > 0)
                {
                    // Undo data is stored only when at least one object was switched off. A call
                    // on an already fully locked set returns OK with no undo entry and no refresh.
                    oUndoBufferItem.SetBufferItems(
                        this.TypeName,
                        MyUndoRedoItem.CreateBufferItem(
                            oUndoInfo.UndoObjectInfos,
                            this.IsInputActive,
                            oUndoInfo.UndoSelectedInfos,
                            oUndoInfo.UndoInputOrderInfos,
                            oUndoInfo.UndoZOrderInfos,
                            oUndoInfo.CanvasWidth,
                            oUndoInfo.CanvasHeight)
                    );
                    //元に戻す情報の登録
                    this.RegisterUndoBufferItem(oUndoBufferItem);

                    //画面更新
                    this.UpdateEdit();
                }
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// 行の部分のフォントを設定取得
        /// </summary>
        /// <returns></returns>
        public MultiBindingInputFontSettings GetRowAreaFont()
        {
            //多重値表示用クラス
            var oMultiBindingInputFontSettings = new MultiBindingInputFontSettings();
            //行の部分のオブジェクトを取得
            var oInputObjects = this.InputSettings.InputObjects.OfType<Data.Input>().Where(oElement => oElement.IsRow);
            //行の部分のオブジェクトの中からフォントを保存
            var oInput = oInputObjects.FirstOrDefault();
            // With no row-area inputs, the object is returned exactly as its constructor left it.
            // No property is compared or filled in.
            if (oInput != null)
            {
                //初期のフォントデータをセット
                string sFontName = oInput.InputFontSettings.FontName;
                // The first row input's item-font values serve as the reference. Each property
                // below is then checked against both the item font and the edit-display font of
                // every row input, including the first input's own edit-display font.
                FontStyle oFontStyle = oInput.InputFontSettings.FontStyle;
                int nWeight = oInput.InputFontSettings.Weight;
                int nStretch = oInput.InputFontSettings.Stretch;
                string? sWin32Name = oInput.InputFontSettings.Win32FamilyName;
                string? sWin32NameCulture = oInput.InputFontSettings.Win32FamilyNameCulture;
                double nFontSize = oInput.InputFontSettings.FontSize;
                bool bIsBold = oInput.InputFontSettings.IsBold;
                bool bIsItalic = oInput.InputFontSettings.IsItalic;
                bool bIsUnderLine = oInput.InputFontSettings.IsUnderLine;
                bool bIsStrikethrough = oInput.InputFontSettings.IsStrikethrough;
                bool bIsVertical = oInput.InputFontSettings.IsVertical;

                //フォント名が全部統一ならそのまま、違ってたら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.FontName != sFontName) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.FontName != sFontName))
                {
                    // Null marks a mixed font name. For example, two row inputs whose item fonts
                    // match but whose edit-display fonts use a different family also produce null.
                    oMultiBindingInputFontSettings.FontName = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.FontName = sFontName;
                }

                //フォントスタイルが全部統一ならそのまま、違ってたらデフォルト
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.FontStyle != oFontStyle) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.FontStyle != oFontStyle))
                {
                    // A mixed style falls back to FontStyles.Normal rather than null. The caller
                    // therefore cannot tell a mixed style from a uniform normal one.
                    oMultiBindingInputFontSettings.FontStyle = FontStyles.Normal;
                }
                else
                {
                    oMultiBindingInputFontSettings.FontStyle = oFontStyle;
                }

                //ウェイトが全部統一ならそのまま、違えば0
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.Weight != nWeight) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.Weight != nWeight))
                {
                    // A weight of 0 marks mixed values. SetRowAreaFont applies the font family
                    // only when Weight and Stretch are both above 0, so a mixed weight keeps the
                    // family group unchanged unless the caller supplies a real value.
                    oMultiBindingInputFontSettings.Weight = 0;
                }
                else
                {
                    oMultiBindingInputFontSettings.Weight = nWeight;
                }

                //ストレッチが全部統一ならそのまま、違えば0
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.Stretch != nStretch) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.Stretch != nStretch))
                {
                    // A stretch of 0 marks mixed values, with the same effect on SetRowAreaFont's
                    // family update as a weight of 0.
                    oMultiBindingInputFontSettings.Stretch = 0;
                }
                else
                {
                    oMultiBindingInputFontSettings.Stretch = nStretch;
                }

                //Win32FamilyNameが全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.Win32FamilyName != sWin32Name) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.Win32FamilyName != sWin32Name))
                {
                    // A null Win32FamilyName is one of the values that makes SetRowAreaFont skip
                    // the whole family update.
                    oMultiBindingInputFontSettings.Win32FamilyName = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.Win32FamilyName = sWin32Name;
                }

                //Win32FamilyNameCultureが全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.Win32FamilyNameCulture != sWin32NameCulture) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.Win32FamilyNameCulture != sWin32NameCulture))
                {
                    // A null culture likewise blocks the family update in SetRowAreaFont, which
                    // requires all of its family values to be non-null.
                    oMultiBindingInputFontSettings.Win32FamilyNameCulture = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.Win32FamilyNameCulture = sWin32NameCulture;
                }

                //フォントサイズが全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.FontSize != nFontSize) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.FontSize != nFontSize))
                {
                    // The comparison uses exact double equality, so sizes such as 12.0 and
                    // 12.000001 count as mixed and yield null.
                    oMultiBindingInputFontSettings.FontSize = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.FontSize = nFontSize;
                }

                //太字が全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.IsBold != bIsBold) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.IsBold != bIsBold))
                {
                    // Null tells SetRowAreaFont to leave each object's own bold setting untouched.
                    oMultiBindingInputFontSettings.IsBold = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.IsBold = bIsBold;
                }

                //イタリック体が全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.IsItalic != bIsItalic) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.IsItalic != bIsItalic))
                {
                    // Null italic means the objects disagree. SetRowAreaFont then keeps each
                    // object's italic value.
                    oMultiBindingInputFontSettings.IsItalic = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.IsItalic = bIsItalic;
                }

                //下線が全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.IsUnderLine != bIsUnderLine) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.IsUnderLine != bIsUnderLine))
                {
                    // Null underline leaves underline per object when the settings are applied
                    // back.
                    oMultiBindingInputFontSettings.IsUnderLine = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.IsUnderLine = bIsUnderLine;
                }

                //打ち消し線が全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.IsStrikethrough != bIsStrikethrough) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.IsStrikethrough != bIsStrikethrough))
                {
                    // Null strikethrough is treated the same way on the set side.
                    oMultiBindingInputFontSettings.IsStrikethrough = null;
                }
                else
                {
                    oMultiBindingInputFontSettings.IsStrikethrough = bIsStrikethrough;
                }

                //縦表示が全部統一ならそのまま、違ったら空白
                if (oInputObjects.Any(oElement => oElement.InputFontSettings.IsVertical != bIsVertical) ||
                    oInputObjects.Any(oElement => oElement.EditDisplaySettings.InputFontSettings.IsVertical != bIsVertical))
                {
                    // Null vertical means mixed orientation, and each object keeps its own
                    // orientation when applied.
                    oMultiBindingInputFontSettings.IsVertical= null;
                }
                else
                {
                    oMultiBindingInputFontSettings.IsVertical = bIsVertical;
                }
            }
            // Properties left null, 0 or Normal carry the "mixed" meaning that SetRowAreaFont
            // interprets as "do not change".
            return oMultiBindingInputFontSettings;
        }
        /// <summary>
        /// 行の部分のフォントを設定
        /// </summary>
        /// <returns></returns>
        public EnumResult SetRowAreaFont(MultiBindingInputFontSettings oMultiBindingInputFontSettings)
        {
            try
            {
                // When row font setting is unavailable, the method returns Error and nothing is
                // recorded.
                if (!this.CanRowAreaFontSetting) return EnumResult.Error;
                //元に戻す用
                var oUndoBufferItem = this.CreateBufferItem(this.TypeName, GetBaseString("UndoOperation.SetRowAreaFont"));
                // Every row input is added to this record whether or not its values actually
                // change. An undo entry is therefore registered whenever at least one row input
                // exists.
                var oUndoInfo = UndoObject.Begin(GetBaseString("UndoOperation.SetRowAreaFont"));
                //各入力のオブジェクトのフォント引数設定
                foreach (Data.Input oElement in this.InputSettings.InputObjects.OfType<Data.Input>().Where(oElement => oElement.IsRow))
                {
                    //元に戻す用に変更のあったインプットオブジェクト一たいを保存しておく
                    oUndoInfo.Add(EnumObjectEditType.Edit, oElement);
                    //画面のフォント選択に変更があった場合に変更する
                    //フォント名とウェイトとストレッチは必須、画面の選択状況から一緒に更新したりしなかったりで処理する
                    InputFontSettings oInputFontSettings = (oElement.EditDisplaySettings.InputFontSettings.Clone() as InputFontSettings)!;
                    // Both the edit-display font and the item font are edited as Clone results and
                    // assigned back only once all fields are set, after the element was recorded
                    // for undo.
                    InputFontSettings oInputNameFontSettings = (oElement.InputFontSettings.Clone() as InputFontSettings)!;
                    // Family, style, weight, stretch and the Win32 names are applied as one group,
                    // and only when all required values are present: names non-null and weight and
                    // stretch above 0. Any mixed value coming from GetRowAreaFont therefore leaves
                    // the whole family group, including FontStyle, as it was.
                    if (oMultiBindingInputFontSettings.FontName != null && oMultiBindingInputFontSettings.Weight > 0 && oMultiBindingInputFontSettings.Stretch > 0 && oMultiBindingInputFontSettings.Win32FamilyName != null && oMultiBindingInputFontSettings.Win32FamilyNameCulture != null)
                    {
                        //フォント名、ウェイト、ストレッチ、Win32FamilyNameまでは必須
                        oInputNameFontSettings.SetFont(oMultiBindingInputFontSettings.FontName, oMultiBindingInputFontSettings.FontNameCulture, oMultiBindingInputFontSettings.FontStyle, oMultiBindingInputFontSettings.Weight, oMultiBindingInputFontSettings.Stretch, oMultiBindingInputFontSettings.Win32FamilyName, oMultiBindingInputFontSettings.Win32FamilyNameCulture, true);
                        // The value font gets the same family group as the item font, so both stay
                        // in one family after the change.
                        oInputFontSettings.SetFont(oMultiBindingInputFontSettings.FontName, oMultiBindingInputFontSettings.FontNameCulture, oMultiBindingInputFontSettings.FontStyle, oMultiBindingInputFontSettings.Weight, oMultiBindingInputFontSettings.Stretch, oMultiBindingInputFontSettings.Win32FamilyName, oMultiBindingInputFontSettings.Win32FamilyNameCulture, true);
                    }
                    // Each nullable property below is applied only when non-null. Null means "keep
                    // the current value", so each object retains its own setting for it.
                    if (oMultiBindingInputFontSettings.FontSize != null)
                    {
                        // The chained assignment gives the item font and the value font the same
                        // size.
                        oInputNameFontSettings.FontSize = oInputFontSettings.FontSize = (double)oMultiBindingInputFontSettings.FontSize;
                    }
                    if (oMultiBindingInputFontSettings.IsBold != null)
                    {
                        oInputNameFontSettings.IsBold = oInputFontSettings.IsBold = (bool)oMultiBindingInputFontSettings.IsBold;
                    }
                    if (oMultiBindingInputFontSettings.IsItalic != null)
                    {
                        oInputNameFontSettings.IsItalic = oInputFontSettings.IsItalic = (bool)oMultiBindingInputFontSettings.IsItalic;
                    }
                    if (oMultiBindingInputFontSettings.IsUnderLine != null)
                    {
                        oInputNameFontSettings.IsUnderLine = oInputFontSettings.IsUnderLine = (bool)oMultiBindingInputFontSettings.IsUnderLine;
                    }
                    if (oMultiBindingInputFontSettings.IsStrikethrough != null)
                    {
                        oInputNameFontSettings.IsStrikethrough = oInputFontSettings.IsStrikethrough = (bool)oMultiBindingInputFontSettings.IsStrikethrough;
                    }
                    if (oMultiBindingInputFontSettings.IsVertical != null)
                    {
                        oInputNameFontSettings.IsVertical = oInputFontSettings.IsVertical = (bool)oMultiBindingInputFontSettings.IsVertical;
                    }
                    // The edited copies replace the element's font settings only here, after every
                    // field has been decided.
                    oElement.EditDisplaySettings.InputFontSettings = oInputFontSettings;
                    oElement.InputFontSettings = oInputNameFontSettings;
                    //サイズの調整を行う
                    SetInputColumnSize(oElement);
                    // Column sizes for the item and its value are recalculated after the fonts are
                    // replaced, because the new font changes the measured text size.
                    SetInputEditDisplayColumnSize(oElement);
                }
                //元に戻す情報の保存
                if (oUndoInfo.UndoObjectInfos.Count > 0)
                {
                    // Because every row input was recorded unconditionally, this runs whenever any
                    // row input exists, even if the chosen values equal the current ones.
                    oUndoBufferItem.SetBufferItems(
                        this.TypeName,
                        MyUndoRedoItem.CreateBufferItem(
                            oUndoInfo.UndoObjectInfos,
                            this.IsInputActive,
                            oUndoInfo.UndoSelectedInfos,
                            oUndoInfo.UndoInputOrderInfos,
                            oUndoInfo.UndoZOrderInfos,
                            oUndoInfo.CanvasWidth,
                            oUndoInfo.CanvasHeight)
                    );
                    //元に戻す情報の登録
                    this.RegisterUndoBufferItem(oUndoBufferItem);
                    //画面更新
                    this.UpdateEdit();
                }
                // OK is also returned when there are no row inputs; in that case no undo entry is
                // created.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// ヘッダー領域と行領域の仕切りの位置を設定に反映する
        /// </summary>
        /// <returns></returns>
        public EnumResult UpdateSplitter()
        {
            try
            {
                // When the settings or DisplaySettings are null, nothing is recorded or changed,
                // yet OK is returned.
                if (this.InputSettings != null && this.InputSettings.DisplaySettings != null)
                {
                    // The DisplaySettings snapshot is taken before HeaderH and RowH are
                    // overwritten. That order is what lets undo restore the previous split.
                    var oUndoBufferItem = this.CreateBufferItem(this.TypeName, GetBaseString("UndoOperation.DisplaySettings"));
                    //元に戻す情報の保存
                    oUndoBufferItem.SetBufferItems(this.TypeName,
                        MyUndoRedoItem.CreateBufferItem(this.InputSettings.DisplaySettings, this.IsInputActive)
                    );
                    //サイズ変更
                    this.InputSettings.DisplaySettings.HeaderH = this.InputViewBase.GridRowHeadArea.ActualHeight;
                    // Both heights are read from the rendered ActualHeight of the view's head and
                    // row grid areas, so they reflect the current layout. If InputViewBase is
                    // null, the resulting exception ends up as Error.
                    this.InputSettings.DisplaySettings.RowH = this.InputViewBase.GridRowRowArea.ActualHeight;

                    //元に戻す情報の登録
                    this.RegisterUndoBufferItem(oUndoBufferItem);

                    //画面更新
                    this.UpdateEdit();
                }
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// インプットオブジェクトの文字列サイズに合わせて調整
        /// </summary>
        /// <param name="oInput"></param>
        public void AutoSizeInputObject(Data.Input oInput, bool bIsLimitSize = false)
        {
            //表示文字列
            SetInputItemObjectSize(oInput, bIsLimitSize);
            //項目名
            SetInputNameObjectSize(oInput);
            //変数名（編集＆表示）
            SetInputEditDisplayObjectSize(oInput, bIsLimitSize);
            //全体
            SetInputObjectSize(oInput);
        }

        /// <summary>
        /// 自動位置決め（仮）
        /// </summary>
        /// <param name="oInput"></param>
        protected void SetAutoPosition(Data.Input oInput)
        {
            // int.MinValue acts as the "no object found yet" marker. dWidth tracks the right edge
            // of the rightmost object on the lowest row found so far.
            int nRow = int.MinValue;    //行
            double dWidth = double.MinValue;    //横幅
            foreach (var oElement in this.InputSettings.InputObjects)
            {
                // The object being placed is skipped so that its current position cannot influence
                // where it lands.
                if (oElement.Equals(oInput))
                    continue;
                // Row-area objects are ignored, so only header objects take part in this flow
                // layout.
                if (oElement.IsRow)
                    continue;
                // Only Input and Button objects are considered when finding the last row and its
                // right edge.
                if (oElement.InputObjectType == EnumInputObjectType.Input || oElement.InputObjectType == EnumInputObjectType.Button)
                {
                    // Rows are 50 units tall: Y 0 to 49 gives row 0 and Y 120 gives row 2. Floor
                    // sends a negative Y to a negative row.
                    int nPRow = (int)Math.Floor(oElement.Y / 50d);  //オブジェクトの行ナンバー
                    // A lower row replaces both the row and the right edge; the same row only
                    // widens the edge. For objects at (10,5,w100), (120,5,w80) and (10,60,w50),
                    // the result is row 1 with dWidth 60.
                    if (nPRow > nRow)
                    {
                        nRow = nPRow;
                        dWidth = oElement.X + oElement.Width;
                    }
                    else if (nPRow == nRow && oElement.X + oElement.Width > dWidth)
                    {
                        dWidth = oElement.X + oElement.Width;
                    }
                }
            }

            //CanvasWidth権利範囲確認
            double CanvasWidthl = this.InputSettings.DisplaySettings.CanvasW;
            // When the scroll viewer has no rendered size (actual width and height both 0 or
            // less), the available width comes from the work window width minus 4 instead of
            // CanvasW.
            if ((InputViewBase != null) && InputViewBase.scvCanvas.ActualWidth <= 0.0d && InputViewBase.scvCanvas.ActualHeight <= 0.0d)
            {
                CanvasWidthl = GetWorkWindowSize().Width - 4.0d;
            }

            //オブジェクト配置(行とキャンバス右端と項目の横幅チェック)
            if (nRow == int.MinValue)
            {
                //オブジェクト無しなら 0，0に配置
                oInput.X = 10;
                // With no header Input or Button present, the object goes to the first slot at
                // (10,5).
                oInput.Y = 5;
                SetInputObjectSize(oInput);
            }
            else if (dWidth + 10 + oInput.Width > CanvasWidthl)
            {
                // Wrap: if placing the object 10 units right of dWidth would pass the canvas
                // width, it moves to the next row at X 10. With row 1, dWidth 60, width 100 and
                // canvas 150, the check is 60+10+100 = 170 > 150, giving row 2, X 10 and Y 105.
                // The test reads the Width the object already has, because SetInputObjectSize
                // recomputes it only after placement.
                nRow++; //プラス一行下
                oInput.X = 10;
                oInput.Y = nRow * 50 + 5;
                SetInputObjectSize(oInput);
            }
            else
            {
                // Otherwise the object sits 10 units right of the current right edge, truncated to
                // int. With dWidth 60 on row 1, that gives X 70 and Y 55.
                oInput.X = (int)(dWidth + 10);
                oInput.Y = nRow * 50 + 5;
                SetInputObjectSize(oInput);
            }

            //範囲チェック
            if (oInput.X + oInput.Width > 9999)
            {
                // The right and bottom edges are clamped to 9999 first. If the object is wider
                // than 9999, this makes X negative, and the lower-bound check below then resets it
                // to 0, so the left bound wins.
                oInput.X = 9999 - oInput.Width;
            }
            if (oInput.Y + oInput.Height > 9999)
            {
                oInput.Y = 9999 - oInput.Height;
            }
            if (oInput.X < 0)
            {
                // The object cannot start left of 0, even if its right edge then passes 9999.
                oInput.X = 0;
            }
            if (oInput.Y < 0)
            {
                // Same lower bound applied to Y.
                oInput.Y = 0;
            }
        }

        /// <summary>
        /// ヘッダー項目名と値の配置を見て座標を設定する
        /// </summary>
        /// <param name="oInput"></param>
        public static void ArrangeHeaderInputObject(Data.Input oInput)
        {
            // The input box starts at the object's origin. It is pushed right or down so that a
            // name or value placed above or to its left still starts at the origin.
            int nInputX = oInput.X;
            int nInputY = oInput.Y;

            //項目名の配置による値の表示位置の変更調整
            if (oInput.NameDisplayPos == EnumNameDisplayPos.Top)
            {
                // IsEditDisplayFiled decides whether the value part exists. Without it, only the
                // name affects the box position.
                if (oInput.IsEditDisplayFiled)
                {
                    //項目名と値がともに同じ場所に配置される場合
                    if (oInput.EditDisplaySettings.DisplayPos == EnumDisplayPos.Top)
                    {
                        // When name and value are both above the box, the box goes below the
                        // taller of the two. For Y 5, NameHeight 20 and EditDisplayHeight 26,
                        // InputY becomes 31.
                        if (oInput.NameHeight > oInput.EditDisplayHeight)
                        {
                            //値が項目名より低い場合は項目名に合わせる
                            nInputY = oInput.Y + oInput.NameHeight;
                        }
                        else
                        {
                            //項目名が値より低い場合は値に合わせる
                            nInputY = oInput.Y + oInput.EditDisplayHeight;
                        }
                    }
                    else if (oInput.EditDisplaySettings.DisplayPos == EnumDisplayPos.Left)
                    {
                        //値が左にある場合
                        nInputX = oInput.X + oInput.EditDisplayWidth;  //値を右にずらす
                        // When the value is on the left and the name on top, the box shifts right
                        // by the value width and down by the name height, so both fit.
                        nInputY = oInput.Y + oInput.NameHeight;
                    }
                    else
                    {
                        //それ以外は項目名にしたがう
                        nInputY = oInput.Y + oInput.NameHeight;
                    }
                }
                else
                {
                    //項目名のみの場合
                    nInputY = oInput.Y + oInput.NameHeight;
                }
            }
            else if (oInput.NameDisplayPos == EnumNameDisplayPos.Left)
            {
                // Mirror of the Top case: the horizontal offsets come from the name width and the
                // edit-display width.
                if (oInput.IsEditDisplayFiled)
                {
                    if (oInput.EditDisplaySettings.DisplayPos == EnumDisplayPos.Left)
                    {
                        //項目名と値がともに同じ場所に配置される場合
                        if (oInput.NameWidth > oInput.EditDisplayWidth)
                        {
                            //値が項目名より小さい場合
                            nInputX = oInput.X + oInput.NameWidth;
                        }
                        else
                        {
                            // For X 10, NameWidth 40 and EditDisplayWidth 55, the box starts at X
                            // 65, right of the wider part.
                            nInputX = oInput.X + oInput.EditDisplayWidth;
                        }
                    }
                    else if (oInput.EditDisplaySettings.DisplayPos == EnumDisplayPos.Top)
                    {
                        //値が上にある場合
                        nInputX = oInput.X + oInput.NameWidth;  //値を右にずらす
                        // When the value is on top and the name on the left, the box moves right
                        // by the name width and down by the value height.
                        nInputY = oInput.Y + oInput.EditDisplayHeight;
                    }
                    else
                    {
                        //左以外は項目名にしたがう
                        nInputX = oInput.X + oInput.NameWidth;
                    }
                }
                else
                {
                    //項目名のみの場合
                    nInputX = oInput.X + oInput.NameWidth;
                }
            }

            // The name position is derived from the final input box. A NameDisplayPos outside the
            // four cases leaves the name at the object's origin.
            int nNameX = oInput.X;
            int nNameY = oInput.Y;
            switch (oInput.NameDisplayPos)
            {
                case EnumNameDisplayPos.Top:
                    nNameX = nInputX;
                    // The name sits directly above the box. Continuing the Top example, InputY 31
                    // and NameHeight 20 give NameY 11, so name and value both end at the top of
                    // the box.
                    nNameY = nInputY - oInput.NameHeight;
                    break;
                case EnumNameDisplayPos.Left:
                    nNameX = nInputX - oInput.NameWidth;
                    nNameY = nInputY;
                    break;
                case EnumNameDisplayPos.Right:
                    // Right and Bottom placements use InputWidth and InputHeight, so the item size
                    // must already be measured before this runs.
                    nNameX = nInputX + oInput.InputWidth;
                    nNameY = nInputY;
                    break;
                case EnumNameDisplayPos.Bottom:
                    nNameX = nInputX;
                    nNameY = nInputY + oInput.InputHeight;
                    break;
            }

            int nEditDisplayX = oInput.X;
            int nEditDisplayY = oInput.Y;
            // Without the value part, its coordinates stay at the object origin and are not used
            // by the bounds calculation.
            if (oInput.IsEditDisplayFiled)
            {
                switch (oInput.EditDisplaySettings.DisplayPos)
                {
                    case EnumDisplayPos.Top:
                        nEditDisplayX = nInputX;
                        nEditDisplayY = nInputY - oInput.EditDisplayHeight;
                        break;
                    case EnumDisplayPos.Left:
                        nEditDisplayX = nInputX - oInput.EditDisplayWidth;
                        nEditDisplayY = nInputY;
                        break;
                    case EnumDisplayPos.Right:
                        nEditDisplayX = nInputX + oInput.InputWidth;
                        nEditDisplayY = nInputY;
                        break;
                    case EnumDisplayPos.Bottom:
                        nEditDisplayX = nInputX;
                        nEditDisplayY = nInputY + oInput.InputHeight;
                        break;
                }
            }

            // All six coordinates are written only at the end, after every offset has been
            // computed from the unchanged X and Y.
            oInput.InputX = nInputX;
            oInput.InputY = nInputY;
            oInput.NameX = nNameX;
            oInput.NameY = nNameY;
            oInput.EditDisplayX = nEditDisplayX;
            oInput.EditDisplayY = nEditDisplayY;
        }

        /// <summary>
        /// インプットオブジェクトのサイズを取得する
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        public static IntSize GetInputObjectSize(Data.Input oInput)
        {
            // This call also rewrites the part coordinates on oInput, so getting the size has side
            // effects on the object.
            ArrangeHeaderInputObject(oInput);

            // The bounding box starts as the input box and is widened below to take in the name
            // and, if present, the value.
            int nInputObjectMinX = oInput.InputX;
            int nInputObjectMinY = oInput.InputY;
            int nInputObjectMaxX = oInput.InputX + oInput.InputWidth;
            int nInputObjectMaxY = oInput.InputY + oInput.InputHeight;
            //XMinYMin
            if (nInputObjectMinX > oInput.NameX)
            {
                nInputObjectMinX = oInput.NameX;
            }
            if (nInputObjectMinY > oInput.NameY)
            {
                nInputObjectMinY = oInput.NameY;
            }
            // The value part only enlarges the box when IsEditDisplayFiled is true.
            if (oInput.IsEditDisplayFiled)
            {
                if (nInputObjectMinX > oInput.EditDisplayX)
                {
                    nInputObjectMinX = oInput.EditDisplayX;
                }
                if (nInputObjectMinY > oInput.EditDisplayY)
                {
                    nInputObjectMinY = oInput.EditDisplayY;
                }
            }
            //XMaxYMax
            if (nInputObjectMaxX < oInput.NameX + oInput.NameWidth)
            {
                nInputObjectMaxX = oInput.NameX + oInput.NameWidth;
            }
            if (nInputObjectMaxY < oInput.NameY + oInput.NameHeight)
            {
                nInputObjectMaxY = oInput.NameY + oInput.NameHeight;
            }
            if (oInput.IsEditDisplayFiled)
            {
                if (nInputObjectMaxX < oInput.EditDisplayX + oInput.EditDisplayWidth)
                {
                    nInputObjectMaxX = oInput.EditDisplayX + oInput.EditDisplayWidth;
                }
                if (nInputObjectMaxY < oInput.EditDisplayY + oInput.EditDisplayHeight)
                {
                    nInputObjectMaxY = oInput.EditDisplayY + oInput.EditDisplayHeight;
                }
            }

            // For a name above the box with InputWidth 100, InputHeight 30, NameWidth 60 and
            // NameHeight 20, the result is 100 by 50.
            return new IntSize(nInputObjectMaxX - nInputObjectMinX, nInputObjectMaxY - nInputObjectMinY);
        }

        /// <summary>
        /// インプットオブジェクトの項目のサイズ調整
        /// </summary>
        /// <param name="oInput"></param>
        public static void SetInputObjectSize(Data.Input oInput)
        {
            // Only Width and Height are replaced; X and Y stay as they are, while the part
            // coordinates are updated by the call chain.
            IntSize oInputObjectSize = GetInputObjectSize(oInput);
            oInput.Width = oInputObjectSize.Width;
            oInput.Height = oInputObjectSize.Height;
        }

        /// <summary>
        /// インプットオブジェクトの項目のサイズを取得する
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        public static IntSize GetInputItemObjectSize(Data.Input oInput)
        {
            // The item part is measured from DummyText using the item font, not the value font.
            oInput.InputFontSettings.GetFontSetting(out FontFamily oFontFamily, out double lFontSize, out FontStyle oFontStyle, out FontWeight oFontWeight, out FontStretch oFontStretch, out TextDecorationCollection? oTextDecorationCollection);
            Size oTextSize = LibString.MeasureString(oInput.DummyText, oFontFamily, lFontSize, oFontStyle, oFontWeight, oFontStretch);
            //ポップアップボタンを表示する場合はボタンの幅を加える
            if (oInput.IsShownPopupButton(false))
            {
                // A visible popup button adds 16 units of width for the button.
                oTextSize.Width += 16;
            }
            // The fixed 12 width and 10 height margins are added before converting to IntSize. For
            // example, text of 84 by 16 with a popup button becomes 112 by 26.
            oTextSize.Width += 12;//マージン＋テキストボックス2


            oTextSize.Height += 10;
            return new IntSize(oTextSize);
        }

        /// <summary>
        /// インプットオブジェクトの項目のサイズ調整
        /// </summary>
        /// <param name="oInput"></param>
        public static void SetInputItemObjectSize(Data.Input oInput, bool bIsLimitSize = false)
        {
            IntSize oInputObjectSize = GetInputItemObjectSize(oInput);
            // With the limit on, only the width is capped at 900; the height is always the
            // measured value.
            if (bIsLimitSize)
            {
                // 最大横幅は900とする
                oInput.InputWidth = oInputObjectSize.Width > 900 ? 900 : oInputObjectSize.Width;
            }
            else
            {
                oInput.InputWidth = oInputObjectSize.Width;
            }
            oInput.InputHeight = oInputObjectSize.Height;
        }

        /// <summary>
        /// インプットオブジェクトの項目名のサイズを取得する
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        public static IntSize GetInputNameObjectSize(Data.Input oInput)
        {
            // The name is measured with the item font settings, so changing the edit-display font
            // does not change the name size.
            return new IntSize(Library.MeasureText(oInput.Name, oInput.InputFontSettings, false));
        }


        /// <summary>
        ///インプットオブジェクトの項目名のサイズ調整
        /// </summary>
        /// <param name="oInput"></param>
        public static void SetInputNameObjectSize(Data.Input oInput)
        {
            // The measured name size is stored directly, with no cap and no added margin here.
            IntSize oInputObjectSize = GetInputNameObjectSize(oInput);
            oInput.NameWidth = oInputObjectSize.Width;
            oInput.NameHeight = oInputObjectSize.Height;
        }

        /// <summary>
        /// インプットオブジェクトの値のサイズを取得する
        /// </summary>
        /// <param name="oInput"></param>
        /// <returns></returns>
        public static IntSize GetInputEditDisplayObjectSize(Data.Input oInput)
        {
            // The value part is measured from DummyEdit using the edit-display font.
            oInput.EditDisplaySettings.InputFontSettings.GetFontSetting(out FontFamily oFontFamily, out double lFontSize, out FontStyle oFontStyle, out FontWeight oFontWeight, out FontStretch oFontStretch, out TextDecorationCollection? oTextDecorationCollection);
            Size oTextSize = LibString.MeasureString(oInput.DummyEdit, oFontFamily, lFontSize, oFontStyle, oFontWeight, oFontStretch);
            //正確に文字列の大きさを求めるためにマージンをとって描画や余白をとる
            oTextSize.Width += 12;
            // The same 12 and 10 margins as the item part are added, but with no popup button
            // width.
            oTextSize.Height += 10;
            return new IntSize(oTextSize);
        }

        /// <summary>
        /// インプットオブジェクトの値のサイズ調整
        /// </summary>
        /// <param name="oInput"></param>
        public static void SetInputEditDisplayObjectSize(Data.Input oInput, bool bIsLimitSize = false)
        {
            IntSize oInputObjectSize = GetInputEditDisplayObjectSize(oInput);
            if (bIsLimitSize)
            {
                // 最大横幅は900とする
                oInput.EditDisplayWidth = oInputObjectSize.Width > 900 ? 900 : oInputObjectSize.Width;
            }
            else
            {
                oInput.EditDisplayWidth = oInputObjectSize.Width;
            }
            oInput.EditDisplayHeight = oInputObjectSize.Height;
        }
    }
}
