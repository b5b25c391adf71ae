/*
 * Drives a printer over System.IO.Ports.SerialPort using a byte handshake. Connection settings
 * live in plain properties and reach the SerialPort only in Open, which also applies the inherited
 * TimeOut as the read and write timeout and raises DTR and RTS. Output writes data and can then
 * wait for ACK bytes. GetStatus sends ENQ and collects the reply framed between STX and ETX, and
 * StatusCheckOutput checks that status before writing. The I/O methods report errors as negative
 * return codes, while Open throws CommunicationException, and Close disposes the SerialPort
 * created by the constructors.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common.Component
{
    internal class CommunicationSerial : Communication
    {
        #region メンバ変数

        // シリアルポート
        private SerialPort serialPort;

        // ポートネーム
        private string portNameValue;

        // ボーレート
        private int baudRateValue;

        // パリティー
        private Parity parityValue;

        // データビット
        private int dataBitsValue;

        // ストップビット
        private StopBits stopBitsValue;

        #endregion メンバ変数

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public CommunicationSerial()
        {
            // Initialize must run first because Open, Close and the I/O methods use serialPort
            // without a null check.
            this.Initialize();
            string[] portNames = SerialPort.GetPortNames();
            // The default is the first port name the system reports, or an empty name when there
            // is none, in which case Open fails with code -2.
            this.PortName = portNames.Length > 0 ? portNames[0] : string.Empty;
            this.BaudRate = 57600;
            this.Parity = Parity.None;
            this.DataBits = 8;
            this.StopBits = StopBits.One;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="portName">ポートネーム。</param>
        /// <param name="baudRate">ボーレート。</param>
        /// <param name="parity">パリティー。</param>
        /// <param name="dataBits">データビット。</param>
        /// <param name="stopBits">ストップビット。</param>
        public CommunicationSerial(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.Initialize();
            this.PortName = portName;
            this.BaudRate = baudRate;
            this.Parity = parity;
            this.DataBits = dataBits;
            this.StopBits = stopBits;
        }

        /// <summary>
        /// デストラクタ。
        /// </summary>
        ~CommunicationSerial()
        {
            // The finalizer closes and disposes the port.
            this.Close();
        }

        #endregion コンストラクタ・デストラクタ

        #region Propertys

        /// <summary>
        /// ポートネーム。
        /// </summary>
        public string PortName
        {
            get { return this.portNameValue; }
            set { this.portNameValue = value; }
        }

        /// <summary>
        /// ボーレート。
        /// </summary>
        public int BaudRate
        {
            get { return this.baudRateValue; }
            set { this.baudRateValue = value; }
        }

        /// <summary>
        /// パリティー。
        /// </summary>
        public Parity Parity
        {
            get { return this.parityValue; }
            set { this.parityValue = value; }
        }

        /// <summary>
        /// データビット。
        /// </summary>
        public int DataBits
        {
            get { return this.dataBitsValue; }
            set { this.dataBitsValue = value; }
        }

        /// <summary>
        /// ストップビット。
        /// </summary>
        public StopBits StopBits
        {
            get { return this.stopBitsValue; }
            set { this.stopBitsValue = value; }
        }

        #endregion Propertys

        #region 公開メソッド

        /// <summary>
        /// オープン。
        /// </summary>
        public override void Open()
        {
            // A port that is already open is left as it is, so settings changed since the last
            // Open are not applied.
            if (!this.serialPort.IsOpen)
            {
                try
                {
                    # region プロパティ設定。
                    // The SerialPort setters throw ArgumentException or
                    // ArgumentOutOfRangeException for invalid values, such as a non-positive baud
                    // rate, and the catches below map both to -2.
                    this.serialPort.PortName = this.PortName;
                    this.serialPort.BaudRate = this.BaudRate;
                    this.serialPort.Parity = this.Parity;
                    this.serialPort.DataBits = this.DataBits;
                    this.serialPort.StopBits = this.StopBits;
                    // The inherited TimeOut is cast to int milliseconds, and the same value bounds
                    // every blocking Read and Write. It therefore decides when ACK and status
                    // reads give up with -4 and when writes give up with -20.
                    this.serialPort.WriteTimeout = (int)(this.TimeOut);
                    this.serialPort.ReadTimeout = (int)(this.TimeOut);
                    this.serialPort.Open();
                    # endregion プロパティ設定。
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new CommunicationException(ex.Message, -1);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    // ArgumentOutOfRangeException derives from ArgumentException, so its catch
                    // must come first; both give -2.
                    throw new CommunicationException(ex.Message, -2);
                }
                catch (ArgumentException ex)
                {
                    throw new CommunicationException(ex.Message, -2);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException gives -3 and IOException gives -4.
                    throw new CommunicationException(ex.Message, -3);
                }
                catch (IOException ex)
                {
                    throw new CommunicationException(ex.Message, -4);
                }

                // DTR and RTS are raised only after a successful Open, because any failure above
                // has already thrown.
                this.serialPort.DtrEnable = true;
                this.serialPort.RtsEnable = true;
            }
        }

        /// <summary>
        /// クローズ。
        /// </summary>
        public override bool Close()
        {
            bool ret = true;

            try
            {
                if (this.serialPort.IsOpen)
                {
                    this.serialPort.Close();
                }

                ret = true;
            }
            catch (Exception)
            {
                // This is false only when SerialPort.Close throws.
                ret = false;
            }
            finally
            {
                try
                {
                    // Dispose runs whether or not closing succeeded, and its own exceptions are
                    // swallowed so Close still returns its result.
                    this.serialPort.Dispose();
                }
                catch
                {
                }
            }

            return ret;
        }

        /// <summary>
        /// 出力。
        /// </summary>
        /// <param name="byteArray">出力文字列。</param>
        /// <param name="ackCount">ACK回数。</param>
        /// <returns>戻り値。</returns>
        public override int Output(byte[] byteArray, int ackCount)
        {
            int ret = 0;

            if (!this.serialPort.IsOpen)
            {
                // -1 means the port is not open.
                return -1;
            }

            // Clearing both buffers before writing keeps bytes left from an earlier exchange from
            // being read as this write's ACK.
            this.serialPort.DiscardOutBuffer();
            this.serialPort.DiscardInBuffer();

            try
            {
                this.serialPort.Write(byteArray, 0, byteArray.Length);
            }
            catch (TimeoutException)
            {
                // A write timeout gives -20, and any other write error gives -2, including a null
                // byteArray.
                return -20;
            }
            catch (Exception)
            {
                return -2;
            }

            // With OutputAckCheck off or ackCount at most 0, the method returns 0 right after the
            // write.
            if (this.OutputAckCheck && 0 < ackCount)
            {
                for (int i = 0; i < ackCount; i++)
                {
                    // Each pass reads single bytes until it gets ACK (0), NAK (-5) or a read
                    // failure (-4 on timeout, -3 otherwise); any other byte gives -17 and is
                    // skipped. For example, ackCount 2 with incoming bytes 6, 0x30, 6 gives 0
                    // after three reads.
                    do
                    {
                        ret = this.StatusOfOutput();
                    }
                    while (ret != 0 && ret != -5 && ret != -4 && ret != -3);

                    // Any non-zero result returns at once, so a NAK on the first of several
                    // expected ACKs gives -5 without reading the rest.
                    if (ret == -5)
                    {
                        return -5;
                    }
                    else if (ret == -4)
                    {
                        return -4;
                    }
                    else if (ret == -3)
                    {
                        return -3;
                    }
                }
            }

            // This is reached only when every expected ACK arrived, so ret is 0.
            return ret;
        }

        /// <summary>
        /// ポート状態を確認しながら、出力データを送信する。
        /// </summary>
        /// <param name="binaryArray">出力データ。</param>
        /// <param name="status">ステータス。</param>
        /// <param name="ackCount">ACK回数。</param>
        /// <returns>戻り値。</returns>
        public override int StatusCheckOutput(byte[] binaryArray, out byte[] status, int ackCount)
        {
            int ret = 0;

            if (!this.serialPort.IsOpen)
            {
                status = new byte[1];
                return -1;
            }

            # region ステータス確認。
            // A failed status query returns its code unchanged, and status holds whatever
            // GetStatus assigned.
            ret = this.GetStatus(out status);

            if (ret != 0)
            {
                return ret;
            }

            // The inherited CheckStatus judges the third payload byte, and a non-zero result
            // returns before anything is written. The 9-byte and 25-byte payloads both contain
            // this index.
            ret = this.CheckStatus(status[2]);

            if (ret != 0)
            {
                return ret;
            }
            # endregion ステータス確認。

            // The buffers are cleared again so leftover status bytes are not taken for the ACK.
            this.serialPort.DiscardOutBuffer();
            this.serialPort.DiscardInBuffer();

            try
            {
                this.serialPort.Write(binaryArray, 0, binaryArray.Length);
            }
            catch (TimeoutException)
            {
                return -20;
            }
            catch (Exception)
            {
                return -2;
            }

            if (this.OutputAckCheck)
            {
                // Unlike Output, only one reply byte is read and ackCount is ignored, so a byte
                // other than ACK or NAK returns -17.
                ret = this.StatusOfOutput();
            }

            return ret;
        }

        /// <summary>
        /// ポート状態を確認する。
        /// </summary>
        /// <param name="status">ステータス。</param>
        /// <returns>戻り値。</returns>
        public override int GetStatus(out byte[] status)
        {
            if (!this.serialPort.IsOpen)
            {
                status = new byte[1];
                return -1;
            }

            this.serialPort.DiscardOutBuffer();
            this.serialPort.DiscardInBuffer();

            // A single ENQ byte asks the device for its status.
            byte[] enq = new byte[1] { 5 };     //ENQ

            try
            {
                this.serialPort.Write(enq, 0, enq.Length);
            }
            catch (TimeoutException)
            {
                status = new byte[1];
                return -20;
            }
            catch (Exception)
            {
                status = new byte[1];
                return -2;
            }

            // ステータス受信。
            return this.StatusOfGetStatus(out status);
        }

        /// <summary>
        /// 入力データ取得。
        /// </summary>
        /// <param name="length">入力データサイズ。</param>
        /// <returns>入力データ。</returns>
        public override byte[] GetInputData(int length)
        {
            byte[] ret;

            // This returns only what is already buffered, without waiting. For example, with 10
            // bytes waiting, length 4 reads 4 and leaves 6, length 0 reads all 10, and length 12
            // also reads all 10; with nothing waiting the result is an empty array.
            if (this.serialPort.BytesToRead == 0)
            {
                ret = new byte[0];
            }
            else if (this.serialPort.BytesToRead < length)
            {
                ret = new byte[this.serialPort.BytesToRead];
                this.serialPort.Read(ret, 0, ret.Length);
            }
            else
            {
                if (length == 0)
                {
                    ret = new byte[this.serialPort.BytesToRead];
                }
                else
                {
                    ret = new byte[length];
                }
                this.serialPort.Read(ret, 0, ret.Length);
            }

            return ret;
        }

        /// <summary>
        /// 入力データサイズ取得。
        /// </summary>
        /// <returns>入力データサイズ。</returns>
        public override int GetInputCount()
        {
            // This counts bytes the driver has already received and does not wait.
            return this.serialPort.BytesToRead;
        }

        #endregion 公開メソッド

        #region プライベートメソッド

        /// <summary>
        /// 初期化。
        /// </summary>
        private void Initialize()
        {
            // The port object is created once per instance, and Close disposes it.
            this.serialPort = new SerialPort();
        }

        /// <summary>
        /// 出力時戻り値の取得。
        /// </summary>
        private int StatusOfOutput()
        {
            byte[] recvdata;
            int ret = 0;

            // 出力確認コード受信。
            try
            {
                // One byte is read under ReadTimeout. Byte 6 (ASCII ACK) gives 0 and 21 (NAK)
                // gives -5, while any other byte gives -17, a timeout -4 and another read failure
                // -3.
                recvdata = new byte[1];
                this.serialPort.Read(recvdata, 0, recvdata.Length);
            }
            catch (TimeoutException)
            {
                return -4;
            }
            catch (Exception)
            {
                return -3;
            }

            if (recvdata[0] == 6)
            {
                ret = 0;    //正常
            }
            else if (recvdata[0] == 21)
            {
                ret = -5;
            }
            else
            {
                ret = -17;  //ACK/NAK ERROR
            }

            return ret;
        }

        /// <summary>
        /// STATUS受信完了受信。
        /// </summary>
        /// <param name="status">受信确认。</param>
        /// <returns></returns>
        private int StatusOfGetStatus(out byte[] status)
        {
            int ret = 0;

            // Protocol 0 expects 9 payload bytes and any other value 25. The array is assigned
            // first so that status is set on every return path.
            if ((int)this.Protocol == 0)
            {
                status = new byte[9];
            }
            else
            {
                status = new byte[25];
            }

            bool stxFlag = false;//STXを受けたのかどうかの旗
            bool etxFlag = false;//ETXを受けたのかどうかの旗

            #region 通信順 Ex.
            // Host                            Printer
            //  |                                |
            // ENQ ------------------------------>
            //  |                                |
            //  | <------------------------------ stx
            //  | <------------------------------ Q
            //  | <------------------------------ ...(ASCII符号）
            //  | <------------------------------ etx
            //  |                                |
            #endregion

            #region STATUS受信
            List<byte> tempByte = new List<byte>();
            byte[] recvdata;

            do
            {
                // When nothing is buffered this blocks for one byte, and otherwise it takes
                // everything buffered. Each read waits up to ReadTimeout, and a timeout returns
                // -4, so the loop ends only on ETX after STX or on a read error.
                try
                {
                    if (this.serialPort.BytesToRead == 0)
                    {
                        recvdata = new byte[1];
                        this.serialPort.Read(recvdata, 0, recvdata.Length);
                    }
                    else
                    {
                        recvdata = new byte[this.serialPort.BytesToRead];
                        this.serialPort.Read(recvdata, 0, recvdata.Length);
                    }
                }
                catch (TimeoutException)
                {
                    // プリンタからステータスを受信できない。
                    return -4;
                }
                catch (Exception)
                {
                    // プリタからエラー受信できない。
                    return -3;
                }

                // For each byte the ETX test comes before the add and the STX test after it, so
                // neither framing byte is stored. Bytes before STX, including a 3, are ignored,
                // and bytes after ETX in the same read are dropped. For example, bytes 0x41, 2,
                // 'Q', 'A', 3, 0x42 store only 'Q' and 'A'.
                for (int i = 0; i < recvdata.Length; i++)
                {
                    if (stxFlag && recvdata[i] == 3)
                    {
                        etxFlag = true;
                    }

                    if (!etxFlag && stxFlag)
                    {
                        tempByte.Add(recvdata[i]);
                    }

                    if (recvdata[i] == 2)
                    {
                        stxFlag = true;
                    }
                }
            }
            while (!stxFlag || !etxFlag);
            #endregion

            // The payload must have exactly the expected length, 25 for Status4 or 9 for protocol
            // 0, or the result is -3. Any other Protocol value always gives -3 because only these
            // two branches copy.
            if (this.Protocol == Protocols.Status4 && tempByte.Count == 25)
            {
                tempByte.CopyTo(status);
            }
            else if ((int)this.Protocol == 0 && tempByte.Count == 9)
            {
                tempByte.CopyTo(status);
            }
            else
            {
                ret = -3;   //DEVICE ERROR
            }

            return ret;
        }

        /// <summary>
        /// タイムアウトチェック。
        /// </summary>
        /// <param name="receiveDataByte">受信データバイト。</param>
        private int CheckTimeOut(int receiveDataByte)
        {
            // This polls BytesToRead until receiveDataByte bytes are waiting and returns 0 at once
            // if enough already are. The first pass skips the sleep, and later passes sleep 100 ms
            // and then compare the elapsed time, sleeps included, with TimeOut.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            bool flag = true;

            while (this.serialPort.BytesToRead < receiveDataByte)
            {
                if (!flag)
                {
                    Thread.Sleep(100);
                    sw.Stop();

                    // For example, with TimeOut 300 and no data arriving, -4 comes after about
                    // three or four sleeps, once more than 300 ms has passed.
                    if (sw.ElapsedMilliseconds > this.TimeOut)
                    {
                        return -4;      // STATUS TIME OUT
                    }

                    sw.Start();
                }
                else
                {
                    flag = false;
                }
            }

            return 0;
        }

        #endregion プライベートメソッド
    }
}
