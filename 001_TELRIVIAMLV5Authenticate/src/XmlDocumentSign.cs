using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// Signs and verifies an XML document (enveloped XML signature over the whole document) with
    /// an RSA key kept in a named key container of the machine key store.
    /// </summary>
    internal static class XmlDocumentSign
    {
        private const int KeySize = 2048;

        // PROV_RSA_AES: the provider type that signs with SHA-256.
        private const int ProviderType = 24;

        /// <summary>
        /// Signs <paramref name="document"/>, creating the key when the container has none.
        /// </summary>
        public static void SetSignature(ref XmlDocument document, String keyContainerName)
        {
            using (RSACryptoServiceProvider key = OpenKey(keyContainerName, false))
            {
                SignedXml signedXml = new SignedXml(document) { SigningKey = key };
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;

                Reference reference = new Reference { Uri = String.Empty, DigestMethod = SignedXml.XmlDsigSHA256Url };
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);

                signedXml.ComputeSignature();

                document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            }
        }

        /// <summary>
        /// True when the document's signature is valid under the container's key. Throws when the
        /// container has no key or the document has no signature.
        /// </summary>
        public static bool VerifySignature(XmlDocument document, String keyContainerName)
        {
            using (RSACryptoServiceProvider key = OpenKey(keyContainerName, true))
            {
                SignedXml signedXml = new SignedXml(document);
                XmlNodeList nodes = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);

                signedXml.LoadXml((XmlElement)nodes[0]);

                return signedXml.CheckSignature(key);
            }
        }

        /// <summary>
        /// Throws a <see cref="CryptographicException"/> when the container has no key.
        /// </summary>
        public static void ExistsSignatureKey(String keyContainerName)
        {
            using (OpenKey(keyContainerName, true))
            {
            }
        }

        public static void AddSignatureKey(String keyContainerName)
        {
            using (OpenKey(keyContainerName, false))
            {
            }
        }

        public static void RemoveSignatureKey(String keyContainerName)
        {
            using (RSACryptoServiceProvider key = OpenKey(keyContainerName, true))
            {
                key.PersistKeyInCsp = false;
                key.Clear();
            }
        }

        private static RSACryptoServiceProvider OpenKey(String keyContainerName, bool existingOnly)
        {
            CspParameters parameters = new CspParameters(ProviderType)
            {
                KeyContainerName = keyContainerName,
                Flags = CspProviderFlags.UseMachineKeyStore
            };

            if (existingOnly)
            {
                parameters.Flags |= CspProviderFlags.UseExistingKey;
            }

            RSACryptoServiceProvider key = new RSACryptoServiceProvider(KeySize, parameters);

            // Reading the key makes the provider create and keep it when the container was empty.
            key.ExportParameters(false);

            return key;
        }
    }
}
