namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// 画像入力モード
	/// </summary>
    public enum EnumPrintMethod
    {
		/// <summary>
		/// エリア出力
		/// </summary>
        [DisplayString(ResourceKey="EnumPrintMethod.Area")]
        Area,
		/// <summary>
		/// サイズ指定型
		/// </summary>
		/// <remarks>WPFをグラフィック処理に用い、結果をBmpSourceにして、BmpConverterで変換、SendGraphicコマンドで出力する際に使用する。</remarks>
        [DisplayString(ResourceKey="EnumPrintMethod.Size")]
        Size,
		/// <summary>
		/// 比率指定型
		/// </summary>
		/// <remarks>プリンタのグラフィック制御コマンドを利用し、プリンタが出力するときに使用する。</remarks>
        [DisplayString(ResourceKey="EnumPrintMethod.Rate")]
        Rate,
		/// <summary>
		/// プリンタ側により出力
		/// </summary>
        [DisplayString(ResourceKey="EnumPrintMethod.Printer")]
        Printer
	}
}
