/*
 * Wraps a caller-owned stream and writes or reads one object graph at the stream's current
 * position. The stream is never disposed or rewound here. A Binary format uses BinaryFormatter,
 * and every other format falls back to XmlSerializer built for the stored type.
 */
using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.File
{
    public class StreamIO : IStreamIO
    {
        Stream _stream;
        Type _type;
        FileFormat _format;
        public StreamIO(Stream stream, Type type, FileFormat format)
        {
            _stream = stream;
            _type = type;
            _format = format;
        }

        public void Serialize(object objects)
        {
            if (_format == FileFormat.Binary)
            {
                // The stored type is ignored on the binary path; the formatter records the types
                // in the stream itself.
                var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryFormatter.Serialize(_stream, objects);
                return;
            }

            System.Xml.Serialization.XmlSerializer xWriter = new System.Xml.Serialization.XmlSerializer(_type);
            xWriter.Serialize(_stream, objects);
        }

        public object Deserialize()
        {
            if (_format == FileFormat.Binary)
            {
                // The binder is assigned before reading, so it resolves the assembly and type
                // names stored in the stream.
                var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter()
                {
                    Binder = new Library.CommonSourceAssemblySerializationBinder()
                };
                return binaryFormatter.Deserialize(_stream);
            }

            // The XmlSerializer must be built for the same type used in Serialize, or the root
            // element will not match.
            System.Xml.Serialization.XmlSerializer xWriter = new System.Xml.Serialization.XmlSerializer(_type);
            return xWriter.Deserialize(_stream);
        }
    }
}
