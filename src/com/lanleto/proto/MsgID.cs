/*
 * Gives each protocol message kind a fixed integer ID that protobuf-net writes as a number, so
 * both ends must agree on every value.
 */
namespace com.lanleto.proto 
{
  
  /// <summary>
  /// The Name attribute fixes the enum's name in the protobuf contract, separate from the C#
  /// identifier.
  /// </summary>
  [global::ProtoBuf.ProtoContract(Name=@"MsgID")]
  public enum MsgID
  {
            
    /// <summary>
    /// Each Value repeats the C# constant; no member uses 0, so a default MsgID names no message.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"MIProtoTest", Value=1)]
    MIProtoTest = 1,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MILoginAccount", Value=2)]
    MILoginAccount = 2,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MILoginAccountResult", Value=3)]
    MILoginAccountResult = 3,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MIMessage", Value=4)]
    MIMessage = 4,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MISetShowName", Value=5)]
    MISetShowName = 5,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MISetShowNameResult", Value=6)]
    MISetShowNameResult = 6,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MIStageComplete", Value=7)]
    MIStageComplete = 7,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MIStageResult", Value=8)]
    MIStageResult = 8,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MIChallengeComplete", Value=9)]
    MIChallengeComplete = 9,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MIChallengeResult", Value=10)]
    MIChallengeResult = 10,
            
    [global::ProtoBuf.ProtoEnum(Name=@"MIGetRankingList", Value=11)]
    MIGetRankingList = 11,
            
    /// <summary>
    /// Renumbering any member changes the number written to the wire.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name=@"MINewRankingList", Value=12)]
    MINewRankingList = 12
  }

}
