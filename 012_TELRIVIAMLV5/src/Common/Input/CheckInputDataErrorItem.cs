/*
 * Holds one error found while checking input data. It records an error code, a message and the
 * Data.Input it concerns. The constructor sets all three, and each stays settable afterwards.
 */
using System;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    public class CheckInputDataErrorItem
    {
        public String ErrorCode { get; set; }
        public String ErrorMessage { get; set; }
        public Data.Input Input { get; set; }

        public CheckInputDataErrorItem(String sErrorCode, String sErrorMessage, Data.Input oInput)
        {
            ErrorCode = sErrorCode;
            ErrorMessage = sErrorMessage;
            Input = oInput;
        }
    }
}
