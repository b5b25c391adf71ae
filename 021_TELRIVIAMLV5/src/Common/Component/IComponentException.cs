/*
 * Internal contract for reporting a failure as an HRESULT and message.
 */
using TELRIVIA.MLV5.Common.CheckTable;

namespace TELRIVIA.MLV5.Common.Component
{
    internal interface IComponentException
    {
        void ExceptionExecute(int nHResult, string sMessage);
    }
}
