/*
 * Works out the XML namespace and element name that XmlSerializer attributes give a root type, a
 * field or a property, so that XPath queries can address the matching elements. A member whose
 * attribute names no namespace takes the parent resolver's namespace, and a missing element name
 * falls back to the class or member name. GetXPathElementName joins that name with whatever prefix
 * a namespace manager maps to the namespace.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Reflection;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.File
{
    public class XmlNameResolver
    {
        string mNamespace;
        string mElementName;

        /// <summary>
        /// Takes the first XmlRootAttribute found. Without one, the namespace stays empty and the
        /// element name is the class name. The attribute's Namespace can be null, which callers
        /// treat like empty through IsNullOrEmpty.
        /// </summary>
        public XmlNameResolver(Type rootClass)
        {
            mNamespace = string.Empty;
            mElementName = string.Empty;

            foreach (Attribute attribute in TypeDescriptor.GetAttributes(rootClass))
            {
                XmlRootAttribute xra = attribute as XmlRootAttribute;
                if (xra != null)
                {
                    this.mNamespace = xra.Namespace;
                    this.mElementName = xra.ElementName;
                    break;
                }
            }

            if (string.IsNullOrEmpty(this.mElementName))
            {
                this.mElementName = rootClass.Name;
            }
        }

        public XmlNameResolver(FieldInfo fieldInfo, XmlNameResolver parent)
        {
            mNamespace = string.Empty;
            mElementName = string.Empty;

            // Only the first XmlElementAttribute returned is used, even when the member carries
            // several.
            foreach (Attribute attribute in fieldInfo.GetCustomAttributes(typeof(XmlElementAttribute), true))
            {
                XmlElementAttribute xea = attribute as XmlElementAttribute;
                if (xea != null)
                {
                    this.mNamespace = xea.Namespace;
                    this.mElementName = xea.ElementName;
                    break;
                }
            }

            // A null or empty namespace means the member is resolved in its parent's namespace.
            if (string.IsNullOrEmpty(this.mNamespace))
            {
                this.mNamespace = parent.Namespace;
            }

            if (string.IsNullOrEmpty(this.mElementName))
            {
                this.mElementName = fieldInfo.Name;
            }
        }

        /// <summary>
        /// With bArrayItem set, reads XmlArrayItemAttribute, which describes the item elements
        /// inside the array wrapper. The resolved name and namespace are then those of the items,
        /// not of the wrapper element.
        /// </summary>
        public XmlNameResolver(PropertyInfo propertyInfo, XmlNameResolver parent, bool bArrayItem = false)
        {
            mNamespace = string.Empty;
            mElementName = string.Empty;

            if (bArrayItem == false)
            {
                foreach (Attribute attribute in propertyInfo.GetCustomAttributes(typeof(XmlElementAttribute), true))
                {
                    XmlElementAttribute xea = attribute as XmlElementAttribute;
                    if (xea != null)
                    {
                        this.mNamespace = xea.Namespace;
                        this.mElementName = xea.ElementName;
                        break;
                    }
                }
            }
            else
            {
                foreach (Attribute attribute in propertyInfo.GetCustomAttributes(typeof(XmlArrayItemAttribute), true))
                {
                    XmlArrayItemAttribute xaia = attribute as XmlArrayItemAttribute;
                    if (xaia != null)
                    {
                        this.mNamespace = xaia.Namespace;
                        this.mElementName = xaia.ElementName;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(this.mNamespace))
            {
                this.mNamespace = parent.Namespace;
            }

            if (string.IsNullOrEmpty(this.mElementName))
            {
                this.mElementName = propertyInfo.Name;
            }
        }

        public string Namespace
        {
            get { return this.mNamespace; }
        }

        public string ElementName
        {
            get { return this.mElementName; }
        }

        /// <summary>
        /// Example: a namespace mapped to "rootns" with the name Project gives "rootns:Project". An
        /// empty namespace, or one the manager has no prefix for, gives the bare name, which in
        /// XPath matches only elements in no namespace.
        /// </summary>
        public string GetXPathElementName(XmlNamespaceManager namespaceManager)
        {
            string prefix;
            if (string.IsNullOrEmpty(this.mNamespace))
            {
                prefix = null;
            }
            else
            {
                prefix = namespaceManager.LookupPrefix(this.mNamespace);
            }

            string pathElementName;
            if (string.IsNullOrEmpty(prefix))
            {
                pathElementName = this.mElementName;
            }
            else
            {
                pathElementName = prefix + ":" + this.mElementName;
            }

            return pathElementName;
        }
    }
}
