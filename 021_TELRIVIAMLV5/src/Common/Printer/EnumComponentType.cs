/*
 * Internal list of component kinds, with NotComponent as value 4.
 */
namespace TELRIVIA.MLV5.Common.Printer
{
    internal enum EnumComponentType
    {
        MLWatch = 0,
        MLComponent = 1,
        MLPreviewComponent = 2,
        MLWebComponent = 3,
        NotComponent = 4
        
    }
}
