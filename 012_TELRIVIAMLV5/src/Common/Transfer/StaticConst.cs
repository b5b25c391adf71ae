/*
 * Groups fixed values shared by the transfer code: a name string, a license server base address,
 * HTTP status codes expected from several server APIs, and error texts to compare with server
 * responses. Every member is static or const, so nothing has to be created or called before use.
 */
namespace TELRIVIA.MLV5.Common.Transfer
{
	public class StaticConst
	{
		public StaticConst()
		{
		}

		#region 共通
		public static string SOFTWARENAME = "Multi LABELIST V6";		//ソフトウェア名
		public static string SoftwareLicenseServerURL = "https://license.example/mlv6_license/";
		#endregion
		#region 各種サーバレスポンスコード
		/// <summary>
		/// Status codes for the SAS API. The struct has no instance fields and serves only to group
		/// the constants, which are read as SASAPIStatusCode.OK and so on.
		/// </summary>
		public struct SASAPIStatusCode
		{
			public const int OK = 200;                      // ※ 200：リクエストの成功
			public const int Accepted = 202;                // ※ 202：リクエストの受理
			public const int BadRequest = 400;              // ※ 400：リクエストの構文が不正
			public const int PaymentRequired = 402;
			public const int Forbidden = 403;               // ※ 403：認可の失敗
			public const int NotFound = 404;                // ※ 404：リソースが未発見
			public const int Gone = 410;                    // ※ 410：リソースが消失している
			public const int PayloadTooLarge = 413;         // ※ 413：ペイロードが大きすぎる
			public const int InternalServerError = 500;     // ※ 500：サーバ内部でのエラー
			public const int ServiceUnavailable = 503;      // ※ 503：サービス利用が不能
		}
		/// <summary>
		/// Blob codes are split by operation because success differs: an upload succeeds with 201,
		/// while a download or a list request succeeds with 200. A 403 in the upload or download
		/// group means the SAS token did not match.
		/// </summary>
		public struct BlobResponceCode
		{
			public struct Upload
			{
				public const int OK = 201;                     // 201：アップロードの成功
				public const int InvalidSASToken = 403;        // 403：SAS の不一致
			}
			public struct Download
			{
				public const int OK = 200;                      // 200: 通信の成功
				public const int InvalidSASToken = 403;         // 403：SASの不一致
				public const int NotExist = 404;                // 404：存在しない
			}
			public struct GetList
			{
				public const int OK = 200;                      // 200: 通信の成功
				public const int NotExist = 404;                // 404：存在しない
			}
		}
		#endregion
		#region ソフトウェアライセンスAPI(サーバ)のレスポンスコード
		public struct SoftwareLicenseAPIStatusCode
		{
			public const int OK = 200;                      // 200：リクエスト成功
			public const int BadRequest = 400;              // 400：不正なリクエスト
			public const int InternalServerError = 500;     // 500：サーバ内部エラー
		}
        #endregion
        #region エラー
        public struct Error
        {
            public struct Status403
            {
                public const string NoAccount = "error : The account doesn't exist.";               // 認証アカウントが存在しない
                public const string Different = "error : Authenticated\u00A0information\u00A0and\u00A0accessed\u00A0information\u00A0are\u00A0different";     // 認証情報とアクセス情報が異なる
                public const string CLP_E0001 = "CLP-E0001";
                public const string CLP_E0002 = "CLP-E0002";
                public const string CLP_E0003 = "CLP-E0003";
                public const string CLP_E0004 = "CLP-E0004";
            }
        }
        #endregion
    }
}
