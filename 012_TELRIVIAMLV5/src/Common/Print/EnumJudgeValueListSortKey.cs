/*
 * Lists the judge value sort keys, Value1 to Value3, fixed at 0 to 2.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumJudgeValueListSortKey
    {
        Value1 = 0,
        Value2 = 1,
        Value3 = 2
    }
}
