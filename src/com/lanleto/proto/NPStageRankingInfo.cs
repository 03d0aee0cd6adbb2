/*
 * Declares protobuf-net contracts for a ranking list message and its two entry types.
 * NPNewRankingList carries four optional int fields and two repeated lists of nested entries. Each
 * entry has a required showName at tag 2 and an int at tag 3. Each class keeps fields it does not
 * recognise in an extension object that protobuf-net reaches through GetExtensionObject.
 */
using scg = global::System.Collections.Generic;

namespace com.lanleto.proto {
  
  #region Messages

	/// <summary>
	/// Tag 1 is not used here; tags 2 and 3 must match the schema the peer encodes with.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPStageRankingInfo")]
	public class NPStageRankingInfo : global::ProtoBuf.IExtensible {
		private string _showName;
		private int _star;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"showName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string showName
		{
			get { return _showName; }
			set { _showName = value; }
		}

		/// <summary>
		/// TwosComplement writes the int as a plain varint, so a negative value takes ten bytes;
		/// IsRequired writes it even when it is 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"star", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int star
		{
			get { return _star; }
			set { _star = value; }
		}
		/// <summary>
		/// protobuf-net calls this explicit IExtensible member to store unknown fields;
		/// extensionObject is created only when createIfMissing is true.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Same layout as NPStageRankingInfo with score in place of star at tag 3, so both encode to
	/// the same wire shape.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPChallengeRankingInfo")]
	public class NPChallengeRankingInfo : global::ProtoBuf.IExtensible {
		private string _showName;
		private int _score;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"showName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string showName
		{
			get { return _showName; }
			set { _showName = value; }
		}

		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int score
		{
			get { return _score; }
			set { _score = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPNewRankingList")]
	public class NPNewRankingList : global::ProtoBuf.IExtensible {
		/// <summary>
		/// DefaultValue(0) lets protobuf-net skip these fields when they are 0, so a received 0 and
		/// an absent field read back the same.
		/// </summary>
		private int _stageStar = default(int);
		private int _stageOrderID = default(int);
		private int _challengeScore = default(int);
		private int _challengeOrderID = default(int);
		/// <summary>
		/// The lists are readonly and created up front; deserializing appends each repeated entry,
		/// so no setter is needed and the getters never return null.
		/// </summary>
		private readonly global::System.Collections.Generic.List<com.lanleto.proto.NPStageRankingInfo> _stageRankingList = new global::System.Collections.Generic.List<com.lanleto.proto.NPStageRankingInfo>();
		private readonly global::System.Collections.Generic.List<com.lanleto.proto.NPChallengeRankingInfo> _challengeRankingList = new global::System.Collections.Generic.List<com.lanleto.proto.NPChallengeRankingInfo>();
		private global::ProtoBuf.IExtension extensionObject;

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"stageStar", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int stageStar
		{
			get { return _stageStar; }
			set { _stageStar = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"stageOrderID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int stageOrderID
		{
			get { return _stageOrderID; }
			set { _stageOrderID = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"challengeScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int challengeScore
		{
			get { return _challengeScore; }
			set { _challengeScore = value; }
		}

		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"challengeOrderID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int challengeOrderID
		{
			get { return _challengeOrderID; }
			set { _challengeOrderID = value; }
		}

		/// <summary>
		/// Each item is written under tag 5 as its own length-delimited nested message.
		/// </summary>
		[global::ProtoBuf.ProtoMember(5, Name=@"stageRankingList", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<com.lanleto.proto.NPStageRankingInfo> stageRankingList
		{
			get { return _stageRankingList; }
		}

		[global::ProtoBuf.ProtoMember(6, Name=@"challengeRankingList", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<com.lanleto.proto.NPChallengeRankingInfo> challengeRankingList
		{
			get { return _challengeRankingList; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

  #endregion
  
}
