// The classes of this folder (FieldInfo, PageInfo, RowValueItem, HeaderValues, NotifyingInfo,
// InputCheckErrorData, InputData) are named by their callers as InputData.FieldInfo and the like,
// as Common/Print/PrintLayout.cs does with its own alias; this alias gives every file of the
// assembly that name for the namespace.
global using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
