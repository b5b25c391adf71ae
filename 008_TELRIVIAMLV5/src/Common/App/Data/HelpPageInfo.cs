/*
 * Holds one help-page entry (an ID string, a file number and a page number) read from an XML
 * element tagged ns1:HelpPage. The fields can only be set by the static Read method, which reads
 * the element's children from an XmlReader and leaves the reader past its end tag. Fields not
 * found in the XML keep their empty or zero defaults.
 */
using System.Xml;
using System.Windows;
 

namespace TELRIVIA.MLV5.Common.App.Data
{
    public class HelpPageInfo
    {

        public const string TAG_HelpPage = "ns1:HelpPage";

        private const string TAG_Id = "ns1:ID";
        private const string TAG_FileNo = "ns1:FileNo";
        private const string TAG_Page = "ns1:Page";
 
        private string mId;
        private int mFileNo;
        private int mPage;

        public HelpPageInfo()
        {
            mId = string.Empty;
            mFileNo = 0;
            mPage = 0;
        }

        public string Id
        {
            get
            {
                return mId;
            }
        }


        public int FileNo
        {
            get
            {
                return mFileNo;
            }
        }

        public int Page
        {
            get
            {
                return mPage;
            }
        }

 
        public static HelpPageInfo Read(XmlReader reader)
        {

            HelpPageInfo obj = new HelpPageInfo();
            // If the reader is not on the start tag, it moves ahead to the first descendant of
            // that name; ReadStartElement throws if none was found.
            if (!reader.IsStartElement(TAG_HelpPage))
            {
                reader.ReadToDescendant(TAG_HelpPage);
            }
            reader.ReadStartElement(TAG_HelpPage);
 
            // Runs until the closing ns1:HelpPage tag or end of input; reader.Name includes the
            // prefix, so cases match qualified names.
            while (!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == TAG_HelpPage)) && !reader.EOF)
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case TAG_Id:
                            obj.mId = reader.ReadElementContentAsString(); break;
 
                        case TAG_FileNo:
                            // Throws if the element text is not an integer.
                            obj.mFileNo = reader.ReadElementContentAsInt();break;
 
                        case TAG_Page:
                             obj.mPage = reader.ReadElementContentAsInt(); break;
                        default:
                             reader.Read(); break;
                    }

                }
                else
                {
                    reader.Read();
                }
            }

            reader.ReadEndElement();


            return obj;
        }
    }
}
