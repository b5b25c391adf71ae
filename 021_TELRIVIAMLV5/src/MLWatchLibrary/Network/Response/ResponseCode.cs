/*
 * Holds the numeric response codes used in replies and maps each code to its message text from
 * String.ResponseCode. Several names share one value because the meaning depends on the function.
 * For example, 10 means a missing layout for Output and MakeCommand but a missing ID for GetStatus
 * and GetCommand. GetMessage therefore has one case per value and, for shared values, calls a
 * helper that picks the text by EnumFunctionType. Negative codes are formatted with the component
 * error text and the supplied parameters.
 */
using System;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Response
{
    internal static class ResponseCode
    {
        public const int Success = 0;

        public const int RequestInvalidFormat = 1;

        public const int EditionNotAvailable = 2;

        public const int DoWorkingBackgroundProcess = 5;

        public const int PrintQueueSizeOutOfRange = 6;

        public const int LayoutNotAssigned = 10;

        /// <summary>
        /// Shares 10 with LayoutNotAssigned; GetMessage010 picks the text by function type.
        /// </summary>
        public const int IdNumberNotAssigned = 10;

        public const int LayoutNotExists = 11;

        /// <summary>
        /// Shares 11 with LayoutNotExists; GetMessage011 tells them apart.
        /// </summary>
        public const int IdNumberInvalid = 11;

        public const int LayoutPathOutOfRange = 12;

        public const int LayoutNotAvailableColorEdition = 13;

        public const int LayoutNotAvailableColorMultiSession = 14;

        /// <summary>
        /// Shares 14 with LayoutNotAvailableColorMultiSession; GetMessage014 has text only for
        /// Output and MakeCommand.
        /// </summary>
        public const int LayoutNotAvailableColorMakeCommand = 14;

        public const int DataTypeNotAssigned = 20;

        /// <summary>
        /// Shares 20 with DataTypeNotAssigned; GetMessage020 returns this text for GetStatus and
        /// GetCommand.
        /// </summary>
        public const int RecordNumberNotAssigned = 20;

        public const int DataTypeNotDefined = 21;

        /// <summary>
        /// Shares 21 with DataTypeNotDefined; GetMessage021 tells them apart.
        /// </summary>
        public const int RecordNumberInvalid = 21;

        public const int DataValueNotAssigned = 30;

        public const int DataValueFileNotExists = 31;

        public const int DataValueFileEmpty = 32;

        public const int DataValueInvalidFormatRequest = 33;

        /// <summary>
        /// Shares 33 with DataValueInvalidFormatRequest; GetMessage033 returns the Execute text for
        /// GetStatus and GetCommand.
        /// </summary>
        public const int DataValueInvalidFormatExecute = 33;

        public const int DataValueFilePathOutOfRange = 34;

        public const int PrintSettingsInvalidFormat = 40;

        public const int PrinterCaptionNotAssigned = 50;

        /// <summary>
        /// Shares 50 with PrinterCaptionNotAssigned; GetMessage050 maps MakeCommand to this text.
        /// </summary>
        public const int CommandTypeNotAssigned = 50;

        public const int PrinterCaptionNotExists = 51;

        /// <summary>
        /// Shares 51 with PrinterCaptionNotExists; GetMessage051 maps MakeCommand to this text.
        /// </summary>
        public const int CommandTypeNotDefined = 51;

        public const int PrinterCaptionOutOfRange = 52;

        public const int TransactionLogNotExists = 60;

        public const int IdNumberCannotPublish = 61;

        /// <summary>
        /// The only non-negative code whose text takes Params, through string.Format.
        /// </summary>
        public const int UndefinedError = 62;

        /// <summary>
        /// Params is used only for UndefinedError and negative codes; every other text is returned
        /// as stored. A positive code with no case, such as 3, gives an empty string.
        /// </summary>
        public static string GetMessage(EnumFunctionType FunctionType, int ResponseCode, object[] Params)
        {
            // C# allows one case label per constant value, so each shared value appears once,
            // under one of its names.
            switch (ResponseCode)
            {
                case Success:
                    return String.ResponseCode._000_Success;
                case RequestInvalidFormat:
                    return String.ResponseCode._001_RequestInvalidFormat;
                case EditionNotAvailable:
                    return String.ResponseCode._002_EditionNotAvailable;
                case DoWorkingBackgroundProcess:
                    return String.ResponseCode._005_DoWorkingBackgroundProcess;
                case PrintQueueSizeOutOfRange:
                    return String.ResponseCode._006_PrintQueueSizeOutOfRange;
                case LayoutNotAssigned:
                    return GetMessage010(FunctionType);
                case LayoutNotExists:
                    return GetMessage011(FunctionType);
                case LayoutPathOutOfRange:
                    return String.ResponseCode._012_LayoutPathOutOfRange;
                case LayoutNotAvailableColorEdition:
                    return String.ResponseCode._013_LayoutNotAvailableColorEdition;
                case LayoutNotAvailableColorMultiSession:
                    return GetMessage014(FunctionType);
                case DataTypeNotAssigned:
                    return GetMessage020(FunctionType);
                case DataTypeNotDefined:
                    return GetMessage021(FunctionType);
                case DataValueNotAssigned:
                    return String.ResponseCode._030_DataValueNotAssigned;
                case DataValueFileNotExists:
                    return String.ResponseCode._031_DataValueFileNotExists;
                case DataValueFileEmpty:
                    return String.ResponseCode._032_DataValueFileEmpty;
                case DataValueInvalidFormatRequest:
                    return GetMessage033(FunctionType);
                case DataValueFilePathOutOfRange:
                    return String.ResponseCode._034_DataValueFilePathOutOfRange;
                case PrintSettingsInvalidFormat:
                    return String.ResponseCode._040_PrintSettingsInvalidFormat;
                case PrinterCaptionNotAssigned:
                    return GetMessage050(FunctionType);
                case PrinterCaptionNotExists:
                    return GetMessage051(FunctionType);
                case PrinterCaptionOutOfRange:
                    return String.ResponseCode._052_PrinterCaptionOutOfRange;
                case TransactionLogNotExists:
                    return String.ResponseCode._060_TransactionLogNotExists;
                case IdNumberCannotPublish:
                    return String.ResponseCode._061_IdNumberCannotPublish;
                case UndefinedError:
                    // Params fill the placeholders of the text; MakeCommand and GetCommand pass
                    // the caught exception as the single parameter.
                    return string.Format(String.ResponseCode._062_UndefinedError, Params);
                default:
                    // Any negative code, for example -1, is formatted with the component error
                    // text.
                    if (ResponseCode < 0) return string.Format(String.ResponseCode._Minus_MLComponentError, Params);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Function types other than the four listed throw InvalidOperationException, which
        /// propagates to the caller of GetMessage.
        /// </summary>
        private static string GetMessage010(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._010_LayoutNotAssigned;
                case EnumFunctionType.GetStatus:
                case EnumFunctionType.GetCommand:
                    return String.ResponseCode._010_IdNumberNotAssigned;
                default:
                    throw new InvalidOperationException();
            }
        }

        private static string GetMessage011(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._011_LayoutNotExists;
                case EnumFunctionType.GetStatus:
                case EnumFunctionType.GetCommand:
                    return String.ResponseCode._011_IdNumberInvalid;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Only Output and MakeCommand have a text for code 14, so GetStatus or GetCommand with
        /// code 14 throw.
        /// </summary>
        private static string GetMessage014(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                    return String.ResponseCode._014_LayoutNotAvailableColorMultiSession;
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._014_LayoutNotAvailableColorMakeCommand;
                default:
                    throw new InvalidOperationException();
            }
        }

        private static string GetMessage020(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._020_DataTypeNotAssigned;
                case EnumFunctionType.GetStatus:
                case EnumFunctionType.GetCommand:
                    return String.ResponseCode._020_RecordNumberNotAssigned;
                default:
                    throw new InvalidOperationException();
            }
        }

        private static string GetMessage021(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._021_DataTypeNotDefined;
                case EnumFunctionType.GetStatus:
                case EnumFunctionType.GetCommand:
                    return String.ResponseCode._021_RecordNumberInvalid;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// For the two read-back functions, code 33 uses the Execute variant of the invalid data
        /// value text.
        /// </summary>
        private static string GetMessage033(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._033_DataValueInvalidFormatRequest;
                case EnumFunctionType.GetStatus:
                case EnumFunctionType.GetCommand:
                    return String.ResponseCode._033_DataValueInvalidFormatExecute;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Code 50 means a missing printer caption for Output and a missing command type for
        /// MakeCommand; other function types throw.
        /// </summary>
        private static string GetMessage050(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                    return String.ResponseCode._050_PrinterCaptionNotAssigned;
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._050_CommandTypeNotAssigned;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Code 51 means an unknown printer caption for Output and an undefined command type for
        /// MakeCommand; other function types throw.
        /// </summary>
        private static string GetMessage051(EnumFunctionType FunctionType)
        {
            switch (FunctionType)
            {
                case EnumFunctionType.Output:
                    return String.ResponseCode._051_PrinterCaptionNotExists;
                case EnumFunctionType.MakeCommand:
                    return String.ResponseCode._051_CommandTypeNotDefined;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
