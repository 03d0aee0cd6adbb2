/*
 * Keeps one TCP client connection that frames outgoing protobuf messages and turns incoming
 * packets into events for the owner's thread. Public calls such as Connect, SendMsg, SendRaw and
 * Close, and the socket and timer callbacks that run on other threads, all take mLock before they
 * change the session or append ClientEvent entries to mClientEvent. The owner must call
 * DispatchEvent regularly. It drains that queue and runs the connect, close and per-message
 * handlers on the calling thread. Each event carries the session it was created for, so events
 * from a replaced or dropped session are discarded.
 */
using UnityEngine;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Timers;
using com.lanleto.proto;

/// <summary>
/// client session
/// </summary>
class ClientSession
{
    /// <summary>
    /// Used for the socket's send and receive buffer sizes and for the receive array: 128 * 1024 =
    /// 131072 bytes, the most that one receive can read.
    /// </summary>
    const int MsgBufSize = 128 * 1024;

    public Socket mSocket;         //socket
    public MsgHead mMsgHead;         //包头
    public byte[] mHeadBuf;       //包头缓冲

    public byte[] mReceiveBuf;      //接收缓冲
    /// <summary>
    /// Framed packets waiting to go out. Send takes them from the front, one at a time.
    /// </summary>
    public LinkedList<byte[]> mSendBuf;  //发送缓冲
    /// <summary>
    /// One slot per pending asynchronous operation: 0 connect, 1 disconnect, 2 receive, 3 send. A
    /// non-null slot means that operation has begun and has not been finished; the IsBegin* checks
    /// read these slots.
    /// </summary>
    public AsyncCallback[] mAsyncOps;
    /// <summary>
    /// Packet parser. ReceiveCallback creates it on the first read, and every later read on this
    /// session reuses it.
    /// </summary>
    public Content cnt;
    public ClientSession()
    {
        mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        mSocket.Blocking = false;
        mSocket.SendBufferSize = MsgBufSize;
        mSocket.ReceiveBufferSize = MsgBufSize;

        mReceiveBuf = new byte[MsgBufSize];
        mSendBuf = new LinkedList<byte[]>();
        mAsyncOps = new AsyncCallback[4];
        cnt = null;
    }
}

/// <summary>
/// client
/// </summary>
public class NetClient
{

    /// <summary>
    /// Guards the session, the event queue and the timer, which the caller's thread, socket
    /// callback threads and the timer thread all share. Monitor locks are reentrant, so the nested
    /// Send and Receive calls made while it is held do not deadlock.
    /// </summary>
    object mLock;

    public string mAddress;          //地址
    public int mPort;                 //端口

    public EventHandle mConnectSuccess;     //连接成功委托接口
    public EventHandle mConnectFail;        //连接失败委托接口
    public EventHandle mConnectClose;		//连接关闭

    ClientSession mSession;  //session

    LinkedList<ClientEvent> mClientEvent;  //客户端事件链                                     
    System.Timers.Timer mConnectTimer;    //超时计时器

    Dictionary<int, PackHandle> mPackHandlers;
    Dictionary<int, IDecoder> mPackDecoders;
    /// <summary>
    /// Time of the latest connect, send, receive or event activity, read through GetAccessTime.
    /// </summary>
    System.DateTime accessTime;
    public NetClient()
    {
        accessTime = DateTime.Now;
        // init parameters
        mLock = new object();
        mAddress = "203.0.113.10";
        mPort = 11001;

        // client event
        mClientEvent = new LinkedList<ClientEvent>();
        mPackHandlers = new Dictionary<int, PackHandle>();
        mPackDecoders = new Dictionary<int, IDecoder>();
        // One-shot connect timeout of 10000 ms. With AutoReset false it fires once each time
        // Connect enables it.
        mConnectTimer = new System.Timers.Timer(10 * 1000);
        mConnectTimer.Elapsed += OnConnectTimeout;
        mConnectTimer.AutoReset = false;
        mConnectTimer.Enabled = false;
    }
    /// <summary>
    /// Dictionary.Add throws ArgumentException if the message ID is already registered.
    /// </summary>
    public bool Register(int msgID, PackHandle handle, IDecoder decoder)
    {
        mPackHandlers.Add(msgID, handle);
        mPackDecoders.Add(msgID, decoder);

        return true;
    }
    public bool IsConnected()
    {
        if (mSession == null)
        {
            return false;
        }

        return mSession.mSocket.Connected;
    }

    public bool IsBeginConnect()
    {
        if (mSession == null)
        {
            return false;
        }

        return mSession.mAsyncOps[0] != null;
    }

    public bool IsBeginClose()
    {
        if (mSession == null)
        {
            return false;
        }

        return mSession.mAsyncOps[1] != null;
    }

    public bool IsBeginReceive()
    {
        if (mSession == null)
        {
            return false;
        }

        return mSession.mAsyncOps[2] != null;
    }

    public bool IsBeginSend()
    {
        if (mSession == null)
        {
            return false;
        }

        return mSession.mAsyncOps[3] != null;
    }
    /// <summary>
    /// session connect
    /// </summary>
    public void Connect()
    {
        lock (mLock)
        {
            accessTime = DateTime.Now;
            try
            {
                // Only one session exists at a time, so this call does nothing while one is
                // connecting or connected. mSession becomes null again only through Shutdown or a
                // dispatched ConnectFail or ConnectClose.
                if (mSession != null)
                {
                    return;
                }

                mSession = new ClientSession();
                // IPAddress.Parse throws FormatException for a string that is not an IP literal;
                // the catch below turns that into a ConnectFail event.
                IPAddress ip = IPAddress.Parse(mAddress);
                IPEndPoint remoteIPE = new IPEndPoint(ip, mPort);

                mSession.mAsyncOps[0] = ConnectCallback;
                // The session is passed as the async state so each callback can check that its
                // completion still belongs to the current session.
                mSession.mSocket.BeginConnect(remoteIPE, mSession.mAsyncOps[0], mSession);
                // The timeout is armed only after BeginConnect returns; ConnectCallback disarms
                // it.
                mConnectTimer.Enabled = true;
            }
            catch (Exception e)
            {
                Debug.LogError("connect except " + e.Message);
                mSession.mSocket.Close();
                // The event names the new session, so DispatchEvent delivers it and OnConnectFail
                // clears mSession.
                mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectFail));
            }
        }


    }

    /// <summary>
    /// Drops the session at once, with no close event. Queued events are discarded, and any later
    /// callback from the old socket sees a different session and returns.
    /// </summary>
    public void Shutdown()
    {
        if (mSession == null)
        {
            return;
        }

        lock (mLock)
        {
            accessTime = DateTime.Now;
            mSession.mSocket.Close();
            mSession = null;
            mClientEvent.Clear();
            mConnectTimer.Enabled = false;
        }
    }

    /// <summary>
    /// session disconnect
    /// </summary>
    public void Close()
    {
        lock (mLock)
        {
            if (!IsConnected())
            {
                return;
            }

            if (IsBeginClose())
            {
                return;
            }
            accessTime = DateTime.Now;
            // Setting slot 1 first makes SendMsg, SendRaw, Send and Receive refuse new work from
            // here on. BeginDisconnect with reuse true completes in CloseCallback, which queues
            // ConnectClose.
            mSession.mAsyncOps[1] = CloseCallback;
            mSession.mSocket.Shutdown(SocketShutdown.Both);
            mSession.mSocket.BeginDisconnect(true, mSession.mAsyncOps[1], mSession);
        }

    }

    public void SendMsg<T>(int MsgID, T msg) where T : IExtensible
    {
        lock (mLock)
        {
            if (!IsConnected())
            {
                return;
            }

            if (IsBeginClose())
            {
                return;
            }
            accessTime = DateTime.Now;
            // 包体
            MemoryStream sbody = new MemoryStream();
            // The body is serialized, then encrypted, then wrapped with a MsgHead in a MsgWrap,
            // which is serialized again.
            Serializer.Serialize<T>(sbody, msg);

            // pack
            MsgWrap sw = new MsgWrap();
            MsgHead head = new MsgHead();
            sw.Head = head;
            sw.Head.MsgID = MsgID;
            sw.Body = AES.Encrypt(sbody.ToArray());

            MemoryStream sh = new MemoryStream();
            Serializer.Serialize<MsgWrap>(sh, sw);
            byte[] buf = sh.ToArray();

            // 包
            byte[] SendBuf = new byte[buf.Length + 4];
            int len = buf.Length;
            byte[] lenB = new byte[4];
            BitConverter.GetBytes(len).CopyTo(lenB, 0);
            lenB.CopyTo(SendBuf, 0);
            buf.CopyTo(SendBuf, 4);
            mSession.mSendBuf.AddLast(SendBuf);
        }

        // Send runs after the lock is released and takes it again itself. It starts a send only
        // when none is in flight; otherwise SendCallback picks up this buffer later.
        Send();
    }

    /// <summary>
    /// Sends a wrapper that has a head with the message ID and no body, framed the same way as
    /// SendMsg&lt;T&gt;.
    /// </summary>
    public void SendMsg(int MsgID)
    {
        lock (mLock)
        {
            if (!IsConnected())
            {
                return;
            }

            if (IsBeginClose())
            {
                return;
            }
            accessTime = DateTime.Now;
            // pack
            MsgWrap sw = new MsgWrap();
            MsgHead head = new MsgHead();
            sw.Head = head;
            sw.Head.MsgID = MsgID;

            MemoryStream sh = new MemoryStream();
            Serializer.Serialize<MsgWrap>(sh, sw);
            byte[] buf = sh.ToArray();

            // 包
            byte[] SendBuf = new byte[buf.Length + 4];
            int len = buf.Length;
            byte[] lenB = new byte[4];
            BitConverter.GetBytes(len).CopyTo(lenB, 0);
            lenB.CopyTo(SendBuf, 0);
            buf.CopyTo(SendBuf, 4);
            mSession.mSendBuf.AddLast(SendBuf);
        }

        Send();
    }
    /// <summary>
    /// The bytes are queued as given; no length prefix, wrapper or encryption is added.
    /// </summary>
    public void SendRaw(byte[] SendBuf)
    {
        if (SendBuf == null)
        {
            return;
        }

        lock (mLock)
        {
            if (!IsConnected())
            {
                return;
            }

            if (IsBeginClose())
            {
                return;
            }
            accessTime = DateTime.Now;
            mSession.mSendBuf.AddLast(SendBuf);
        }

        Send();
    }

    public DateTime GetAccessTime()
    {
        return accessTime;
    }
    /// <summary>
    /// event dispatch
    /// </summary>
    public void DispatchEvent()
    {
        // Each event is removed under the lock, but its handler runs outside the lock, so handlers
        // can call Connect, SendMsg or Close.
        while (mClientEvent.Count > 0)
        {
            ClientEvent ce = new ClientEvent();
            lock (mLock)
            {
                ce = mClientEvent.First.Value;
                mClientEvent.RemoveFirst();
            }

            // Skips events from an earlier session, one that was replaced after a failure or close
            // or dropped by Shutdown.
            if (mSession != ce.mSession)
            {
                continue;
            }

            Debug.Log("DispatchEvent() : ce.mEventID=" + ce.mEventID);
            switch (ce.mEventID)
            {
                case ClientEventID.ConnectSuccess:
                    OnConnectSuccess(ce);
                    break;

                case ClientEventID.ConnectFail:
                    OnConnectFail(ce);
                    break;

                case ClientEventID.ConnectClose:
                    OnConnectClose(ce);
                    break;

                case ClientEventID.ReceivePack:
                    OnReceivePack(ce);
                    break;

                default:
                    break;
            }
        }
    }

    #region  handle
    /// <summary>
    /// 连接超时
    /// </summary>
    void OnConnectTimeout(object src, ElapsedEventArgs ar)
    {
        // Runs on a timer thread. If no connect is pending it does nothing. Otherwise closing the
        // socket also completes the pending BeginConnect, whose callback may queue a second
        // ConnectFail; once the first is dispatched mSession no longer matches, so that duplicate
        // is skipped.
        lock (mLock)
        {
            mConnectTimer.Enabled = false;

            if (IsBeginConnect() == false)
            {
                return;
            }
            accessTime = DateTime.Now;
            Debug.LogError("connect to server timeout");
            mSession.mSocket.Close();
            //加入事件链
            mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectFail));
        }
    }

    void OnConnectSuccess(ClientEvent ce)
    {
        if (ce.mSession != mSession)
        {
            return;
        }

        Debug.LogError("connect to server success");

        // Clearing slot 0 ends the pending-connect state, so a late timeout does nothing.
        mSession.mAsyncOps[0] = null;

        if (mConnectSuccess != null)
        {
            mConnectSuccess();
        }
    }

    void OnConnectFail(ClientEvent ce)
    {
        if (ce.mSession != mSession)
        {
            return;
        }
        accessTime = DateTime.Now;
        mSession.mAsyncOps[0] = null;
        // Dropping the failed session lets the next Connect create a fresh one.
        mSession = null;

        if (mConnectFail != null)
        {
            mConnectFail();
        }
    }

    void OnConnectClose(ClientEvent ce)
    {
        if (ce.mSession != mSession)
        {
            return;
        }
        accessTime = DateTime.Now;
        mSession.mAsyncOps[1] = null;
        // Dropping the closed session lets the next Connect create a fresh one.
        mSession = null;

        if (mConnectClose != null)
        {
            mConnectClose();
        }
    }

    void OnReceivePack(ClientEvent ce)
    {
        Debug.Log("NetClient.OnReceivePack() msgID = " + (ce.mHead).MsgID);
        accessTime = DateTime.Now;
        PackHandle ph;
        // Packets with no registered handler are dropped. Without a decoder, the handler gets the
        // decrypted byte array as is.
        if (mPackHandlers.TryGetValue(ce.mHead.MsgID, out ph) == false)
        {
            return;
        }

        IDecoder decoder;
        object msg;
        if (mPackDecoders.TryGetValue(ce.mHead.MsgID, out decoder))
        {
            msg = decoder.Decode(ce.mData);
        }
        else
        {
            msg = ce.mData;
        }
        ph(ref ce.mHead, msg);
    }
    #endregion

    #region callback
    /// <summary>
    /// 连接回调函数
    /// </summary>
    void ConnectCallback(IAsyncResult ar)
    {
        lock (mLock)
        {
            accessTime = DateTime.Now;
            try
            {
                //无效连接
                if (mSession != ar.AsyncState)
                {
                    return;
                }

                //停止计时
                mConnectTimer.Enabled = false;
                // EndConnect throws SocketException when the connect is refused, or
                // ObjectDisposedException when the timeout closed the socket; the catch below turns
                // either into ConnectFail.
                mSession.mSocket.EndConnect(ar);
                if (mSession.mSocket.Connected)
                {
                    //加入事件链
                    mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectSuccess));
                    //开始接收数据
                    Receive();
                }
                else
                {
                    mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectFail));
                    mSession.mSocket.Close();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("ConnectCallback except" + e);
                mSession.mSocket.Close();
                mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectFail));
            }
        }


    }

    void CloseCallback(IAsyncResult ar)
    {
        lock (mLock)
        {
            accessTime = DateTime.Now;
            try
            {
                Debug.LogError("call close result");

                //无效连接
                if (mSession != ar.AsyncState)
                {
                    return;
                }
                mSession.mSocket.EndDisconnect(ar);
                mSession.mSocket.Close();
                mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectClose));
            }
            catch (SocketException e)
            {
                Debug.LogError(" CloseCallback" + e.Message);
                Debug.LogError(e.Message);
                mSession.mSocket.Close();
                mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectClose));
            }
        }
    }

    void ReceiveCallback(IAsyncResult ar)
    {
        lock (mLock)
        {
            accessTime = DateTime.Now;
            try
            {
                //无效连接
                if (ar.AsyncState != mSession)
                {
                    return;
                }

                //无效连接
                if (!IsConnected())
                {
                    return;
                }

                if (mSession.cnt == null)
                {
                    mSession.cnt = new Content();
                }

                // Slot 2 is cleared before reading so that the Receive call at the end can begin
                // the next read.
                mSession.mAsyncOps[2] = null;

                //接收数据
                int len = mSession.mSocket.EndReceive(ar);
                // A read of 0 bytes means the server closed its side. While a local Close is under
                // way, a zero read is left for CloseCallback to report.
                if (len <= 0 && !IsBeginClose())
                {
                    // The server closed the connection: reading again would only return 0 again.
                    mSession.mSocket.Close();
                    mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectClose));
                    return;
                }
                if (len > 0)
                {
                    /**解析包通知**/
                    LinkedList<MsgWrap> ret = mSession.cnt.ParsePack(mSession.mReceiveBuf, len);
                    while (ret.Count > 0)
                    {
                        MsgWrap sw = ret.First.Value;
                        ret.RemoveFirst();
                        if (sw != null)
                        {
                            mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ReceivePack, sw.Head, AES.Decrypt(sw.Body)));
                        }
                    }
                }

                // Starts the next read. Receive returns without reading if the connection has
                // dropped or a close has begun.
                Receive();
            }
            catch (ObjectDisposedException e)
            {
                Debug.LogError(" ReceiveCallback ObjectDisposedException" + e.Message);
                mSession.mSocket.Close();
                mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectClose));
            }
            catch (Exception e)
            {
                Debug.LogError(" ReceiveCallback" + e.Message);
                mSession.mSocket.Close();
                mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectClose));
            }
        }
    }

    /// <summary>
    /// At most one BeginSend is in flight, so buffers go out in queue order. Each completion starts
    /// the next queued buffer unless a close has begun.
    /// </summary>
    void SendCallback(IAsyncResult ar)
    {
        lock (mLock)
        {
            accessTime = DateTime.Now;
            //无效连接
            if (ar.AsyncState != mSession)
            {
                return;
            }

            try
            {
                // Any EndSend failure is reported to the owner as a connection close.
                mSession.mSocket.EndSend(ar);
            }
            catch (Exception e)
            {
                Debug.LogError(" SendCallback" + e.Message);
                mSession.mSocket.Close();
                mClientEvent.AddLast(new ClientEvent(mSession, ClientEventID.ConnectClose));
                return;
            }

            //无效连接
            if (!IsConnected())
            {
                return;
            }

            //发送完成
            mSession.mAsyncOps[3] = null;

            //正在关闭
            if (IsBeginClose())
            {
                return;
            }

            //发送数据
            Send();
        }

    }

    /// <summary>
    /// 接收数据
    /// </summary>
    void Receive()
    {
        // Begins one asynchronous read. It does nothing if not connected, if closing, or if a read
        // is already pending.
        lock (mLock)
        {

            if (!IsConnected())
            {
                return;
            }

            if (IsBeginClose())
            {
                return;
            }

            if (IsBeginReceive())
            {
                return;
            }
            //开始异步接收数据
            mSession.mAsyncOps[2] = ReceiveCallback;
            // Each read fills the buffer from offset 0, so the previous read's bytes must already
            // be parsed, as ReceiveCallback does before calling this.
            mSession.mSocket.BeginReceive(mSession.mReceiveBuf, 0, mSession.mReceiveBuf.Length, 0, mSession.mAsyncOps[2], mSession);
        }
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    void Send()
    {
        // Begins one asynchronous send of the oldest queued buffer. It does nothing if not
        // connected, if closing, if a send is pending or if the queue is empty.
        lock (mLock)
        {

            if (!IsConnected())
            {
                return;
            }

            if (IsBeginClose())
            {
                return;
            }

            //正在发送数据
            if (IsBeginSend())
            {
                return;
            }
            //no data need to send
            if (mSession.mSendBuf.Count < 1)
            {
                return;
            }

            //开始异步发送数据
            byte[] buf = mSession.mSendBuf.First.Value;
            mSession.mSendBuf.RemoveFirst();
            mSession.mAsyncOps[3] = SendCallback;
            mSession.mSocket.BeginSend(buf, 0, buf.Length, 0, mSession.mAsyncOps[3], mSession);
        }


    }
    #endregion

}
