/*
 * Turns one complete message body, without its length header, into a T using protobuf-net. Null or
 * empty input gives null, and so does any deserialization exception, which is logged first.
 */
using ProtoBuf;
using System.IO;
using System;

// 数据解析类，用于解析一个完整的protobuf封包(不带4Byte长度头)
public class PackDecoder<T> : IDecoder where T : IExtensible
{
    public object Decode(byte[] buffer)
    {
        if (null == buffer)
        {
            return null;
        }
        if (buffer.Length <= 0)
        {
            return null;
        }

        try
        {
            MemoryStream pMemoryStream = new MemoryStream(buffer);
            return Serializer.Deserialize<T>(pMemoryStream);

        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex.Message);			
        }
        return null;
    }
}
