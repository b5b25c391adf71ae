namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 用紙の形態（SheetSettings.SheetTypeID に入る値）。
    /// The variable-length forms are the two ids the layout settings offer for journal-label
    /// printers with a variable area (DesignSettings fits the sheet height for them); other ids
    /// come from the printer's templates, and 0 is the plain form.
    /// </summary>
    public enum EnumFormType
    {
        /// <summary>通常（可変以外）</summary>
        Normal = 0,

        /// <summary>可変長ノンセパレートタックラベル</summary>
        VariableNonSeparated = 60,

        /// <summary>可変長ジャーナル</summary>
        VariableJournal = 61,
    }
}
