/*
 * Builds the byte sequences a printer receives before and after a print job, starting from command
 * templates that the printer's header and footer command tables return. BuildHeaderCommand and
 * BuildFooterCommand work out a set of feature flags from the design settings, the print operation
 * settings and, for component runs, the component print info. They use those flags to fetch
 * templates, then turn each template's markup characters into control bytes. Next they fill the
 * bracketed keywords with sheet sizes, offsets, darkness, sensor codes and quantities, and split
 * each template at the pre-send or post-send keyword so that command-object data can be inserted
 * there. The results build up in HeaderCommand and FooterCommand, and a failure is shown as an
 * error code and returned as false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Printer.Data;
using Library = TELRIVIA.MLV5.Common.Design.Library;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Keeps the header and footer output between calls, so a caller reads HeaderCommand,
    /// FooterCommand, FormoverlayClear and the block counts after the matching Build method has
    /// returned true. Each Build call replaces its own list and count but leaves the other side's
    /// unchanged.
    /// </summary>
    public class BaseCommandBuilder : CommandBuilder
    {
        /// <summary>
        /// Created from the printer's codepage and used for job-name padding and print-history
        /// values, which can need multi-byte text that the byte conversion of the command templates
        /// does not cover.
        /// </summary>
        private MLEdit m_oPrinterEncodingEdit;
        /// <summary>
        /// Keywords are checked in the order of this list, so a template's keywords are filled in
        /// list order, not in the order they appear in the template.
        /// </summary>
        private List<string> m_oHeaderParameters = new List<string>();
        private List<string> m_oFooterParameters = new List<string>();
        /// <summary>
        /// Each entry is one chunk of bytes to send. A single template can add one entry, or
        /// several when its pre-send or post-send point is expanded with command-object data, so
        /// the number of entries can differ from the block count.
        /// </summary>
        private List<byte[]> m_oHeaderCommand = new List<byte[]>();
        private List<byte[]> m_oFooterCommand = new List<byte[]>();
        /// <summary>
        /// Set only while building a header for a component run, when a template holds nothing but
        /// the overlay-clear sequence; such a template is dropped from the output and reported
        /// through this flag.
        /// </summary>
        private bool m_bFormoverlayClear = false;

        /// <summary>
        /// Template block counts that GetCommand reports. They are stored only after a build
        /// succeeds, so a failed build leaves the earlier value in place.
        /// </summary>
        private int m_nHeaderBlockCount = 0;
        private int m_nFooterBlockCount = 0;

        /// <summary>
        /// Literal tokens shared by the templates and the replacement code; the bracketed keys must
        /// match the template text exactly, including case.
        /// </summary>
        private class Const
        {
            public struct Exception
            {
                /// <summary>
                /// Marker put into the exception message when a template is missing or empty, so
                /// the catch blocks can show the specific error code instead of the generic one.
                /// </summary>
                public const string E_GetCommand = "E_GetCommand";
            }

            /// <summary>
            /// Keys that ReplaceHeaderCommand looks for in header templates; every key except
            /// PreSend has a case in its switch.
            /// </summary>
            public struct HeaderParameterKey
            {
                public const string Speed = "[Speed]";
                public const string Darkness = "[Darkness]";
                public const string Range = "[Range]";
                public const string DarknessBackSide = "[DarknessBackSide]";
                public const string RangeBackSide = "[RangeBackSide]";
                public const string Sensor = "[Sensor]";
                public const string TagLabel = "[TagLabel]";
                public const string SizeYmm = "[SizeYmm]";
                public const string SizeXmm = "[SizeXmm]";
                public const string SizeYdot = "[SizeYdot]";
                public const string SizeXdot = "[SizeXdot]";
                public const string SizeYdotf = "[SizeYdotf]";
                public const string SizeXdotf = "[SizeXdotf]";
                public const string OffsetY = "[OffsetY]";
                public const string OffsetX = "[OffsetX]";
                public const string JobID = "[JobID]";
                public const string JobName = "[JobName]";
                public const string SortMark = "[SortMark]";
                public const string CutPos = "[CutPos]";
                /// <summary>
                /// Has no replacement value: ReplaceHeaderCommand splits the template at this key
                /// and inserts the before-send command objects in its place.
                /// </summary>
                public const string PreSend = "[PreSend]";
                public const string SensorType = "[SensorType]";
            }
            public struct FooterParameterKey
            {
                /// <summary>
                /// Handled like PreSend, but for the footer: the template is split here and the
                /// after-send command objects are inserted.
                /// </summary>
                public const string PostSend = "[PostSend]";
                public const string SheetCut = "[SheetCut]";
                public const string Qty = "[Qty]";
                public const string MaxYdot = "[MaxYdot]";
                public const string MaxXdot = "[MaxXdot]";
                public const string MaxYdotf = "[MaxYdotf]";
                public const string MaxXdotf = "[MaxXdotf]";
            }
        }

        /// <summary>
        /// Thrown only by the header path of this class; BuildHeaderCommand catches it and picks
        /// the error code by checking whether the message contains E_GetCommand.
        /// </summary>
        public class HeaderCommandBuilderException : Exception
        {
            public HeaderCommandBuilderException() : base() { }
            public HeaderCommandBuilderException(string sMessage) : base(sMessage) { }
            protected HeaderCommandBuilderException(SerializationInfo oInfo, StreamingContext oContext) : base(oInfo, oContext) { }
            public HeaderCommandBuilderException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException) { }
        }
        /// <summary>
        /// Footer counterpart, caught in BuildFooterCommand and mapped to the footer error codes in
        /// the same way.
        /// </summary>
        public class FooterCommandBuilderException : Exception
        {
            public FooterCommandBuilderException() : base() { }
            public FooterCommandBuilderException(string sMessage) : base(sMessage) { }
            protected FooterCommandBuilderException(SerializationInfo oInfo, StreamingContext oContext) : base(oInfo, oContext) { }
            public FooterCommandBuilderException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException) { }
        }

        /// <summary>
        /// Registers the keyword lists once per instance; every later build scans these lists, so a
        /// key that is not added here is never replaced, even when it has a switch case.
        /// </summary>
        public BaseCommandBuilder(string sLayoutName, Printer.Printer oPrinter)
            : base(sLayoutName, oPrinter)
        {
            // m_oPrinter comes from the base constructor, which has already run, so the printer's
            // codepage can be read here.
            m_oPrinterEncodingEdit = new MLEdit(m_oPrinter.BasicInfo.Codepage);

            // The Size keys come after TagLabel, and the Offset keys after the Size keys; the
            // order does not change the result as long as no substituted value contains another
            // key's text.
            m_oHeaderParameters.Add(Const.HeaderParameterKey.Speed);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.Darkness);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.Range);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.DarknessBackSide);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.RangeBackSide);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.Sensor);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.TagLabel);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SizeYmm);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SizeXmm);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SizeYdot);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SizeXdot);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SizeYdotf);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SizeXdotf);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.OffsetY);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.OffsetX);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.JobID);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.JobName);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SortMark);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.CutPos);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.PreSend);
            m_oHeaderParameters.Add(Const.HeaderParameterKey.SensorType);

            // Only SheetCut, Qty and the four Max keys have replacement cases; PostSend is in the
            // list but is handled later by splitting the template.
            m_oFooterParameters.Add(Const.FooterParameterKey.PostSend);
            m_oFooterParameters.Add(Const.FooterParameterKey.SheetCut);
            m_oFooterParameters.Add(Const.FooterParameterKey.Qty);
            m_oFooterParameters.Add(Const.FooterParameterKey.MaxYdot);
            m_oFooterParameters.Add(Const.FooterParameterKey.MaxXdot);
            m_oFooterParameters.Add(Const.FooterParameterKey.MaxYdotf);
            m_oFooterParameters.Add(Const.FooterParameterKey.MaxXdotf);
        }

        /// <summary>
        /// Returns the current list instance. ClearHeaderCommand swaps in a new list, so a
        /// reference taken before the next build keeps the older content.
        /// </summary>
        public List<byte[]> HeaderCommand
        {
            get { return m_oHeaderCommand; }
        }
        public List<byte[]> FooterCommand
        {
            get { return m_oFooterCommand; }
        }
        /// <summary>
        /// Reset to false at the start of every header build; it stays true only if that build
        /// skipped an overlay-clear-only template.
        /// </summary>
        public bool FormoverlayClear
        {
            get { return m_bFormoverlayClear; }
        }
        /// <summary>
        /// Holds the count from GetCommand minus one for each template skipped as overlay-clear
        /// only.
        /// </summary>
        public int HeaderBlockCount
        {
            get { return m_nHeaderBlockCount; }
        }

        public int FooterBlockCount
        {
            get { return m_nFooterBlockCount; }
        }

        /// <summary>
        /// Assigns a fresh list instead of clearing the old one, so callers that still hold the
        /// previous list keep its entries.
        /// </summary>
        public void ClearHeaderCommand()
        {
            m_oHeaderCommand = new List<byte[]>();
        }
        public void ClearFooterCommand()
        {
            m_oFooterCommand = new List<byte[]>();
        }

        /// <summary>
        /// Builds the header in three stages: it derives the feature flags, asks the printer's
        /// header table for matching templates, then escapes and fills each template into
        /// m_oHeaderCommand. It returns true on success. On any exception it shows an error and
        /// returns false, and the list may still hold the chunks that were added before the error.
        /// </summary>
        public bool BuildHeaderCommand(EnumBaseCommandType CommandType, int SortType, int CutType, DesignSettings DesignSettings, PrintOperationSettings PrintOperationSettings, string[] ObjectData, bool IsMLV5Layout)
        {
            try
            {
                // Both pieces of state are reset before any flag is derived, so a build that fails
                // early does not report the previous job's overlay flag.
                ClearHeaderCommand();
                m_bFormoverlayClear = false;
                bool HasSpeed = DesignSettings.PrintDetailSettings.HasSpeed;
                // For component runs the component info overrides the layout: a speed type of None
                // turns speed off, Component turns it on, and any other type keeps the layout's
                // HasSpeed.
                if (IsMLComponent)
                {
                    if (MLComponentPrintInfo.SpeedType == MLComponentSpeedTypes.None)
                        HasSpeed = false;
                    else if(MLComponentPrintInfo.SpeedType == MLComponentSpeedTypes.Component)
                        HasSpeed = true;
                }
                // Darkness comes from the back-side settings when the back side is built, and from
                // the front settings otherwise; after that, component runs override it the same
                // way speed is overridden.
                bool HasDepth = (CommandType == EnumBaseCommandType.BackSide) ? DesignSettings.BackPrintDetailSettings.HasDepth : DesignSettings.PrintDetailSettings.HasDepth;
                if (IsMLComponent)
                {
                    if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.None)
                        HasDepth = false;
                    else if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Component)
                        HasDepth = true;
                }
                // Sheet cut is requested only if all three hold: the sorting-mark cut type is not
                // Disable, the cut type is not Pause, and the sheet is a Label or Journal. For
                // example, a Tag sheet always gives false.
                bool IsSheetCut = ((PrintOperationSettings.PrintSettings.SortingMarkCutType == EnumSortingMarkCutType.Disable) || (CutType == (int)EnumCutType.Pause) || (DesignSettings.SheetSettings.SheetType != EnumSheetType.Label && DesignSettings.SheetSettings.SheetType != EnumSheetType.Journal)) ? false : true;
                bool IsMillarRotation = DesignSettings.PrintDetailSettings.IsMillarRotation;
                bool IsEjectionCut = false;
                // The ejection-cut option is read only when the printer supports eject or partial
                // cut; on any other printer it stays false whatever the operation settings say.
                if (m_oPrinter.PrinterInfo.Print.EjectCut || m_oPrinter.PrinterInfo.Print.PartialCut)
                    IsEjectionCut = PrintOperationSettings.OtherSettings.IsEjectionCut;
                bool IsSenttoCommandObjectPosition = false;
                // JIS-to-Shift-JIS conversion needs both printer support and a layout whose kanji
                // code is JIS.
                bool IsJIStoShiftJIS = (m_oPrinter.PrinterInfo.FontCommand.JisToShiftJis && (DesignSettings.PrintDetailSettings.PrinterKanjiCode == EnumPrinterKanjiCode.JIS));
                bool IsSendSensotTypeCommand = DesignSettings.PrintDetailSettings.IsSendSensorTypeCommand;
                // For an MLV5 layout the sensor-type command is never requested, whatever the
                // print detail setting says.
                if (IsMLV5Layout)
                    IsSendSensotTypeCommand = false;
                bool IsVariabelLabel = DesignSettings.SheetSettings.IsVariableLabel;

                // Checks whether the side being built has at least one Command object sent Before
                // printing; only then is the printer asked for templates that carry a pre-send
                // insertion point.
                if ((CommandType == EnumBaseCommandType.BackSide ? DesignSettings.GetDesignObjects(true).Where(oItem => oItem.ObjectType == EnumObjectType.Command && ((Command)oItem).SendTiming == EnumSendTiming.Before).Count() : DesignSettings.GetDesignObjects(false).Where(oItem => oItem.ObjectType == EnumObjectType.Command && ((Command)oItem).SendTiming == EnumSendTiming.Before).Count()) > 0)                
                {
                    IsSenttoCommandObjectPosition = true;
                }

                // Positional flags: the header passes its before-send flag in the eighth argument
                // and false in the fifth and ninth, while the footer passes IsSizeReset fifth and
                // its after-send flag ninth, so these argument positions must not be swapped.
                m_oPrinter.PrinterInfo.HeaderCommands.GetCommand(CommandType, 
                                                                 HasSpeed, 
                                                                 HasDepth, 
                                                                 IsSheetCut, 
                                                                 false, 
                                                                 IsMillarRotation, 
                                                                 IsEjectionCut, 
                                                                 IsSenttoCommandObjectPosition, 
                                                                 false,
                                                                 IsJIStoShiftJIS,
                                                                 IsSendSensotTypeCommand,
                                                                 IsVariabelLabel,
                                                                 out BaseCommand[] oHeaderCommands, 
                                                                 out int nHeaderCommandBlockCount);
                // Templates are processed in the order GetCommand returns them, and each one
                // appends its chunks to m_oHeaderCommand, so the output order follows the template
                // order.
                foreach (BaseCommand oItem in oHeaderCommands)
                {
                    if (IsMLComponent)
                    {
                        // In a component run, a template that becomes empty once every occurrence
                        // of that exact sequence is removed is not sent; instead it sets the
                        // overlay flag.
                        if (string.IsNullOrEmpty(oItem.Command.Replace("{^A^*&^Z}", "")))
                        {
                            m_bFormoverlayClear = true;
                            // Lowers the reported block count so that it matches the templates
                            // actually emitted; for example, 5 blocks with one skipped gives a
                            // count of 4.
                            nHeaderCommandBlockCount--;
                            continue;
                        }
                    }
                    // Markup is converted before the keywords are filled, so any ^, { or } inside
                    // a substituted value stays literal and does not become a control byte.
                    string CommandSet = ReplaceEscateChar(true, oItem);
                    ReplaceHeaderCommand(CommandType, SortType, DesignSettings, PrintOperationSettings, ObjectData, CommandSet);
                }
                // Reached only when every template was processed, which is why a failed build
                // keeps the previous count.
                m_nHeaderBlockCount = nHeaderCommandBlockCount;
                return true;
            }
            catch (HeaderCommandBuilderException ex)
            {
                // A missing or empty template (message contains E_GetCommand) gets its own code;
                // any other header exception shows the generic code with its message.
                if (ex.Message.Contains(Const.Exception.E_GetCommand))
                    ShowError("Err09010001");
                else
                    ShowError("Err09010099", new object[] { ex.Message });
                return false;
            }
            catch (Exception ex)
            {
                // Anything else, such as the ArgumentException from an unmapped sensor or sheet
                // type, or a null settings object, ends here with the generic header error code.
                ShowError("Err09010099", new object[] { ex.Message });
                return false;
            }
        }

        /// <summary>
        /// Mirrors BuildHeaderCommand for the footer. The differences are that the caller supplies
        /// the size-reset and ejection-cut flags, that sheet cut is decided by IsSheetCutCommand,
        /// that After-timed command objects are used, and that no overlay-only templates are
        /// skipped.
        /// </summary>
        public bool BuildFooterCommand(EnumBaseCommandType CommandType, int PrintQty, int CutType, int CutQty, DesignSettings DesignSettings, PrintOperationSettings PrintOperationSettings, string[] ObjectData, bool IsSizeReset, bool IsEjectionCut, bool IsMLV5Layout)
        {
            try
            {
                // Only the footer list is replaced; the header output and FormoverlayClear are
                // left as they are.
                ClearFooterCommand();
                bool HasSpeed = DesignSettings.PrintDetailSettings.HasSpeed;
                if (IsMLComponent)
                {
                    if (MLComponentPrintInfo.SpeedType == MLComponentSpeedTypes.None)
                        HasSpeed = false;
                    else if (MLComponentPrintInfo.SpeedType == MLComponentSpeedTypes.Component)
                        HasSpeed = true;
                }
                bool HasDepth = (CommandType == EnumBaseCommandType.BackSide) ? DesignSettings.BackPrintDetailSettings.HasDepth : DesignSettings.PrintDetailSettings.HasDepth;
                if (IsMLComponent)
                {
                    if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.None)
                        HasDepth = false;
                    else if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Component)
                        HasDepth = true;
                }
                // Delegates the sheet-cut decision to IsSheetCutCommand, which checks the same
                // three conditions (sorting-mark cut type, sheet type and Pause) in its own order.
                bool IsSheetCut = IsSheetCutCommand(CutType, DesignSettings, PrintOperationSettings);
                bool IsMillarRotation = DesignSettings.PrintDetailSettings.IsMillarRotation;
                // Unlike the header, the footer takes the ejection-cut flag as given and does not
                // check printer support here.
                bool IsEdjectionCut = IsEjectionCut;
                bool IsSenttoCommandObjectPosition = false;
                bool IsJIStoShiftJIS = (m_oPrinter.PrinterInfo.FontCommand.JisToShiftJis && (DesignSettings.PrintDetailSettings.PrinterKanjiCode == EnumPrinterKanjiCode.JIS));
                bool IsSendSensotTypeCommand = DesignSettings.PrintDetailSettings.IsSendSensorTypeCommand;
                if (IsMLV5Layout)
                    IsSendSensotTypeCommand = false;
                bool IsVariabelLabel = DesignSettings.SheetSettings.IsVariableLabel;
                // True when the side being built has a Command object sent After printing, which
                // asks for templates with a post-send insertion point.
                if ((CommandType == EnumBaseCommandType.BackSide ? DesignSettings.GetDesignObjects(true).Where(oItem => oItem.ObjectType == EnumObjectType.Command && ((Command)oItem).SendTiming == EnumSendTiming.After).Count() : DesignSettings.GetDesignObjects(false).Where(oItem => oItem.ObjectType == EnumObjectType.Command && ((Command)oItem).SendTiming == EnumSendTiming.After).Count()) > 0)
                {
                    IsSenttoCommandObjectPosition = true;
                }

                // IsSizeReset is passed fifth, where the header always passes false, and the
                // after-send flag goes ninth, where the header passes false.
                m_oPrinter.PrinterInfo.FooterCommands.GetCommand(CommandType,
                                                                 HasSpeed,
                                                                 HasDepth,
                                                                 IsSheetCut,
                                                                 IsSizeReset,
                                                                 IsMillarRotation,
                                                                 IsEdjectionCut,
                                                                 false,
                                                                 IsSenttoCommandObjectPosition,
                                                                 IsJIStoShiftJIS,
                                                                 IsSendSensotTypeCommand,
                                                                 IsVariabelLabel,
                                                                 out BaseCommand[] oFooterCommands,
                                                                 out int nFooterCommandBlockCount);
                // Every footer template, including one that is only markup, is escaped and filled;
                // no template is skipped here.
                foreach (BaseCommand oItem in oFooterCommands)
                {
                    string CommandSet = ReplaceEscateChar(false, oItem);
                    ReplaceFooterCommand(CommandType, PrintQty, CutType, CutQty, DesignSettings, PrintOperationSettings, ObjectData, CommandSet);
                }
                // Stored only after all footer templates succeed.
                m_nFooterBlockCount = nFooterCommandBlockCount;
                return true;
            }
            catch (FooterCommandBuilderException ex)
            {
                // Same mapping as the header, using the footer's codes.
                if (ex.Message.Contains(Const.Exception.E_GetCommand))
                    ShowError("Err09030001");
                else
                    ShowError("Err09030099", new object[] { ex.Message });
                return false;
            }
            catch (Exception ex)
            {
                ShowError("Err09030099", new object[] { ex.Message });
                return false;
            }
        }

        /// <summary>
        /// A null template throws the side-specific exception with E_GetCommand, which leads to the
        /// specific missing-template error code. Otherwise every ^ becomes ESC (0x1B), every {
        /// becomes STX (0x02) and every } becomes ETX (0x03).
        /// </summary>
        private string ReplaceEscateChar(bool IsHeaderCommand, BaseCommand oCommand)
        {
            if (oCommand == null)
            {
                if (IsHeaderCommand)
                    throw new HeaderCommandBuilderException(Const.Exception.E_GetCommand);
                else
                    throw new FooterCommandBuilderException(Const.Exception.E_GetCommand);
            }
            // The three replacements are independent because each inserted control byte is none of
            // the three markup characters, so their order does not matter.
            return oCommand.Command.Replace("^", Encoding.ASCII.GetString(new byte[] { 0x1B })).Replace("{", Encoding.ASCII.GetString(new byte[] { 0x02 })).Replace("}", Encoding.ASCII.GetString(new byte[] { 0x03 }));
        }

        /// <summary>
        /// Computes the label feed length in dots: a non-zero variable height takes priority over
        /// the sheet height, the vertical label gap is added for Label sheets, the base-class
        /// correction may replace the value, and the result is capped at the maximum height.
        /// </summary>
        private decimal GetSizeYdotParameter(DesignSettings DesignSettings, decimal nVariableSheetHeight = 0)
        {
            // A variable height of 0 counts as not given; this is how the SizeYdotf case falls
            // back to the sheet height when reading or parsing the job data fails.
            decimal nHeight = (nVariableSheetHeight != 0) ? nVariableSheetHeight : DesignSettings.SheetSettings.SheetHeight;
            decimal nReturnValue = Library.MmToDot(m_oPrinter.PrinterInfo.Device.Dpm, nHeight);
            if (DesignSettings.SheetSettings.SheetType == EnumSheetType.Label)
            {
                // Only Label sheets add the vertical gap. For example, a conversion of 800 dots
                // with a gap of 24 gives 824.
                nReturnValue += DesignSettings.PrintDetailSettings.LabelGapV;
            }
            // The correction works on a truncated whole-dot value (824.6 becomes 824), and when it
            // reports true that value replaces the decimal result.
            int nCorrectVariableHight = (int)nReturnValue;
            if (CorrectVariableLabelSheetHeight(DesignSettings, true, ref nCorrectVariableHight))
            {
                nReturnValue = nCorrectVariableHight;
            }

            // The cap comes last, so neither the gap nor the correction can push the height past
            // the printer maximum.
            decimal nMaxYdot = GetMaxYdotParameter(DesignSettings);
            if (nReturnValue > nMaxYdot)
                nReturnValue = nMaxYdot;

            return nReturnValue;
        }
        /// <summary>
        /// The maximum width in dots is the width of the printer's largest print area, which can
        /// depend on whether print-area expansion is on.
        /// </summary>
        private decimal GetMaxXdotParameter(DesignSettings DesignSettings)
        {
            return m_oPrinter.PrinterInfo.Area.GetAreaSizeMax(DesignSettings.PrintDetailSettings.IsPrintAreaExpansion).Width;
        }
        /// <summary>
        /// Computes the print width in dots: the sheet width is converted, the left and right label
        /// gaps are added for Label sheets, one side's unprintable margin is subtracted, and the
        /// result is capped at the maximum width. Example: 800 converted, gaps 8 and 8, left margin
        /// 12, giving 804.
        /// </summary>
        private decimal GetSizeXdotParameter(DesignSettings DesignSettings)
        {
            decimal nMaxXdot = GetMaxXdotParameter(DesignSettings);
            decimal nReturnValue = Library.MmToDot(m_oPrinter.PrinterInfo.Device.Dpm, DesignSettings.SheetSettings.SheetWidth);
            if (DesignSettings.SheetSettings.SheetType == EnumSheetType.Label)
            {
                nReturnValue += (DesignSettings.PrintDetailSettings.LabelGapL + DesignSettings.PrintDetailSettings.LabelGapR);
            }
            // Right-flow on a right-feed printer subtracts the right margin first. Otherwise the
            // device's base point decides which margin to subtract, and any other base point
            // subtracts nothing.
            if (DesignSettings.PrintDetailSettings.IsRightFlow && m_oPrinter.PrinterInfo.Device.RightFeed)
            {
                nReturnValue -= m_oPrinter.PrinterInfo.Area.InvalidRight;
            }
            else if (m_oPrinter.PrinterInfo.Device.BasePoint == EnumBasePointTypes.Right)
            {
                nReturnValue -= m_oPrinter.PrinterInfo.Area.InvalidRight;
            }
            else if (m_oPrinter.PrinterInfo.Device.BasePoint == EnumBasePointTypes.Left)
            {
                nReturnValue -= m_oPrinter.PrinterInfo.Area.InvalidLeft;
            }
            // Capped after the subtraction, so a wide sheet on a small printer comes out at
            // exactly the maximum width.
            if (nReturnValue > nMaxXdot)
                nReturnValue = nMaxXdot;
            return nReturnValue;
        }

        /// <summary>
        /// Collects the data bytes of every Command object on one side whose send timing matches
        /// (Before for pre-send, After for post-send). Each object's data is read from ObjectData
        /// at a position that follows the object's order, and a print-history entry is recorded
        /// when a handler exists.
        /// </summary>
        private List<byte[]> ReplaceCommandObjectParameter(EnumBaseCommandType CommandType, bool IsPreSend, DesignSettings DesignSettings, PrintOperationSettings PrintOperationSettings, string[] ObjectData)
        {
            List<byte[]> oReturn = new List<byte[]>();
            EnumSendTiming nSendTiming = (IsPreSend) ? EnumSendTiming.Before : EnumSendTiming.After;
            int nStartPosition = 0;
            ArrayOfDesignObject oDesignObject = null;

            // Front-side objects are read from ObjectData starting at index 14, so the first front
            // object uses ObjectData[14], the second ObjectData[15], and so on.
            if (CommandType != EnumBaseCommandType.BackSide)
            {
                nStartPosition = 14;
                oDesignObject = DesignSettings.FrontSettings.DesignObjects;
            }
            else
            {
                // Building the back side needs back settings, which throws ArgumentNullException
                // here when they are missing. The back side's data starts right after the front
                // objects: with 6 front objects, the first back object reads ObjectData[20].
                if (DesignSettings.BackSettings == null)
                    throw new ArgumentNullException();
                //Front側のオブジェクト(ヘッダ~印刷履歴(足し込みオブジェクトは除く))の開始位置を求める
                nStartPosition = 14 + DesignSettings.FrontSettings.DesignObjects.Count;
                oDesignObject = DesignSettings.BackSettings.DesignObjects;
            }

            // The position moves forward for every design object of any type, not only for Command
            // objects, so the index always matches the object's place in the list.
            foreach (DesignObject oDesignObjectItem in oDesignObject)
            {
                if (oDesignObjectItem.ObjectType == EnumObjectType.Command)
                {
                    Command oCommandObject = (Command)oDesignObjectItem;
                    if (oCommandObject.SendTiming == nSendTiming)
                    {
                        string[] oStringData = new string[2];
                        // The entry is split as comma-delimited text with double-quote quoting,
                        // and only the first field is used as the command data.
                        LibString.AnalyzeDelimitedText(ObjectData[nStartPosition], ',', '"', true, false, out oStringData);
                        string sObjectData = oStringData[0];
                        BuildCommandObjectCommand(oCommandObject, PrintOperationSettings, sObjectData, ref oReturn);
                        // History is recorded only for objects that matched the timing; the value
                        // is derived from the same data string, using the printer encoding.
                        if (HasPrintHistoryHandler)
                        {
                            PrintHistoryDesignData oPrintHistoryDesginData = new PrintHistoryDesignData();
                            oPrintHistoryDesginData.Value = oCommandObject.GetPrintHistoryValue(sObjectData, m_oPrinterEncodingEdit.MLEncoding);
                            this.PrintHistoryHandler.AddDesginData(oPrintHistoryDesginData);
                        }
                    }
                }
                // Advances even for skipped objects, which keeps the index aligned with the next
                // object.
                nStartPosition++;
            }
            return oReturn;
        }

        /// <summary>
        /// Appends the bytes for one Command object to oReturn: nothing for the not-print marker,
        /// one entry per pregenerated command when that mode applies, or else the object's data
        /// decoded from escape format or from Base64.
        /// </summary>
        private void BuildCommandObjectCommand(Command oCommandObject, PrintOperationSettings PrintOperationSettings, string sObjectData, ref List<byte[]> oReturn)
        {
	        // This exact marker string means the object is not printed, so no bytes are added.
	        if(sObjectData =="@NOT_PRINT_ITEM@")
	        {
		        return;
	        }
            // When pregenerated commands are used, the job's data string is ignored and each
            // stored command adds one entry to oReturn.
            if (IsBuildCommadWithPregeneratedCommand(PrintOperationSettings, oCommandObject))
            {
                foreach (GeneratedCommand oItem in oCommandObject.PregeneratedCommands)
                {
                    string sPeregenerateData = string.Empty;
                    // Starts from an empty byte array; an entry without binary data is therefore
                    // added as a zero-length chunk.
                    byte[] bPeregenerateData = m_oAscIIEncoding.Encoding.GetBytes(sPeregenerateData);
                    if (oItem.BinaryData != null)
                    {
                        // The binary data is passed to ReplaceByteData together with the empty
                        // buffer, its length (0) and offset 0, and the result replaces the buffer.
                        bPeregenerateData = ReplaceByteData(bPeregenerateData, bPeregenerateData.Length, 0, oItem.BinaryData);
                    }
                    oReturn.Add(bPeregenerateData);
                }
            }
            else
            {
                byte[] bCommandData;
                // The object's format flag chooses the decoding: escape-formatted text goes
                // through GetByteData, and any other data must be valid Base64, or FormatException
                // ends the build with the generic error.
                if (oCommandObject.IsEscapeDataFormat)
                {
                    bCommandData = GetByteData(sObjectData);
                }
                else
                {
                    // Invalid Base64 throws here, and BuildHeaderCommand or BuildFooterCommand
                    // turns that into the generic error.
                    bCommandData = Convert.FromBase64String(sObjectData);
                }
                // A null result from GetByteData adds nothing, while an empty array is still
                // added.
                if (bCommandData != null)
                {
                    oReturn.Add(bCommandData);
                }
            }
        }

        /// <summary>
        /// Fills every header keyword found in one escaped template, then writes it to
        /// m_oHeaderCommand. The template is written whole when it has no PreSend key. Otherwise it
        /// is written as the text before PreSend, then the before-send command-object data, then
        /// the text after it.
        /// </summary>
        private void ReplaceHeaderCommand(EnumBaseCommandType CommandType, int SortType, DesignSettings DesignSettings, PrintOperationSettings PrintOperationSettings, string[] ObjectDataList, string CommandSet)
        {
            // An empty template after escaping counts as a missing command and leads to the
            // specific header error code.
            if (string.IsNullOrEmpty(CommandSet))
                throw new HeaderCommandBuilderException(Const.Exception.E_GetCommand);
            // String.Replace changes every occurrence, so a keyword that appears twice in a
            // template is filled in both places by one pass.
            foreach (string sKeyword in m_oHeaderParameters)
            {
                if (CommandSet.Contains(sKeyword))
                {
                    switch (sKeyword)
                    {
                        case Const.HeaderParameterKey.Speed:
                            // Outside component runs the layout speed is used. In a component run,
                            // Layout uses the layout value, Component puts in the component's own
                            // speed text, and any other type leaves [Speed] in the template
                            // unchanged.
                            if (!IsMLComponent)
                            {
                                ReplaceSpeedParameter(DesignSettings, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                if (MLComponentPrintInfo.SpeedType == MLComponentSpeedTypes.Layout)
                                    ReplaceSpeedParameter(DesignSettings, sKeyword, ref CommandSet);
                                else if (MLComponentPrintInfo.SpeedType == MLComponentSpeedTypes.Component)
                                    CommandSet = CommandSet.Replace(sKeyword, MLComponentPrintInfo.SpeedValue);
                            }
                            break;
                        case Const.HeaderParameterKey.Darkness:
                            // Same three-way choice as speed, driven by the component darkness
                            // type; in the Component case the component's darkness level is used.
                            if (!IsMLComponent)
                            {
                                ReplaceDarknessParameter(DesignSettings, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Layout)
                                    ReplaceDarknessParameter(DesignSettings, sKeyword, ref CommandSet);
                                else if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Component)
                                    CommandSet = CommandSet.Replace(sKeyword, MLComponentPrintInfo.DraknessLevel);
                            }
                            break;
                        // In the Component case the back side gets the same component darkness
                        // level as the front, because the component info has only one value.
                        case Const.HeaderParameterKey.DarknessBackSide:
                            if (!IsMLComponent)
                            {
                                ReplaceDarknessBackSideParameter(DesignSettings, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Layout)
                                    ReplaceDarknessBackSideParameter(DesignSettings, sKeyword, ref CommandSet);
                                else if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Component)
                                    CommandSet = CommandSet.Replace(sKeyword, MLComponentPrintInfo.DraknessLevel);
                            }
                            break;
                        // Range follows the darkness type, not a type of its own. An empty
                        // component range removes the keyword, leaving nothing in its place.
                        case Const.HeaderParameterKey.Range:
                            if (!IsMLComponent)
                            {
                                ReplaceRangeParameter(DesignSettings, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Layout)
                                    ReplaceRangeParameter(DesignSettings, sKeyword, ref CommandSet);
                                else if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Component)
                                {
                                    if (string.IsNullOrEmpty(MLComponentPrintInfo.DraknessRange))
                                    {
                                        CommandSet = CommandSet.Replace(sKeyword, "");
                                    }
                                    else
                                    {
                                        CommandSet = CommandSet.Replace(sKeyword, MLComponentPrintInfo.DraknessRange);
                                    }
                                }
                            }
                            break;
                        case Const.HeaderParameterKey.RangeBackSide:
                            // Back-side range follows the same rules, and the component's single
                            // range value is used for both sides.
                            if (!IsMLComponent)
                            {
                                ReplaceRangeBackSideParameter(DesignSettings, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Layout)
                                    ReplaceRangeBackSideParameter(DesignSettings, sKeyword, ref CommandSet);
                                else if (MLComponentPrintInfo.DarknessType == MLComponentDarknessTypes.Component)
                                {
                                    if (string.IsNullOrEmpty(MLComponentPrintInfo.DraknessRange))
                                    {
                                        CommandSet = CommandSet.Replace(sKeyword, "");
                                    }
                                    else
                                    {
                                        CommandSet = CommandSet.Replace(sKeyword, MLComponentPrintInfo.DraknessRange);
                                    }
                                }
                            }
                            break;
                        case Const.HeaderParameterKey.Sensor:
                            ReplaceSensorParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.SensorType:
                            ReplaceSensorTypeParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.TagLabel:
                            ReplaceTagLabelParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.SizeYmm:
                            ReplaceSizeYmmParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.SizeXmm:
                            ReplaceSizeXmmParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.SizeYdot:
                            ReplaceSizeYdotParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.SizeXdot:
                            ReplaceSizeXdotParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.SizeYdotf:
                            // For variable labels the height comes from ObjectDataList[13]. A
                            // missing entry, empty text or parse failure leaves the height at 0,
                            // and GetSizeYdotParameter then uses the sheet height.
                            if ((DesignSettings != null) && (DesignSettings.SheetSettings != null) && DesignSettings.SheetSettings.IsVariableLabel)
                            {
                                decimal nHeight = 0;
                                try
                                {
                                    // decimal.Parse uses the current culture, so the decimal
                                    // separator in the job data must match that culture or the
                                    // value silently falls back to 0.
                                    string sWRITE_LIMIT = ObjectDataList[13];
                                    if (!string.IsNullOrEmpty(sWRITE_LIMIT))
                                    {
                                        nHeight = decimal.Parse(sWRITE_LIMIT);
                                    }
                                }
                                catch
                                {
                                }
                                // The break inside the if block stops the fixed-height call below
                                // from running again for variable labels.
                                ReplaceSizeYdotfParameter(DesignSettings, sKeyword, nHeight, ref CommandSet);
                                break;
                            }
                            ReplaceSizeYdotfParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.SizeXdotf:
                            ReplaceSizeXdotfParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        // The component offset is used only when it is 5000 or less; larger values
                        // fall back to the layout offset, and negative values always pass this
                        // check.
                        case Const.HeaderParameterKey.OffsetY:
                            // 補正値が大きすぎる場合は補正しない
                            if (IsMLComponent && MLComponentPrintInfo.OffsetY <= 5000)
                            {
                                ReplaceOffsetParameter(MLComponentPrintInfo.OffsetY, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                ReplaceOffsetYParameter(DesignSettings, sKeyword, ref CommandSet);
                            }
                            break;
                        case Const.HeaderParameterKey.OffsetX:
                            // 補正値が大きすぎる場合は補正しない
                            if (IsMLComponent && MLComponentPrintInfo.OffsetX <= 5000)
                            {
                                ReplaceOffsetParameter(MLComponentPrintInfo.OffsetX, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                ReplaceOffsetXParameter(DesignSettings, sKeyword, ref CommandSet);
                            }
                            break;
                        // Outside component runs the job ID is always 0, which is written as "00".
                        case Const.HeaderParameterKey.JobID:
                            if (!IsMLComponent)
                            {
                                ReplaceJobIDParameter(0, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                ReplaceJobIDParameter(MLComponentPrintInfo.StatusID, sKeyword, ref CommandSet);
                            }
                            break;
                        // Outside component runs the job name is empty and is passed through the
                        // same length function as a component name.
                        case Const.HeaderParameterKey.JobName:
                            if (!IsMLComponent)
                            {
                                ReplaceJobNameParameter(string.Empty, sKeyword, ref CommandSet);
                            }
                            else
                            {
                                ReplaceJobNameParameter(MLComponentPrintInfo.JobName, sKeyword, ref CommandSet);
                            }
                            break;
                        case Const.HeaderParameterKey.SortMark:
                            ReplaceSortMarkParameter(DesignSettings, SortType, sKeyword, ref CommandSet);
                            break;
                        case Const.HeaderParameterKey.CutPos:
                            ReplaceCutPosParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                    }
                }
            }
            // Only the first PreSend is used as the split point; any later occurrence stays as
            // literal text in the tail chunk.
            int nCommandObjectPosition = CommandSet.IndexOf(Const.HeaderParameterKey.PreSend);
            int nCommandObjectPositionLength = Const.HeaderParameterKey.PreSend.Length;
            if (nCommandObjectPosition < 0)
            {
                m_oHeaderCommand.Add(this.m_oAscIIEncoding.Encoding.GetBytes(CommandSet));
            }
            else
            {
                // When the key is at position 0 there is no leading text, so no empty chunk is
                // added.
                if (nCommandObjectPosition > 0)
                    m_oHeaderCommand.Add(this.m_oAscIIEncoding.Encoding.GetBytes(CommandSet.Substring(0, nCommandObjectPosition)));
                // Command-object chunks go between the template's text pieces, in design-object
                // order.
                foreach (byte[] oCommandObjectData in ReplaceCommandObjectParameter(CommandType, true, DesignSettings, PrintOperationSettings, ObjectDataList))
                {
                    m_oHeaderCommand.Add(oCommandObjectData);
                }
                // The tail is added only when text follows the key; for "ABC[PreSend]" with length
                // 12, the key ends at 12, so no tail is added.
                if ((nCommandObjectPosition + nCommandObjectPositionLength) < (CommandSet.Length))
                    m_oHeaderCommand.Add(this.m_oAscIIEncoding.Encoding.GetBytes(CommandSet.Substring(nCommandObjectPosition + nCommandObjectPositionLength, (CommandSet.Length - (nCommandObjectPosition + nCommandObjectPositionLength)))));

            }
        }

        /// <summary>
        /// These five methods put the layout's speed, darkness or range text in place of the key
        /// exactly as stored, without any formatting.
        /// </summary>
        private void ReplaceSpeedParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, DesignSettings.PrintDetailSettings.Speed);
        }
        private void ReplaceDarknessParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, DesignSettings.PrintDetailSettings.Depth);
        }
        private void ReplaceDarknessBackSideParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, DesignSettings.BackPrintDetailSettings.Depth);
        }
        private void ReplaceRangeParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, DesignSettings.PrintDetailSettings.DepthRange);
        }
        private void ReplaceRangeBackSideParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, DesignSettings.BackPrintDetailSettings.DepthRange);
        }
        /// <summary>
        /// Maps the sheet's sensor type to a single-digit code: center hole 0, I-mark tag 1, side
        /// hole 2, any gap label 4, I-mark label 5. Any other type, such as a round-rect tag or a
        /// journal label, throws ArgumentException and the header build fails.
        /// </summary>
        private void ReplaceSensorParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            string sReplaceString = string.Empty;
            switch (DesignSettings.SheetSettings.SensorType)
            {
                case EnumSensorTypes.CenterHoleTag:
                    sReplaceString = "0";
                    break;
                case EnumSensorTypes.IMarkTag:
                    sReplaceString = "1";
                    break;
                case EnumSensorTypes.SideHoleTag:
                    sReplaceString = "2";
                    break;
                case EnumSensorTypes.GapLabel:
                case EnumSensorTypes.GapLabel2:
                case EnumSensorTypes.GapLabel3:
                case EnumSensorTypes.GapLabel4:
                    sReplaceString = "4";
                    break;
                case EnumSensorTypes.IMarkLabel:
                    sReplaceString = "5";
                    break;
                default:
                    throw new ArgumentException();
            }
            CommandSet = CommandSet.Replace(sKey, sReplaceString);
        }
        /// <summary>
        /// A different mapping from ReplaceSensorParameter: I-mark types give 0; gap label, hole
        /// tags and round-rect tag give 1; journal gives 2; gap labels 2 to 4 give 5 to 7. Any
        /// other type throws.
        /// </summary>
        private void ReplaceSensorTypeParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            string sReplaceString = string.Empty;
            switch (DesignSettings.SheetSettings.SensorType)
            {
                case EnumSensorTypes.IMarkLabel:
                case EnumSensorTypes.IMarkTag:
                    sReplaceString = "0";
                    break;
                case EnumSensorTypes.GapLabel:
                case EnumSensorTypes.CenterHoleTag:
                case EnumSensorTypes.SideHoleTag:
                case EnumSensorTypes.RoundRectTag:
                    sReplaceString = "1";
                    break;
                case EnumSensorTypes.JournalLabel:
                    sReplaceString = "2";
                    break;
                case EnumSensorTypes.GapLabel2:
                    sReplaceString = "5";
                    break;
                case EnumSensorTypes.GapLabel3:
                    sReplaceString = "6";
                    break;
                case EnumSensorTypes.GapLabel4:
                    sReplaceString = "7";
                    break;
                default:
                    throw new ArgumentException();
            }
            CommandSet = CommandSet.Replace(sKey, sReplaceString);
        }

        /// <summary>
        /// Tag sheets give T, Label and Journal sheets give L, and any other sheet type throws
        /// ArgumentException.
        /// </summary>
        private void ReplaceTagLabelParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            string sReplaceString = string.Empty;
            switch (DesignSettings.SheetSettings.SheetType)
            {
                case EnumSheetType.Tag:
                    sReplaceString = "T";
                    break;
                case EnumSheetType.Label:
                case EnumSheetType.Journal:
                    sReplaceString = "L";
                    break;
                default:
                    throw new ArgumentException();
            }
            CommandSet = CommandSet.Replace(sKey, sReplaceString);
        }

        /// <summary>
        /// Converts the capped dot height back to millimetres, truncates it, and pads it to three
        /// digits: 99.8 mm becomes "099".
        /// </summary>
        private void ReplaceSizeYmmParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            decimal nSizeYmm = Library.DotToMm(m_oPrinter.PrinterInfo.Device.Dpm, GetSizeYdotParameter(DesignSettings));
            CommandSet = CommandSet.Replace(sKey, ((int)nSizeYmm).ToString("D3"));
        }
        /// <summary>
        /// Same as the height case but for the width; a width over 999 mm would give more than
        /// three digits, because D3 only sets a minimum.
        /// </summary>
        private void ReplaceSizeXmmParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            decimal nSizeXmm = Library.DotToMm(m_oPrinter.PrinterInfo.Device.Dpm, GetSizeXdotParameter(DesignSettings));
            CommandSet = CommandSet.Replace(sKey, ((int)nSizeXmm).ToString("D3"));
        }
        /// <summary>
        /// The height in dots is truncated and padded to four digits: 824.6 becomes "0824".
        /// </summary>
        private void ReplaceSizeYdotParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, ((int)GetSizeYdotParameter(DesignSettings)).ToString("D4"));
        }

        /// <summary>
        /// The f form writes the decimal value unrounded using the current culture, so 824.6 stays
        /// "824.6".
        /// </summary>
        private void ReplaceSizeYdotfParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, GetSizeYdotParameter(DesignSettings).ToString());
        }
        /// <summary>
        /// Variable-label form: a non-zero height overrides the sheet height before the gap, the
        /// correction and the cap are applied.
        /// </summary>
        private void ReplaceSizeYdotfParameter(DesignSettings DesignSettings, string sKey, decimal nVariableSheetHeight, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, GetSizeYdotParameter(DesignSettings, nVariableSheetHeight).ToString());
        }
        /// <summary>
        /// The width in dots is truncated and padded to four digits: 804 becomes "0804".
        /// </summary>
        private void ReplaceSizeXdotParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, ((int)GetSizeXdotParameter(DesignSettings)).ToString("D4"));
        }

        /// <summary>
        /// Unformatted decimal width, so any fraction from the conversion is kept.
        /// </summary>
        private void ReplaceSizeXdotfParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, GetSizeXdotParameter(DesignSettings).ToString());
        }
        /// <summary>
        /// The sign is written explicitly, so 0 gives "+0", 12 gives "+12" and -12 gives "-12"; the
        /// layout offset is used without unit conversion.
        /// </summary>
        private void ReplaceOffsetYParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            StringBuilder oBuilder = new StringBuilder();
            if((DesignSettings.PrintDetailSettings.OffsetV) >= 0)
            {
                oBuilder.Append("+");
            }
            else
            {
                oBuilder.Append("-");
            }
            oBuilder.Append(Math.Abs(DesignSettings.PrintDetailSettings.OffsetV));
            CommandSet = CommandSet.Replace(sKey, oBuilder.ToString());
        }
        /// <summary>
        /// Horizontal version of the same signed layout offset.
        /// </summary>
        private void ReplaceOffsetXParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            StringBuilder oBuilder = new StringBuilder();
            if ((DesignSettings.PrintDetailSettings.OffsetH) >= 0)
            {
                oBuilder.Append("+");
            }
            else
            {
                oBuilder.Append("-");
            }
            oBuilder.Append(Math.Abs(DesignSettings.PrintDetailSettings.OffsetH));
            CommandSet = CommandSet.Replace(sKey, oBuilder.ToString());
        }

        /// <summary>
        /// The component offset is in millimetres and is converted to dots before the sign is
        /// written. The sign is taken from the millimetre value and the magnitude from the absolute
        /// value of the converted dots.
        /// </summary>
        private void ReplaceOffsetParameter(double dOffset, string sKey, ref string CommandSet)
        {
            StringBuilder oBuilder = new StringBuilder();
            if ((dOffset) >= 0)
            {
                oBuilder.Append("+");
            }
            else
            {
                oBuilder.Append("-");
            }
            oBuilder.Append(Math.Abs(Design.Library.MmToDot(m_oPrinter.PrinterInfo.Device.Dpm, dOffset)));
            CommandSet = CommandSet.Replace(sKey, oBuilder.ToString());
        }

        /// <summary>
        /// Two-digit zero padding: 3 gives "03", while a value of 100 or more gives three or more
        /// digits.
        /// </summary>
        private void ReplaceJobIDParameter(int nJobId, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, nJobId.ToString("D2"));
        }
        /// <summary>
        /// The job name goes through the printer encoding's length function with 16 as the length,
        /// so that the field has a fixed size in the printer's codepage.
        /// </summary>
        private void ReplaceJobNameParameter(string JobName, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, m_oPrinterEncodingEdit.GetLengthString(JobName, 16));
        }
        /// <summary>
        /// Writes 1 only for a sorting page on a sheet that is neither Label nor Journal; every
        /// other case writes 0.
        /// </summary>
        private void ReplaceSortMarkParameter(DesignSettings DesignSettings, int SortType, string sKey, ref string CommandSet)
        {
            string sReplaceString = string.Empty;
            if (SortType == (int)EnumAdditionalPage.Sorting)
            {
                if ((DesignSettings.SheetSettings.SheetType == EnumSheetType.Label) || (DesignSettings.SheetSettings.SheetType == EnumSheetType.Journal))
                    sReplaceString = "0";
                else
                    sReplaceString = "1";
            }
            else
            {
                sReplaceString = "0";
            }
            CommandSet = CommandSet.Replace(sKey, sReplaceString);
        }
        /// <summary>
        /// Label and Journal sheets always use 0. Other sheets use the layout cut position, negated
        /// when the sheet runs backward, then written as a sign plus at least three digits: 5
        /// backward gives "-005".
        /// </summary>
        private void ReplaceCutPosParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            StringBuilder oBuilder = new StringBuilder();
            int nCutPos = ((DesignSettings.SheetSettings.SheetType == EnumSheetType.Label) || (DesignSettings.SheetSettings.SheetType == EnumSheetType.Journal)) ? 0 : DesignSettings.PrintDetailSettings.CutPos;
            if (DesignSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Backward)
                nCutPos = -nCutPos;
            if (nCutPos >= 0)
            {
                oBuilder.Append("+");
            }
            else
            {
                oBuilder.Append("-");
            }
            oBuilder.Append(Math.Abs(nCutPos).ToString("D3"));
            CommandSet = CommandSet.Replace(sKey, oBuilder.ToString());
        }

        /// <summary>
        /// Returns true only when the sorting-mark cut type is not its default value, the sheet is
        /// a Label or Journal, and the cut type is not Pause.
        /// </summary>
        private bool IsSheetCutCommand(int CutType, DesignSettings DesignSettings, PrintOperationSettings PrintOperationSettings)
        {
            if (PrintOperationSettings.PrintSettings.SortingMarkCutType == default(EnumSortingMarkCutType))
                return false;
            if ((DesignSettings.SheetSettings.SheetType != EnumSheetType.Label) && (DesignSettings.SheetSettings.SheetType != EnumSheetType.Journal))
                return false;
            if (CutType == (byte)EnumCutType.Pause)
                return false;
            return true;
        }

        /// <summary>
        /// Footer counterpart of ReplaceHeaderCommand. It fills SheetCut, Qty and the Max keys in
        /// list order, then writes the template to m_oFooterCommand, splitting it at the first
        /// PostSend so that After-timed command-object data is inserted there.
        /// </summary>
        private void ReplaceFooterCommand(EnumBaseCommandType CommandType, int PrintQty, int CutType, int CutQty, DesignSettings DesignSettings, PrintOperationSettings PrintOperationSettings, string[] ObjectData, string CommandSet)
        {
            if (string.IsNullOrEmpty(CommandSet))
                throw new FooterCommandBuilderException(Const.Exception.E_GetCommand);
            foreach (string sKeyword in m_oFooterParameters)
            {
                if (CommandSet.Contains(sKeyword))
                {
                    switch (sKeyword)
                    {
                        case Const.FooterParameterKey.SheetCut:
                            ReplaceSheetCutParameter(DesignSettings, PrintQty, CutType, CutQty, sKeyword, ref CommandSet);
                            break;
                        case Const.FooterParameterKey.Qty:
                            ReplaceQtyParameter(PrintQty, sKeyword, ref CommandSet);
                            break;
                        case Const.FooterParameterKey.MaxYdot:
                            ReplaceMaxYdotParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.FooterParameterKey.MaxXdot:
                            ReplaceMaxXdotParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.FooterParameterKey.MaxYdotf:
                            ReplaceMaxYdotfParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                        case Const.FooterParameterKey.MaxXdotf:
                            ReplaceMaxXdotfParameter(DesignSettings, sKeyword, ref CommandSet);
                            break;
                    }
                }
            }
            // The split works as in the header: no leading chunk when the key is at position 0,
            // and no trailing chunk when the key ends the template.
            int nCommandObjectPosition = CommandSet.IndexOf(Const.FooterParameterKey.PostSend);
            int nCommandObjectPositionLength = Const.FooterParameterKey.PostSend.Length;
            if (nCommandObjectPosition < 0)
            {
                m_oFooterCommand.Add(this.m_oAscIIEncoding.Encoding.GetBytes(CommandSet));
            }
            else
            {
                if (nCommandObjectPosition > 0)
                    m_oFooterCommand.Add(this.m_oAscIIEncoding.Encoding.GetBytes(CommandSet.Substring(0, nCommandObjectPosition)));
                foreach (byte[] oCommandObjectData in ReplaceCommandObjectParameter(CommandType, false, DesignSettings, PrintOperationSettings, ObjectData))
                {
                    m_oFooterCommand.Add(oCommandObjectData);
                }
                if ((nCommandObjectPosition + nCommandObjectPositionLength) < (CommandSet.Length))
                    m_oFooterCommand.Add(this.m_oAscIIEncoding.Encoding.GetBytes(CommandSet.Substring(nCommandObjectPosition + nCommandObjectPositionLength, (CommandSet.Length - (nCommandObjectPosition + nCommandObjectPositionLength)))));
            }
        }

        /// <summary>
        /// Returns 0 for Pause, for Tag sheets and for cutting each sheet. Otherwise it returns the
        /// print quantity, limited by CutQty when CutQty is positive: quantity 25 with CutQty 10
        /// gives 10, and with CutQty 0 gives 25.
        /// </summary>
        private void ReplaceSheetCutParameter(DesignSettings DesignSettings, int SheetValue, int CutType, int CutQty, string sKey, ref string CommandSet)
        {
            int nCutValue;
            if (CutType == (byte)EnumCutType.Pause)
            {
                nCutValue = 0;
            }
            else if (DesignSettings.SheetSettings.SheetType == EnumSheetType.Tag)
            {
                nCutValue = 0;
            }
            else if (CutType == (byte)EnumCutType.Each)
            {
                nCutValue = 0;
            }
            else
            {
                // A zero or negative cut quantity means no limit, so the whole print quantity is
                // used.
                if (CutQty <= 0)
                {
                    nCutValue = SheetValue;
                }
                else
                {
                    nCutValue = Math.Min(CutQty, SheetValue);
                }
            }
            CommandSet = CommandSet.Replace(sKey, nCutValue.ToString());
        }
        /// <summary>
        /// The quantity is written in plain decimal digits with no padding.
        /// </summary>
        private void ReplaceQtyParameter(int SheetValue, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, SheetValue.ToString());
        }
        /// <summary>
        /// The maximum height in dots, truncated and padded to four digits.
        /// </summary>
        private void ReplaceMaxYdotParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, ((int)GetMaxYdotParameter(DesignSettings)).ToString("D4"));
        }
        /// <summary>
        /// The maximum area width, truncated and padded to four digits.
        /// </summary>
        private void ReplaceMaxXdotParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, ((int)GetMaxXdotParameter(DesignSettings)).ToString("D4"));
        }
        /// <summary>
        /// The f variants write the maximum sizes as unformatted decimals, keeping any fraction.
        /// </summary>
        private void ReplaceMaxYdotfParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, GetMaxYdotParameter(DesignSettings).ToString());
        }
        private void ReplaceMaxXdotfParameter(DesignSettings DesignSettings, string sKey, ref string CommandSet)
        {
            CommandSet = CommandSet.Replace(sKey, GetMaxXdotParameter(DesignSettings).ToString());
        }
        
    }
}
