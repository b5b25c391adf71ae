/*
 * Talks to a printer over a Bluetooth RFCOMM socket using raw Winsock calls, and also offers
 * static helpers that search for nearby devices and pair one with a PIN through the Windows
 * Bluetooth API. Open starts Winsock, creates the socket and connects it to the hex address given
 * to the constructor on the Serial Port Profile service; Close releases it, and the destructor
 * calls Close too. Each send path (Output, StatusCheckOutput, GetStatus) first drains pending
 * input with ReceiveBufferClear, then writes with SendData and, when acknowledgement checking is
 * on, reads an ACK/NAK byte or an STX…ETX status frame. RecvData is the single receive routine: it
 * waits with select, reads in chunks and joins them, and with MSG_PEEK it counts buffered bytes
 * for GetInputCount. The socket handle in m_oSocket is the state the instance methods share, and a
 * zero handle makes RecvData fail at once.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace TELRIVIA.MLV5.Common.Component
{
	/// <summary>
	/// Bluetooth通信
	/// </summary>
	class CommunicationBluetooth : Communication
	{
		/// <summary>
		/// Kept exactly as passed to the constructor and parsed as base-16 only when Open connects;
		/// Authenticate parses its own argument the same way.
		/// </summary>
		private string m_nDeviceAddress;
		/// <summary>
		/// SPP(Serial Port Profile)
		/// </summary>
		private const string UUID_SPP = "00001101-0000-1000-8000-00805F9B34FB";

		/// <summary>
		/// 受信バッファサイズ
		/// </summary>
		private const int BT_RECEIVE_BUFFER = 8129;

		/// <summary>
		/// Winsock values for the Bluetooth address family and the RFCOMM protocol; with
		/// SOCK_STREAM they give the stream socket that Open creates.
		/// </summary>
		private const int AF_BTH = 32;
		private const int SOCK_STREAM = 1;
		private const int BTHPROTO_RFCOMM = 3;
		/// <summary>
		/// With this flag recv copies data without removing it from the socket queue, so
		/// GetInputCount can count bytes that a later read still receives; RecvData also stops
		/// after one read when it is set.
		/// </summary>
		internal const int MSG_PEEK = 2;
		private const int SOCKET_OK = 0;
		private const int INVALID_SOCKET = -1;
		private const int SOCKET_ERROR = -1;
		/// <summary>
		/// Returned by RecvData itself when select times out, and mapped by the callers to
		/// RECEIVE_TIME_OUT.
		/// </summary>
		private const int WSAETIMEDOUT = 10060;
		private const int WSANOTINITIALISED = 10093;
		private const int ERROR_SUCCESS = 0;
		private const int WAIT_TIMEOUT = 258;
		private const int ERROR_BAD_ARGUMENTS = 160;
		private const int ERROR_NO_MORE_ITEMS = 259;
		/// <summary>
		/// Authenticate tells this result apart from every other failure of
		/// BluetoothAuthenticateDevice.
		/// </summary>
		private const int ERROR_NOT_AUTHENTICATED = 1244;

		/// <summary>
		/// ソケット
		/// </summary>
		private IntPtr m_oSocket = IntPtr.Zero;

		#region デバイス情報
		/// <summary>
		/// 検索パラメータ
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		struct BLUETOOTH_DEVICE_SEARCH_PARAMS
		{
			/// <summary>
			/// The search API needs this set to the marshaled struct size before the call;
			/// Initialize does that.
			/// </summary>
			internal uint dwSize;
			/// <summary>
			/// Each bool marshals by default as a 4-byte Win32 BOOL, which keeps the layout the
			/// native function expects.
			/// </summary>
			internal bool fReturnAuthenticated;
			internal bool fReturnRemembered;
			internal bool fReturnUnknown;
			internal bool fReturnConnected;
			internal bool fIssueInquiry;
			/// <summary>
			/// Inquiry length in units of 1.28 seconds; SearchDeviceInfos derives it by dividing
			/// its Timeout argument by 1.28.
			/// </summary>
			internal byte cTimeoutMultiplier;
			/// <summary>
			/// Zero lets the search run on all local radios.
			/// </summary>
			internal IntPtr hRadio;

			internal void Initialize()
			{
				// Marshal.SizeOf gives the unmanaged size, counting each bool as four bytes.
				this.dwSize = (uint)Marshal.SizeOf(typeof(BLUETOOTH_DEVICE_SEARCH_PARAMS));
			}
		}

		/// <summary>
		/// デバイス情報
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct BLUETOOTH_DEVICE_INFO
		{
			public uint dwSize;
			/// <summary>
			/// The device address sits in the low 48 bits; EnumerateBluetoothDevices prints it as
			/// 12 hex digits.
			/// </summary>
			public UInt64 Address;
			public uint ulClassofDevice;
			public bool fConnected;
			public bool fRemembered;
			public bool fAuthenticated;
			public SYSTEMTIME stLastSeen;
			public SYSTEMTIME stLastUsed;
			/// <summary>
			/// The name is held inline as 248 UTF-16 characters; the marshaler ends the string at
			/// the first null.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 248)]
			public string szName; // this is the member that receives the device name 

			/// <summary>
			/// Must run before BluetoothFindFirstDevice; the same struct is then reused for
			/// BluetoothFindNextDevice, so dwSize stays set.
			/// </summary>
			public void Initialize()
			{
				// the size is the size of this structure
				this.dwSize = (uint)Marshal.SizeOf(typeof(BLUETOOTH_DEVICE_INFO));
			}
		}


		/// <summary>
		/// 時刻
		/// </summary>
		struct SYSTEMTIME
		{
			/// <summary>
			/// Eight 16-bit fields matching the Win32 SYSTEMTIME layout, so the two timestamps
			/// inside BLUETOOTH_DEVICE_INFO line up.
			/// </summary>
			public UInt16 wYear;
			public UInt16 wMonth;
			public UInt16 wDayOfWeek;
			public UInt16 wDay;
			public UInt16 wHour;
			public UInt16 wMinute;
			public UInt16 wSecond;
			public UInt16 wMiliseconds;
		}
		#endregion

		/// <summary>
		/// デバイス検索
		/// </summary>
		/// <param name="searchParams">入力引数：検索パラメータ</param>
		/// <param name="deviceInfo">出力引数：デバイス情報</param>
		/// <returns></returns>
		[DllImport("irprops.cpl", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
		static extern SafeHandleBluetoothFindDevice BluetoothFindFirstDevice(
			ref BLUETOOTH_DEVICE_SEARCH_PARAMS searchParams, ref BLUETOOTH_DEVICE_INFO deviceInfo);

		/// <summary>
		/// 次のデバイスを検索
		/// </summary>
		/// <param name="find">入力引数：デバイス検索ハンドル</param>
		/// <param name="devinfo">出力引数：デバイス情報</param>
		/// <returns>デバイスの情報</returns>
		[DllImport("irprops.cpl", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
		static extern bool BluetoothFindNextDevice(
			SafeHandle find,
			ref BLUETOOTH_DEVICE_INFO devinfo);

		/// <summary>
		/// デバイス認証実行
		/// </summary>
		/// <param name="hwndParent">入力引数：親ウィンドウnullでOK</param>
		/// <param name="hRadio">入力引数：認証する端末</param>
		/// <param name="pbtdi">入力引数：デバイス情報</param>
		/// <param name="pszPasskey">入力引数：認証PIN</param>
		/// <param name="ulPasskeyLength">入力引数：認証PINの長さ</param>
		/// <returns></returns>
		[DllImport("Irprops.cpl", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int BluetoothAuthenticateDevice(
			IntPtr hwndParent, //owner window
			IntPtr hRadio,
			ref BLUETOOTH_DEVICE_INFO pbtdi,
			string pszPasskey,
			int ulPasskeyLength);

		/// <summary>
		/// デバイス認証削除
		/// </summary>
		/// <param name="Address">入力引数：6バイトのbluetoothアドレスのポインタ　指定した場合認証済みリストから削除する</param>
		/// <returns></returns>
		[DllImport("bthprops.cpl", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto, SetLastError = true)]
		static extern int BluetoothRemoveDevice(ref UInt64 Address);

		/// <summary>
		/// A SafeHandle returned from BluetoothFindFirstDevice means the find handle is closed when
		/// the using block in SearchDeviceInfos ends, even if enumeration throws.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
		sealed class SafeHandleBluetoothFindDevice : SafeHandleZeroOrMinusOneIsInvalid
		{
			/// <summary>
			/// The interop marshaler builds the instance through this private constructor; true
			/// marks the handle as owned, so ReleaseHandle closes it.
			/// </summary>
			private SafeHandleBluetoothFindDevice() : base(true) { }

			[DllImport("irprops.cpl", SetLastError = true, ExactSpelling = true), ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
			static extern bool BluetoothFindDeviceClose(IntPtr hFind);

			protected override bool ReleaseHandle()
			{
				// Called by the runtime once on dispose or finalization; handles of 0 or -1 count
				// as invalid and are not released.
				return BluetoothFindDeviceClose(base.handle);
			}
		}

		#region Socket
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="wVersionRequested">入力引数：バージョン番号を指定</param>
		/// <param name="lpWSAData">出力引数：ソケットデータ</param>
		/// <returns>0:成功、0以外:エラー</returns>
		[DllImport("wsock32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		internal static extern int WSAStartup(short wVersionRequested, out WSAData lpWSAData);

		/// <summary>
		/// 解放
		/// </summary>
		/// <returns>0:成功、0以外:エラー</returns>
		[DllImport("wsock32.dll", SetLastError = true)]
		internal static extern int WSACleanup();

		/// <summary>
		/// ソケットオブジェクト作成
		/// </summary>
		/// <param name="af">入力引数：アドレスファミリを定義する値を指定</param>
		/// <param name="type">入力引数：新しいソケットの型を記述する値を指定</param>
		/// <param name="protocol">入力引数：Addressファミリのソケットで使用</param>
		/// <returns>0:成功、0以外:エラー</returns>
		[DllImport("wsock32.dll", SetLastError = true)]
		internal static extern IntPtr socket(int af, int type, int protocol);

		/// <summary>
		/// Pack = 1 gives a 30-byte layout (2 + 8 + 16 + 4), the length Open passes to connect.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal struct SOCKADDR_BTH
		{
			public Int16 addressFamily;
			public UInt64 btAddr;
			/// <summary>
			/// With a service class GUID and port 0, the Bluetooth stack looks up the RFCOMM
			/// channel for that service instead of using a fixed channel.
			/// </summary>
			public Guid serviceClassId;
			public UInt32 port;
		}

		/// <summary>
		/// 接続
		/// </summary>
		/// <param name="socket">入力引数：未接続のソケットを識別する記述子</param>
		/// <param name="name">入力引数：接続先ソケットのアドレス - SOCKADDR型</param>
		/// <param name="namelen">入力引数：name バッファーの長さ</param>
		/// <returns>0:成功、0以外:エラー</returns>
		[DllImport("wsock32.dll", SetLastError = true)]
		internal static extern int connect(IntPtr socket, ref SOCKADDR_BTH addr, int addrlen);

		/// <summary>
		/// データ送信
		/// </summary>
		/// <param name="s">入力引数：ソケット ハンドル</param>
		/// <param name="buffer">入力引数：送信データのメモリ アドレス</param>
		/// <param name="len">入力引数：送信データ サイズ</param>
		/// <param name="flags">入力引数：完全でない関数呼出を指定するオプション</param>
		/// <returns>0:成功、0以外:エラー</returns>
		[DllImport("ws2_32.dll", SetLastError = true)]
		internal static unsafe extern int send(IntPtr socket, byte* buffer, int len, int flags);

		/// <summary>
		/// データ受信
		/// </summary>
		/// <param name="s">入力引数：ソケットのデータを受信する</param>
		/// <param name="buffer">出力引数:取得したデータを保存するポインタ</param>
		/// <param name="dwBufferCount">入力引数:buf が指すバッファーの長さ (バイト単位)</param>
		/// <param name="Flags">入力引数:要求された操作を実行</param>
		/// <returns>0:成功、0以外:エラー</returns>
		[DllImport("ws2_32.dll", SetLastError = true)]
		internal static unsafe extern int recv(IntPtr socket, [Out] byte* buffer, uint dwBufferCount, uint Flags);

		/// <summary>
		/// Mirrors the Winsock timeval; all-zero fields make select return at once instead of
		/// waiting.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal class TimeValue
		{
			public int Seconds;
			public int Microseconds;
		}

		/// <summary>
		/// Mirrors the Winsock fd_set (a count plus 64 handle slots); the layout must match for
		/// select and __WSAFDIsSet.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class fd_set
		{
			public uint fd_count;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
			public IntPtr[] fd_array;

			public fd_set()
			{
				// The array must hold exactly 64 entries for the ByValArray marshaling to produce
				// the full native size.
				this.fd_array = new IntPtr[64];
			}

			public void FD_ZERO()
			{
				// Only the count is reset; entries beyond it are ignored by the native side.
				this.fd_count = 0;
			}

			public void FD_SET(IntPtr fd)
			{
				// Adds the handle only if absent: with {A} in the set, FD_SET(A) leaves the count
				// at 1, while FD_SET(B) stores B at index 1 and makes the count 2.
				UInt32 i = 0;
				for (; i < this.fd_count; i++)
				{
					if (this.fd_array[i] == fd)
					{
						break;
					}
				}
				if (i == this.fd_count)
				{
					this.fd_array[i] = fd;
					this.fd_count++;
				}
			}

			public void FD_CLR(IntPtr fd)
			{
				// Removing an entry shifts the later ones down one place, so the first fd_count
				// slots stay contiguous.
				for (int i = 0; i < this.fd_count; i++)
				{
					if (this.fd_array[i] == fd)
					{
						for (; i < (this.fd_count - 1); i++)
						{
							this.fd_array[i] = this.fd_array[i + 1];
						}
						this.fd_count--;
						break;
					}
				}
			}

			[DllImport("Ws2_32.dll")]
			private static extern Int32 __WSAFDIsSet(IntPtr fd, fd_set set);

			public bool FD_ISSET(IntPtr fd)
			{
				// __WSAFDIsSet is the Winsock helper behind the FD_ISSET macro; it returns nonzero
				// when the handle is in the set.
				return __WSAFDIsSet(fd, this) != 0;
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal struct WSAData
		{
			/// <summary>
			/// Output buffer for WSAStartup; the layout follows WSADATA, and its contents are not
			/// read afterwards.
			/// </summary>
			public Int16 wVersion;
			public Int16 wHighVersion;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256 + 1)]
			public string szDescription;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128 + 1)]
			public string szSystemStatus;
			public Int16 iMaxSockets;
			public Int16 iMaxUdpDg;
			public Int32 lpVendorInfo;
		}

		/// <summary>
		/// ソケット待機
		/// </summary>
		/// <param name="nfds">全ソケットポインタの中の最大値を指定</param>
		/// <param name="readFDs">入力引数:読み取り可能なソケットポインタのリスト</param>
		/// <param name="writeFDs">入力引数:書き込み対応のソケットポインタのリスト</param>
		/// <param name="exceptFDs">入力引数:異常条件エラーを待機するソケットポインタのリスト</param>
		/// <param name="timeout">入力引数:タイムアウト時間</param>
		/// <returns>-1:エラー 0:タイムアウト</returns>
		[DllImport("ws2_32.dll", SetLastError = true)]
		internal static extern Int32 select(int nfds, fd_set readFDs, fd_set writeFDs, fd_set exceptFDs, TimeValue timeout);

		/// <summary>
		/// ソケットを閉じる
		/// </summary>
		/// <param name="s">入力引数：socket を識別する記述子</param>
		/// <returns>0:成功、0以外:エラー</returns>
		[DllImport("wsock32.dll", SetLastError = true)]
		internal static extern int closesocket(IntPtr socket);
		#endregion

		/// <summary>
		/// 通信ポートクラスのコンストラクタ
		/// </summary>
		/// <param name="sDeviceAddress">入力引数：bluetoothアドレス文字列</param>
		public CommunicationBluetooth(string sDeviceAddress)
		{
			// No parsing happens here, so a malformed address only surfaces when Open runs.
			this.m_nDeviceAddress = sDeviceAddress;
		}

		#region デストラクタ
		/// <summary>
		/// デストラクタ
		/// </summary>
		~CommunicationBluetooth()
		{
			// Close clears the handle, so after an explicit Close this call finds a zero handle
			// and returns without touching the socket.
			this.Close();
		}
		#endregion

		/// <summary>
		///  bluetoothアドレス文字列
		/// </summary>
		public string DeviceAddress
		{
			get
			{
				return this.m_nDeviceAddress;
			}
		}

		#region 静的メソッド
		/// <summary>
		/// デバイス一覧取得
		/// デバイス一覧取得
		/// </summary>
		/// <param name="Timeout">入力引数：検索タイムアウト</param>
		/// <returns></returns>
		public static object EnumerateBluetoothDevices(int Timeout)
		{
			int nError = 0;

			// The search error code is discarded, so a failed search gives the same empty result
			// as finding no devices; address 0 requests every device.
			List<BLUETOOTH_DEVICE_INFO> deviceInfos = CommunicationBluetooth.SearchDeviceInfos(Timeout, 0, out nError);

			// One row per device, with columns address, name and authenticated flag; an empty
			// search yields a 0 x 3 array.
			object[,] array = new object[deviceInfos.Count, 3];

			for (int i = 0; i < deviceInfos.Count; i++)
			{
				// "x12" gives lowercase hex padded to 12 digits, e.g. 0xABC becomes
				// "000000000abc", a form that Open and Authenticate can parse back.
				array[i, 0] = deviceInfos[i].Address.ToString("x12");
				array[i, 1] = deviceInfos[i].szName;
				// bool.ToString yields "True" or "False".
				array[i, 2] = deviceInfos[i].fAuthenticated.ToString();
			}

			return array;
		}

		/// <summary>
		/// デバイス認証実行
		/// </summary>
		/// <param name="nAddress">入力引数：アドレス文字列</param>
		/// <param name="sPinCode">入力引数：PinCode</param>
		/// <returns></returns>
		public static int Authenticate(string sDeviceAddress, string sPinCode, int nTimeOut)
		{
			// Stays 0 unless a later check assigns an error code; the checks run in order and the
			// first failure returns.
			int nReturn = 0;
			UInt64 nAddress = 0;
			try
			{
				// 接続先bluetoothアドレスを16進数文字列から数値へ変換
				nAddress = Convert.ToUInt64(sDeviceAddress, 16);
			}
			catch
			{
				// A string that is not valid hex ends here, before any Bluetooth call.
				return (int)E_BLUETOOTHRESULT.ADDRESS_INVALID;
			}
			// The result of BluetoothRemoveDevice is not checked, so a failed removal does not
			// stop the search that follows.
			try
			{
				// 引数のアドレスと一致すれば認証済みリストから削除
				// 到達距離外で認証削除を行うとエラー
				CommunicationBluetooth.BluetoothRemoveDevice(ref nAddress);

				// デバイス検索
				int nError = 0;
				// With a specific address the list holds at most the matching device; an exception
				// inside the search empties it but leaves nError at 0, which ends up as
				// ADDRESS_INVALID.
				List<BLUETOOTH_DEVICE_INFO> deviceInfos = CommunicationBluetooth.SearchDeviceInfos(nTimeOut, nAddress, out nError);

				// 戻り値判断
				if (nError == 0)
				{
					if (deviceInfos.Count == 0)
					{
						// デバイス見つからない
						return (int)E_BLUETOOTHRESULT.ADDRESS_INVALID;
					}
				}
				else
				{
					// 検索エラー
					return (int)E_BLUETOOTHRESULT.SEARCH_ERROR;
				}

				// 検索デバイス情報を取得
				BLUETOOTH_DEVICE_INFO info = deviceInfos[0];
				// デバイス認証実行
				// 戻り値定数:ERROR_SUCCESS
				int nAuthError = CommunicationBluetooth.BluetoothAuthenticateDevice(
					IntPtr.Zero,				//親ウィンドウハンドル
					IntPtr.Zero,				//デバイス端末ハンドル
					ref info,					//デバイス情報
					sPinCode,					//認証PIN
					sPinCode.Length);			//認証PIN用文字列の長さ

				// ERROR_NOT_AUTHENTICATED maps to NOT_AUTHENTICATE; every other nonzero code maps
				// to PINCODE_ERROR.
				if (nAuthError != ERROR_SUCCESS)
				{
					// デバイスに接続できない
					if (nAuthError == ERROR_NOT_AUTHENTICATED)
					{
						// デバイスは認証されていない
						nReturn = (int)E_BLUETOOTHRESULT.NOT_AUTHENTICATE;
					}
					else
					{
						// 認証PINエラー
						nReturn = (int)E_BLUETOOTHRESULT.PINCODE_ERROR;
					}
				}
			}
			catch
			{
				//その他エラー
				nReturn = (int)E_BLUETOOTHRESULT.PINCODE_ERROR;
			}

			// Exceptions after parsing, such as a null PIN throwing at sPinCode.Length, also come
			// out as PINCODE_ERROR.
			return nReturn;
		}
		#endregion

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			//
			// ソケット初期化
			//
			try
			{
				WSAData wsd;
				// 0x02 requests Winsock version 2.0: the low byte is the major version and the
				// high byte the minor.
				int nRet = CommunicationBluetooth.WSAStartup(0x02, out wsd);
				if (nRet != (int)SocketError.Success)
				{
					// Any nonzero startup code is replaced by NotInitialized; the catch below
					// wraps it as BEFORE_CONNECT.
					throw new SocketException((int)SocketError.NotInitialized);
				}
				this.m_oSocket = CommunicationBluetooth.socket(AF_BTH, SOCK_STREAM, BTHPROTO_RFCOMM);
				// socket returns INVALID_SOCKET (-1) on failure, which equals
				// SocketError.SocketError after the int cast.
				if ((int)m_oSocket == (int)SocketError.SocketError)
				{
					throw new SocketException(Marshal.GetLastWin32Error());
				}
			}
			catch (Exception ef)
			{
				// The socket is closed before the error is rethrown, so a failed Open leaves
				// m_oSocket at zero.
				this.Close();
				throw new CommunicationException(ef.Message, (int)E_CommunicationError.BEFORE_CONNECT);
			}
			//
			// ソケットを指定のアドレスに紐付け
			//
			try
			{
				// 接続先bluetoothアドレスを16進数文字列から数値へ変換
				UInt64 nAddress = Convert.ToUInt64(this.DeviceAddress, 16);

				// The target is the device address plus the SPP service class; port 0 leaves
				// channel selection to the stack.
				SOCKADDR_BTH sockAddr = new SOCKADDR_BTH();
				sockAddr.addressFamily = 32; // AF_BTH (System.Net.Sockets.AddressFamily has no Bluetooth member)
				sockAddr.btAddr = nAddress;
				sockAddr.serviceClassId = new Guid(UUID_SPP);
				sockAddr.port = 0;

				// 30 bytes under Pack = 1.
				int size = Marshal.SizeOf(sockAddr);
				// connect blocks until the link is up or fails; on failure the Winsock error
				// number becomes the SocketException.
				if (CommunicationBluetooth.connect(this.m_oSocket, ref sockAddr, size) == (int)SocketError.SocketError)
				{
					throw new SocketException(Marshal.GetLastWin32Error());
				}
			}
			catch (SocketException ef)
			{
				// Every catch closes first and keeps the message; only the code differs:
				// ArgumentException gives PARAMETER, IOException gives CREATE_TRANSPORT, and
				// everything else gives BEFORE_CONNECT, including FormatException or
				// OverflowException from a bad hex address.
				this.Close();
				throw new CommunicationException(ef.Message, (int)E_CommunicationError.BEFORE_CONNECT);
			}
			catch (ArgumentException efa)
			{
				this.Close();
				throw new CommunicationException(efa.Message, (int)E_CommunicationError.PARAMETER);
			}
			catch (IOException efio)
			{
				this.Close();
				throw new CommunicationException(efio.Message, (int)E_CommunicationError.CREATE_TRANSPORT);
			}
			catch (InvalidOperationException efin)
			{
				this.Close();
				throw new CommunicationException(efin.Message, (int)E_CommunicationError.BEFORE_CONNECT);
			}
			catch (Exception ex)
			{
				this.Close();
				throw new CommunicationException(ex.Message, (int)E_CommunicationError.BEFORE_CONNECT);
			}
		}
		/// <summary>
		/// 閉じる
		/// </summary>
		/// <returns>True:</returns>
		public override bool Close()
		{
			// The field is cleared even when closesocket fails, so the same handle is never closed
			// twice.
			bool bReturn = Close(this.m_oSocket, this.DeviceAddress);
			this.m_oSocket = IntPtr.Zero;
			return bReturn;
		}
		/// <summary>
		/// データ送信
		/// </summary>
		/// <param name="byteArray">入力引数：送信データ配列</param>
		/// <param name="ackCount">ACKチェックが必要な場合の回数</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		public override int Output(byte[] byteArray, int ackCount)
		{
			int returnValue = (int)E_CommunicationError.NO_ERROR;

			try
			{
				// ACK/NAK判定用の受信用データを初期化する
				returnValue = this.ReceiveBufferClear();
				if (returnValue != (int)E_CommunicationError.NO_ERROR)
				{
					return returnValue;
				}

				// データ送信
				returnValue = this.SendData(byteArray);

				if (returnValue != (int)E_CommunicationError.NO_ERROR)
				{
					// SendData returns a Win32 error number; 10060 (SocketError.TimedOut) maps to
					// TIME_OUT and any other failure to SEND_DATA.
					if (returnValue == (int)SocketError.TimedOut)
					{
						return (int)E_CommunicationError.TIME_OUT;
					}
					return (int)E_CommunicationError.SEND_DATA;
				}
			}
			catch (Exception)
			{
				// A null byteArray, for example, throws inside SendData and is reported here as
				// SEND_DATA.
				return (int)E_CommunicationError.SEND_DATA;
			}
			// ACK/NAKチェックを行うが、対応しないモデルもあるため、切替可能にしておく
			if (this.OutputAckCheck && (0 < ackCount))
			{
				// ACK回数分ループ
				for (int i = 0; i < ackCount; ++i)
				{
					// ACK/NAKチェック
					do
					{
						// Repeats while StatusOfOutput returns a code outside the listed set,
						// which in this class is BAD_DATA, so bytes other than ACK or NAK are read
						// and dropped one at a time; each ACK uses one pass of the for loop, so an
						// ackCount of 2 needs two ACK bytes.
						returnValue = this.StatusOfOutput();
					} while (returnValue != (int)E_CommunicationError.NO_ERROR && returnValue != (int)E_CommunicationError.NAK &&
						returnValue != (int)E_CommunicationError.RECEIVE_TIME_OUT && returnValue != (int)E_CommunicationError.RECEIVE &&
						returnValue != (int)E_CommunicationError.BEFORE_CONNECT && returnValue != (int)E_CommunicationError.NO_DATA);

					// The first NAK, timeout, receive error or missing data ends the whole call,
					// and any remaining ACKs are left unread.
					if (returnValue == (int)E_CommunicationError.NAK)
					{
						return (int)E_CommunicationError.NAK;
					}
					if (returnValue == (int)E_CommunicationError.RECEIVE_TIME_OUT)
					{
						return (int)E_CommunicationError.RECEIVE_TIME_OUT;
					}
					if (returnValue == (int)E_CommunicationError.RECEIVE)
					{
						return (int)E_CommunicationError.RECEIVE;
					}
					if (returnValue == (int)E_CommunicationError.NO_DATA)
					{
						return (int)E_CommunicationError.NO_DATA;
					}
				}
			}
			// After all ACKs this is NO_ERROR; without ACK checking it is the send result.
			return returnValue;
		}
		/// <summary>
		/// ビジー状態の確認
		/// </summary>
		/// <param name="byteArray">入力引数：送信データ配列</param>
		/// <param name="status">出力引数：ステータス</param>
		/// <param name="ackCount">ACKチェックが必要な場合の回数</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount)
		{
			int returnValue = (int)E_CommunicationError.NO_ERROR;

			// ステータスチェック
			returnValue = this.GetStatus(out status);
			// A full ENQ status exchange runs before the payload goes out; any failure returns
			// early and the payload is never sent.
			if (returnValue != (int)E_CommunicationError.NO_ERROR)
			{
				return returnValue;
			}
			// ビジー判断
			returnValue = this.CheckStatus(status[(int)ReceiveStatus.POSITION_PRTSTS]);
			// A result other than NO_ERROR from CheckStatus on the printer status byte also
			// returns before the payload is sent.
			if (returnValue != (int)E_CommunicationError.NO_ERROR)
			{
				return returnValue;
			}

			try
			{
				// ACK/NAK判定用の受信用データを初期化する
				returnValue = this.ReceiveBufferClear();
				if (returnValue != (int)E_CommunicationError.NO_ERROR)
				{
					return returnValue;
				}

				// データ送信
				returnValue = this.SendData(byteArray);

			}
			catch (Exception)
			{
				// A null payload, for example, ends up here.
				return (int)E_CommunicationError.SEND_DATA;
			}

			// ACK/NAKチェックを行うが、対応しないモデルもあるため、切替可能にしておく
			if (this.OutputAckCheck)
			{
				// A single ACK/NAK byte is read no matter what ackCount is; without the check, the
				// raw SendData result (a Win32 error number on failure) is returned.
				returnValue = this.StatusOfOutput();
			}
			return returnValue;
		}
		/// <summary>
		/// ステータス取得
		/// </summary>
		/// <param name="status">出力引数：ステータス</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		public override int GetStatus(out byte[] status)
		{
			int returnValue = (int)E_CommunicationError.NO_ERROR;

			byte[] byteArray = new Byte[1];
			// The single ENQ byte asks the printer for its status frame.
			byteArray[0] = (byte)Command.ENQ;
			// status starts empty so callers always get an array; the send-failure paths replace
			// it with a one-byte array.
			status = new byte[0];

			try
			{
				// ACK/NAK判定用の受信用データを初期化する
				returnValue = this.ReceiveBufferClear();
				if (returnValue != (int)E_CommunicationError.NO_ERROR)
				{
					return returnValue;
				}

				// データ送信
				returnValue = this.SendData(byteArray);

				if (returnValue != (int)E_CommunicationError.NO_ERROR)
				{
					if (returnValue == (int)SocketError.TimedOut)
					{
						status = new byte[1];
						return (int)E_CommunicationError.TIME_OUT;
					}
					status = new byte[1];
					return (int)E_CommunicationError.SEND_DATA;
				}
			}
			catch (Exception)
			{
				status = new byte[1];
				return (int)E_CommunicationError.SEND_DATA;
			}

			// プリンタからの応答待ち
			returnValue = this.StatusOfGetStatus(out status);

			// status holds the frame payload only when StatusOfGetStatus found a frame of the
			// expected length.
			return returnValue;
		}
		/// <summary>
		/// 受信
		/// </summary>
		/// <param name="length">入力引数：受信サイズ　0は受信バッファ数</param>
		/// <returns>受信データ</returns>
		public override byte[] GetInputData(int length)
		{
			byte[] status = null;

			// Peeks without consuming, so the count is capped at one BT_RECEIVE_BUFFER chunk.
			int count = this.GetInputCount();
			if (count < 1)
			{
				status = new byte[0];
				return status;
			}

			// Length 0 means read everything buffered; otherwise the read is capped at what is
			// buffered, so a request for 100 with 40 queued reads 40.
			int iLength = length;
			if (iLength == 0)
			{
				iLength = count;
			}
			else
			{
				if (count < iLength)
				{
					iLength = count;
				}
			}

			// The read uses a zero timeout, so select only polls; an error or a null result yields
			// an empty array.
			if (this.RecvData(iLength, ref status, 0, 0) != (int)E_CommunicationError.NO_ERROR || status == null)
			{
				status = new byte[0];
			}

			return status;
		}
		/// <summary>
		/// 受信バッファ数
		/// </summary>
		/// <returns>受信バッファ数</returns>
		public override int GetInputCount()
		{
			int count = 0;
			byte[] recvdata = null;

			// ソケットオブジェクトから受信バッファ数を取得
			if (this.RecvData(null, ref recvdata, 0, MSG_PEEK) == (int)E_CommunicationError.NO_ERROR)
			{
				// A peek stops after one recv, so the count is at most 8129; with nothing queued,
				// select times out at once and the count stays 0.
				count = recvdata.Length;
			}

			return count;
		}

		#region 内部処理メソッド
		/// <summary>
		/// ソケットを閉じる
		/// </summary>
		/// <param name="oSocket">入力引数：ソケット</param>
		/// <param name="sDeviceAddress">入力引数：bluetoothアドレス文字列</param>
		/// <returns></returns>
		private static bool Close(IntPtr oSocket, string sDeviceAddress)
		{
			bool bReturn = false;

			try
			{
				if (oSocket == IntPtr.Zero)
				{
					// A zero handle means nothing is open, so this counts as success.
					return true;
				}
				// ソケットを閉じる
				if (CommunicationBluetooth.closesocket(oSocket) == 0)
				{
					// ソケットWSAの解放
					CommunicationBluetooth.WSACleanup();
					// WSACleanup runs only after a successful closesocket, pairing it with the
					// WSAStartup in Open.
					bReturn = true;
				}
				else
				{
					// The error number is read and discarded; the method returns false.
					Marshal.GetLastWin32Error();
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				oSocket = IntPtr.Zero;
			}
			return bReturn;
		}
		/// <summary>
		/// デバイス検索
		/// </summary>
		/// <param name="Timeout">入力引数：検索タイムアウト</param>
		/// <param name="nSearchAddress">入力引数：検索アドレス(数値) 0の場合は全て検索結果とする</param>
		/// <param name="nError">出力引数：エラー無し=0 エラー有り≠0</param>
		/// <returns></returns>
		private static List<BLUETOOTH_DEVICE_INFO> SearchDeviceInfos(int Timeout, UInt64 nSearchAddress, out int nError)
		{
			nError = 0;
			List<BLUETOOTH_DEVICE_INFO> devices = new List<BLUETOOTH_DEVICE_INFO>();
			// A zero timeout is rejected with ERROR_BAD_ARGUMENTS before any native call.
			if (Timeout == 0)
			{
				nError = ERROR_BAD_ARGUMENTS;
				return devices;
			}
			try
			{
				// タイムアウト値をチェック
				byte cTimeoutMultiplier;
				// Timeout 10 gives 7.8125, which rounds to 8; results outside 0 to 255 fail
				// byte.TryParse and leave the multiplier at 0.
				double cTimeout = (Timeout / 1.28);
				cTimeout = Math.Round(cTimeout);

				byte.TryParse(cTimeout.ToString(), out cTimeoutMultiplier);

				// 検索デバイスパラメータ初期化
				BLUETOOTH_DEVICE_SEARCH_PARAMS deviceSearchParams = new BLUETOOTH_DEVICE_SEARCH_PARAMS();
				deviceSearchParams.Initialize();
				deviceSearchParams.fReturnAuthenticated = true;  // 認証された/されていないデバイスを含める
				deviceSearchParams.fReturnRemembered = true;
				deviceSearchParams.fReturnUnknown = true;
				deviceSearchParams.fReturnConnected = true;
				// Issuing an inquiry makes BluetoothFindFirstDevice wait for the radio scan set by
				// cTimeoutMultiplier.
				deviceSearchParams.fIssueInquiry = true;         // 新しく問い合わせを行う
				deviceSearchParams.cTimeoutMultiplier = cTimeoutMultiplier;   // 中途取消機構タイムアウト
				deviceSearchParams.hRadio = IntPtr.Zero;

				// 検索デバイス情報初期化
				BLUETOOTH_DEVICE_INFO deviceInfo = new BLUETOOTH_DEVICE_INFO();
				deviceInfo.Initialize();

				// 最初のデバイスで検索ハンドル作成
				using (SafeHandleBluetoothFindDevice device = CommunicationBluetooth.BluetoothFindFirstDevice(ref deviceSearchParams, ref deviceInfo))
				{
					// 検索ハンドルチェック
					if (device.IsInvalid)
					{
						// エラーコード
						nError = Marshal.GetLastWin32Error();
						// The error comes from the native last-error value; with no devices at all
						// the API returns an invalid handle, so Authenticate reports SEARCH_ERROR
						// in that case.
						return devices;
					}
					// The first device is handled before BluetoothFindNextDevice is called; Add
					// copies the struct, so reusing deviceInfo does not alter stored entries.
					do
					{
						// 検索結果全てを返す場合一覧に追加
						if (nSearchAddress == 0)
						{
							devices.Add(deviceInfo);
						}
						// 特定のアドレスを検索時
						if (deviceInfo.Address == nSearchAddress)
						{
							// For a specific address the search stops at the first match.
							devices.Add(deviceInfo);
							break;
						}
					} while (CommunicationBluetooth.BluetoothFindNextDevice(device, ref deviceInfo));
				}
			}
			catch
			{
				// Any exception empties the list but leaves nError at 0.
				devices.Clear();
			}
			return devices;
		}

		/// <summary>
		/// データ送信
		/// </summary>
		/// <param name="sendData">入力引数：送信データ配列</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		private unsafe int SendData(byte[] sendData)
		{
			int nReturn = (int)E_CommunicationError.NO_ERROR;
			// fixed pins the array so native send reads from a stable address.
			fixed (byte* p = sendData)
			{
				// Only SOCKET_ERROR is treated as failure; the Win32 error number is returned as
				// is.
				if (CommunicationBluetooth.send(m_oSocket, p, sendData.Length, 0) == (int)SocketError.SocketError)
				{
					nReturn = Marshal.GetLastWin32Error();
				}
			}
			return nReturn;
		}
		/// <summary>
		/// データ受信
		/// </summary>
		/// <param name="nRequestedReceiveSize">入力引数：要求受信サイズ nullは指定なし</param>
		/// <param name="recvData">出力引数：受信データ</param>
		/// <param name="nTimeOut">入力引数：タイムアウト(ミリ秒)</param>
		/// <param name="nFlags">入力引数：受信フラグ</param>
		/// <returns>-1:ソケットが無効で独自エラー その他はOSのエラーコード</returns>
		private unsafe int RecvData(int? nRequestedReceiveSize, ref byte[] recvData, long nTimeOut, uint nFlags)
		{
			int nReturn = (int)SocketError.SocketError;

			// -1 is returned without touching recvData, so a caller's null array stays null.
			if (this.m_oSocket == IntPtr.Zero)
			{
				return nReturn;
			}

			// データ待機監視に追加
			fd_set readFD = new fd_set(); // 読み取り待ちソケットセット
			readFD.FD_ZERO();
			// The set holds only this socket, so select reports on it alone.
			readFD.FD_SET(m_oSocket);     // 待ち受けセットに対象を追加

			// タイムアウト時間を指定
			TimeValue timeout = new TimeValue();
			// Milliseconds become a timeval: 2500 gives 2 seconds and 500000 microseconds; 0 or a
			// negative value leaves both zero and select only polls.
			if (nTimeOut > 0)
			{
				timeout.Seconds = (int)nTimeOut / 1000;    // ミリ秒からsecに変換
				timeout.Microseconds = (int)(nTimeOut % 1000) * 1000; // ミリ秒からus秒に変換
			}

			// 受信後のデータ
			int lRecvByte = 0;
			// Chunks are kept separately and joined after the loop.
			List<byte[]> recv_data = new List<byte[]>();

			// プリンタからのデータ待ち受けループ
			int result = (int)SocketError.Success;

			//今回受信サイズ初期化
			int nonceReceiveSize = BT_RECEIVE_BUFFER;
			// 要求受信サイズを超えていない場合
			if (nRequestedReceiveSize != null)
			{
				if (nonceReceiveSize > BT_RECEIVE_BUFFER)
				{
					nonceReceiveSize = BT_RECEIVE_BUFFER;
				}
				else
				{
					nonceReceiveSize = (int)nRequestedReceiveSize;
				}
			}

			// One buffer is reused for every recv, and each result is copied out; when a size is
			// requested the buffer takes that size, otherwise 8129 bytes.
			byte[] data1 = new byte[nonceReceiveSize];
			while (true)
			{
				//
				// 受信待ち
				//
				result = CommunicationBluetooth.select(0, readFD, null, null, timeout);
				if (result == (int)SocketError.SocketError)
				{
					nReturn = Marshal.GetLastWin32Error();
					break;
				}
				if (result == 0)
				{
					// 終端文字未検出でタイムアウト
					nReturn = WSAETIMEDOUT;
					break;
				}
				if (readFD.FD_ISSET(this.m_oSocket))
				{
					// 受信データが存在する
					int size = 0;
					//今回受信サイズ初期化
					uint nCurrentSolRecvSize = (uint)nonceReceiveSize;
					// 要求受信サイズを超えていない場合
					if (nRequestedReceiveSize != null)
					{
						//残り受信サイズを超えていない場合
						if ((nonceReceiveSize + lRecvByte) <= nRequestedReceiveSize)
						{
							nCurrentSolRecvSize = (uint)nonceReceiveSize;
						}
						else
						{
							// Caps the read so the total never goes past the requested size.
							nCurrentSolRecvSize = (uint)((int)nRequestedReceiveSize - lRecvByte);
						}
					}

					//今回受信データ要求
					fixed (byte* pData = data1)
					{
						size = CommunicationBluetooth.recv(this.m_oSocket, pData, nCurrentSolRecvSize, nFlags);
						// SOCKET_ERROR becomes the Win32 error number; a size of 0 means the peer
						// closed the connection, and the loop ends with what has already been
						// collected.
						nReturn = (size == SOCKET_ERROR) ? Marshal.GetLastWin32Error() : (int)SocketError.Success;
					}

					if (nReturn != (int)SocketError.Success || size <= 0)
					{
						break; // 時間切れもしくは受信エラー
					}
					byte[] recvdata = new byte[size];
					Array.Copy(data1, recvdata, size);
					recv_data.Add(recvdata);

					lRecvByte += size;

					// ここでループを抜けなければ以下の処理が繰り返される
					// 送受信中のサイズと、受信バッファが等しくなるケースが存在し、select待ちとなるため回避処理
					// ex. 最大送信サイズ：1200　最大受信サイズ：1200 で 1200送受信し
					//     3回目の受信ループでselect待ちになり、以下判定で抜ける
					if (size < nCurrentSolRecvSize || (nFlags & MSG_PEEK) != 0)
					{
						break;
					}

					// ペイロードが送られてくる前に実行している可能性を考慮
					// 受信待ちのデータが残っているか確認する
					TimeValue added_timeout = new TimeValue();
					// A zero-timeout poll checks whether more data has already arrived before
					// another read is tried.
					result = CommunicationBluetooth.select(0, readFD, null, null, added_timeout);
					if (result == (int)SocketError.SocketError)
					{
						nReturn = Marshal.GetLastWin32Error();
						break;
					}
					// With no requested size the comparison is false, so reading goes on for as
					// long as full chunks keep arriving.
					if (result == 0 || nRequestedReceiveSize <= lRecvByte)
					{
						break;
					}
				}
			}

			// Filled even after an error, so partial data comes back with the error code; chunks
			// of 8129 and 300 give 8429 bytes.
			recvData = new byte[lRecvByte];
			if (lRecvByte > 0)
			{
				int nCopyStart = 0;
				foreach (byte[] data in recv_data)
				{
					Array.Copy(data, 0, recvData, nCopyStart, data.Length);
					nCopyStart += data.Length;
				}
			}

			return nReturn;
		}
		/// <summary>
		/// ACK/NAKのステータス取得
		/// </summary>
		/// <returns>ACK/NAK</returns>
		private int StatusOfOutput()
		{
			byte[] status = null;
			int returnValue = (int)E_CommunicationError.NO_ERROR;

			int length = 0;
			try
			{
				// プリンタからの応答を受信
				int nRet = this.RecvData(1, ref status, this.TimeOut, 0);
				if (nRet != (int)E_CommunicationError.NO_ERROR)
				{
					if (nRet == WSAETIMEDOUT)
					{
						return (int)E_CommunicationError.RECEIVE_TIME_OUT;
					}
					return (int)E_CommunicationError.RECEIVE;
				}
				length = status.Length;
			}
			catch (Exception)
			{
				return (int)E_CommunicationError.RECEIVE;
			}

			if (length == 0)
			{ // 命令正常受信なし
				// An empty read means the peer closed the connection before replying.
				returnValue = (int)E_CommunicationError.NO_DATA;
			}
			else if (status[0] == ((byte)Command.ACK))
			{
				returnValue = (int)E_CommunicationError.NO_ERROR;
			}
			else if (status[0] == ((byte)Command.NAK))
			{
				returnValue = (int)E_CommunicationError.NAK;
			}
			else
			{   // 異常データ
				// BAD_DATA makes the wait loop in Output discard this byte and read the next.
				returnValue = (int)E_CommunicationError.BAD_DATA;
			}
			return returnValue;
		}
		/// <summary>
		/// 取得したステータスの判定
		/// </summary>
		/// <param name="status">出力引数:受信したステータス</param>
		/// <returns>0:正常終了、0以外:エラー</returns>
		private int StatusOfGetStatus(out byte[] status)
		{
			int returnValue = (int)E_CommunicationError.NO_ERROR;

			// 状態受取データ生成
			if (this.Protocol == default(Communication.Protocols))
			{   // 非常駐レスポンスモードの場合
				// The default protocol expects a 9-byte payload and any other protocol 25 bytes.
				status = new byte[9];
			}
			else
			{   // 他の場合
				status = new byte[25];
			}

			// 応答状態
			bool received_stx = false;
			bool received_etx = false;

			// 受信用リスト
			List<byte> recv_list = new List<byte>();

			// プリンタからのステータス待ち受けループ
			do
			{
				//
				// 受信待ち
				//              
				byte[] data = null;
				try
				{

					// At least one byte is requested, so RecvData waits up to TimeOut when nothing
					// is queued; each read has its own timeout, so the total wait can exceed
					// TimeOut.
					int receive_size = this.GetInputCount();
					// 1byte単位で受信 nonce方策
					if (receive_size < 1)
					{
						receive_size = 1;
					}
					// プリンタからの応答を受信
					int nRet = this.RecvData(receive_size, ref data, this.TimeOut, 0);
					if (nRet != (int)E_CommunicationError.NO_ERROR)
					{
						if (nRet == WSAETIMEDOUT)
						{
							return (int)E_CommunicationError.RECEIVE_TIME_OUT;
						}
						return (int)E_CommunicationError.RECEIVE;
					}
					if (data.Length == 0)
					{ // 命令正常受信なし
						return (int)E_CommunicationError.NO_DATA;
					}
				}
				catch (Exception)
				{
					return (int)E_CommunicationError.RECEIVE;
				}

				// ETX is tested before collecting and STX after, so neither delimiter is stored:
				// STX,1,2,ETX gives [1,2]; bytes before the first STX are dropped.
				for (int i = 0; i < data.Length; i++)
				{
					if (received_stx && (data[i] == (byte)Command.ETX))
					{
						// ETX受信
						received_etx = true;
					}
					if (!received_etx && received_stx)
					{
						// データ受信
						recv_list.Add(data[i]);
					}
					if (data[i] == (byte)Command.STX)
					{
						// STX受信
						received_stx = true;
					}
				}
			} while (!received_etx || !received_stx);


			// Only Status4 with 25 bytes or the default protocol with 9 bytes is copied; anything
			// else is RECEIVE and leaves status zero-filled.
			if (this.Protocol == Communication.Protocols.Status4 && recv_list.Count == 25)
			{   // 非常駐双方向状態の場合
				recv_list.CopyTo(status);
			}
			else if (this.Protocol == default(Communication.Protocols) && recv_list.Count == 9)
			{   // 非常駐レスポンスモードの場合
				recv_list.CopyTo(status);
			}
			else
			{   // 異常データ
				returnValue = (int)E_CommunicationError.RECEIVE;
			}
			return returnValue;
		}

		/// <summary>
		/// 受信バッファをクリア
		/// </summary>
		/// <returns>成否</returns>
		private int ReceiveBufferClear()
		{

			// ACK/NAK判定用の受信用データを初期化する
			byte[] status = null;
			// Reads with no size limit and a zero timeout, so whatever is already queued is
			// discarded; the result is ignored and 0 is always returned.
			this.RecvData(null, ref status, 0, 0);

			return 0;
		}
		#endregion
	}
}
