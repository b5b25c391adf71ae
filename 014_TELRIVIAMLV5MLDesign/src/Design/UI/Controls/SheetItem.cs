/*
 * Represents one choice in a paper list. An item is built either from a printer template and a
 * sensor type, or from driver paper values. The two constructors fill different properties, and
 * the second also marks the item as a color printer entry. In option edit mode or for the default
 * printer type, ToString shows the template or free-size name; otherwise it shows the driver paper
 * name.
 */
using System;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.App.Data;


namespace TELRIVIA.MLV5.MLDesign.Design.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    public class SheetItem
    {
        /// <summary>
        /// When true, ToString uses template or free-size naming even for items built from driver
        /// values.
        /// </summary>
        private bool m_bIsEditOptionMode = false;
        /// <summary>
        /// Only the driver constructor changes this to ColorPrinter; template items keep the
        /// default.
        /// </summary>
        private EnumDeviceType m_eDeviceType = EnumDeviceType.TelriviaPrinter;

        /// <summary>
        /// Id prefers the template's id and falls back to the id given to the constructor, which is
        /// zero unless one is passed.
        /// </summary>
        public int Id
        {
            get
            {
                return Template != null ? Template.Id : m_nId;
            }
        }

        private int m_nId = 0;


        public EnumSensorTypes Type { get; private set; }

        /// <summary>
        /// シートのタイプの取得
        /// </summary>
        /// <seealso cref="EnumSheetType"></seealso>
        /// <value>EnumSheetTypeの値</value>
        public EnumSheetType SheetType
        {
            get
            {
                // The gap and i-Mark label sensors count as label paper, the journal sensor as journal, and every other
                // type falls through to tag.
                if ((Type == EnumSensorTypes.GapLabel) ||
                    (Type == EnumSensorTypes.GapLabel2) ||
                    (Type == EnumSensorTypes.GapLabel3) ||
                    (Type == EnumSensorTypes.GapLabel4) ||
                    (Type == EnumSensorTypes.IMarkLabel))
                {
                    return EnumSheetType.Label;
                }
                else if (Type == EnumSensorTypes.JournalLabel)
                {
                    return EnumSheetType.Journal;
                }

                return EnumSheetType.Tag;
            }
        }


        /// <summary>
        /// Driverで使用できる用紙種類
        /// </summary>
        public int PaperKindForDriver { get; private set; }
        /// <summary>
        /// Driver用の用紙名2008.03.21
        /// Gets the name for the Driver Paper.
        /// </summary>
        /// <value>Name.</value>
        public string PaperNameForDriver { get; private set; }
        /// <summary>
        /// 用紙幅（PaperKind != User時のDriverの値）2008.03.21
        /// Gets the width (Driver value when the PaperKind != User).
        /// </summary>
        /// <value>width.</value>
        public int WidthForDriver { get; private set; }
        /// <summary>
        /// 用紙高さ(PaperKind != User時のDriverの値) 2008.03.21
        /// Gets the height (Driver value when the PaperKind != User).
        /// </summary>
        /// <value>The height.</value>
        public int HeightForDriver { get; private set; }


        /// <summary>
        /// テンプレート情報
        /// プリンタから取得したテンプレート情報
        /// </summary>
        /// <seealso cref="Templates"></seealso>
        /// <value>Templatesの値</value>
        public Templates Template { get; private set; }


        /// <summary>
        /// Template-based item: Type drives SheetType and the free-size names, and the driver
        /// properties stay at their defaults, with a null name.
        /// </summary>
        public SheetItem(
            EnumSensorTypes eType,
            Templates oTemplate,
            bool bOptionMode = false,
            int nId = 0)
        {
            Type = eType;
            Template = oTemplate;
            m_bIsEditOptionMode = bOptionMode;
            m_nId = nId;
        }

        /// <summary>
        /// Driver-based item: Type keeps its default value and Template stays null, so Id is zero.
        /// </summary>
        public SheetItem(
            int nKind,
            string sName,
            int nWidth,
            int nHeight,
            bool bOptionMode = false)
        {
            PaperKindForDriver = nKind;
            PaperNameForDriver = sName;
            WidthForDriver = nWidth;
            HeightForDriver = nHeight;
            m_bIsEditOptionMode = bOptionMode;
            m_eDeviceType = EnumDeviceType.ColorPrinter;
        }

        public override string ToString()
        {

            // For example, a GapLabel item with no template in the default device mode shows the
            // free-size label resource. A driver item outside option mode skips this block and
            // shows its driver paper name.
            if (m_bIsEditOptionMode || m_eDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // A template's name wins over any sensor-based name.
                if (Template != null)
                {
                    return Template.Name.ToString();
                }
                else if (SheetType == EnumSheetType.Label)
                {
                    return Manager.Design.GetBaseString(Const.ResourceKeys.PaperItem.FreeSizeLabel);
                }
                else if (SheetType == EnumSheetType.Journal)
                {
                    // Journal sheets get a resource name only for ids 60 and 61; any other journal
                    // id leaves the block and returns PaperNameForDriver.
                    if (Id == 60)
                        return Manager.Design.GetBaseString(Const.ResourceKeys.PaperItem.VariableLabel_NonSeparate);
                    else if (Id == 61)
                        return Manager.Design.GetBaseString(Const.ResourceKeys.PaperItem.VariableLabel_Journal);
                }
                else
                {
                    // Any sheet type other than label or journal, so every tag sensor, shows the
                    // free-size tag text.
                    return Manager.Design.GetBaseString(Const.ResourceKeys.PaperItem.FreeSizeTag);
                }
            }
            return PaperNameForDriver;
        }

        /// <summary>
        /// 定数定義を部品化するための型
        /// <remarks>
        /// ユーザリソースマネージャの中に定義しても良いが、利用範囲が広いのでこのようにした
        /// </remarks>
        /// </summary>
        new class Const
        {
            /// <summary>
            /// These keys are resource names passed to GetBaseString, so renaming one needs a
            /// matching resource entry.
            /// </summary>
            public struct ResourceKeys
            {
                public struct PaperItem
                {
                    public const string FreeSizeLabel = "PaperItem.FreeSizeLabel";
                    public const string FreeSizeTag = "PaperItem.FreeSizeTag";
                    public const string VariableLabel_NonSeparate = "PaperItem.VariableLabel_NonSeparate";
                    public const string VariableLabel_Journal = "PaperItem.VariableLabel_Journal";
                }
            }
        }
    }
}
