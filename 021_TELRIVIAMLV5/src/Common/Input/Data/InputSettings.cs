/*
 * Holds the data objects behind input settings: a popup layout record that tracks whether its
 * sizes or columns were edited, preview and display options including a background image kept as
 * raw pixel bytes, and the settings for reading an external file either as fixed-width records or
 * as numbered fields, with per-field items, filter conditions and sort items. Nearly every setter
 * stores a value and raises a change notification only when the new value differs from the stored
 * one, so bindings refresh on real edits. Each Clone override builds a new object and clones
 * nested settings and collections instead of sharing them. ExternalFileSettings owns a
 * FixedFileSettings, which owns a FixedFieldSettings, which owns the field, condition and sort
 * collections, so cloning the top object copies the whole tree. Properties marked XmlIgnore stay
 * in memory only and keep their constructor defaults when an object is read back from XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.InputSetting;
// 入力設定
namespace TELRIVIA.MLV5.Common.Input.Data
{
    #region ポップアップ配置設定編集用クラス
    [Serializable]
    public partial class PopUpLayoutSettings :MLDataBase
    {
        /// <summary>
        /// Starts with zero sizes, an empty column list and every change flag cleared. Zero matters
        /// here: the size setters use it to tell a first assignment from a real edit.
        /// </summary>
        public PopUpLayoutSettings()
        {
            this._popupHeight = 0;
            this._didPopUpHeightChange = false;
            this._popupWidth = 0;
            this._didPopUpWidthChange = false;
            this._columns = new List<ColumnProperty>();
            this._didAnyColumnChange = false;
        }

        /// <summary>
        /// Kept out of XML, and the flags behind it are not serialized either, so after loading
        /// only edits made through the setters count. It turns true as soon as any one of the three
        /// flags is set and stays true until ClearDidFieldValuesChange resets them.
        /// </summary>
        [XmlIgnore()]
        public Boolean DidFieldValuesChange
        {
            get { return this._didPopUpHeightChange || this._didPopUpWidthChange || this._didAnyColumnChange;}
        }
        /// <summary>
        /// ポップアップの高さ
        /// </summary>
        public double PopUpHeight
        {
            get
            {
                return this._popupHeight;
            }
            set
            {
                // Only a real change of value goes further. The edit flag is raised only when the
                // old height was already above zero. Starting from 0, setting 250 just stores it.
                // A later change from 250 to 300 sets the flag. An old value of zero or below
                // never sets it.
                if (this._popupHeight != value )
                {
                    //値が初期値の0より大きければポップアップの高さは変更されています
                    if (0 < this._popupHeight)
                    {
                        this._didPopUpHeightChange = true;
                    }
                    this._popupHeight = value;
                    NotifyPropertyChanged("PopUpHeight");
                }
            }
        }
        /// <summary>
        /// ポップアップの幅
        /// </summary>
        public double PopUpWidth
        {
            get
            {
                return this._popupWidth;
            }
            set
            {
                // Same rule as the height: going from the initial 0 to, say, 400 is not counted as
                // an edit, but going from 400 to 420 is, and the notification fires in both cases.
                if (this._popupWidth != value)
                {
                    //値が初期値の0より大きければポップアップの幅は変更されています
                    if (0 < this._popupWidth)
                    {
                        this._didPopUpWidthChange = true;
                    }
                    this._popupWidth = value;
                    NotifyPropertyChanged("PopUpWidth");
                }
            }
        }
        /// <summary>
        /// ポップウィンドウカラム情報
        /// </summary>
        public List<ColumnProperty> Columns
        {
            get { return this._columns; }
            set
            {
                // A null or empty incoming list skips the comparison and is simply stored, so
                // clearing the columns never raises the column flag.
                if ((value != null) && (value.Count > 0))
                {
                    // Once any flag is already set the comparison is skipped, because
                    // DidFieldValuesChange can only stay true until it is cleared, so further
                    // checking cannot change the result.
                    if (!this.DidFieldValuesChange)
                    {
                        //各カラムのプロパティを比較
                        foreach (ColumnProperty existingColumnItem in this._columns)
                        {
                            // Matches each existing column to an incoming one by Name, and the
                            // first match wins if names repeat. A missing name or a different
                            // ColumnWidth marks the columns as changed and ends the loop. No other
                            // ColumnProperty member is compared, and neither is the order of the
                            // columns.
                            ColumnProperty item = value.FirstOrDefault(delegate(ColumnProperty columnItem) { return columnItem.Name == existingColumnItem.Name; });
                            if ((item != null) && 
                                (item.ColumnWidth == existingColumnItem.ColumnWidth))
                            {
                                continue;
                            }
                            this._didAnyColumnChange = true;
                            break;
                        }
                        // The loop only walks the existing columns, so an incoming list with extra
                        // columns would pass it; the count check catches that case. Example:
                        // existing A and B against incoming A, B and C with equal widths sets the
                        // flag here. Starting from the empty list made by the constructor, any
                        // non-empty list sets it through this check.
                        if (value.Count != this._columns.Count)
                        {
                            this._didAnyColumnChange = true;
                        }
                    }
                }
                // The incoming list is stored as is, not copied. Later edits to that list show
                // through this object without touching the change flag.
                this._columns = value;
            }
        }
        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Private fields are set directly instead of through the setters. The change flags are
            // copied exactly rather than recomputed by the setter rules, and no notifications fire
            // on the new object.
            PopUpLayoutSettings copy = new PopUpLayoutSettings()
            {
                _popupHeight = this._popupHeight,
                _didPopUpHeightChange = this._didPopUpHeightChange,
                _popupWidth = this._popupWidth,
                _didPopUpWidthChange = this._didPopUpWidthChange,
                _didAnyColumnChange = this._didAnyColumnChange
            };

            // Each column is cloned into the empty list made by the constructor. Null entries are
            // kept in place, so positions and count line up with the source and the count
            // comparison in the Columns setter behaves the same on the copy.
            if (this._columns != null)
            {
                foreach (ColumnProperty param in this._columns)
                {
                    if (param == null)
                    {
                        copy._columns.Add(null);
                    }
                    else
                    {
                        copy._columns.Add(param.Clone() as ColumnProperty);
                    }
                }
            }
            else
            {
                // A null source list gives a null list in the copy instead of the constructor's
                // empty one.
                copy._columns = null;
            }

            return copy;
        }

        /// <summary>
        /// 全フィールドの変更検出判定をクリア
        /// </summary>
        public void ClearDidFieldValuesChange()
        {
            // Resets only the flags; sizes and columns keep their values. Because the sizes are
            // then usually above zero, the next real size edit after this call sets its flag
            // again.
            this._didAnyColumnChange = false;
            this._didPopUpHeightChange = false;
            this._didPopUpWidthChange = false;
        }
        /// <summary>
        /// Backing fields. Each size has its own change flag, while the column list has one flag
        /// covering all columns.
        /// </summary>
        private double _popupHeight;
        private bool _didPopUpHeightChange;
        private double _popupWidth;
        private bool _didPopUpWidthChange;
        private List<ColumnProperty> _columns;
        private bool _didAnyColumnChange;
    }
    #endregion


    #region プレビュー設定
    /// <summary>
    /// Preview options. Zoom starts at 100 and fit-to-screen starts on. The sheet rotation stays at
    /// its enum default until set.
    /// </summary>
    [Serializable]
    public class PreviewSettings : MLDataBase
    {
        private int m_nZoomRatio = 100;
        private bool m_bAdjustScreen = true;
        private Design.EnumRotation m_eSheetRotation;

        /// <summary>
        /// プレビュー用ZOOM倍率
        /// </summary>
        public int ZoomRatio
        {
            get { return m_nZoomRatio; }
            set
            {
                // Notifies only on a real change, so setting the same zoom again raises nothing.
                if (value != m_nZoomRatio)
                {
                    m_nZoomRatio = value;
                    NotifyPropertyChanged("ZoomRatio");
                }
            }
        }

        /// <summary>
        /// プレビュー用画面を画面に合せる
        /// </summary>
        public bool AdjustScreen
        {
            get { return m_bAdjustScreen; }
            set
            {
                if (value != m_bAdjustScreen)
                {
                    m_bAdjustScreen = value;
                    NotifyPropertyChanged("AdjustScreen");
                }
            }
        }

        /// <summary>
        /// 回転設定
        /// </summary>
        public Design.EnumRotation SheetRotation
        {
            get { return m_eSheetRotation; }
            set
            {
                if (value != m_eSheetRotation)
                {
                    m_eSheetRotation = value;
                    NotifyPropertyChanged("SheetRotation");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Copied through the public setters, so the new object raises a notification for each
            // value that differs from its own field defaults.
            PreviewSettings copy = new PreviewSettings()
            {
                ZoomRatio = this.ZoomRatio,
                AdjustScreen = this.AdjustScreen,
                SheetRotation = this.SheetRotation
            };

            return copy;
        }
    }
    #endregion


    #region プレビュー画像設定
    [Serializable]
    public partial class DisplayImageSettings : MLDataBase
    {
        /// <summary>
        /// The image is kept as raw pixel bytes plus its pixel width and height. All three have to
        /// describe the same picture for ImageData to rebuild a bitmap from them.
        /// </summary>
        private string m_sImageFileName = string.Empty;
        private int m_nImagePixelWidth;
        private int m_nImagePixelHeight;
        private byte[] m_oImageByte;
        private EnumCanvasImageLayout m_sImageLayout;

        /// <summary>
        /// 選択画像ファイル名(バインド通知用)
        /// </summary>
        public string ImageFileName
        {
            get { return m_sImageFileName; }
            set
            {
                if (value != m_sImageFileName)
                {
                    m_sImageFileName = value;
                    NotifyPropertyChanged("ImageFileName");
                    // Also notifies BindFileName, so anything bound to that name refreshes
                    // whenever the file name changes.
                    NotifyPropertyChanged("BindFileName");
                }
            }
        }

        /// <summary>
        /// 表示画像データ
        /// </summary>
        public int ImagePixelWidth
        {
            get { return m_nImagePixelWidth; }
            set
            {
                if (value != m_nImagePixelWidth)
                {
                    m_nImagePixelWidth = value;
                    NotifyPropertyChanged("ImagePixelWidth");
                }
            }
        }

        /// <summary>
        /// 表示画像データ
        /// </summary>
        public int ImagePixelHeight
        {
            get { return m_nImagePixelHeight; }
            set
            {
                if (value != m_nImagePixelHeight)
                {
                    m_nImagePixelHeight = value;
                    NotifyPropertyChanged("ImagePixelHeight");
                }
            }
        }

        /// <summary>
        /// 表示画像イメージデータ
        /// </summary>
        public byte[] ImageByte
        {
            get { return m_oImageByte; }
            set
            {
                // For an array this comparison is by reference. Assigning a different array that
                // holds the same bytes still counts as a change and notifies.
                if (value != m_oImageByte)
                {
                    m_oImageByte = value;
                    NotifyPropertyChanged("ImageByte");
                }
            }
        }


        /// <summary>
        /// 表示画像データ
        /// </summary>
        [XmlIgnore()]
        public BitmapSource ImageData
        {
            // Not serialized. It is derived on every read from ImagePixelWidth, ImagePixelHeight
            // and ImageByte, which are what XML keeps. A new bitmap is built each time, so a
            // change to any of the three shows on the next read.
            get
            {
                // No pixel bytes means no image, whatever the stored width and height are.
                if (this.m_oImageByte == null)
                {
                    return null;
                }

                // Any exception while building the bitmap yields null instead of reaching the
                // caller, so a binding simply shows no image.
                try
                {
                    return LibImage.GetBitmapSource(this.m_nImagePixelWidth, this.m_nImagePixelHeight, this.m_oImageByte);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 表示レイアウト
        /// </summary>
        public EnumCanvasImageLayout ImageLayout
        {
            get { return m_sImageLayout; }
            set
            {
                if (value != m_sImageLayout)
                {
                    m_sImageLayout = value;
                    NotifyPropertyChanged("ImageLayout");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // File name, layout and size go through the setters. The pixel array is handled
            // separately below so the copy gets an array of its own.
            DisplayImageSettings copy = new DisplayImageSettings()
            {
                ImageFileName = this.ImageFileName,
                ImageLayout = this.ImageLayout,
                ImagePixelWidth = this.ImagePixelWidth,
                ImagePixelHeight = this.ImagePixelHeight,
            };

            //画像
            if (this.ImageByte != null)
            {
                // Array.Clone gives a new array with the same byte values, so changing pixels in
                // one object does not alter the other.
                copy.ImageByte = this.ImageByte.Clone() as byte[];
            }
            else
            {
                copy.ImageByte = null;
            }

            return copy;
        }

        /// <summary>
        /// 画像を削除
        /// </summary>
        public void ClearImage()
        {
            // Writes the fields directly, so no change notifications are raised, and ImageData
            // returns null on its next read because the bytes are gone. The file name and layout
            // are left untouched.
            this.m_nImagePixelWidth = 0;
            this.m_nImagePixelHeight = 0;
            this.m_oImageByte = null;
        }
    }
    #endregion


    #region プレビュー設定
    /// <summary>
    /// Display options for the input sheet. Defaults: grid shown with spacing 10, image hidden,
    /// input order on, zoom 100, header and row heights 1, canvas size 0, and a light gray header
    /// background.
    /// </summary>
    [Serializable]
    public class DisplaySettings : MLDataBase
    {
        private bool m_bIsGrid = true;
        private int m_nGridSpace = 10;
        private bool m_bIsImage;
        private DisplayImageSettings m_oDisplayImageSettings = new DisplayImageSettings();
        private bool m_bIsInputOrder = true;
        private int m_nZoom = 100;
        private double m_nCanvasH;
        private double m_nCanvasW;
        private double m_nHeaderH = 1;
        private double m_nRowH = 1;
        /// <summary>
        /// The header color lives only in this MLColor object. HeaderAreaColor and
        /// HeaderAreaColorSerialize both read and write this one field.
        /// </summary>
        private MLColor m_oHeaderAreaColorSerialize = new MLColor(Colors.LightGray);

        /// <summary>
        /// 表示グリッド
        /// </summary>
        public bool IsGrid
        {
            get { return m_bIsGrid; }
            set
            {
                if (value != m_bIsGrid)
                {
                    m_bIsGrid = value;
                    NotifyPropertyChanged("IsGrid");
                }
            }
        }

        /// <summary>
        /// グリッド感覚
        /// </summary>
        public int GridSpace
        {
            get { return m_nGridSpace; }
            set
            {
                if (value != m_nGridSpace)
                {
                    m_nGridSpace = value;
                    NotifyPropertyChanged("GridSpace");
                }
            }
        }

        /// <summary>
        /// ヘッダー領域の表示背景色
        /// </summary>
        [XmlIgnore()]
        public Color HeaderAreaColor
        {
            // Reads the color out of the MLColor on every access; no Color value is kept
            // separately.
            get { return m_oHeaderAreaColorSerialize.GetColor(); }
            set
            {
                Color currentColor = m_oHeaderAreaColorSerialize.GetColor();
                if (value != currentColor)
                {
                    // A changed color replaces the MLColor with a new object instead of editing
                    // the old one. A reference taken earlier from HeaderAreaColorSerialize keeps
                    // the old color.
                    m_oHeaderAreaColorSerialize = new MLColor(value);
                    NotifyPropertyChanged("HeaderAreaColor");
                }
            }
        }

        /// <summary>
        /// 画像表示
        /// </summary>
        public bool IsImage
        {
            get { return m_bIsImage; }
            set
            {
                if (value != m_bIsImage)
                {
                    m_bIsImage = value;
                    NotifyPropertyChanged("IsImage");
                }
            }
        }

        /// <summary>
        /// プレビュー画像設定
        /// </summary>
        public DisplayImageSettings DisplayImageSettings
        {
            get { return m_oDisplayImageSettings; }
            set
            {
                if (value != m_oDisplayImageSettings)
                {
                    m_oDisplayImageSettings = value;
                    NotifyPropertyChanged("DisplayImageSettings");
                }
            }
        }

        /// <summary>
        /// 入力順
        /// </summary>
        public bool IsInputOrder
        {
            get { return m_bIsInputOrder; }
            set
            {
                if (value != m_bIsInputOrder)
                {
                    m_bIsInputOrder = value;
                    NotifyPropertyChanged("IsInputOrder");
                }
            }
        }

        /// <summary>
        /// Zoom倍率
        /// </summary>
        public int Zoom
        {
            get { return m_nZoom; }
            set
            {
                if (value != m_nZoom)
                {
                    m_nZoom = value;
                    NotifyPropertyChanged("Zoom");
                }
            }
        }

        /// <summary>
        /// シートの高さ
        /// </summary>
        public double CanvasH
        {
            get { return m_nCanvasH; }
            set
            {
                if (value != m_nCanvasH)
                {
                    m_nCanvasH = value;
                    NotifyPropertyChanged("CanvasH");
                }
            }
        }

        /// <summary>
        /// シートの幅
        /// </summary>
        public double CanvasW
        {
            get { return m_nCanvasW; }
            set
            {
                if (value != m_nCanvasW)
                {
                    m_nCanvasW = value;
                    NotifyPropertyChanged("CanvasW");
                }
            }
        }

        /// <summary>
        /// ヘッダー領域の高さ
        /// </summary>
        public double HeaderH
        {
            get { return m_nHeaderH; }
            set
            {
                // Unlike most setters here, HeaderH and RowH store the value without raising a
                // notification from this class.
                if (value != m_nHeaderH)
                {
                    m_nHeaderH = value;
                }
            }
        }

        /// <summary>
        /// 行領域の高さ
        /// </summary>
        public double RowH
        {
            get { return m_nRowH; }
            set
            {
                if (value != m_nRowH)
                {
                    m_nRowH = value;
                }
            }
        }

        /// <summary>
        /// ヘッダー領域の表示背景色
        /// </summary>
        [XmlElement(ElementName = "HeaderAreaColor")]
        public MLColor HeaderAreaColorSerialize
        {
            // This is what XML reads and writes, under the element name HeaderAreaColor, in place
            // of the ignored Color property. Its setter raises no notification, not even for
            // HeaderAreaColor, although the color that property returns changes with it.
            get { return m_oHeaderAreaColorSerialize; }
            set
            {
                if (value != m_oHeaderAreaColorSerialize)
                {
                    m_oHeaderAreaColorSerialize = value;
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Values go through the setters. The MLColor produced by the HeaderAreaColor
            // assignment here is replaced below by a clone of the source's MLColor.
            DisplaySettings copy = new DisplaySettings()
            {
                IsGrid = this.IsGrid,
                GridSpace = this.GridSpace,
                HeaderAreaColor = this.HeaderAreaColor,
                IsImage = this.IsImage,
                IsInputOrder = this.IsInputOrder,
                Zoom = this.Zoom,
                CanvasH = this.CanvasH,
                CanvasW = this.CanvasW,
                HeaderH = this.HeaderH,
                RowH = this.RowH,
            };
            // Cloned rather than shared, so editing the copy's MLColor does not reach the source.
            if (this.HeaderAreaColorSerialize != null)
            {
                copy.HeaderAreaColorSerialize = this.HeaderAreaColorSerialize.Clone() as MLColor;
            }
            else
            {
                copy.HeaderAreaColorSerialize = null;
            }
            // The image settings, including their pixel array, are deep copied through their own
            // Clone, so the two display settings never share an image.
            if (this.DisplayImageSettings != null)
            {
                copy.DisplayImageSettings = this.DisplayImageSettings.Clone() as DisplayImageSettings;
            }
            else
            {
                copy.DisplayImageSettings = null;
            }
            return copy;
        }
    }
    #endregion


    #region 条件item
    /// <summary>
    /// 判定条件item
    /// </summary>
    [Serializable]
    public class ArrayOfConditionItem :MLDataCollectionBase<ConditionItem>
    {
        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Builds a new collection with a clone of each condition in the same order, so the two
            // collections share no items.
            ArrayOfConditionItem copy = new ArrayOfConditionItem();

            foreach (ConditionItem config in this)
            {
                copy.Add(config.Clone() as ConditionItem);
            }

            return copy;
        }
    }
    #endregion

    #region 固定カラム項目設定
    /// <summary>
    /// Fixed-width field items, with conversions to and from a plain List for editing.
    /// </summary>
    [Serializable]
    public class ArrayOfFixedFieldItem : MLDataCollectionBase<FixedFieldItem>
    {
        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Clones each field item into a new collection in order, so the copy's items are
            // separate objects.
            ArrayOfFixedFieldItem copy = new ArrayOfFixedFieldItem();

            foreach (FixedFieldItem config in this)
            {
                copy.Add(config.Clone() as FixedFieldItem);
            }

            return copy;
        }
        /// <summary>
        /// 変更された要素をListに変換する
        /// </summary>
        /// <returns></returns>
        public List<FixedFieldItem> ToListFromArray()
        {
            // Returns a new List holding the same item objects, not clones. Adding or removing in
            // the list leaves this collection alone, but changing an item's properties changes it
            // here too. An empty collection gives an empty list.
            List<FixedFieldItem> lstFixedFieldItem = new List<FixedFieldItem>();

            if (this != null || this.Count > 0)
            {
                foreach (FixedFieldItem fixedFieldItem in this)
                {
                    lstFixedFieldItem.Add(fixedFieldItem);
                }
            }

            return lstFixedFieldItem;
        }
        /// <summary>
        /// 変更されたListを配列に変換して設定する
        /// </summary>
        /// <param name="oFixedFieldItem"></param>
        public void ToArrayFromList(List<FixedFieldItem> oFixedFieldItem)
        {
            // Clears first, so afterwards the collection holds exactly the list's items in the
            // list's order. A null or empty list leaves it empty.
            this.Clear();

            if (oFixedFieldItem != null && oFixedFieldItem.Count > 0)
            {
                foreach (FixedFieldItem fixedFieldItem in oFixedFieldItem)
                {
                    // Items are added by reference, so this collection and the list then share the
                    // same objects.
                    this.Add(fixedFieldItem);
                }
            }
        }
    }
    #endregion

    #region 可変カラム項目設定
    /// <summary>
    /// Variable-column field items, with the same List conversions as the fixed-width collection.
    /// </summary>
    [Serializable]
    public class ArrayOfVariableFieldItem : MLDataCollectionBase<VariableFieldItem>
    {
        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Clones each field item into a new collection in order, so the copy shares no items
            // with the source.
            ArrayOfVariableFieldItem copy = new ArrayOfVariableFieldItem();

            foreach (VariableFieldItem config in this)
            {
                copy.Add(config.Clone() as VariableFieldItem);
            }

            return copy;
        }
        /// <summary>
        /// 変更された要素をListに変換する
        /// </summary>
        /// <returns></returns>
        public List<VariableFieldItem> ToListFromArray()
        {
            // As in ArrayOfFixedFieldItem, the new List holds the same item objects, so property
            // edits through it reach this collection, while adds and removes do not.
            List<VariableFieldItem> lstVariableFieldItem = new List<VariableFieldItem>();

            if (this != null || this.Count > 0)
            {
                foreach (VariableFieldItem variableFieldItem in this)
                {
                    lstVariableFieldItem.Add(variableFieldItem);
                }
            }

            return lstVariableFieldItem;
        }
        /// <summary>
        /// 変更されたListを配列に変換して設定する
        /// </summary>
        /// <param name="oVariableFieldItem"></param>
        public void ToArrayFromList(List<VariableFieldItem> oVariableFieldItem)
        {
            // Clears first, then adds the list's items by reference in order. A null or empty list
            // leaves the collection empty.
            this.Clear();

            if (oVariableFieldItem != null && oVariableFieldItem.Count > 0)
            {
                foreach (VariableFieldItem variableFieldItem in oVariableFieldItem)
                {
                    this.Add(variableFieldItem);
                }
            }
        }
    }
    #endregion

    #region 判定条件
    /// <summary>
    /// 判定条件
    /// </summary>
    [Serializable]
    public class ConditionItem : MLDataBase
    {
        /// <summary>
        /// One filter condition: an object ID, a comparison operator and the value to compare with,
        /// plus a data type that defaults to Char. The operator starts at its enum default.
        /// </summary>
        private string m_sObjectID = string.Empty;
        private EnumRelationalOperator m_eCompareType;
        private string m_sCompareData = string.Empty;
        private EnumCaptureDataType m_eDataType = EnumCaptureDataType.Char;

        public string ObjectID
        {
            get { return m_sObjectID; }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    NotifyPropertyChanged("ObjectID");
                }
            }
        }

        public EnumRelationalOperator CompareType
        {
            get { return m_eCompareType; }
            set
            {
                if (value != m_eCompareType)
                {
                    m_eCompareType = value;
                    NotifyPropertyChanged("CompareType");
                }
            }
        }

        public string CompareData
        {
            get { return m_sCompareData; }
            set
            {
                if (value != m_sCompareData)
                {
                    m_sCompareData = value;
                    NotifyPropertyChanged("CompareData");
                }
            }
        }

        public EnumCaptureDataType DataType
        {
            get { return m_eDataType; }
            set
            {
                if (value != m_eDataType)
                {
                    m_eDataType = value;
                    NotifyPropertyChanged("DataType");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Copied through the setters. Every member is a string or an enum, so the copy shares
            // nothing mutable with the source.
            return new ConditionItem()
            {
                ObjectID = this.ObjectID,
                CompareType = this.CompareType,
                CompareData = this.CompareData,
                DataType = this.DataType,
            };
        }
    }
    #endregion


    #region 外部ファイル読込設定
    [Serializable]
    public partial class ExternalFileSettings : MLDataBase
    {
        /// <summary>
        /// Defaults to automatic mode with empty nested fixed and variable settings, so both
        /// objects exist whatever FileType is chosen.
        /// </summary>
        private string m_sFileName = string.Empty;
        private EnumExternalFileType m_eFileType;
        private bool m_bIsAuto = true;
        private VariableFileSettings m_oVariableFileSettings = new VariableFileSettings();
        private FixedFileSettings m_oFixedFileSettings = new FixedFileSettings();

        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        public EnumExternalFileType FileType
        {
            get { return m_eFileType; }
            set
            {
                if (value != m_eFileType)
                {
                    m_eFileType = value;
                    NotifyPropertyChanged("FileType");
                }
            }
        }

        public bool IsAuto
        {
            get { return m_bIsAuto; }
            set
            {
                if (value != m_bIsAuto)
                {
                    m_bIsAuto = value;
                    NotifyPropertyChanged("IsAuto");
                }
            }
        }

        public VariableFileSettings VariableFileSettings
        {
            get { return m_oVariableFileSettings; }
            set
            {
                if (value != m_oVariableFileSettings)
                {
                    m_oVariableFileSettings = value;
                    NotifyPropertyChanged("VariableFileSettings");
                }
            }
        }

        public FixedFileSettings FixedFileSettings
        {
            get { return m_oFixedFileSettings; }
            set
            {
                if (value != m_oFixedFileSettings)
                {
                    m_oFixedFileSettings = value;
                    NotifyPropertyChanged("FixedFileSettings");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Nested settings are cloned, not shared, and a null nested object stays null in the
            // copy.
            ExternalFileSettings copy = new ExternalFileSettings()
            {
                FileName = this.FileName,
                FileType = this.FileType,
                IsAuto = this.IsAuto,
            };
            if (this.VariableFileSettings != null)
            {
                copy.VariableFileSettings = this.VariableFileSettings.Clone() as VariableFileSettings;
            }
            else
            {
                copy.VariableFileSettings = null;
            }
            if (this.FixedFileSettings != null)
            {
                copy.FixedFileSettings = this.FixedFileSettings.Clone() as FixedFileSettings;
            }
            else
            {
                copy.FixedFileSettings = null;
            }
            return copy;
        }
    }
    #endregion

    #region 固定カラム項目
    /// <summary>
    /// 固定カラム項目
    /// </summary>
    [Serializable]
    public class FixedFieldItem : MLDataBase
    {
        /// <summary>
        /// One field of a fixed-width record. Of the properties declared here, only ObjectID,
        /// StartPos and EndPos go into XML. The rest keep their defaults on an object read from
        /// XML, for example IsRow true and an empty InputItemName.
        /// </summary>
        private int m_nInputOrder;
        private string m_sObjectID = string.Empty;
        private bool m_bIsRow = true;
        private string m_sInputItemName = string.Empty;
        private int m_nInputLength;
        private int m_nStartPos;
        private int m_nEndPos;
        private bool m_bCanExtract;
        private bool m_bIsExtract;
        private bool m_bCanSortSetting;

        [XmlIgnore()] //XML シリアライズは実施しない
        public int InputOrder
        {
            get { return m_nInputOrder; }
            set
            {
                // Stores the order without raising a notification, unlike the other properties of
                // this item.
                if (value != m_nInputOrder)
                {
                    m_nInputOrder = value;
                }
            }
        }

        public string ObjectID
        {
            get { return m_sObjectID; }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    NotifyPropertyChanged("ObjectID");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool IsRow
        {
            get { return m_bIsRow; }
            set
            {
                if (value != m_bIsRow)
                {
                    m_bIsRow = value;
                    NotifyPropertyChanged("IsRow");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public string InputItemName
        {
            get { return m_sInputItemName; }
            set
            {
                if (value != m_sInputItemName)
                {
                    m_sInputItemName = value;
                    NotifyPropertyChanged("InputItemName");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public int InputLength
        {
            get { return m_nInputLength; }
            set
            {
                if (value != m_nInputLength)
                {
                    m_nInputLength = value;
                    NotifyPropertyChanged("InputLength");
                }
            }
        }

        public int StartPos
        {
            get { return m_nStartPos; }
            set
            {
                if (value != m_nStartPos)
                {
                    m_nStartPos = value;
                    NotifyPropertyChanged("StartPos");
                }
            }
        }

        public int EndPos
        {
            get { return m_nEndPos; }
            set
            {
                if (value != m_nEndPos)
                {
                    m_nEndPos = value;
                    NotifyPropertyChanged("EndPos");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool CanExtract
        {
            get { return m_bCanExtract; }
            set
            {
                if (value != m_bCanExtract)
                {
                    m_bCanExtract = value;
                    NotifyPropertyChanged("CanExtract");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool IsExtract
        {
            // Reads true only while extraction is allowed. With CanExtract false this returns
            // false even if true was stored earlier, and turning CanExtract back on brings the
            // stored value back.
            get { return (this.CanExtract && m_bIsExtract); }
            set
            {
                if (value != m_bIsExtract)
                {
                    // While CanExtract is false, any value that differs from the stored flag
                    // leaves it false with no notification. True can never be stored then, and a
                    // stored true is cleared by setting false.
                    if (this.CanExtract)
                    {
                        m_bIsExtract = value;
                        NotifyPropertyChanged("IsExtract");
                    }
                    else
                    {
                        m_bIsExtract = false;
                    }
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool CanSortSetting
        {
            get { return m_bCanSortSetting; }
            set
            {
                if (value != m_bCanSortSetting)
                {
                    m_bCanSortSetting = value;
                    NotifyPropertyChanged("CanSortSetting");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // CanExtract must be assigned before IsExtract because of the IsExtract setter rule.
            // In reverse order the copy's CanExtract would still be false when IsExtract is set,
            // and the flag would be lost. Example: a source with both true gives a copy with both
            // true.
            return new FixedFieldItem()
            {
                InputOrder = this.InputOrder,
                ObjectID = this.ObjectID,
                IsRow = this.IsRow,
                InputItemName = this.InputItemName,
                InputLength = this.InputLength,
                StartPos = this.StartPos,
                EndPos = this.EndPos,
                CanExtract = this.CanExtract,
                IsExtract = this.IsExtract,
                CanSortSetting = this.CanSortSetting,
            };
        }
    }
    #endregion

    #region 固定カラム読込　カラム設定
    /// <summary>
    /// 固定カラム読込　カラム設定
    /// </summary>
    [Serializable]
    public class FixedFieldSettings : MLDataBase
    {
        /// <summary>
        /// Which fields of a record are read, which rows are taken, the filter conditions and how
        /// they combine (AND by default), and the sort items. Each collection starts empty rather
        /// than null.
        /// </summary>
        private ArrayOfFixedFieldItem m_oFieldItems = new ArrayOfFixedFieldItem();
        private EnumExternalFileTargetSelection m_eTargetSelection;
        private EnumExternalFileConditionType m_eConditionType = EnumExternalFileConditionType.AND;
        private ArrayOfConditionItem m_oConditionItems = new ArrayOfConditionItem();
        private ArrayOfSortItem m_oSortItems = new ArrayOfSortItem();
        private bool m_bIsIgnoreSerializationMLV6Ver3;

        /// <summary>
        /// 対象カラム行
        /// </summary>
        public ArrayOfFixedFieldItem FieldItems
        {
            get { return m_oFieldItems; }
            set
            {
                if (value != m_oFieldItems)
                {
                    m_oFieldItems = value;
                    NotifyPropertyChanged("FieldItems");
                }
            }
        }

        /// <summary>
        /// 対象行選択
        /// </summary>
        public EnumExternalFileTargetSelection TargetSelection
        {
            get { return m_eTargetSelection; }
            set
            {
                if (value != m_eTargetSelection)
                {
                    m_eTargetSelection = value;
                    NotifyPropertyChanged("TargetSelection");
                }
            }
        }

        /// <summary>
        /// 判定条件 判定方法
        /// </summary>
        public EnumExternalFileConditionType ConditionType
        {
            get { return m_eConditionType; }
            set
            {
                if (value != m_eConditionType)
                {
                    m_eConditionType = value;
                    NotifyPropertyChanged("ConditionType");
                }
            }
        }

        /// <summary>
        /// 判定条件 項目設定
        /// </summary>
        public ArrayOfConditionItem ConditionItems
        {
            get { return m_oConditionItems; }
            set
            {
                if (value != m_oConditionItems)
                {
                    m_oConditionItems = value;
                    NotifyPropertyChanged("ConditionItems");
                }
            }
        }

        /// <summary>
        /// ソート設定
        /// </summary>
        public ArrayOfSortItem SortItems
        {
            get { return m_oSortItems; }
            set
            {
                if (value != m_oSortItems)
                {
                    m_oSortItems = value;
                    NotifyPropertyChanged("SortItems");
                }
            }
        }

        /// <summary>
        /// Kept out of XML, so an object read back from XML holds false here.
        /// </summary>
        [XmlIgnore()] //XML シリアライズは実施しない
        public bool IsIgnoreSerializationMLV6Ver3
        {
            get { return m_bIsIgnoreSerializationMLV6Ver3; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver3)
                {
                    m_bIsIgnoreSerializationMLV6Ver3 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver3");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // The two enums are copied through the setters. The field, condition and sort
            // collections are each replaced below by their own Clone result.
            FixedFieldSettings copy = new FixedFieldSettings()
            {
                TargetSelection = this.TargetSelection,
                ConditionType = this.ConditionType,
            };

            if (this.FieldItems != null)
            {
                copy.FieldItems = this.FieldItems.Clone() as ArrayOfFixedFieldItem;
            }
            else
            {
                copy.FieldItems = null;
            }

            if (this.ConditionItems != null)
            {
                copy.ConditionItems = this.ConditionItems.Clone() as ArrayOfConditionItem;
            }
            else
            {
                copy.ConditionItems = null;
            }

            if (this.SortItems != null)
            {
                copy.SortItems = this.SortItems.Clone() as ArrayOfSortItem;
            }
            else
            {
                copy.SortItems = null;
            }

            return copy;
        }

    }
    #endregion

    #region 固定カラムファイル設定
    /// <summary>
    /// 固定カラムファイル設定
    /// </summary>
    [Serializable]
    public class FixedFileSettings : MLDataBase
    {
        /// <summary>
        /// Layout of a fixed-width file. The text encoding defaults to shift_jis, the record,
        /// header and line sizes start at 0, and the field settings apply to each record.
        /// </summary>
        private string m_sEncodingName = "shift_jis";
        private int m_RecordSize;
        private int m_HeaderSize;
        private int m_LineSize;
        private int m_LineCount;
        private bool m_IsRangeOverRead;
        private FixedFieldSettings m_FixedFieldSettings = new FixedFieldSettings();

        /// <summary>
        /// 文字コード
        /// </summary>
        public string EncodingName
        {
            get { return m_sEncodingName; }
            set
            {
                if (value != m_sEncodingName)
                {
                    m_sEncodingName = value;
                    NotifyPropertyChanged("EncodingName");
                }
            }
        }

        /// <summary>
        /// 1レコードサイズ
        /// </summary>
        public int RecordSize
        {
            get { return m_RecordSize; }
            set
            {
                if (value != m_RecordSize)
                {
                    m_RecordSize = value;
                    NotifyPropertyChanged("RecordSize");
                }
            }
        }

        /// <summary>
        /// ヘッダー行数
        /// </summary>
        public int HeaderSize
        {
            get { return m_HeaderSize; }
            set
            {
                if (value != m_HeaderSize)
                {
                    m_HeaderSize = value;
                    NotifyPropertyChanged("HeaderSize");
                }
            }
        }

        /// <summary>
        /// 1行のサイズ
        /// </summary>
        public int LineSize
        {
            get { return m_LineSize; }
            set
            {
                if (value != m_LineSize)
                {
                    m_LineSize = value;
                    NotifyPropertyChanged("LineSize");
                }
            }
        }

        /// <summary>
        /// 1行ごとのフィールド数
        /// </summary>
        public int LineCount
        {
            get { return m_LineCount; }
            set
            {
                if (value != m_LineCount)
                {
                    m_LineCount = value;
                    NotifyPropertyChanged("LineCount");
                }
            }
        }

        /// <summary>
        /// データの範囲外読み取り
        /// </summary>
        public bool IsRangeOverRead
        {
            get { return m_IsRangeOverRead; }
            set
            {
                if (value != m_IsRangeOverRead)
                {
                    m_IsRangeOverRead = value;
                    NotifyPropertyChanged("IsRangeOverRead");
                }
            }
        }

        /// <summary>
        /// フィールド設定項目
        /// </summary>
        public FixedFieldSettings FixedFieldSettings
        {
            get { return m_FixedFieldSettings; }
            set
            {
                if (value != m_FixedFieldSettings)
                {
                    m_FixedFieldSettings = value;
                    NotifyPropertyChanged("FixedFieldSettings");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // Encoding and sizes go through the setters. The field settings are cloned so the copy
            // has its own collections and items.
            FixedFileSettings copy = new FixedFileSettings()
            {
                EncodingName = this.EncodingName,
                RecordSize = this.RecordSize,
                HeaderSize = this.HeaderSize,
                LineSize = this.LineSize,
                LineCount = this.LineCount,
                IsRangeOverRead = this.IsRangeOverRead,
            };
            if (this.FixedFieldSettings != null)
            {
                copy.FixedFieldSettings = this.FixedFieldSettings.Clone() as FixedFieldSettings;
            }
            else
            {
                copy.FixedFieldSettings = null;
            }
            return copy;
        }
    }
    #endregion

    #region 可変カラム項目設定
    /// <summary>
    /// 可変カラム項目
    /// </summary>
    [Serializable]
    public class VariableFieldItem : MLDataBase
    {
        /// <summary>
        /// One field of a variable-column file, picked by FieldNumber. Of the properties declared
        /// here, only ObjectID and FieldNumber go into XML. The others keep their defaults after
        /// loading, such as IsRow true and extraction off.
        /// </summary>
        private int m_nInputOrder;
        private string m_sObjectID = string.Empty;
        private bool m_bIsRow = true;
        private string m_sInputItemName = string.Empty;
        private int m_nFieldNumber;
        private bool m_bCanExtract;
        private bool m_bIsExtract;
        private bool m_bCanSortSetting;

        [XmlIgnore()] //XML シリアライズは実施しない
        public int InputOrder
        {
            get { return m_nInputOrder; }
            set
            {
                // Stores the order without raising a notification, unlike the other properties of
                // this item.
                if (value != m_nInputOrder)
                {
                    m_nInputOrder = value;
                }
            }
        }

        public string ObjectID
        {
            get { return m_sObjectID; }
            set
            {
                if (value != m_sObjectID)
                {
                    m_sObjectID = value;
                    NotifyPropertyChanged("ObjectID");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool IsRow
        {
            get { return m_bIsRow; }
            set
            {
                if (value != m_bIsRow)
                {
                    m_bIsRow = value;
                    NotifyPropertyChanged("IsRow");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public string InputItemName
        {
            get { return m_sInputItemName; }
            set
            {
                if (value != m_sInputItemName)
                {
                    m_sInputItemName = value;
                    NotifyPropertyChanged("InputItemName");
                }
            }
        }

        public int FieldNumber
        {
            get { return m_nFieldNumber; }
            set
            {
                if (value != m_nFieldNumber)
                {
                    m_nFieldNumber = value;
                    NotifyPropertyChanged("FieldNumber");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool CanExtract
        {
            get { return m_bCanExtract; }
            set
            {
                if (value != m_bCanExtract)
                {
                    m_bCanExtract = value;
                    NotifyPropertyChanged("CanExtract");
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool IsExtract
        {
            // Same rule as the fixed-width item: this reads false whenever CanExtract is false,
            // whatever value is stored.
            get { return (this.CanExtract && m_bIsExtract); }
            set
            {
                if (value != m_bIsExtract)
                {
                    // A value is kept only while CanExtract is true. Otherwise a differing value
                    // leaves the stored flag false, so true cannot be stored until extraction is
                    // allowed.
                    if (this.CanExtract)
                    {
                        m_bIsExtract = value;
                        NotifyPropertyChanged("IsExtract");
                    }
                    else
                    {
                        m_bIsExtract = false;
                    }
                }
            }
        }

        [XmlIgnore()] //XML シリアライズは実施しない
        public bool CanSortSetting
        {
            get { return m_bCanSortSetting; }
            set
            {
                if (value != m_bCanSortSetting)
                {
                    m_bCanSortSetting = value;
                    NotifyPropertyChanged("CanSortSetting");
                }
            }
        }

        /// <summary>
        /// クローン
        /// </summary>
        /// <returns>クローンデータ</returns>
        public override object Clone()
        {
            // CanExtract is assigned before IsExtract so that the copy already allows extraction
            // when IsExtract is set. Otherwise a true extract flag from the source would be
            // dropped.
            return new VariableFieldItem()
            {
                InputOrder = this.InputOrder,
                ObjectID = this.ObjectID,
                IsRow = this.IsRow,
                InputItemName = this.InputItemName,
                FieldNumber = this.FieldNumber,
                CanExtract = this.CanExtract,
                IsExtract = this.IsExtract,
                CanSortSetting = this.CanSortSetting,
            };
        }
    }
    #endregion
}
