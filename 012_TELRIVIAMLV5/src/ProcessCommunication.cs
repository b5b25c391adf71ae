/*
 * Exchanges UTF-8 text messages between two processes through three named memory-mapped files
 * guarded by a named mutex. The parameterless constructor makes the creating side: it generates
 * random names and creates the maps. The other side opens them by those names through the
 * four-argument constructor, which swaps the send and receive names so each side writes where the
 * other reads. A 4-byte info map holds four wrapping byte counters, two per direction, and each
 * data map holds one message at a time, so a send fails until the previous one is received. Each
 * send or receive reloads the counters, acts, and writes them back while holding the mutex.
 */
using System;
using System.Text;
using System.Threading;
using System.IO.MemoryMappedFiles;

namespace TELRIVIA.MLV5
{
    public class ProcessCommunication : IDisposable
    {
        private Mutex m_oMutex = null;
        private MemoryMappedFile m_oInfoMappedFile = null;
        private MemoryMappedFile m_oSendMappedFile = null;
        private MemoryMappedFile m_oRecvMappedFile = null;

        /// <summary>
        /// True for the creating side; selects which counter pair CanSend, CanRecv, IncSend and
        /// IncRecv use.
        /// </summary>
        private bool bServer = true;
        private String m_sMutexName = "";
        private String m_sInfoMapName = "";
        private String m_sSendMapName = "";
        private String m_sRecvMapName = "";

        /// <summary>
        /// Local copies of the info-map bytes: 1 counts messages sent by the creating side, 2 those
        /// received by the opening side, 3 those sent by the opening side, 4 those received by the
        /// creating side. They wrap from 255 to 0, and the equality tests still hold because at
        /// most one message per direction is outstanding.
        /// </summary>
        private byte m_nIndex1 = 0;
        private byte m_nIndex2 = 0;
        private byte m_nIndex3 = 0;
        private byte m_nIndex4 = 0;

        #region Public - Property

        /// <summary>
        /// These names let the creating side pass its generated names to the other process, which
        /// must supply them in the order mutex, info, send, recv.
        /// </summary>
        public String MutexName
        {
            get
            {
                return m_sMutexName;
            }
        }

        public String InfoMapName
        {
            get
            {
                return m_sInfoMapName;
            }
        }

        public String SendMapName
        {
            get
            {
                return m_sSendMapName;
            }
        }

        public String RecvMapName
        {
            get
            {
                return m_sRecvMapName;
            }
        }

        #endregion

        #region Public - Constructure

        public ProcessCommunication()
        {
            bServer = true;
            m_sMutexName = System.IO.Path.GetRandomFileName();
            m_sInfoMapName = System.IO.Path.GetRandomFileName();
            m_sSendMapName = System.IO.Path.GetRandomFileName();
            m_sRecvMapName = System.IO.Path.GetRandomFileName();

            m_oMutex = new Mutex(false, m_sMutexName);
            // The new pagefile-backed info map starts zeroed, so both directions begin with equal
            // counters and nothing to receive.
            m_oInfoMappedFile = MemoryMappedFile.CreateNew(m_sInfoMapName, 4);
            m_oSendMappedFile = MemoryMappedFile.CreateNew(m_sSendMapName, 4096);
            m_oRecvMappedFile = MemoryMappedFile.CreateNew(m_sRecvMapName, 4096);
        }

        public ProcessCommunication(String sMutex, String sInfo, String sSend, String sRecv)
        {
            bServer = false;
            m_sMutexName = sMutex;
            m_sInfoMapName = sInfo;
            // The creating side's receive map becomes this side's send map and vice versa, e.g. a
            // message the creating side writes into its send map is read here from
            // m_oRecvMappedFile.
            m_sSendMapName = sRecv;
            m_sRecvMapName = sSend;

            m_oMutex = new Mutex(false, m_sMutexName);
            m_oInfoMappedFile = MemoryMappedFile.OpenExisting(m_sInfoMapName);
            m_oSendMappedFile = MemoryMappedFile.OpenExisting(m_sSendMapName);
            m_oRecvMappedFile = MemoryMappedFile.OpenExisting(m_sRecvMapName);
        }

        #endregion

        #region Public - Function

        /// <summary>
        /// Returns false without writing when the other side has not yet received the previous
        /// message in this direction.
        /// </summary>
        public bool SendMessage(String sMessage)
        {
            try
            {
                m_oMutex.WaitOne();
                GetIndex();
                if (CanSend())
                {
                    byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(sMessage);
                    using (MemoryMappedViewStream mmViewStream = m_oSendMappedFile.CreateViewStream())
                    {
                        // Big-endian 4-byte length prefix followed by the UTF-8 bytes, e.g. 300
                        // bytes is written as 0, 0, 1, 44; prefix and payload share the 4096 bytes
                        // the map was created with.
                        mmViewStream.WriteByte((byte)(dataBytes.Length >> 24));
                        mmViewStream.WriteByte((byte)(dataBytes.Length >> 16));
                        mmViewStream.WriteByte((byte)(dataBytes.Length >> 8));
                        mmViewStream.WriteByte((byte)(dataBytes.Length));
                        mmViewStream.Write(dataBytes, 0, dataBytes.Length);
                    }
                    // The counter is bumped and stored only after the bytes are written, while the
                    // mutex is still held, so the other side sees the message and its data
                    // together.
                    IncSend();
                    SetIndex();
                    return true;
                }
                return false;
            }
            finally
            {
                m_oMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns false with an empty string when nothing is pending.
        /// </summary>
        public bool RecvMessage(out String sMessage)
        {
            sMessage = "";
            try
            {
                m_oMutex.WaitOne();
                GetIndex();

                if (CanRecv())
                {
                    using (MemoryMappedViewStream mmViewStream = m_oRecvMappedFile.CreateViewStream())
                    {
                        int nDataLen = (mmViewStream.ReadByte() << 24) |
                            (mmViewStream.ReadByte() << 16) |
                            (mmViewStream.ReadByte() << 8) |
                            (mmViewStream.ReadByte());

                        // A length with its top bit set reads as negative and is rejected, as is
                        // one longer than the bytes left in the view; the counter is not advanced,
                        // so the message stays pending.
                        if (nDataLen < 0 || nDataLen > mmViewStream.Length - mmViewStream.Position)
                        {
                            return false;
                        }

                        byte[] buff = new byte[nDataLen];
                        mmViewStream.Read(buff, 0, buff.Length);
                        sMessage = Encoding.UTF8.GetString(buff);
                    }
                    // Marks the slot as consumed, which makes the sender's CanSend true again.
                    IncRecv();
                    SetIndex();

                    return true;
                }
                return false;
            }
            finally
            {
                m_oMutex.ReleaseMutex();
            }
        }

        #endregion

        #region Public - IDisposable

        /// <summary>
        /// Each handle is nulled after release, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_oMutex != null)
            {
                m_oMutex.Close();
                m_oMutex = null;
            }

            if (m_oInfoMappedFile != null)
            {
                m_oInfoMappedFile.Dispose();
                m_oInfoMappedFile = null;
            }

            if (m_oSendMappedFile != null)
            {
                m_oSendMappedFile.Dispose();
                m_oSendMappedFile = null;
            }

            if (m_oRecvMappedFile != null)
            {
                m_oRecvMappedFile.Dispose();
                m_oRecvMappedFile = null;
            }
        }

        #endregion

        #region Private - Function

        /// <summary>
        /// Sending is allowed only when this direction's sent and received counts match, e.g. for
        /// the creating side, bytes 1 and 2 both equal 5.
        /// </summary>
        private bool CanSend()
        {
            if (bServer)
            {
                return (m_nIndex1 == m_nIndex2);
            }
            else
            {
                return (m_nIndex3 == m_nIndex4);
            }
        }

        /// <summary>
        /// A message is pending when the incoming pair differs, e.g. on the creating side byte 3 is
        /// 6 and byte 4 is 5.
        /// </summary>
        private bool CanRecv()
        {
            if (bServer)
            {
                return (m_nIndex3 != m_nIndex4);
            }
            else
            {
                return (m_nIndex1 != m_nIndex2);
            }
        }

        private void IncSend()
        {
            if (bServer)
            {
                m_nIndex1 += 1;
            }
            else
            {
                m_nIndex3 += 1;
            }
        }

        private void IncRecv()
        {
            if (bServer)
            {
                m_nIndex4 += 1;
            }
            else
            {
                m_nIndex2 += 1;
            }
        }

        /// <summary>
        /// Must run under the mutex before any counter test, because the other process may have
        /// changed the info map since the last call.
        /// </summary>
        private void GetIndex()
        {
            using (MemoryMappedViewAccessor mmViewAccessor = m_oInfoMappedFile.CreateViewAccessor())
            {
                m_nIndex1 = mmViewAccessor.ReadByte(0);
                m_nIndex2 = mmViewAccessor.ReadByte(1);
                m_nIndex3 = mmViewAccessor.ReadByte(2);
                m_nIndex4 = mmViewAccessor.ReadByte(3);
            }
        }

        /// <summary>
        /// Writing back all four bytes leaves the other side's counters as they were only because
        /// GetIndex read them within the same mutex hold.
        /// </summary>
        private void SetIndex()
        {
            using (MemoryMappedViewAccessor mmViewAccessor = m_oInfoMappedFile.CreateViewAccessor())
            {
                mmViewAccessor.Write(0, m_nIndex1);
                mmViewAccessor.Write(1, m_nIndex2);
                mmViewAccessor.Write(2, m_nIndex3);
                mmViewAccessor.Write(3, m_nIndex4);
            }
        }

        #endregion
    }
}
