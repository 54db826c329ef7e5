using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using quaveDor.Communicator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace autoRouteLogin
{
	/// <summary>
	/// The GoldShell calls beside GetInfo: login, the /dbg/ reads, text helpers for their answers,
	/// and the writes (restart, pools, light, power mode, algorithm). Each write is made with the
	/// token that Login gets and goes to the resource that GetInfo reads back.
	/// </summary>
	public partial class GoldShell
	{
		public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			return shenma.CheckValidationResult(sender, certificate, chain, errors);
		}

		private HttpResult Send(string method, string url, string body, string authorization, string referer = "")
		{
			HttpItem item = new HttpItem()
			{
				URL = url,
				Method = method,
				Timeout = 5000,
				ReadWriteTimeout = 5000,
				ContentType = "application/json",
				Referer = referer,
				Postdata = body,
				Authorization = authorization,
				ResultType = ResultType.String
			};
			return new HttpHelper().GetHtml(item);
		}

		/// <summary>
		/// Logs in as admin and returns the token that the /dbg/ pages and the writes take.
		/// </summary>
		public string Login(string ip)
		{
			string html = Send("GET", "http://" + ip + "/user/login?username=admin&password=admin&cipher=false", "", null).Html;
			return JObject.Parse(html)["JWT Token"].ToString();
		}

		public string sendGet(string url, string data, string referer, string ip, string authorization)
		{
			if (!string.IsNullOrEmpty(data))
			{
				url = url + "?" + data;
			}
			return Send("GET", url, "", authorization, referer).Html;
		}

		public string GetLastNCharacters(string str, int num)
		{
			return str.Length <= num ? str : str.Substring(str.Length - num);
		}

		/// <summary>
		/// The text after the last occurrence of tag, or "" when tag is not there.
		/// </summary>
		public string GetStringAfterLastOccurrence(string str, string tag)
		{
			int index = str.LastIndexOf(tag);
			return index < 0 ? "" : str.Substring(index + tag.Length);
		}

		/// <summary>
		/// The text between the first startTag and the next endTag after it, or "" when either is
		/// missing.
		/// </summary>
		public string SubstringBetweenTags(string str, string startTag, string endTag)
		{
			int start = str.IndexOf(startTag);
			if (start < 0)
			{
				return "";
			}
			start += startTag.Length;
			int end = str.IndexOf(endTag, start);
			return end < 0 ? "" : str.Substring(start, end - start);
		}

		public void Restart(string ip)
		{
			Send("PUT", "http://" + ip + "/mcb/restart", "", "Bearer " + Login(ip));
		}

		/// <summary>
		/// Replaces the miner's pools with pool 1 to 3 (dragid 0 to 2); a pool without a URL is
		/// left out, and one without a password keeps the one the miner had.
		/// </summary>
		public async Task SetPool(CommunicateInfo pool)
		{
			string authorization = "Bearer " + Login(pool.ip);
			string mcb = "http://" + pool.ip + "/mcb/";
			JArray oldPools = JArray.Parse(Send("GET", mcb + "pools", "", null).Html);
			foreach (JToken oldPool in oldPools)
			{
				Send("PUT", mcb + "delpool", oldPool.ToString(Formatting.None), authorization);
			}
			string[,] pools = { { pool.pool1, pool.worker1, pool.password1 }, { pool.pool2, pool.worker2, pool.password2 }, { pool.pool3, pool.worker3, pool.password3 } };
			for (int dragid = 0; dragid < 3; dragid++)
			{
				if (string.IsNullOrEmpty(pools[dragid, 0]))
				{
					continue;
				}
				JToken oldPool = oldPools.FirstOrDefault(p => p["dragid"].ToString() == dragid.ToString());
				JObject newPool = new JObject();
				newPool["url"] = pools[dragid, 0];
				newPool["user"] = pools[dragid, 1] ?? "";
				newPool["pass"] = pools[dragid, 2] ?? (oldPool == null ? "" : oldPool["pass"].ToString());
				newPool["dragid"] = dragid;
				Send("PUT", mcb + "newpool", newPool.ToString(Formatting.None), authorization);
			}
		}

		/// <summary>
		/// Reads /mcb/setting, changes one key and writes it back.
		/// </summary>
		private string ChangeSetting(string ip, string key, JToken value)
		{
			string authorization = "Bearer " + Login(ip);
			JObject setting = JObject.Parse(Send("GET", "http://" + ip + "/mcb/setting", "", null).Html);
			setting[key] = value;
			return Send("PUT", "http://" + ip + "/mcb/setting", setting.ToString(Formatting.None), authorization).Html;
		}

		// Only the exact string "False" turns the light off, as in Ant_S9.SetAntBlink.
		public void SetGoldShellBlink(string ip, string Blink)
		{
			ChangeSetting(ip, "ledcontrol", Blink != "False");
		}

		public string HighModel(string ip)
		{
			return ChangeSetting(ip, "select", 0);
		}

		public string PingHengModel(string ip)
		{
			return ChangeSetting(ip, "select", 1);
		}

		public string LowModel(string ip)
		{
			return ChangeSetting(ip, "select", 2);
		}

		/// <summary>
		/// Selects the algorithm named algo, or the first whose name holds algo (a coin such as
		/// "KDA"); returns the miner's answer, or "" when no algorithm fits.
		/// </summary>
		public string changeAlgo(string ip, string algo)
		{
			string authorization = "Bearer " + Login(ip);
			JObject algoSetting = JObject.Parse(Send("GET", "http://" + ip + "/mcb/algosetting", "", null).Html);
			foreach (JToken one in algoSetting["algos"])
			{
				string name = one["name"].ToString();
				if (name.Equals(algo) || (algo != "" && name.Contains(algo)))
				{
					JObject select = new JObject();
					select["algo_select"] = one["id"];
					return Send("PUT", "http://" + ip + "/mcb/algosetting", select.ToString(Formatting.None), authorization).Html;
				}
			}
			return "";
		}
	}
}
