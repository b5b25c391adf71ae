using System;

namespace TELRIVIA.MLV5.Common.Component
{
	/// <summary>
	/// 通信クラスの例外
	/// </summary>
	class CommunicationException : Exception
	{
		/// <summary>
		/// エラーコード
		/// </summary>
		private int errorCodeValue;

		/// <summary>
		/// コンストラクタ１
		/// </summary>
		public CommunicationException()
		{
			// ErrorCode is NO_ERROR unless the fourth constructor supplies one.
			this.ErrorCode = (int)E_CommunicationError.NO_ERROR;
		}
		/// <summary>
		/// コンストラクタ２
		/// </summary>
		/// <param name="message">エラーメッセージ</param>
		public CommunicationException(string message)
			: base(message)
		{
			this.ErrorCode = (int)E_CommunicationError.NO_ERROR;
		}
		/// <summary>
		/// コンストラクタ３
		/// </summary>
		/// <param name="message">エラーメッセージ</param>
		/// <param name="inner">内部例外</param>
		public CommunicationException(string message, Exception inner)
			: base(message)
		{
			// The inner exception is not passed on to the base, so InnerException stays null.
			this.ErrorCode = (int)E_CommunicationError.NO_ERROR;
		}
		/// <summary>
		/// コンストラクタ４
		/// </summary>
		/// <param name="message">エラーメッセージ</param>
		/// <param name="errorCode">エラーコード</param>
		public CommunicationException(string message, int errorCode)
			: base(message)
		{
			this.ErrorCode = errorCode;
		}
		/// <summary>
		/// エラーコード
		/// </summary>
		public int ErrorCode
		{
			get { return errorCodeValue; }
			set { errorCodeValue = value; }
		}
	}
}
