/*
 * Holds the result of one transfer request: the method, the target it was sent to, the response
 * text and an error text. Every constructor sets all four fields and uses TransferMethod.Unknown
 * or empty strings for anything not given, so the string properties start non-null unless a caller
 * passes null.
 */
using System;

namespace TELRIVIA.MLV5.Common.Transfer
{
	/// <summary>
	/// 通信レスポンスデータの格納クラス
	/// </summary>
	public class TransferResponse
	{
		private TransferMethod mMethod;
		private string mTarget;
		private string mResponseMessage;
		private string mErrorMessage;
		public TransferResponse()
		{
			mMethod = TransferMethod.Unknown;
			mTarget = string.Empty;
			mResponseMessage = string.Empty;
			mErrorMessage = string.Empty;
		}

		public TransferResponse(TransferMethod method, string target)
		{
			this.mMethod = method;
			this.mTarget = target;
			this.mResponseMessage = string.Empty;
			this.mErrorMessage = string.Empty;
		}
		public TransferResponse(TransferMethod method, string target, string responseMessage)
		{
			this.mMethod = method;
			this.mTarget = target;
			this.mResponseMessage = responseMessage;
			this.mErrorMessage = string.Empty;
		}

		public TransferResponse(TransferMethod method, string target, string responseMessage, string errorMessage)
		{
			this.mMethod = method;
			this.mTarget = target;
			this.mResponseMessage = responseMessage;
			this.mErrorMessage = errorMessage;
		}

		public TransferMethod Method
		{
			get { return mMethod; }
			set { mMethod = value; }
		}

		public string Target
		{
			get { return mTarget; }
			set { mTarget = value; }
		}

		public string ResponseMessage
		{
			get { return mResponseMessage; }
			set
			{
				this.mResponseMessage = value;
				// Only one trailing Environment.NewLine is removed. On Windows "OK\r\n" becomes
				// "OK", and "OK\r\n\r\n" becomes "OK\r\n". The value must not be null, because
				// EndsWith is called on it. The constructors store responseMessage as given,
				// without this trimming.
				if (this.mResponseMessage.EndsWith(Environment.NewLine, StringComparison.Ordinal))
				{
					this.mResponseMessage = this.mResponseMessage.Substring(0, this.mResponseMessage.Length - Environment.NewLine.Length);
				}
			}
		}

		public string ErrorMessage
		{
			get { return mErrorMessage; }
			set { mErrorMessage = value; }
		}
	}
}
