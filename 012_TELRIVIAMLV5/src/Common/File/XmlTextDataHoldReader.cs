/*
 * Extends XmlTextReader so that, while a consumer such as XmlSerializer pulls nodes, it remembers
 * the names of the enclosing elements, the current element's name and its latest text. After a
 * read fails, these properties show which element and which value were being processed when it
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TELRIVIA.MLV5.Common.File
{
    public class XmlTextDataHoldReader : XmlTextReader
    {
        List<string> mLastParentElementNames;
        string mLastElementName;
        string mLastElementValue;

        public XmlTextDataHoldReader(Stream input)
            : base(input)
        {
            // A null resolver keeps the reader from fetching external DTDs or entities.
            this.XmlResolver = null;
            mLastParentElementNames = new List<string>();
            mLastElementName = null;
            mLastElementValue = null;
        }

        public IList<string> LastParentElementNames
        {
            get { return this.mLastParentElementNames; }
        }

        public string LastElementName
        {
            get { return this.mLastElementName; }
        }

        public string LastElementValue
        {
            get { return this.mLastElementValue; }
        }

        /// <summary>
        /// Example for &lt;A&gt;&lt;B&gt;&lt;C&gt;x&lt;/C&gt;&lt;/B&gt;&lt;/A&gt;: at C the parents
        /// are [A, B], the name is C and the value is x. The end tag of C leaves these as they are,
        /// and the end tag of B pops B and clears the name and value.
        /// </summary>
        public override bool Read()
        {
            bool bResult = base.Read();

            if (bResult)
            {
                switch (this.NodeType)
                {
                    // Significant whitespace leaves the recorded value untouched.
                    case XmlNodeType.SignificantWhitespace:
                        break;

                    case XmlNodeType.Element:
                        // Depth exceeds the list size only when descending, so the previous
                        // element becomes a parent; a sibling at the same depth only replaces the
                        // name.
                        if (this.Depth > this.mLastParentElementNames.Count)
                        {
                            this.mLastParentElementNames.Add(this.mLastElementName);
                        }
                        this.mLastElementName = this.Name;
                        // An empty string rather than null marks an element whose text has not
                        // been read yet.
                        this.mLastElementValue = string.Empty;
                        break;

                    case XmlNodeType.EndElement:
                        int parentCount = this.mLastParentElementNames.Count;
                        // An end tag shallower than the list size closes a parent, so the parent
                        // is removed and the name and value are reset; the end tag of the current
                        // innermost element keeps them.
                        if (this.Depth < parentCount)
                        {
                            this.mLastParentElementNames.RemoveAt(parentCount - 1);
                            this.mLastElementName = null;
                            this.mLastElementValue = null;
                        }

                        break;

                    case XmlNodeType.Text:
                        this.mLastElementValue = this.Value;
                        break;

                    default:
                        // Any other node type, such as insignificant whitespace or a comment,
                        // clears the value.
                        this.mLastElementValue = null;
                        break;
                }
            }

            return bResult;
        }
    }
}
