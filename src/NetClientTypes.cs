/*
 * Client network event codes, callback signatures for connection events and received packets, and
 * a byte-to-message decoder contract.
 */
using System.Net.Sockets;

using UnityEngine;

public enum ClientEventID
{
    ConnectSuccess = 1,
    ConnectFail = 2,
    ConnectClose = 3,
    ReceivePack = 4,
    PingOK = 5,
}

//连接事件回调
public delegate void EventHandle();

//接收回调
public delegate void PackHandle(ref com.lanleto.proto.MsgHead Head, object msg);

public interface IDecoder
{
    object Decode(byte[] buffer);
}
