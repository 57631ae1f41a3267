// Stand-in for the game's HTTP server (the real one is not rebuilt): accounts, each player's profile, answers in the shapes the client reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class GameServerHost
	{
		// action[?field=value&...: for the requests whose form, else profile, has those values] -> "SHAPE[.FIELD] [new:|get:|put:|del:LIST[,LIST]] [!status when no item] [formfield>profilefield] [-unstored,fields] [profilefield=value]
		//            [profilelist+=formfield|id] [profilelist-=formfield|id]" (the ids named added to / removed from a profile list)
		// SHAPE: keys (the asked profile keys), profile (mine), peer (the player named by the form's nickname or coreID),
		// item (the stored list item: new, or found by id or name), list (a stored list, else the seed's), object, string, int (the seed's)
		static readonly Dictionary<string, string> table = new Dictionary<string, string> {
			{ "profile/get", "keys" },
			{ "profile/getenergy", "profile" },
			{ "profile/changecardindex", "profile newindex>curcardindex" },
			{ "profile/getvipreward", "profile -level" },
			{ "profile/changenickname", "profile" },
			{ "profile/updateftue", "profile.ftueprogress progress>ftueprogress" },
			{ "profile/queryUserInfoByName", "peer -nickname" },
			{ "profile/useexchangecode", "int" },
			{ "profile/characterlevelup", "profile" },
			{ "profile/getCoreID", "peer.coreID -nickname" },
			{ "mail/getmail", "profile.mail" },
			{ "mail/readmail", "profile" },
			{ "chat/p2p/getAll", "list get:p2p{coreID}" },
			{ "chat/p2p/send", "string new:p2p{to},p2p{coreID}" },
			{ "chat/p2g/get", "list get:p2g{groupID}" },
			{ "chat/p2g/send", "string new:p2g{groupID}" },
			{ "pve/getResult", "profile -level,coin,skillpoint" },
			{ "pve/getResult?level=0&ftueprogress=1", "profile -level,coin,skillpoint ftueprogress=100" },
			{ "pve/sweepOnce", "profile -level" },
			{ "pve/sweepTenTimes", "profile -level" },
			{ "pve/getworldreward", "profile rewardprogress=[0]" },
			{ "pve/skipbattle", "profile.energy" },
			{ "pve/purchaselevelcount", "profile -level" },
			{ "pvp/updateladder", "profile -coin,skillpoint" },
			{ "pvp/updatewarrior", "profile -level,coin,skillpoint" },
			{ "pvp/updatecointemple", "profile -coin,skillpoint" },
			{ "pvp/updatemagicschool", "profile -coin,skillpoint" },
			{ "pvp/updatertpvp", "profile" },
			{ "LoggerUploader.php", "list new:logs{logdir}" },
			{ "pvp/getladderdata", "profile" },
			{ "pvp/refreshwarriorroad", "profile warriorprogress=0" },
			{ "pvp/buyladdercount", "profile" },
			{ "pvp/requestwarriordata", "list" },
			{ "pvp/queryladderreward", "object" },
			{ "purchase/coin", "profile" },
			{ "purchase/skillpoint", "profile" },
			{ "purchase/energy", "profile" },
			{ "purchase/character", "profile cardlist+=character advancedlevellist+=1" },
			{ "purchase/item", "profile" },
			{ "purchase/treasurebox", "profile" },
			{ "purchase/treasureboxtentimes", "profile" },
			{ "purchase/treasuregoldenbox", "profile" },
			{ "purchase/treasuregoldenboxbymoney", "profile" },
			{ "purchase/getgoldenboxitems", "string" },
			{ "litepurchase/purchaselevelcount", "profile -level" },
			{ "litepurchase/purchaseresource", "profile -coin,skillpoint,gem,energy,warriorcoin" },
			{ "quest/getquestdata", "profile.questlist" },
			{ "quest/geteventdata", "profile.eventlist" },
			{ "quest/finishquest", "profile questlist={\"2\":0}" },
			{ "quest/finishevent", "profile" },
			{ "quest/finishmainlinequest", "profile mainlinequest=2@0 noticetype=0" },
			{ "skill/composite", "profile skilllist+=target" },
			{ "skill/decomposite", "profile" },
			{ "skill/upgradeinitiative", "profile skilllist-=origin skilllist+=target" },
			{ "guild/list", "list get:guilds" },
			{ "guild/create", "item new:guilds id>guildid" },
			{ "guild/search", "item get:guilds !305" },
			{ "guild/join", "profile" },
			{ "guild/quickjoin", "profile" },
			{ "guild/getinfo", "item get:guilds" },
			{ "guild/handleapply", "item get:guilds" },
			{ "guild/managemember", "item get:guilds" },
			{ "guild/transferlead", "item get:guilds" },
			{ "guild/updatenotice", "string put:guilds" },
			{ "guild/updatesetting", "item put:guilds" },
			{ "guild/quit", "profile guildid=-1" },
			{ "guild/dissolve", "profile del:guilds guildid=-1" },
			{ "guild/pray", "profile" },
			{ "guild/confirmpraycoin", "profile" },
			{ "checkin/getconfig", "list" },
			{ "checkin/checkin", "profile" },
			{ "leaderboard/get", "list" },
			{ "leaderboard/rtpvp", "list" },
			{ "leaderboard/rtpvprank", "int" },
			{ "leaderboard/myrank", "string" },
			{ "leaderboard/rtpvpuserinfo", "peer" },
			{ "exchange/getitems", "string" },
			{ "exchange/exchange", "profile" },
			{ "exchange/refresh", "profile" },
			{ "exchange/getskillitems", "string" },
			{ "exchange/skillitem", "profile" },
			{ "item/sell", "profile" },
			{ "item/use", "profile" },
			{ "equip/equip", "profile equipment+=newequiplist" },
			{ "equip/unequip", "profile equipment-=target" },
			{ "equip/reinforce", "profile equipment-=origin equipment+=target" },
			{ "equip/recycle", "profile" },
			{ "equip/composite", "profile" },
		};

		class Player { public int uid; public string username, password, token, session, coreID; public bool entered; public JObject profile; }

		static readonly object gate = new object();
		static HttpListener listener;
		static JObject seed;
		static string baseUrl;
		static int seq;
		static List<Player> players;
		static Dictionary<string, Player> sessions;
		static Dictionary<string, JArray> lists;

		public static void Start(int port, string seedPath)
		{
			lock (gate)
			{
				seed = JObject.Parse(File.ReadAllText(seedPath));
				baseUrl = "http://127.0.0.1:" + port + "/";
				seq = 1000;
				players = new List<Player>();
				sessions = new Dictionary<string, Player>();
				lists = new Dictionary<string, JArray>();
				foreach (JProperty p in ((JObject)seed["lists"]).Properties())
					lists[p.Name] = (JArray)p.Value.DeepClone();
				HttpListener l = new HttpListener();
				l.Prefixes.Add(baseUrl);
				l.Start();
				listener = l;
				new Thread(() => Loop(l)) { IsBackground = true }.Start();
			}
		}

		public static void Stop()
		{
			lock (gate)
			{
				if (listener != null)
					listener.Close();
				listener = null;
			}
		}

		static void Loop(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext c;
				try { c = l.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(c));
			}
		}

		static void Serve(HttpListenerContext c)
		{
			string action = c.Request.Url.AbsolutePath.Trim('/');
			int status;
			JToken data;
			try
			{
				string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
				Dictionary<string, string> form = Form(c.Request.ContentType, body);
				Cookie cookie = c.Request.Cookies["session"];
				lock (gate)
					status = Handle(action, form, cookie == null ? null : cookie.Value, c.Response, out data);
			}
			catch (Exception e)
			{
				status = 1;
				data = null;
				Console.Error.WriteLine(action + ": " + e.Message);
			}
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(new JObject { { "status", status }, { "data", data } }.ToString(Formatting.None));
				c.Response.ContentType = "application/json; charset=utf-8";
				c.Response.ContentLength64 = bytes.Length;
				c.Response.OutputStream.Write(bytes, 0, bytes.Length);
				c.Response.Close();
			}
			catch (Exception) { }
			Console.Error.WriteLine(action + " " + status);
		}

		static int Handle(string action, Dictionary<string, string> form, string cookie, HttpListenerResponse res, out JToken data)
		{
			data = null;
			Func<string, string> f = k => form.TryGetValue(k, out string v) ? v : "";
			Player p;
			switch (action)
			{
			case "user/register":
				if (f("username") == "" || players.Exists(x => x.username == f("username")))
					return 1;
				p = new Player { uid = ++seq, username = f("username"), password = f("password"), token = Guid.NewGuid().ToString("N") };
				p.coreID = "core" + p.uid;
				p.profile = (JObject)seed["profile"].DeepClone();
				p.profile["coreID"] = p.coreID;
				// an account made for a job: its name starts with a key of the seed's accounts, whose values its profile takes
				foreach (JProperty a in seed["accounts"] is JObject acc ? acc.Properties() : new JProperty[0])
					if (p.username.StartsWith(a.Name))
						p.profile.Merge(a.Value);
				players.Add(p);
				return Login(p, out data);
			case "user/loginViaPassword":
				return Login(players.Find(x => x.username == f("username") && x.password == f("password")), out data);
			case "user/loginViaToken":
				return Login(players.Find(x => x.token == f("token")), out data);
			case "user/login":
				p = players.Find(x => x.uid.ToString() == f("uid") && x.session == f("session_id"));
				if (p == null)
					return 1;
				string s = Guid.NewGuid().ToString("N");
				sessions[s] = p;
				res.AppendHeader("Set-Cookie", "session=" + s + "; Path=/");
				data = new JObject { { "coreID", p.coreID }, { "servertime", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "isnew", p.entered ? 0 : 1 } };
				p.entered = true;
				return 0;
			}

			Player me = cookie != null && sessions.TryGetValue(cookie, out p) ? p : players.Find(x => x.coreID == f("coreID"));
			Func<string, string> val = k => form.ContainsKey(k) ? f(k) : me == null ? null : (string)me.profile[k];
			string line = table.FirstOrDefault(e => e.Key.StartsWith(action + "?") && e.Key.Substring(action.Length + 1).Split('&').All(q => val(q.Split('=')[0]) == q.Split('=')[1])).Value;
			string[] t = (line ?? (table.TryGetValue(action, out line) ? line : "profile")).Split(' ');
			string shape = t[0], field = null;
			if (shape.Contains('.'))
			{
				field = shape.Substring(shape.IndexOf('.') + 1);
				shape = shape.Remove(shape.IndexOf('.'));
			}
			if (me == null && (shape == "keys" || shape == "profile"))
				return 1;
			JObject vars = me == null ? new JObject() : (JObject)me.profile.DeepClone();
			foreach (KeyValuePair<string, string> kv in form)
				vars[kv.Key] = kv.Value;
			vars["now"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			if (me != null)
				vars["uid"] = me.uid;

			int kept = me == null ? 0 : Keep(action, f, me, vars);
			if (kept != 0)
				return kept;

			JToken item = null;
			JArray list = null;
			string op = t.Skip(1).FirstOrDefault(x => Regex.IsMatch(x, "^(new|get|put|del):"));
			if (op != null)
			{
				string[] keys = op.Substring(4).Split(',').Select(k => Regex.Replace(k, @"\{(\w+)\}", m => (string)vars[m.Groups[1].Value])).Distinct().ToArray();
				list = List(keys[0]);
				if (op.StartsWith("new:"))
				{
					vars["id"] = ++seq;
					item = Fill(Seed("objects", action), vars) ?? new JObject();
					foreach (string k in keys)
						List(k).Insert(0, item.DeepClone());
				}
				else if (shape != "list")
				{
					item = list.FirstOrDefault(x => (string)x["id"] == f("id") || f("name") != "" && (string)x["name"] == f("name"));
					if (item == null)
						return t.Any(x => x.StartsWith("!")) ? int.Parse(t.First(x => x.StartsWith("!")).Substring(1)) : 1;
					if (op.StartsWith("put:"))
						foreach (KeyValuePair<string, string> kv in form)
							if (kv.Key != "id" && kv.Key != "coreID")
								Put((JObject)item, kv.Key, kv.Value);
					if (op.StartsWith("del:"))
						item.Remove();
				}
			}

			if (me != null)
			{
				HashSet<string> skip = new HashSet<string> { "coreID" };
				foreach (string x in t.Skip(1))
				{
					string[] a = x.Split('>', '=');
					if (x.StartsWith("-"))
						skip.UnionWith(x.Substring(1).Split(','));
					else if (x.Contains("+=") || x.Contains("-="))
					{
						string[] b = x.Split(new[] { "+=", "-=" }, StringSplitOptions.None);
						JArray ids = JArray.Parse((string)me.profile[b[0]]);
						JToken v = JToken.Parse(form.ContainsKey(b[1]) ? f(b[1]) : b[1]);
						foreach (JToken id in v is JArray ? v.ToList() : new List<JToken> { v })
							if (x.Contains("+="))
								ids.Add(id);
							else
								ids.Where(e => e.ToString() == id.ToString()).ToList().ForEach(e => e.Remove());
						me.profile[b[0]] = ids.ToString(Formatting.None);
					}
					else if (x.Contains('>'))
					{
						skip.Add(a[0]);
						Put(me.profile, a[1], (string)vars[a[0]]);
					}
					else if (x.Contains('='))
						Put(me.profile, a[0], a[1]);
				}
				foreach (KeyValuePair<string, string> kv in form)
					if (!skip.Contains(kv.Key))
						Put(me.profile, kv.Key, kv.Value);
			}

			switch (shape)
			{
			case "keys":
				data = new JObject(JArray.Parse(f("keys")).Select(k => me.profile.Property((string)k)).Where(x => x != null).Select(x => x.DeepClone()));
				break;
			case "profile":
			case "peer":
				Player who = shape == "profile" ? me : players.Find(x => form.ContainsKey("nickname") ? (string)x.profile["nickname"] == f("nickname") : x.coreID == f("coreID"));
				JObject o = (JObject)Fill(Seed("objects", action), vars) ?? new JObject();
				if (who != null)
					o.Merge(who.profile);
				data = o;
				break;
			case "item":
				data = item.DeepClone();
				break;
			case "list":
				long start = long.TryParse(f("start"), out long st) ? st : long.MinValue;
				data = new JArray((list ?? List(action)).Where(x => x["time"] == null || (long)x["time"] >= start));
				break;
			case "string":
				JToken sv = Seed("strings", action);
				data = sv == null ? new JValue("") : sv.Type == JTokenType.String ? sv : new JValue(sv.ToString(Formatting.None));
				break;
			case "int":
				data = Seed("ints", action) ?? new JValue(0);
				break;
			default:
				data = Fill(Seed("objects", action), vars) ?? new JObject();
				break;
			}
			JToken add = Fill(Seed("additional", action), vars);
			if (add != null && data is JObject)
				data["additionalvalue"] = add.Type == JTokenType.String ? add : new JValue(add.ToString(Formatting.None));
			if (field != null)
				data = data[field];
			return 0;
		}

		// what an action keeps beyond its form fields: a mail removed, a check-in counted, a guild's applications, members and lead
		static int Keep(string action, Func<string, string> f, Player me, JObject vars)
		{
			if (action == "mail/readmail")
			{
				JObject mail = JObject.Parse((string)me.profile["mail"]);
				mail.Remove(f("id"));
				me.profile["mail"] = mail.ToString(Formatting.None);
			}
			if (action == "checkin/checkin")
			{
				JObject count = JObject.Parse((string)me.profile["purchasecount"]);
				count["checkin"] = 1;
				me.profile["purchasecount"] = count.ToString(Formatting.None);
				me.profile["checkinprogress"] = (int)me.profile["checkinprogress"] + 1;
			}
			if (!Regex.IsMatch(action, "^guild/(join|quickjoin|handleapply|managemember|transferlead|quit|dissolve)$"))
				return 0;
			JObject g = (JObject)List("guilds").FirstOrDefault(x => action == "guild/quickjoin" || (string)x["id"] == f("id"));
			if (g == null)
				return 0;
			JArray member = (JArray)g["member"], apply = (JArray)g["applylist"];
			Func<JArray, string, JToken> find = (a, uid) => a.FirstOrDefault(x => (string)x["userid"] == uid);
			Action<string, JToken> join = (uid, id) => players.Find(x => x.uid.ToString() == uid).profile["guildid"] = id;
			JToken m;
			switch (action)
			{
			case "guild/join":
				apply.Add(Fill(Seed("objects", "guild/member"), vars));
				return 301;
			case "guild/quickjoin":
				member.Add(Fill(Seed("objects", "guild/member"), vars));
				join(me.uid.ToString(), g["id"]);
				break;
			case "guild/handleapply":
				foreach (JToken uid in JArray.Parse(f("applylist")))
					if ((m = find(apply, (string)uid)) != null)
					{
						m.Remove();
						if (f("agree") == "1")
						{
							member.Add(m);
							join((string)uid, g["id"]);
						}
					}
				break;
			case "guild/managemember":
				if ((m = find(member, f("memberid"))) == null)
					return 1;
				if (f("identity") == "-1")
				{
					m.Remove();
					join(f("memberid"), -1);
				}
				else
					m["identity"] = int.Parse(f("identity"));
				break;
			case "guild/transferlead":
				if ((m = find(member, f("newlead"))) == null)
					return 1;
				m.Remove();
				g["lead"]["identity"] = 0;
				member.Add(g["lead"].DeepClone());
				m["identity"] = 3;
				g["lead"] = m;
				break;
			case "guild/quit":
				if ((m = find(member, me.uid.ToString())) != null)
					m.Remove();
				break;
			case "guild/dissolve":
				foreach (JToken x in member)
					join((string)x["userid"], -1);
				break;
			}
			g["membercount"] = member.Count;
			return 0;
		}

		static int Login(Player p, out JToken data)
		{
			data = null;
			if (p == null)
				return 1;
			p.session = Guid.NewGuid().ToString("N");
			JArray servers = (JArray)seed["servers"].DeepClone();
			foreach (JObject s in servers)
				s["url"] = baseUrl;
			data = new JObject { { "uid", p.uid }, { "token", p.token }, { "session", p.session }, { "servers", servers.ToString(Formatting.None) } };
			return 0;
		}

		static JArray List(string key)
		{
			if (!lists.TryGetValue(key, out JArray a))
				lists[key] = a = new JArray();
			return a;
		}

		static JToken Seed(string key, string action)
		{
			return seed[key] == null ? null : seed[key][action];
		}

		// a copy of a seed value whose "$name" strings take the form's, the player's profile's or uid, id, now values
		static JToken Fill(JToken t, JObject vars)
		{
			if (t == null)
				return null;
			if (t.Type == JTokenType.String && ((string)t).StartsWith("$"))
				return vars[((string)t).Substring(1)] == null ? JValue.CreateNull() : vars[((string)t).Substring(1)].DeepClone();
			JToken c = t.DeepClone();
			if (c is JContainer)
				foreach (JValue v in ((JContainer)c).Descendants().OfType<JValue>().ToList())
					v.Replace(Fill(v, vars));
			return c;
		}

		// stores a form value into an existing field, typed as that field already is
		static void Put(JObject o, string k, string v)
		{
			JToken old = o[k];
			if (old == null || v == null)
				return;
			switch (old.Type)
			{
			case JTokenType.Integer:
				if (long.TryParse(v, out long l))
					o[k] = l;
				break;
			case JTokenType.Float:
				if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
					o[k] = d;
				break;
			case JTokenType.Array:
			case JTokenType.Object:
				try { o[k] = JToken.Parse(v); }
				catch (JsonException) { }
				break;
			default:
				o[k] = v;
				break;
			}
		}

		static Dictionary<string, string> Form(string type, string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			Match b = Regex.Match(type ?? "", "boundary=\"?([^\";]+)");
			if (b.Success)
			{
				foreach (string part in body.Split("--" + b.Groups[1].Value))
				{
					Match n = Regex.Match(part, "\\bname=\"([^\"]*)\"");
					int h = part.IndexOf("\r\n\r\n");
					if (n.Success && h >= 0)
						form[n.Groups[1].Value] = part.Substring(h + 4, Math.Max(0, part.Length - h - 6));
				}
			}
			else
			{
				foreach (string kv in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					int e = kv.IndexOf('=');
					form[WebUtility.UrlDecode(e < 0 ? kv : kv.Remove(e))] = e < 0 ? "" : WebUtility.UrlDecode(kv.Substring(e + 1));
				}
			}
			return form;
		}
	}

	public static class Program
	{
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			GameServerHost.Start(port, Path.Combine(AppContext.BaseDirectory, "seed.json"));
			Console.Error.WriteLine("GameServer on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
