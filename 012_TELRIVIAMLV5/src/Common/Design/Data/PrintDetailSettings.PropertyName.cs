namespace TELRIVIA.MLV5.Common.Design.Data
{
    public partial class PrintDetailSettings
    {
        /// <summary>
        /// 変更通知のプロパティ名（プロパティと同じ名前）
        /// </summary>
        public static class PropertyName
        {
            /// <summary>
            /// Each value must match its property's name exactly, because it is passed as the
            /// property name in change notifications; renaming a property without its constant here
            /// leaves listeners waiting on a name that is never raised.
            /// </summary>
            public const string HasSpeed = "HasSpeed";
            public const string Speed = "Speed";
            public const string HasDepth = "HasDepth";
            public const string Depth = "Depth";
            public const string DepthRange = "DepthRange";
            public const string OffsetV = "OffsetV";
            public const string OffsetH = "OffsetH";
            public const string LabelGapV = "LabelGapV";
            public const string LabelGapL = "LabelGapL";
            public const string LabelGapR = "LabelGapR";
            public const string MarginTop = "MarginTop";
            public const string MarginLeft = "MarginLeft";
            public const string MarginBottom = "MarginBottom";
            public const string MarginRight = "MarginRight";
            public const string PaperFeedV = "PaperFeedV";
            public const string CutPos = "CutPos";
            public const string HasAreaFillDisplay = "HasAreaFillDisplay";
            public const string AreaFillTopRange = "AreaFillTopRange";
            public const string HasPerforatedLineDisplay = "HasPerforatedLineDisplay";
            public const string PerforatedLinePos = "PerforatedLinePos";
            public const string HasBackgroundImage = "HasBackgroundImage";
            public const string ImageEntryMethod = "ImageEntryMethod";
            public const string ImageFileName = "ImageFileName";
            public const string ImageData = "ImageData";
            public const string ImagePixelWidth = "ImagePixelWidth";
            public const string ImagePixelHeight = "ImagePixelHeight";
            public const string SheetDirection = "SheetDirection";
            public const string IsRightFlow = "IsRightFlow";
            public const string IsClearingHorizontalAlignment = "IsClearingHorizontalAlignment";
            public const string IsDisabledClearingSheetSize = "IsDisabledClearingSheetSize";
            public const string IsPrintAreaExpansion = "IsPrintAreaExpansion";
            public const string IsMillarRotation = "IsMillarRotation";
            public const string PrinterKanjiCode = "PrinterKanjiCode";
            public const string IsSendSensorTypeCommand = "IsSendSensorTypeCommand";
            /// <summary>
            /// These two names and the one below stay spelled exactly as their properties are, like
            /// every other entry, or notifications for those properties stop matching.
            /// </summary>
            public const string IsIgnoreSerializationMLV6Ver1 = "IsIgnoreSerializationMLV6Ver1";
            public const string IsIgnoreSerializationMLV6Ver8 = "IsIgnoreSerializationMLV6Ver8";
        }
    }
}
