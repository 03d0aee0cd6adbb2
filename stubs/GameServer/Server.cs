// Stands in for the game server: accounts, names, stage stars, challenge scores and both leaderboards, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using com.lanleto.proto;

namespace GameServer
{
	/// <summary>
	/// Listens on 127.0.0.1, one thread a connection, and answers each message as the game expects.
	/// </summary>
	public class Server
	{
		class Account
		{
			public string showName;
			public int star;
			public int score;
		}

		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		readonly List<TcpClient> clients = new List<TcpClient>();
		TcpListener listener;

		public static void Main(string[] args)
		{
			int port = new Server().Start(args.Length > 0 ? int.Parse(args[0]) : 11001);
			Console.WriteLine("game server listening on 127.0.0.1:" + port);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Port 0 takes a free port; returns the bound one.
		/// </summary>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			listener.Stop();
			lock (clients)
			{
				foreach (TcpClient c in clients) c.Close();
				clients.Clear();
			}
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient c = listener.AcceptTcpClient();
					lock (clients) clients.Add(c);
					new Thread(() => Serve(c)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		void Serve(TcpClient c)
		{
			Content cnt = new Content();
			byte[] buf = new byte[Content.MaxMsgSize];
			Account me = null;
			try
			{
				NetworkStream s = c.GetStream();
				int n;
				while ((n = s.Read(buf, 0, buf.Length)) > 0)
				{
					foreach (MsgWrap w in cnt.ParsePack(buf, n))
					{
						if (w != null && w.Head != null) me = Handle(s, me, (MsgID)w.Head.MsgID, AES.Decrypt(w.Body));
					}
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is ObjectDisposedException)) Console.WriteLine(e);
			}
			c.Close();
			lock (clients) clients.Remove(c);
		}

		/// <summary>
		/// Answers one message; returns the connection's account, set by a login.
		/// </summary>
		Account Handle(Stream s, Account me, MsgID id, byte[] body)
		{
			lock (accounts)
			{
				switch (id)
				{
					case MsgID.MILoginAccount:
						NPLoginAccount login = new PackDecoder<NPLoginAccount>().Decode(body) as NPLoginAccount;
						NPLoginAccountResult r = new NPLoginAccountResult();
						me = null;
						if (login == null || string.IsNullOrEmpty(login.account))
						{
							r.msg = "帐号为空，登录失败";
						}
						else
						{
							if (!accounts.TryGetValue(login.account, out me)) accounts[login.account] = me = new Account();
							me.showName = login.showName;
							r.isOK = true;
						}
						Console.WriteLine(id + " " + (login == null ? "" : login.account + " " + login.showName) + " " + r.isOK);
						Send(s, MsgID.MILoginAccountResult, r);
						break;
					case MsgID.MISetShowName:
						NPSetShowName name = new PackDecoder<NPSetShowName>().Decode(body) as NPSetShowName;
						NPSetShowNameResult nr = new NPSetShowNameResult();
						nr.isOK = me != null && name != null && !string.IsNullOrEmpty(name.showName);
						if (nr.isOK) me.showName = name.showName;
						Console.WriteLine(id + " " + (name == null ? "" : name.showName) + " " + nr.isOK);
						Send(s, MsgID.MISetShowNameResult, nr);
						break;
					case MsgID.MIStageComplete:
						NPStageComplete stage = new PackDecoder<NPStageComplete>().Decode(body) as NPStageComplete;
						if (me != null && stage != null) me.star = stage.star;
						Console.WriteLine(id + (stage == null ? "" : " level " + stage.levelID + " stars " + stage.star));
						// The new boards first, so the player's place and total are known when the result comes.
						Send(s, MsgID.MINewRankingList, RankingList(me));
						Send(s, MsgID.MIStageResult, null);
						break;
					case MsgID.MIChallengeComplete:
						NPChallengeComplete ch = new PackDecoder<NPChallengeComplete>().Decode(body) as NPChallengeComplete;
						if (me != null && ch != null) me.score = Math.Max(me.score, ch.score);
						Console.WriteLine(id + (ch == null ? "" : " score " + ch.score));
						Send(s, MsgID.MINewRankingList, RankingList(me));
						Send(s, MsgID.MIChallengeResult, null);
						break;
					case MsgID.MIGetRankingList:
						NPNewRankingList list = RankingList(me);
						Console.WriteLine(id + " " + list.stageRankingList.Count + " " + list.challengeRankingList.Count);
						Send(s, MsgID.MINewRankingList, list);
						break;
					default:
						Console.WriteLine(id + " ignored");
						break;
				}
			}
			return me;
		}

		/// <summary>
		/// Both boards from the stored accounts, best first, with the player's own total and place (-1 when unranked).
		/// </summary>
		NPNewRankingList RankingList(Account me)
		{
			List<Account> stars = accounts.Values.Where(a => a.star > 0).OrderByDescending(a => a.star).ToList();
			List<Account> scores = accounts.Values.Where(a => a.score > 0).OrderByDescending(a => a.score).ToList();
			NPNewRankingList list = new NPNewRankingList();
			foreach (Account a in stars) list.stageRankingList.Add(new NPStageRankingInfo { showName = a.showName, star = a.star });
			foreach (Account a in scores) list.challengeRankingList.Add(new NPChallengeRankingInfo { showName = a.showName, score = a.score });
			list.stageStar = me == null ? 0 : me.star;
			list.challengeScore = me == null ? 0 : me.score;
			list.stageOrderID = stars.IndexOf(me);
			list.challengeOrderID = scores.IndexOf(me);
			return list;
		}

		/// <summary>
		/// Frames a message as NetClient.SendMsg does: the length, then the MsgWrap with the encrypted body.
		/// </summary>
		static void Send(Stream s, MsgID id, IExtensible msg)
		{
			MsgWrap w = new MsgWrap();
			w.Head = new MsgHead();
			w.Head.MsgID = (int)id;
			if (msg != null)
			{
				MemoryStream body = new MemoryStream();
				Serializer.NonGeneric.Serialize(body, msg);
				w.Body = AES.Encrypt(body.ToArray());
			}
			MemoryStream ms = new MemoryStream();
			ms.Write(new byte[4], 0, 4);
			Serializer.Serialize(ms, w);
			byte[] frame = ms.ToArray();
			BitConverter.GetBytes(frame.Length - 4).CopyTo(frame, 0);
			s.Write(frame, 0, frame.Length);
		}
	}
}
