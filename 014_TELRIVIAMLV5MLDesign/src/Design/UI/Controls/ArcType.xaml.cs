/*
 * Shows a combo box of nine arc shapes: a full circle, four quadrants and four semicircles. Each
 * item carries a small path geometry, a display string and an EnumArc value. The constructor
 * builds the items once and assigns them as ItemsSource. Selection is kept in step both ways:
 * choosing an item copies its Value into SelectedValue, and when ItemsSource changes, the item
 * whose Value equals the current SelectedValue is selected. ArcData does not override Equals, so
 * items are compared by reference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Controls
{
    /// <summary>
    /// <para>円弧タイプ選択のコントロールを表現するクラスです。</para>
    /// <para>Class that represents a selection control for arc type.</para>
    /// </summary>
    public partial class ArcType : ComboBoxEditEx
    {
        /// <summary>定数クラス</summary>
        private class Const
        {
            /// <summary>レソースキー</summary>
            public struct ResourceKeys
            {
                /// <summary>円の表示文字列</summary>
                public const string Ellipse = "Ellipse.Text";
                /// <summary>右上四分円の表示文字列</summary>
                public const string UpperRightQuadrant = "UpperRightQuadrant.Text";
                /// <summary>右下四分円の表示文字列</summary>
                public const string LowerRightQuadrant = "LowerRightQuadrant.Text";
                /// <summary>左下四分円の表示文字列</summary>
                public const string LowerLeftQuadrant = "LowerLeftQuadrant.Text";
                /// <summary>左上四分円の表示文字列</summary>
                public const string UpperLeftQuadrant = "UpperLeftQuadrant.Text";
                /// <summary>右半円の表示文字列</summary>
                public const string RightSemicircle = "RightSemicircle.Text";
                /// <summary>下半円の表示文字列</summary>
                public const string LowerSemicircle = "LowerSemicircle.Text";
                /// <summary>左半円の表示文字列</summary>
                public const string LeftSemicircle = "LeftSemicircle.Text";
                /// <summary>上半円の表示文字列</summary>
                public const string UpperSemicircle = "UpperSemicircle.Text";
            }
        }
        /// <summary>
        /// <para>クラスのコンストラクタです。</para>
        /// <para>This constructor.</para>
        /// </summary>
        public ArcType()
        {
            InitializeComponent();

            // Items appear in the drop-down in the order they are added: the full circle, then the
            // four quadrants clockwise from upper right, then the four semicircles clockwise from
            // right.
            List<ArcData> listComboBoxItem = new List<ArcData>();
            
            // One scratch instance is filled for each shape and then copied into the list through
            // the copy constructor. Adding arcData itself would put the same object in the list
            // nine times, all showing the last shape. Stroke and StrokeThickness are never set, so
            // every copy carries null and 0.
            ArcData arcData = new ArcData();

            // Path markup in a 24x24 box, with the circle centred at (12,12) and a radius of 12.
            // The first arc runs from the left point (0,12) to the top point (12,0) with large-arc
            // flag 1 and sweep 0 (counter-clockwise), which covers three quarters. The second arc
            // closes the last quarter back to (0,12); a single arc cannot draw a full circle
            // because its start and end points would coincide.
            arcData.Data = Geometry.Parse("M 0,12 A 12,12 270 1 0 12,0 A 12,12 90 0 0 0,12");
            // Text is looked up from the EnumArc member, and Value holds the same member, so the
            // text and the value describe one shape.
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.FullCircle);
            arcData.Value = Common.Design.EnumArc.FullCircle;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            // Quadrant example: going from the top point (12,0) to the right point (24,12) with
            // sweep 1 (clockwise) gives the upper-right quarter. Each of the next three quadrants
            // turns these endpoints a further quarter clockwise.
            arcData.Data = Geometry.Parse("M 12,0 A 12,12 90 0 1 24,12");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.UpperRightQuadrant);
            arcData.Value = Common.Design.EnumArc.UpperRightQuadrant;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            arcData.Data = Geometry.Parse("M 24,12 A 12,12 90 0 1 12,24");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.LowerRightQuadrant);
            arcData.Value = Common.Design.EnumArc.LowerRightQuadrant;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            arcData.Data = Geometry.Parse("M 12,24 A 12,12 90 0 1 0,12");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.LowerLeftQuadrant);
            arcData.Value = Common.Design.EnumArc.LowerLeftQuadrant;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            arcData.Data = Geometry.Parse("M 0,12 A 12,12 90 0 1 12,0");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.UpperLeftQuadrant);
            arcData.Value = Common.Design.EnumArc.UpperLeftQuadrant;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            // Semicircle example: the endpoints (12,0) and (12,24) are a diameter apart, so the
            // arc is exactly half the circle, and sweep 1 bends it clockwise through the right
            // point (24,12).
            arcData.Data = Geometry.Parse("M 12,0 A 12,12 180 0 1 12,24");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.RightSemicircle);
            arcData.Value = Common.Design.EnumArc.RightSemicircle;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            arcData.Data = Geometry.Parse("M 24,12 A 12,12 180 0 1 0,12");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.LowerSemicircle);
            arcData.Value = Common.Design.EnumArc.LowerSemicircle;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            arcData.Data = Geometry.Parse("M 12,24 A 12,12 180 0 1 12,0");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.LeftSemicircle);
            arcData.Value = Common.Design.EnumArc.LeftSemicircle;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            // From (0,12) to (24,12) clockwise, the arc passes over the top point (12,0), giving
            // the upper half.
            arcData.Data = Geometry.Parse("M 0,12 A 12,12 180 0 1 24,12");
            arcData.Text = Common.Design.DisplayStringAttributeDesign.GetEnumDisplayString(typeof(Common.Design.EnumArc), Common.Design.EnumArc.UpperSemicircle);
            arcData.Value = Common.Design.EnumArc.UpperSemicircle;
            listComboBoxItem.Add(new ArcType.ArcData(arcData));

            // Assigned only after all nine items exist, so OnItemsSourceChanged sees the complete
            // list when it matches SelectedValue.
            this.ItemsSource = listComboBoxItem;
        }

        /// <summary>
        /// <para>選択アイテムが変更された時に発生します。</para>
        /// <para>Occurs when the selected item is changed.</para>
        /// </summary>
        /// <param name="oldValue">
        /// <para>選択アイテムが変更される前の値を指定します。</para>
        /// <para>Specifies the value before the selected item changes.</para>
        /// </param>
        /// <param name="newValue">
        /// <para>選択アイテムが変更された後の値を指定します。</para>
        /// <para>Specifies the value after the selected item changes.</para>
        /// </param>
        protected override void OnSelectedItemChanged(object oldValue, object newValue)
        {
            // The base handler runs first. SelectedValue is then derived from the new item: an
            // ArcData yields its EnumArc Value, and anything else, including null, clears
            // SelectedValue.
            base.OnSelectedItemChanged(oldValue, newValue);

            //Valueを更新(Update 'Value')
            if (newValue is ArcData)
                SelectedValue = ((ArcData)newValue).Value;
            else
                SelectedValue = null;
        }

        /// <summary>
        /// <para>ItemsSourceが変更された時に発生します。</para>
        /// <para>Occurs when ItemsSource is changed.</para>
        /// </summary>
        /// <param name="oldValue">
        /// <para>ItemsSourceが変更される前の値を指定します。</para>
        /// <para>Specifies the value before the ItemsSource changes.</para>
        /// </param>
        /// <param name="itemsSource">
        /// <para>ItemsSourceが変更された後の値を指定します。</para>
        /// <para>Specifies the value after the ItemsSource changes.</para>
        /// </param>
        protected override void OnItemsSourceChanged(object oldValue, object itemsSource)
        {
            // Base handling completes before the selection is matched against the new items.
            base.OnItemsSourceChanged(oldValue, itemsSource);

            //列挙型(enumの)文字列からアイテムを選択する。
            if (this.ItemsSource is List<ArcData>)
            {
                // Scans in list order and stops at the first match, so if two items share a Value,
                // the earlier one wins. When nothing matches, SelectedItem is left as it was.
                foreach (ArcData item in this.ItemsSource as System.Collections.IEnumerable)
                {
                    // An item with a null Value is a candidate only while SelectedValue is also
                    // null; otherwise it is skipped and the scan continues.
                    if (item.Value == null)
                    {
                        if (this.SelectedValue != null) continue;

                        // Breaking when the match is already selected avoids assigning
                        // SelectedItem again and re-running OnSelectedItemChanged.
                        if (item.Equals(this.SelectedItem)) break;
                        this.SelectedItem = item;
                        break;
                    }
                    else
                    {
                        // Equals on a boxed enum needs both the same enum type and the same value.
                        // For example, EnumArc.RightSemicircle matches itself but not the same
                        // number stored as an int, so SelectedValue must hold an EnumArc to find a
                        // match.
                        if (item.Value.Equals(this.SelectedValue))
                        {
                            if (item.Equals(this.SelectedItem)) break;
                            // Selecting the item runs OnSelectedItemChanged, which writes this
                            // same Value back into SelectedValue.
                            this.SelectedItem = item;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para>円弧アイテム入力情報の基本クラスです。</para>
        /// <para>Base class for arc item input information.</para>
        /// </summary>
        public class ArcData
        {
            /// <summary>
            /// <para>クラスのコンストラクタです。</para>
            /// <para>This constructor.</para>
            /// </summary>
            public ArcData()
            {
            }
            /// <summary>
            /// <para>クラスのコンストラクタです。</para>
            /// <para>This constructor.</para>
            /// </summary>
            /// <param name="oArcData">
            /// <para>ArcType.ArcDataのデータを指定します。</para>
            /// <para>Specify data of ArcType.ArcData.</para>
            /// </param>
            public ArcData(ArcType.ArcData oArcData)
            {
                // Copies each property one by one. The Brush, Geometry and Value references are
                // shared with the source, not cloned.
                this.Stroke = oArcData.Stroke;
                this.StrokeThickness = oArcData.StrokeThickness;
                this.Data = oArcData.Data;
                this.Text = oArcData.Text;
                this.Value = oArcData.Value;
            }

            /// <summary>
            /// <para>ストローク(線)を取得または設定します。</para>
            /// <para>Gets or sets the stroke.</para>
            /// </summary>
            public System.Drawing.Brush Stroke { get; set; }
            /// <summary>
            /// <para>ストローク(線)太さを取得または設定します。</para>
            /// <para>Gets or sets the stroke thickness.</para>
            /// </summary>
            public Double StrokeThickness { get; set; }
            /// <summary>
            /// <para>円弧データを取得または設定します。</para>
            /// <para>Gets or sets the arc data.</para>
            /// </summary>
            public Geometry Data { get; set; }
            /// <summary>
            /// <para>アイテムの表示文字列を取得または設定します。</para>
            /// <para>Gets or sets the display string for the item.</para>
            /// </summary>
            public string Text { get; set; }
            /// <summary>
            /// <para>アイテムの値タイプの値を取得または設定します。</para>
            /// <para>Gets or sets the value of the value type of the item.</para>
            /// </summary>
            public object Value { get; set; }
        }
    }
}
