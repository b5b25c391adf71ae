/*
 * Carries two exceptions for a failed module load: the primary one as the standard InnerException,
 * and a second one in NestedException. Both survive serialization and both appear in ToString.
 * GetObjectData writes the second exception under the key "NestedException", and the serialization
 * constructor reads it back under that same key and type, so the two must stay in step.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Telrivia.MultiLabelist
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
		}

		Exception _NestedException;
		public Exception NestedException
		{
			get
			{
				return _NestedException;
			}
			set
			{
				_NestedException = value;
			}
		}

		// The format to use for the exception's text message when
		// a module cannot be loaded.
		const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(Exception));
		}

		public override string ToString()
		{
			string innerString = InnerException == null
				? string.Empty
				: InnerException.ToString();
			string nestedString = NestedException == null
				? string.Empty
				: NestedException.ToString();
			// Fills placeholders 0 to 3 with the runtime type, the message, the primary text and
			// the nested text. A null exception prints as an empty block between its start and end
			// markers, so both blocks always appear.
			return string.Format(
				formatString
				, GetType()
				, Message ?? string.Empty
				, innerString ?? string.Empty
				, nestedString ?? string.Empty
			);
		}
	}
}
