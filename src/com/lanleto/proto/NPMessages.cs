/*
 * Protocol Buffers contracts, serialized by protobuf-net, for the messages the client and server
 * exchange. MsgWrap is the outer frame. Its MsgHead holds the MsgID that tells which of the NP*
 * classes the Body bytes decode to, and each NP* class is one request or reply. Fields are
 * identified on the wire by the numbers in ProtoMember, not by property names or order, so both
 * ends must keep those numbers in step. Each class implements IExtensible, so fields it does not
 * know are kept in extensionObject instead of being dropped.
 */
namespace com.lanleto.proto {
  
  #region Messages

	/// <summary>
	/// The plain head of every message: its MsgID.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MsgHead")]
	public class MsgHead : global::ProtoBuf.IExtensible {
		private int _MsgID;
		/// <summary>
		/// Holds fields read from the wire that this class has no member for; GetExtensionObject
		/// below creates it on demand.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;

		/// <summary>
		/// Tag 1 is written as a plain varint because of TwosComplement: an id of 5 takes one byte,
		/// while a negative id is sign-extended to ten bytes. IsRequired makes protobuf-net write
		/// it even when it is 0.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"MsgID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int MsgID
		{
			get { return _MsgID; }
			set { _MsgID = value; }
		}
		/// <summary>
		/// protobuf-net calls this to reach the unknown-field store; the ref lets the helper create
		/// the store on first use and keep it in the field.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// What goes on the wire after the 4-byte length: the head, and the AES-encrypted body (none for
	/// a message without one).
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MsgWrap")]
	public class MsgWrap : global::ProtoBuf.IExtensible {
		/// <summary>
		/// A nested message, written under tag 1 as a length-prefixed embedded MsgHead, since
		/// DataFormat.Default on a contract type means an embedded message.
		/// </summary>
		private com.lanleto.proto.MsgHead _Head;
		/// <summary>
		/// Starts at null to match DefaultValue(null). protobuf-net omits a member equal to its
		/// default, so a message without a body sends no field 2, and reading such a message leaves
		/// Body null.
		/// </summary>
		private byte[] _Body = null;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Head", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public com.lanleto.proto.MsgHead Head
		{
			get { return _Head; }
			set { _Head = value; }
		}

		[global::System.ComponentModel.DefaultValue(null)]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Body", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public byte[] Body
		{
			get { return _Body; }
			set { _Body = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// MILoginAccount: the account id kept on the device and the name to show.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPLoginAccount")]
	public class NPLoginAccount : global::ProtoBuf.IExtensible {
		/// <summary>
		/// Strings go on the wire as UTF-8 bytes after a varint length. Both fields are required,
		/// so an empty name is still written as a zero-length field.
		/// </summary>
		private string _account;
		private string _showName;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"account", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string account
		{
			get { return _account; }
			set { _account = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"showName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string showName
		{
			get { return _showName; }
			set { _showName = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// MILoginAccountResult: msg says why a login was refused.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPLoginAccountResult")]
	public class NPLoginAccountResult : global::ProtoBuf.IExtensible {
		/// <summary>
		/// A bool is a one-byte varint, 0 or 1; because the field is required, a refusal (false)
		/// still puts field 1 on the wire.
		/// </summary>
		private bool _isOK;
		/// <summary>
		/// Empty, matching DefaultValue(""), so an accepted login with an empty message leaves
		/// field 2 off the wire and the reader still gets "" rather than null.
		/// </summary>
		private string _msg = "";
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"isOK", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool isOK
		{
			get { return _isOK; }
			set { _isOK = value; }
		}

		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"msg", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string msg
		{
			get { return _msg; }
			set { _msg = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// MISetShowName.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPSetShowName")]
	public class NPSetShowName : global::ProtoBuf.IExtensible {
		private string _showName;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"showName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string showName
		{
			get { return _showName; }
			set { _showName = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// MISetShowNameResult.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPSetShowNameResult")]
	public class NPSetShowNameResult : global::ProtoBuf.IExtensible {
		private bool _isOK;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"isOK", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool isOK
		{
			get { return _isOK; }
			set { _isOK = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// MIStageComplete: star is the player's star total.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPStageComplete")]
	public class NPStageComplete : global::ProtoBuf.IExtensible {
		/// <summary>
		/// Both ints are TwosComplement varints under tags 1 and 2, seven bits per byte: a star
		/// total of 300 needs nine bits and so takes two bytes.
		/// </summary>
		private int _levelID;
		private int _star;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"levelID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int levelID
		{
			get { return _levelID; }
			set { _levelID = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"star", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int star
		{
			get { return _star; }
			set { _star = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// MIChallengeComplete: the best challenge score.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NPChallengeComplete")]
	public class NPChallengeComplete : global::ProtoBuf.IExtensible {
		private int _score;
		private int _code;
		private global::ProtoBuf.IExtension extensionObject;

		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int score
		{
			get { return _score; }
			set { _score = value; }
		}

		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int code
		{
			get { return _code; }
			set { _code = value; }
		}
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
			{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

  #endregion
  
}
