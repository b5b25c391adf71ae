/*
 * Reads delimited records from a text stream one record at a time, and lets a record span several
 * physical lines. ReadFields pulls the stream in 1024-character blocks, normalizes line breaks and
 * splits the text into a queue of lines that is kept between calls. It then joins dequeued lines
 * until LibString.AnalyzeDelimitedText accepts the joined text, reading the delimiter, quote,
 * trimming and quoting options on each parse. EndOfData reports when both the queue and the stream
 * are used up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;

namespace TELRIVIA.MLV5
{

    public class CustomStreamReader : StreamReader
    {
        /// <summary>
        /// When true, a lone '\r' also ends a line; when false it stays inside the line and is
        /// widened to "\r\n".
        /// </summary>
        private bool m_bIsUseCrCodeNewLineOnReadFields = false;
        private bool m_bTrimWhiteSpace = false;
        private char m_sDelimiteredCharacter = ',';
        private char m_sQuotedCharacter = '\"';
        private bool m_bHasFieldsEnclosedInQuotes = true;
        /// <summary>
        /// Holds lines already split from the stream but not yet parsed. Its last entry is the text
        /// after the final line break, which may be an incomplete line.
        /// </summary>
        private Queue<string> m_oNonProcessedData = new Queue<string>();

        public CustomStreamReader(string sPath, Encoding oEncoding) : base(sPath, oEncoding)
        {
        }

        public CustomStreamReader(Stream oStream, Encoding oEncoding) : base(oStream, oEncoding)
        {
        }

        public bool IsUseCrCodeNewLineOnReadFields
        {
            get { return m_bIsUseCrCodeNewLineOnReadFields; }
            set
            {
                if (m_bIsUseCrCodeNewLineOnReadFields != value)
                {
                    m_bIsUseCrCodeNewLineOnReadFields = value;
                }
            }
        }

        public char DelimiteredCharacter
        {
            get { return m_sDelimiteredCharacter; }
            set
            {
                if (m_sDelimiteredCharacter != value)
                {
                    m_sDelimiteredCharacter = value;
                }
            }
        }

        public char QuotedCharacter
        {
            get { return m_sQuotedCharacter; }
            set
            {
                if (m_sQuotedCharacter != value)
                {
                    m_sQuotedCharacter = value;
                }
            }
        }

        public bool HasFieldsEnclosedInQuotes
        {
            get { return m_bHasFieldsEnclosedInQuotes; }
            set
            {
                if (m_bHasFieldsEnclosedInQuotes != value)
                {
                    m_bHasFieldsEnclosedInQuotes = value;
                }
            }
        }

        public bool TrimWhiteSpace
        {
            get { return m_bTrimWhiteSpace; }
            set
            {
                if (m_bTrimWhiteSpace != value)
                {
                    m_bTrimWhiteSpace = value;
                }
            }
        }

        public bool EndOfData
        {
            get
            {
                // A single empty entry is what splitting leaves after text that ends in a line
                // break, so it counts as no data. For example, "a\n" splits into ["a", ""]. The
                // stream must also be at its end.
                return (NonProcessedData == null || NonProcessedData.Count < 1 || (NonProcessedData.Count == 1 && string.IsNullOrEmpty(NonProcessedData.Peek()))) && EndOfStream;
            }
        }

        private Queue<string> NonProcessedData
        {
            get { return m_oNonProcessedData; }
            set
            {
                if (m_oNonProcessedData != value)
                {
                    m_oNonProcessedData = value;
                }
            }
        }

        /// <summary>
        /// Returns the fields of the next record, or null when nothing is left. Blank lines between
        /// records are skipped because an empty sb is never parsed.
        /// </summary>
        public string[] ReadFields()
        {
            string[] sFields = null;
            // Set once a joined text fails to parse. If the stream then ends with nothing left to
            // join, FileFormatException is thrown instead of returning null.
            bool bHasError = false;
            StringBuilder sb = new StringBuilder();

            while (true)
            {
                // Refill while at most one entry remains, because that entry may be a line cut off
                // at a block boundary and must be joined with the text that follows it.
                if (NonProcessedData == null || NonProcessedData.Count < 2)
                {
                    StringBuilder sbLines = new StringBuilder();

                    if (NonProcessedData != null)
                    {
                        // Leftover entries are put back in front of the new data. For example, a
                        // fragment "ab" followed by a block starting "c,d\n" becomes "abc,d".
                        while (true)
                        {
                            if (NonProcessedData == null || NonProcessedData.Count < 1)
                            {
                                break;
                            }

                            if (sbLines.Length > 0)
                            {
                                sbLines.Append(Environment.NewLine);
                            }

                            sbLines.Append(NonProcessedData.Dequeue());
                        }
                    }

                    while (true)
                    {
                        bool bReadAll = false;

                        // At end of stream, any text already gathered is processed as final; with
                        // nothing gathered, the call ends here.
                        if (EndOfStream)
                        {
                            if (sbLines != null && sbLines.Length > 0)
                            {
                                bReadAll = true;
                            }
                            else if (bHasError)
                            {
                                throw new FileFormatException();
                            }
                            else
                            {
                                return null;
                            }
                        }

                        if (bReadAll == false)
                        {
                            char[] cBlock = new char[1024];
                            int iReadBlockSize = ReadBlock(cBlock, 0, cBlock.Length);
                            if (1 <= iReadBlockSize)
                            {
                                if (cBlock != null)
                                {
                                    string sReadBlockData = new string(cBlock, 0, iReadBlockSize);
                                    if (string.IsNullOrEmpty(sReadBlockData) == false)
                                    {
                                        sbLines.Append(sReadBlockData);

                                        // Keep reading until the gathered text holds a line break,
                                        // but not while it ends in '\r', since the '\n' of a CRLF
                                        // pair may start the next block.
                                        if (sbLines.ToString().Last() != '\r' && (
                                            sbLines.ToString().Contains("\r\n") ||
                                            sbLines.ToString().Contains("\n") ||
                                            (IsUseCrCodeNewLineOnReadFields && sbLines.ToString().Contains("\r"))
                                            ))
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    // CRLF is folded to LF first, so it gives one break rather than two when a
                    // lone CR is also a break.
                    string sLines = sbLines.ToString().Replace("\r\n", "\n");
                    if (IsUseCrCodeNewLineOnReadFields)
                    {
                        sLines = sLines.Replace('\r', '\n');
                    }
                    sbLines.Clear();

                    if (NonProcessedData == null)
                    {
                        NonProcessedData = new Queue<string>();
                    }

                    foreach (string sLine in sLines.Split('\n'))
                    {
                        if (string.IsNullOrEmpty(sLine))
                        {
                            NonProcessedData.Enqueue(sLine);
                        }
                        else
                        {
                            // When CR is not a break, a lone '\r' inside a line is widened to
                            // "\r\n" before parsing.
                            NonProcessedData.Enqueue(sLine.Replace("\r", "\r\n"));
                        }
                    }
                }

                if (NonProcessedData != null && 1 <= NonProcessedData.Count)
                {
                    // Each further physical line is joined with Environment.NewLine, so a field
                    // spanning lines keeps a break between its parts.
                    if (sb.Length > 0)
                    {
                        sb.Append(Environment.NewLine);
                    }

                    sb.Append(NonProcessedData.Dequeue());

                    if (string.IsNullOrEmpty(sb.ToString()) == false)
                    {
                        // On failure the text is kept and the next line is appended, so line1 is
                        // retried as line1 + NewLine + line2.
                        if (LibString.AnalyzeDelimitedText(sb.ToString(), DelimiteredCharacter, QuotedCharacter, HasFieldsEnclosedInQuotes, TrimWhiteSpace, out sFields))
                        {
                            break;
                        }
                        else
                        {
                            bHasError = true;
                        }
                    }
                }
            }

            return sFields;
        }
    }

}
