namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// サポートする識別子の種類
    /// </summary>
    public enum EnumIdentifierType
    {
        /// <summary>
        /// フォーマット
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.Format")]
        Format = 0,
        /// <summary>
        /// A1 Military Air Cargo Shipping Container Identification
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A1")]
        A1 = 1,
        /// <summary>
        /// A2 U.S. Domestic Air Cargo Bill of Lading
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A2")]
        A2 = 2,
        /// <summary>
        /// A3 Miscellaneous Civil Air Carrier Cargo documents
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A3")]
        A3 = 3,
        /// <summary>
        /// A4 Air Cargo Container Shipment Identification
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A4")]
        A4 = 4,
        /// <summary>
        /// A5 Cargo Mail System
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A5")]
        A5 = 5,
        /// <summary>
        /// A6 Air Cargo Container Identification
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A6")]
        A6 = 6,
        /// <summary>
        /// A7 Freight Revenue Accounting
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A7")]
        A7 = 7,
        /// <summary>
        /// A8 Consolidation Identification
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A8")]
        A8 = 8,
        /// <summary>
        /// A9 Air Cargo Pallet Identification
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A9")]
        A9 = 9,
        /// <summary>
        /// AI アプリケーション識別子
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.AI")]
        AI = 10,
        /// <summary>
        /// データ識別子
        /// </summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.Data")]
        Data = 11,
    }
}
