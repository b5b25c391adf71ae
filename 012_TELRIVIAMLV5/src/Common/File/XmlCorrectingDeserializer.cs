/*
 * Deserializes XML into the type given at construction and, when an enum value in the data cannot
 * be parsed, rewrites it to that enum's default and tries again. Deserialize first makes a plain
 * pass through an XmlDocument. If that fails, it copies the input into memory and reads it through
 * XmlTextDataHoldReader, which records the element path and text being read when parsing stopped.
 * ReplaceValue turns that record into an XPath, rewrites every element holding the same bad value
 * and returns a new stream for the next pass. Several different bad values are therefore repaired
 * one per loop, and ErrorCorrected reports whether any rewrite happened.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.File
{
    public class XmlCorrectingDeserializer
    {
        /// <summary>
        /// Type handed to XmlSerializer; ReplaceValue also reads its XmlRoot attribute and its
        /// properties to work out namespaces.
        /// </summary>
        Type mType;
        /// <summary>
        /// Cleared at the start of each Deserialize call and set once any value has been rewritten
        /// during that call.
        /// </summary>
        bool mErrorCorrected;

        public XmlCorrectingDeserializer(Type type)
        {
            mType = type;
            mErrorCorrected = false;
        }

        public bool ErrorCorrected
        {
            get { return mErrorCorrected; }
        }

        /// <summary>
        /// The input must be seekable, because it is rewound before each read. Rethrows the
        /// serializer's exception when the failure is not a correctable enum value or when no
        /// element matches the bad value.
        /// </summary>
        public object Deserialize(Stream input)
        {
            mErrorCorrected = false;

            object returnValue = null;
            XmlSerializer serializer = new XmlSerializer(mType);

            // Reads from the start whatever the stream's current position is.
            input.Seek(0, SeekOrigin.Begin);

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // Keeps whitespace nodes, so the node reader passes the document on as it appears
                // in the stream.
                xmlDocument.PreserveWhitespace = true;
                xmlDocument.Load(input);
                // Starting at the document element passes only the root element's subtree to the
                // serializer, leaving out the XML declaration and other prolog nodes.
                XmlNodeReader xmlNodeRead = new XmlNodeReader(xmlDocument.DocumentElement);
                returnValue = serializer.Deserialize(xmlNodeRead);
            }
            catch
            {
                // Any failure, malformed XML included, falls through to the loop below, which
                // repeats the read and lets the error surface if it cannot be corrected.
                returnValue = null;
            }

            // Stays null until the first correction; after that it holds the rewritten document
            // for the next pass.
            Stream newStreamBuffer = null;
            while (returnValue == null)
            {
                Stream currentStreamBuffer;
                // The first pass copies the input into a MemoryStream, so that later rewrites work
                // on the copy and never touch the input.
                if (newStreamBuffer == null)
                {
                    currentStreamBuffer = new MemoryStream();
                    input.Seek(0, SeekOrigin.Begin);

                    byte[] buffer = new byte[8192];
                    int size = input.Read(buffer, 0, buffer.Length);
                    while (size > 0)
                    {
                        currentStreamBuffer.Write(buffer, 0, size);
                        size = input.Read(buffer, 0, buffer.Length);
                    }
                }
                else
                {
                    currentStreamBuffer = newStreamBuffer;
                }

                // The copy loop and ReplaceValue both leave their stream positioned at the end, so
                // it must be rewound before reading.
                currentStreamBuffer.Seek(0, SeekOrigin.Begin);

                // The custom reader records the element path and text as the serializer pulls
                // nodes; the catch below reads these to find where parsing stopped.
                using (XmlTextDataHoldReader xmlTextReader = new XmlTextDataHoldReader(currentStreamBuffer))
                {
                    try
                    {
                        returnValue = serializer.Deserialize(xmlTextReader);
                    }
                    catch (System.InvalidOperationException ioe)
                    {
                        // XmlTextReader が保持している値を取得します。
                        string currentAttributeValue = xmlTextReader.LastElementValue;
                        // Null means no element text was being read when the failure happened, so
                        // there is nothing to locate and replace.
                        if (currentAttributeValue == null)
                        {
                            throw;
                        }

                        // System.InvalidOperationException ioe の内包例外を取得します。
                        Exception innerException = ioe.InnerException;
                        if (innerException == null)
                        {
                            throw;
                        }

                        // 内包例外は、列挙型の変換に失敗した場合、MethodInfo をスローに持ちます。
                        MethodInfo methodInfo = innerException.TargetSite as MethodInfo;
                        if (methodInfo == null)
                        {
                            throw;
                        }

                        // MethodInfo が保持する戻り値の型が列挙型か確認します。
                        Type returnType = methodInfo.ReturnType;
                        if (returnType == null)
                        {
                            throw;
                        }

                        // Only failures raised by a method whose return type is an enum are
                        // corrected; all other conversion errors propagate.
                        if (returnType.IsEnum == false)
                        {
                            throw;
                        }

                        // For example, an enum marked with a DefaultValueAttribute holding its
                        // member Red yields Red; without such an attribute it yields the first
                        // named member.
                        object enumDefaultValue = GetEnumDefaultValue(returnType);

                        // Replaces the value in every element that shares the failing element's
                        // path and bad text, not only the one that failed. ToString gives the
                        // member name, the form XmlSerializer writes for members without
                        // XmlEnumAttribute.
                        newStreamBuffer = this.ReplaceValue(currentStreamBuffer, xmlTextReader.LastParentElementNames, xmlTextReader.LastElementName, currentAttributeValue, enumDefaultValue.ToString());
                        // Null means the XPath matched nothing; a retry would fail the same way,
                        // so the original exception is rethrown.
                        if (newStreamBuffer == null)
                        {
                            throw;
                        }
                        mErrorCorrected = true;

                        // Reads again from the rewritten stream; a further bad value leads to
                        // another correction.
                        continue;
                    }
                    catch
                    {
                        // Exceptions of any other type propagate, and the bare throw keeps their
                        // stack trace.
                        throw;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the value of the enum's first DefaultValueAttribute when that value has the
        /// enum's own type; otherwise it returns the first named member. Returns null for a type
        /// that is not an enum.
        /// </summary>
        static object GetEnumDefaultValue(Type enumType)
        {
            object returnValue = null;

            if (enumType.IsEnum == false)
            {
                return null;
            }

            foreach (Attribute attribute in TypeDescriptor.GetAttributes(enumType))
            {
                DefaultValueAttribute dva = attribute as DefaultValueAttribute;
                if (dva != null)
                {
                    Type valueType = (dva.Value == null) ? null : dva.Value.GetType();
                    if (valueType == enumType)
                    {
                        returnValue = dva.Value;
                    }
                    // Only the first DefaultValueAttribute is considered, whether or not its value
                    // matched; one holding an int, for example, leads to the member fallback.
                    break;
                }
            }

            if (returnValue == null)
            {
                // GetFields also returns the instance field holding the underlying value; its type
                // is the underlying integer type, so the type check skips it and picks a named
                // member.
                FieldInfo[] fieldInfos = enumType.GetFields();
                foreach (FieldInfo fieldInfo in fieldInfos)
                {
                    if (fieldInfo.FieldType == enumType)
                    {
                        returnValue = fieldInfo.GetValue(null);
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Builds an XPath from the element path, sets every matching child element to
        /// replaceValue, and returns the document re-serialized into a new stream positioned at its
        /// end, or null when no element matches.
        /// </summary>
        Stream ReplaceValue(Stream inputStream, IList<string> parentElementNames, string elementName, string currentValue, string replaceValue)
        {
            string namespacePrefix;

            // Works on a copy so the caller's stream is left unchanged; the same MemoryStream is
            // later truncated and reused for the output.
            MemoryStream outputStream = new MemoryStream();

            inputStream.Seek(0, SeekOrigin.Begin);

            byte[] buffer = new byte[8192];
            int size = inputStream.Read(buffer, 0, buffer.Length);
            while (size > 0)
            {
                outputStream.Write(buffer, 0, size);
                size = inputStream.Read(buffer, 0, buffer.Length);
            }

            outputStream.Seek(0, SeekOrigin.Begin);
            XmlDocument xmlDocument = new XmlDocument();
            // Loaded without PreserveWhitespace, so the rewritten document is saved without the
            // original insignificant whitespace.
            xmlDocument.Load(outputStream);

            // A new manager maps none of the document's prefixes, so the lookup normally fails and
            // the root namespace gets the prefix "rootns". XPath needs a prefix to match elements
            // in a namespace.
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);

            XmlNameResolver rootNameResolver = new XmlNameResolver(this.mType);
            string rootNamespace = rootNameResolver.Namespace;
            if ((string.IsNullOrEmpty(rootNamespace) == false) && (namespaceManager.LookupPrefix(rootNamespace) == null))
            {
                namespaceManager.AddNamespace("rootns", rootNamespace);
            }

            if (string.IsNullOrEmpty(rootNamespace))
            {
                namespacePrefix = string.Empty;
            }
            else
            {
                namespacePrefix = namespaceManager.LookupPrefix(rootNamespace);
            }

            // Example: with parents Project, Variables and Variable, a root namespace set, and
            // Variables' array items in their own namespace, the path becomes
            // /rootns:Project/rootns:Variables/variable:Variable.
            string searchString = string.Empty;
            foreach (string parentElementName in parentElementNames)
            {
                searchString += "/";

                // These elements belong to their own namespace, so the prefix switches before the
                // element's own name is appended.
                if (parentElementName == "DesignSettings")
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "design", rootNameResolver, namespaceManager, false);
                }
                else if ((parentElementName == "InputSettings") && (namespacePrefix.Equals("variable") == false))
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "input", rootNameResolver, namespaceManager, false);
                }
                else if (parentElementName == "SortSettings")
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "sort", rootNameResolver, namespaceManager, false);
                }
                else if (parentElementName == "UpdateHistory")
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "update", rootNameResolver, namespaceManager, false);
                }

                if (string.IsNullOrEmpty(namespacePrefix) == false)
                {
                    searchString += namespacePrefix + ":";
                }

                // Array containers take the current prefix themselves; the switch happens
                // afterwards, so their item elements and the value element use the XmlArrayItem
                // namespace.
                if (parentElementName == "Variables")
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "variable", rootNameResolver, namespaceManager, true);
                }
                else if (parentElementName == "Tables")
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "table", rootNameResolver, namespaceManager, true);
                }
                else if (parentElementName == "CheckTables")
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "check", rootNameResolver, namespaceManager, true);
                }
                else if (parentElementName == "Graphics")
                {
                    namespacePrefix = this.GetNamespacePrefix(parentElementName, namespacePrefix, "graphic", rootNameResolver, namespaceManager, true);
                }

                searchString += parentElementName;
            }

            // The predicate selects each parent whose child named elementName has exactly the bad
            // text, for example [variable:Kind='Bad'].
            searchString += "[";

            if (string.IsNullOrEmpty(namespacePrefix) == false)
            {
                searchString += namespacePrefix + ":";
            }

            searchString += string.Format("{0}='{1}']", elementName, currentValue);

            XmlNodeList errorValueNodeList = xmlDocument.SelectNodes(searchString, namespaceManager);
            if (errorValueNodeList.Count == 0)
            {
                return null;
            }

            foreach (XmlNode node in errorValueNodeList)
            {
                // The indexer returns the first child element whose qualified name equals
                // elementName, as the reader recorded it.
                node[elementName].InnerText = replaceValue;
            }

            // Truncates the copy and writes the edited document into the same stream. CloseOutput
            // set to false keeps the stream open after the writer is disposed, so it can be
            // returned.
            outputStream.SetLength(0);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.CloseOutput = false;
            using (XmlWriter xmlWriter = XmlWriter.Create(outputStream, xmlWriterSettings))
            {
                xmlDocument.Save(xmlWriter);
            }

            return outputStream;
        }

        /// <summary>
        /// Resolves the namespace of the root type's property named parentElementName, using
        /// XmlElementAttribute or, with bArrayItem set, XmlArrayItemAttribute, and falling back to
        /// the root namespace. Returns the prefix already mapped to that namespace, or else
        /// registers and returns defaultnamespacePrefix. Properties are looked up only on the root
        /// type, whatever the element's depth.
        /// </summary>
        string GetNamespacePrefix(string parentElementName, string namespacePrefix, string defaultnamespacePrefix, XmlNameResolver rootNameResolver, XmlNamespaceManager namespaceManager, bool bArrayItem)
        {
            XmlNameResolver specialTypeNameResolver;
            if (bArrayItem == false)
            {
                specialTypeNameResolver = new XmlNameResolver(this.mType.GetProperty(parentElementName), rootNameResolver);
            }
            else
            {
                specialTypeNameResolver = new XmlNameResolver(this.mType.GetProperty(parentElementName), rootNameResolver, true);
            }

            string specialTypeNamespace = specialTypeNameResolver.Namespace;

            // An empty namespace leaves the incoming prefix unchanged.
            if (string.IsNullOrEmpty(specialTypeNamespace) == false)
            {
                namespacePrefix = namespaceManager.LookupPrefix(specialTypeNamespace);
                if (namespacePrefix == null)
                {
                    namespacePrefix = defaultnamespacePrefix;
                    namespaceManager.AddNamespace(namespacePrefix, specialTypeNamespace);
                }
            }

            return namespacePrefix;
        }
    }
}
