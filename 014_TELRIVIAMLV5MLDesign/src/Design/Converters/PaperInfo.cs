/*
 * Plain carrier that pairs a printer model name with a sheet type id.
 */
namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    /// <summary>
    /// 用紙一覧を取得するために、値を受け渡しするクラス
    /// </summary>
    public class PaperInfo
    {
        public string PrinterModel { get; set; }
        public int SheetTypeID { get; set; }
    }
}
