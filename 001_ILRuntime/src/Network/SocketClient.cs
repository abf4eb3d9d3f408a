/*
 * Runs a TCP connection with an asynchronous connect, one receive thread and one send thread per
 * connection, and a Tick method that turns status changes into actions on the thread that calls
 * it. Any thread may change the int status. Tick compares it with the last reported status, starts
 * workers on Connected, closes on Disconnected or ConnectingTimeout, and then calls
 * onStatusChanged. The receive thread appends every read byte, headers included, to a ring buffer
 * and queues one DataHeader per complete package. Write copies data into pooled blocks for the
 * send thread, and Tick returns the sent blocks to the pool.
 */
using UnityEngine;
using Common;
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;

namespace Network
{
    public class SocketClient
    {
        public enum Status
        {
            None,
            Connecting,
            Connected,
            Disconnected,
            ConnectingTimeout
        }
        public delegate void NetStatusChanged(Status status);
        /// <summary>
        /// Describes one received package: size is the body length without the 6 header bytes, id
        /// is the 2-byte id field, and timeStamp is the tick in ms when its header bytes were
        /// taken.
        /// </summary>
        public struct DataHeader
        {
            public uint size;
            public UInt16 id;
            public int timeStamp;
        }

        private const string LogName = "Socket";

        /// <summary>
        /// Largest number of bytes one Receive call can take; it sizes m_recvWorkerBuffer.
        /// </summary>
        private const int MAX_READ = 8192;

        /// <summary>
        /// 204800 bytes: the initial ring buffer capacity, and the capacity above which
        /// _TrimRingBuffer may shrink it.
        /// </summary>
        private const int DefaultReceiveBufferSize = 200 * 1024;

        private const int DefaultSendTimeout = 60000;

        private const int DefaultReceiveTimeout = 60000;

        private const int DefaultConnectingTimeoutMS = 10 * 1000;

        private const int SendingListNum = 4;

        /// <summary>
        /// Status last reported by _NotifyStatusChange, with the socket id it belongs to; a change
        /// is acted on only when the current status differs from it.
        /// </summary>
        private struct LastStatus
        {
            internal Status status;
            internal int socketId;
        }

        /// <summary>
        /// Guards m_socket; each worker thread copies the reference under this lock once, when it
        /// starts.
        /// </summary>
        private object m_socketLock = new object();

        private Socket m_socket;

        private Thread m_sendThread;
        private Thread m_recvThread;

        /// <summary>
        /// Each worker loop ends once this field no longer equals the id the worker captured;
        /// _StopWorkThreads sets both fields to 0.
        /// </summary>
        private int m_sendThreadId = 0;
        private int m_recvThreadId = 0;

        /// <summary>
        /// Manual-reset, so it stays signaled while blocks are queued and the send thread keeps
        /// draining without waiting; the send thread resets it only when it finds the queue empty.
        /// </summary>
        private ManualResetEvent m_sendEvent = new ManualResetEvent(false);

        /// <summary>
        /// A pooled array plus the count of bytes to send from it; the array may be longer than
        /// _length.
        /// </summary>
        private struct DataBlock
        {
            internal Byte[] _data;
            internal Int32 _length;
        }
        private Queue<DataBlock> m_sendQueue = new Queue<DataBlock>();

        /// <summary>
        /// Blocks the send thread has finished with; _FreeSendList returns them to BlockPool from
        /// Tick or _Close, not from the send thread.
        /// </summary>
        private List<Byte[]> m_sendedFreeList = new List<byte[]>();

        private byte[] m_recvWorkerBuffer = new byte[MAX_READ];
        private RingBuffer m_recvRingBuffer = new RingBuffer(DefaultReceiveBufferSize);

        private const int BufferCheckInterval = 900;
        /// <summary>
        /// Countdown for _TrimRingBuffer; the starting value of -1 makes the first Tick check at
        /// once.
        /// </summary>
        private int m_ringBufferCheckInterval = -1;

        private Queue<DataHeader> m_recvHeaderQueue = new Queue<DataHeader>();

        private LastStatus m_lastStatus = new LastStatus { status = Status.None, socketId = 0 };

        /// <summary>
        /// Id of the current socket, taken from the static _socketIdGen on each AsyncConnect.
        /// </summary>
        private int m_sockedId = 0;
        public NetStatusChanged onStatusChanged;

        /// <summary>
        /// Static and shared by every SocketClient, so thread and socket ids never repeat across
        /// instances.
        /// </summary>
        static int _socketIdGen = 0;
        static int _threadIdGen = 0;

        public bool connected
        {
            get
            {
                lock (m_socketLock)
                {
                    return m_socket != null && m_socket.Connected;
                }
            }
        }

        public IntPtr handle
        {
            get
            {
                lock (m_socketLock)
                {
                    if (m_socket != null)
                    {
                        return m_socket.Handle;
                    }
                    return IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Kept as an int so worker and callback threads can swap it with Interlocked.Exchange; it
        /// is read through the status property.
        /// </summary>
        int m_status = (int)Status.None;

        private enum DisconnectType
        {
            Exception,
            Disconnect
        }
        /// <summary>
        /// Logs exceptions as errors and orderly closes as info; both only set the status, and Tick
        /// does the actual close.
        /// </summary>
        private void _SetStatus_Disconnected(DisconnectType type, String msg)
        {
            if (type == DisconnectType.Exception)
            {
                LogFile.Instance.LogError(LogName, "OnDisconnected: {0}, {1}", type, msg);
            }
            else
            {
                LogFile.Instance.Log(LogName, "OnDisconnected: {0}, {1}", type, msg);
            }
            _SetStatus(Status.Disconnected);
        }

        /// <summary>
        /// Returns true only when the value changed, after logging the transition; setting the
        /// status it already has does nothing.
        /// </summary>
        private bool _SetStatus(Status status)
        {
            if (m_status != (int)status)
            {
                LogFile.Instance.Log(LogName, "Status Changed: {0} -> {1}", (Status)m_status, status);
                Interlocked.Exchange(ref m_status, (int)status);
                return true;
            }
            return false;
        }

        public Status status
        {
            get
            {
                return (Status)m_status;
            }
        }

        /// <summary>
        /// Tells both workers to stop by zeroing their ids, wakes the send thread through
        /// m_sendEvent, and waits up to 1000 ms for each thread before dropping the reference. A
        /// receive thread blocked in Receive only sees the zeroed id after Receive returns or
        /// throws, which is why _Close shuts the socket down before calling this.
        /// </summary>
        private void _StopWorkThreads()
        {
            lock (this)
            {
                if (m_sendThread != null)
                {
                    LogFile.Instance.Log(LogName, "Stop send thread");
                    m_sendEvent.Set();
                    Interlocked.Exchange(ref m_sendThreadId, 0);
                    if (m_sendThread.IsAlive)
                    {
                        m_sendThread.Join(1000);
                    }
                    m_sendThread = null;
                }

                if (m_recvThread != null)
                {
                    LogFile.Instance.Log(LogName, "Stop recv thread");
                    Interlocked.Exchange(ref m_recvThreadId, 0);
                    if (m_recvThread.IsAlive)
                    {
                        m_recvThread.Join(1000);
                    }
                    m_recvThread = null;
                }

                // Left unsignaled, so the next send thread waits until Write signals it.
                m_sendEvent.Reset();
            }
        }

        /// <summary>
        /// Stops any old workers first. Ids come from the shared counter, so for the first
        /// connection in a process the receive thread gets 1 and the send thread 2; both ids are
        /// stored before the threads start, so each thread reads its own.
        /// </summary>
        private void _StartWorkThreads()
        {
            _StopWorkThreads();
            lock (this)
            {
                LogFile.Instance.Log(LogName, "SocketClient.StartWorkThreads");

                Interlocked.Increment(ref _threadIdGen);
                Interlocked.Exchange(ref m_recvThreadId, _threadIdGen);
                m_recvThread = new Thread(_RecvThreadFunc);
                m_recvThread.Name = "Socket.RecvThread-" + m_recvThreadId;

                Interlocked.Increment(ref _threadIdGen);
                Interlocked.Exchange(ref m_sendThreadId, _threadIdGen);
                m_sendThread = new Thread(_SendThreadFunc);
                m_sendThread.Name = "Socket.SendThread-" + m_sendThreadId;

                m_recvThread.Start();
                m_sendThread.Start();
            }
        }

        /// <summary>
        /// Scans each read after it has been appended to find package boundaries. A header or body
        /// may span reads, because headerLen and packageSizeLeft keep their values between loop
        /// iterations.
        /// </summary>
        private void _RecvThreadFunc()
        {
            int threadId = m_recvThreadId;
            byte[] workBuffer = m_recvWorkerBuffer;
            RingBuffer recvQueue = m_recvRingBuffer;

            UInt32 packageSize = 0;
            byte[] headerBuffer = new byte[6];
            int headerLen = 0;
            // -1 while a header is being collected; otherwise the number of body bytes still to
            // skip for the current package.
            int packageSizeLeft = -1;
            int packageStartTimeMS = 0;
            UInt32 packageIdAndSize = 0;
            // 读数据包长度（4 bytes）
            Socket socket;
            lock (m_socketLock)
            {
                socket = m_socket;
            }
            while (threadId == m_recvThreadId)
            {
                try
                {
                    // Blocks until data arrives, the 60 s receive timeout passes or the socket is
                    // shut down; a timeout or shutdown ends this thread through the catch or the
                    // zero-byte branch.
                    int recvLength = socket.Receive(workBuffer);
                    if (recvLength > 0)
                    {
                        // The whole read is appended before parsing, so every header queued below
                        // finds its bytes already in the ring buffer.
                        lock (recvQueue)
                        {
                            recvQueue.Write(workBuffer, recvLength);
                        }
                        int idx = 0;
                        while (idx < recvLength)
                        {
                            if (packageSizeLeft < 0)
                            {
                                if (headerLen < 6)
                                {
                                    // Stamped each time header bytes are taken, so for a header
                                    // split across reads the later read's time is kept.
                                    packageStartTimeMS = Common.Utils.GetSystemTicksMS();
                                    for (; (idx < recvLength && headerLen < 6); headerLen++, idx++)
                                    {
                                        headerBuffer[headerLen] = workBuffer[idx];
                                    }
                                }

                                if (headerLen == 6)
                                {
                                    headerLen = 0;
                                    // Header layout: a 4-byte total size that includes the 6
                                    // header bytes, then a 2-byte id, both read in machine byte
                                    // order by BitConverter. A size field of 10 gives
                                    // packageSizeLeft 4 and a queued header with size 4.
                                    packageSize = BitConverter.ToUInt32(headerBuffer, 0);
                                    packageIdAndSize = BitConverter.ToUInt16(headerBuffer, 4);
                                    // A size below the header length or beyond the int range
                                    // throws, and the catch below reports it as a disconnect
                                    // carrying this message.
                                    if (packageSize < 6 || packageSize > int.MaxValue)
                                    {
                                        throw new FormatException("invalid package size: " + packageSize);
                                    }
                                    packageSizeLeft = (int)packageSize - 6;
                                }
                            }
                            if (packageSizeLeft > 0)
                            {
                                // Skips as many body bytes as this read still holds, capped by
                                // what the package still needs; those bytes are already in the
                                // ring buffer.
                                int len = Mathf.Clamp(recvLength - idx, 0, packageSizeLeft);
                                packageSizeLeft -= len;
                                idx += len;
                            }
                            // Also true at once for a size field of exactly 6, which queues a
                            // header with body size 0.
                            if (packageSizeLeft == 0)
                            {
                                DataHeader hdr = new DataHeader
                                {
                                    id = (ushort)packageIdAndSize,
                                    size = packageSize - 6,
                                    timeStamp = packageStartTimeMS
                                };

                                // Resets the parser for the next package before the header is
                                // queued.
                                packageStartTimeMS = 0;
                                packageSize = 0;
                                packageIdAndSize = 0;
                                packageSizeLeft = -1;
                                lock (m_recvHeaderQueue)
                                {
                                    m_recvHeaderQueue.Enqueue(hdr);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A zero-byte read means the peer closed; Tick handles the status change
                        // on its next call.
                        _SetStatus_Disconnected(DisconnectType.Disconnect, "received bytes <= 0, close by server.");
                        break;
                    }
                }
                catch (Exception ex)
                {
                    _SetStatus_Disconnected(DisconnectType.Exception, ex.Message);
                    break;
                }
            }

            LogFile.Instance.Log(LogName, "_RecvThreadFunc end");
        }

        /// <summary>
        /// Waits on m_sendEvent, sends one queued block per loop, and stops once its captured id no
        /// longer matches m_sendThreadId.
        /// </summary>
        private void _SendThreadFunc()
        {
            int threadId = m_sendThreadId;
            DataBlock dataSend = new DataBlock();
            Socket socket;
            lock (m_socketLock)
            {
                socket = m_socket;
            }
            while (true)
            {
                m_sendEvent.WaitOne();
                // _StopWorkThreads sets the event after zeroing the id, so a stopped send thread
                // wakes and leaves the loop here.
                if (m_sendThreadId != threadId) break;
                bool isEmpty = false;
                lock (m_sendQueue)
                {
                    if (m_sendQueue.Count == 0)
                    {
                        isEmpty = true;
                        // Reset under the queue lock, so a Write that enqueues after this check
                        // sets the event again and is not missed.
                        m_sendEvent.Reset();
                    }
                    else
                    {
                        dataSend = m_sendQueue.Dequeue();
                    }
                }

                if (!isEmpty)
                {
                    try
                    {
                        // Passes _length, so only the used part of the pooled array is sent.
                        socket.Send(dataSend._data, dataSend._length, 0);
                    }
                    catch (Exception ex)
                    {
                        // An error after _StopWorkThreads has zeroed the id comes from the close
                        // itself and is not reported.
                        if (m_sendThreadId == threadId)
                        {
                            _SetStatus_Disconnected(DisconnectType.Exception, ex.Message);
                        }
                        break;
                    }
                    finally
                    {
                        // The block goes to the free list whether or not the send succeeded, and
                        // it returns to the pool on the next Tick or close.
                        lock (m_sendedFreeList)
                        {
                            m_sendedFreeList.Add(dataSend._data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when there is no socket; otherwise sets the status, tears down the socket
        /// and threads, and empties the receive state and the send queue.
        /// </summary>
        private bool _Close(bool timeout = false)
        {
            lock (m_socketLock)
            {
                if (m_socket == null)
                {
                    return false;
                }
            }
            // Because the status is set first, the next Tick sees the change, calls _Close again
            // (which now returns false, since m_socket is null) and fires onStatusChanged, unless
            // Close(false) has already recorded the status as reported.
            _SetStatus(timeout ? Status.ConnectingTimeout : Status.Disconnected);
            // Zero turns off the connecting-timeout check in _NotifyStatusChange.
            Interlocked.Exchange(ref m_connectStartTimeMS, 0);

            try
            {
                lock (m_socketLock)
                {
                    Socket socket = m_socket;
                    // Cleared under the lock, so _OnConnect and later readers see no socket from
                    // here on.
                    m_socket = null;
                    if (socket != null)
                    {
                        try
                        {
                            // Any of these steps may throw, for example on a socket that never
                            // connected; the catch logs it and the rest of the close still runs.
                            socket.Shutdown(SocketShutdown.Both);
                            if (socket.Connected)
                            {
                                LogFile.Instance.Log(LogName, "Socket.Disconnect");
                                socket.Disconnect(false);
                            }
                            socket.Blocking = false;
                            socket.Shutdown(SocketShutdown.Both);
                            socket.Close(1);
                        }
                        catch (Exception ex)
                        {
                            LogFile.Instance.Log(LogName, ex.ToString());
                        }
                    }
                }

                // Threads are stopped after the socket is shut down, so a receive thread blocked
                // in Receive is released.
                _StopWorkThreads();

                // Clears the received bytes and headers under the same locks the receive thread
                // writes under.
                lock (m_recvRingBuffer)
                {
                    m_recvRingBuffer.Clear();
                }

                lock (m_recvHeaderQueue)
                {
                    m_recvHeaderQueue.Clear();
                }

                // Blocks not yet sent belong to this connection, so they go back to the pool
                // instead of out on the next one.
                lock (m_sendQueue)
                {
                    // Queued blocks that were never sent go back to BlockPool here, and sent
                    // blocks are freed by _FreeSendList below.
                    while (m_sendQueue.Count > 0)
                    {
                        byte[] arr = m_sendQueue.Dequeue()._data;
                        BlockPool<byte>.sharedInstance.Free(ref arr);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogError(LogName, ex.ToString());
            }
            // Runs outside the try, so sent blocks return to the pool even if the steps above
            // threw.
            _FreeSendList();
            return true;
        }

        /// <summary>
        /// Runs on a callback thread. The AsyncState check ignores completions for a socket that a
        /// later AsyncConnect or _Close has replaced. It only sets the status; Tick starts the
        /// worker threads.
        /// </summary>
        private void _OnConnect(System.IAsyncResult asr)
        {
            lock (m_socketLock)
            {
                Socket s = m_socket;
                if (s != null && s == asr.AsyncState)
                {
                    try
                    {
                        if (asr.IsCompleted)
                        {
                            // EndConnect throws when the connect failed, and the catch reports
                            // that as Disconnected.
                            s.EndConnect(asr);
                        }
                        if (s.Connected)
                        {
                            _SetStatus(Status.Connected);
                        }
                        else
                        {
                            _SetStatus(Status.Disconnected);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _SetStatus_Disconnected(DisconnectType.Exception, ex.Message);
                    }
                }
                else
                {
                    LogFile.Instance.Log(LogName, "OnConnect:m_tcpClient != null && m_tcpClient == asr.AsyncState...");
                }
            }
        }

        /// <summary>
        /// Tick in ms when the current connect started, or 0 when no connect is pending;
        /// m_connectTimeoutMS is the limit measured from it.
        /// </summary>
        int m_connectStartTimeMS = 0;
        int m_connectTimeoutMS = 0;

        /// <summary>
        /// Closes any previous connection, then starts a non-blocking connect whose result arrives
        /// in _OnConnect. A timeout of zero or less means the 10000 ms default; with a timeout of
        /// 3000, Tick reports ConnectingTimeout once more than 3000 ms pass in Connecting.
        /// </summary>
        public void AsyncConnect(string host, int port, int timeout = -1)
        {
            _Close();

            LogFile.Instance.Log(LogName, "AsyncConnect: {0}, {1}", host, port);
            m_connectTimeoutMS = timeout > 0 ? timeout : DefaultConnectingTimeoutMS;
            try
            {
                _SetStatus(Status.Connecting);
                m_connectStartTimeMS = Common.Utils.GetSystemTicksMS();
                IPAddress[] addrs = null;
                var family = AddressFamily.InterNetwork;
                try
                {
                    // If resolution throws, addrs stays null and the connect falls back to the
                    // host name.
                    addrs = PlatformInterface.GetAddressList(host, out family);
                }
                catch (Exception ex)
                {
                    addrs = null;
                    LogFile.Instance.LogException(LogName, ex);
                }

                // Both ids get the new value together, so _NotifyStatusChange acts on this
                // socket's status changes.
                m_sockedId = ++_socketIdGen;
                m_lastStatus.socketId = m_sockedId;
                Socket newSock = new Socket(family, SocketType.Stream, ProtocolType.Tcp);
                newSock.SendTimeout = DefaultSendTimeout;
                newSock.ReceiveTimeout = DefaultReceiveTimeout;
                // BeginConnect runs inside the lock with m_socket already set, so _OnConnect,
                // which takes the same lock, finds the socket it expects.
                lock (m_socketLock)
                {
                    m_socket = newSock;
                    if (addrs == null)
                    {
                        newSock.BeginConnect(host, port, _OnConnect, newSock);
                    }
                    else
                    {
                        newSock.BeginConnect(addrs, port, _OnConnect, newSock);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the socket and status are reset, and the error is only logged.
                _Close();
                LogFile.Instance.LogException(LogName, ex);
            }
        }

        /// <summary>
        /// Returns false without queueing when not connected. The first length bytes are copied
        /// into a pooled block, so the caller may reuse data at once.
        /// </summary>
        public bool Write(byte[] data, int length)
        {
            if (!connected) return false;
            byte[] nb = BlockPool<byte>.sharedInstance.Allocate(length);
            System.Buffer.BlockCopy(data, 0, nb, 0, length);

            lock (m_sendQueue)
            {
                m_sendQueue.Enqueue(new DataBlock() { _data = nb, _length = length });
            }

            // Wakes the send thread; the event stays set until that thread finds the queue empty.
            m_sendEvent.Set();
            return true;
        }

        /// <summary>
        /// With notify false, the status set by _Close is recorded as already reported, so the next
        /// Tick neither acts on it nor calls onStatusChanged.
        /// </summary>
        public void Close(bool notify = true)
        {
            _Close();
            if (!notify)
            {
                m_lastStatus.status = status;
            }
        }

        /// <summary>
        /// Closes with ConnectingTimeout when a connect has been pending longer than
        /// m_connectTimeoutMS.
        /// </summary>
        private void _CheckConnectingTimeout()
        {
            if (status == Status.Connecting
                && m_connectStartTimeMS > 0
                && Common.Utils.GetSystemTicksMS() - m_connectStartTimeMS > m_connectTimeoutMS)
            {
                _Close(true);
            }
        }

        /// <summary>
        /// Turns any status change since the last call into an action on the calling thread,
        /// followed by one onStatusChanged call.
        /// </summary>
        private void _NotifyStatusChange()
        {
            if (m_lastStatus.socketId == m_sockedId)
            {
                // The connecting timeout is only detected here, so it depends on Tick being
                // called: with the default 10000 ms and a connect started at tick 50000, a Tick at
                // 60001 switches to ConnectingTimeout.
                if (status == Status.Connecting
                    && m_connectStartTimeMS > 0
                    && Common.Utils.GetSystemTicksMS() - m_connectStartTimeMS > m_connectTimeoutMS)
                {
                    _SetStatus(Status.ConnectingTimeout);
                }
                var st = status;

                if (m_lastStatus.status != st)
                {
                    var lasts = m_lastStatus.status;
                    m_lastStatus.status = st;
                    try
                    {
                        switch (st)
                        {
                            case Status.Connected:
                                // Worker threads start here, not in _OnConnect, so their start
                                // happens on the thread that calls Tick.
                                _StartWorkThreads();
                                break;

                            case Status.Disconnected:
                                // _Close may return false here when it already ran and set this
                                // status; the callback still fires.
                                _Close();
                                break;

                            case Status.ConnectingTimeout:
                                _Close(true);
                                break;
                            default:
                                break;
                        }

                    }
                    finally
                    {
                        // This runs in finally, so the callback fires even if the action above
                        // throws. The status is read again, so it reflects any change that action
                        // made, and callback exceptions are only logged.
                        LogFile.Instance.Log("Socket Notify Status: {0} -> {1}", lasts, status);
                        if (onStatusChanged != null)
                        {
                            try
                            {
                                onStatusChanged(status);
                            }
                            catch (Exception ex)
                            {
                                LogFile.Instance.LogException(LogName, ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returned directly; the receive thread and _Close lock this object, so readers that lock
        /// it too do not overlap their writes.
        /// </summary>
        public RingBuffer rawRecvBuffer
        {
            get
            {
                return m_recvRingBuffer;
            }
        }

        /// <summary>
        /// Locked by the receive thread and _Close, like rawRecvBuffer; each header's size is the
        /// body length only, while the buffer also holds the 6 header bytes of each package.
        /// </summary>
        public Queue<DataHeader> rawRecvHeaderQueue
        {
            get
            {
                return m_recvHeaderQueue;
            }
        }

        /// <summary>
        /// Checks on the first call and then once per 902 calls. It shrinks only when capacity
        /// exceeds 204800 bytes and less than half is used: a capacity of 614400 holding 102400
        /// bytes becomes 102400.
        /// </summary>
        private void _TrimRingBuffer()
        {
            if (m_ringBufferCheckInterval < 0)
            {
                m_ringBufferCheckInterval = BufferCheckInterval;
                lock (m_recvRingBuffer)
                {
                    if (m_recvRingBuffer.Capacity > DefaultReceiveBufferSize)
                    {
                        int rs = m_recvRingBuffer.Count;
                        if (rs * 2 < m_recvRingBuffer.Capacity)
                        {
                            m_recvRingBuffer.Capacity = rs;
                        }
                    }
                }
            }
            else
            {
                m_ringBufferCheckInterval--;
            }
        }

        /// <summary>
        /// Returns every block the send thread has finished with to BlockPool, taking them from the
        /// end of the list.
        /// </summary>
        private void _FreeSendList()
        {
            lock (m_sendedFreeList)
            {
                while (m_sendedFreeList.Count > 0)
                {
                    int idx = m_sendedFreeList.Count - 1;
                    byte[] arr = m_sendedFreeList[idx];
                    m_sendedFreeList.RemoveAt(idx);
                    BlockPool<byte>.sharedInstance.Free(ref arr);
                }
            }
        }

        /// <summary>
        /// Has to be called repeatedly for the client to work. Status handling runs first, so a
        /// start or close happens before trimming and freeing; any exception is logged and not
        /// rethrown.
        /// </summary>
        public void Tick()
        {
            try
            {
                _NotifyStatusChange();
                _TrimRingBuffer();
                _FreeSendList();
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
        }
    }
}
