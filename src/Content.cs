/*
 * Splits a received byte stream into messages, each a 4-byte length followed by that many body
 * bytes, and decodes each body as a MsgWrap. Header bytes, the expected length and a partly filled
 * body stay in fields between ParsePack calls, so a message split over several chunks is finished
 * on a later call. Reset clears that state after each message and after an out-of-range length.
 */
using System.Net.Sockets;
using System;
using System.Collections.Generic;

// 解包和封包类。用来将收到的字节流解成封包，或将封包打成字节流。

// [数据包] ->> [消息包]
class Content
{
    public const int MinMsgSize = 4;
    public const int MaxMsgSize = 131072;
    public const int MsgHeadSize = 4;

    private byte[] mHeadBuf = new byte[MsgHeadSize];

    private int mHeadBufSize;
    /// <summary>
    /// Body length taken from the header; 0 means the next bytes start a new header.
    /// </summary>
    private int mPackSize;
    private byte[] mPackBuf;
    private int mPackBufSize;
    private PackDecoder<com.lanleto.proto.MsgWrap> msgWrapDecoder;
    // ----------------------------------------------------------------------------------
        
    public Content()
    {
        msgWrapDecoder = new PackDecoder<com.lanleto.proto.MsgWrap>();
        Reset();
    }

    public void Reset()
    {
        mPackSize = 0;
        mHeadBufSize = 0;
        mPackBufSize = 0;
        mPackBuf = null;
    }

    /// <summary>
    /// Returns the messages completed in this chunk, in order; a chunk holding only part of a
    /// message gives an empty list.
    /// </summary>
    public LinkedList<com.lanleto.proto.MsgWrap> ParsePack(byte[] buffer, int size)
    {
        LinkedList<com.lanleto.proto.MsgWrap> packs = new LinkedList<com.lanleto.proto.MsgWrap>();
        com.lanleto.proto.MsgWrap pg = null;
        try
        {
            int pos = 0;
            while (pos < size)
            {
                if (mPackSize <= 0)
                {
                    while (mHeadBufSize < MsgHeadSize && pos < size)
                    {
                        mHeadBuf[mHeadBufSize] = buffer[pos++];
                        mHeadBufSize++;
                    }
                    // 包头未收全，留待下次数据
                    if (mHeadBufSize < MsgHeadSize)
                    {
                        break;
                    }
                    // Bytes are read in the platform's byte order, so on a little-endian machine
                    // 06 00 00 00 gives a 6-byte body.
                    mPackSize = BitConverter.ToInt32(mHeadBuf, 0);
                    // 包长度不符合要求，复位解析。
                    // 遇到这种情况，有可能是这个包被篡改了。
                    if (mPackSize < MsgHeadSize ||
                        mPackSize > MaxMsgSize)
                    {
                        // The rest of this chunk is dropped, and the next call reads its first
                        // four bytes as a fresh header.
                        Reset();
                        break;
                    }
                    // 持有数据的buf被复制出去，所以不用担心被覆盖。
                    mPackBuf = new byte[mPackSize];
                    mPackBufSize = 0;
                }

                while (mPackBufSize < mPackSize && pos < size)
                {
                    mPackBuf[mPackBufSize] = buffer[pos++];
                    ++mPackBufSize;
                }
                // 没接收完作为body的数据，退出返回。
                if (mPackBufSize < mPackSize)
                {
                    break;
                }

                // A null from the decoder is still added, so callers may see null entries.
                pg = msgWrapDecoder.Decode(mPackBuf) as com.lanleto.proto.MsgWrap;
             
                // 将消息添加到解析队列
                packs.AddLast(pg);
             
                // 重置长度，继续读取处理下一个报
                Reset();

            }// end while (pos < size)
        }
        catch (Exception ex)
        {
            // Messages decoded before the exception are still returned.
            UnityEngine.Debug.LogError("Exception is" + ex.ToString());
        }

        return packs;
    }
}
