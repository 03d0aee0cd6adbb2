/*
 * Holds one client event, pairing a session and event ID with an optional message head and data
 * bytes; the two-argument constructor leaves head and data unset.
 */
using com.lanleto.proto;

/// <summary>
/// 客户端事件
/// </summary>
class ClientEvent
{
    public ClientSession mSession;		    // 相关Session
    public ClientEventID mEventID;		    // 事件ID
    public MsgHead mHead;	        // 信息头
    public byte[] mData;        // 带有长度头的主体数据（半包会拷贝出来）

    public ClientEvent()
    {
        
    }

    public ClientEvent(ClientSession ss, ClientEventID id)
    {
        mSession = ss;
        mEventID = id;
    }
    public ClientEvent(ClientSession ss, ClientEventID id, MsgHead hd, byte[] dt)
    {
        mSession = ss; mEventID = id; mHead = hd; mData = dt;
    }
}
