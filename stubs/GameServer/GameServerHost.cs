// Stand-in for the game's server: answers settings, shop and shop/google/validate from its data files.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	public static class GameServerHost
	{
		public static HttpListener Start(int port, string dataDir)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); }
					catch (Exception) { return; }
					Serve(context, dataDir);
				}
			});
			return listener;
		}

		static void Serve(HttpListenerContext context, string dataDir)
		{
			string route = context.Request.Url.AbsolutePath.Trim('/');
			NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
			JsonObject answer;
			try { answer = Answer(route, form, dataDir); }
			catch (Exception e) { answer = new JsonObject { ["c"] = 500, ["m"] = e.Message }; }
			byte[] body = Encoding.UTF8.GetBytes(answer == null ? "" : answer.ToJsonString());
			context.Response.StatusCode = answer == null ? 404 : 200;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
			Console.WriteLine("[Server] " + context.Request.HttpMethod + " /" + route + " " + string.Join(" ", Array.ConvertAll(form.AllKeys, k => k + "=" + Short(form[k])))
				+ " -> " + (answer == null ? "404" : answer["c"] + (answer["m"] != null ? " " + answer["m"] : "")));
		}

		static JsonObject Answer(string route, NameValueCollection form, string dataDir)
		{
			if (route == "settings")
			{
				string kind = form["k"];
				if (kind != "phrases" && kind != "default") return new JsonObject { ["c"] = 400, ["m"] = "unknown settings kind" };
				return Table(dataDir, "settings-" + kind + ".json", form["z"], kind);
			}
			if (route == "shop") return Table(dataDir, "shop.json", form["z"], null);
			if (route != "shop/google/validate") return null;
			JsonNode purchase = JsonNode.Parse(form["signedData"] ?? "null");
			string productId = (string)purchase?["productId"];
			foreach (JsonNode product in Load(dataDir, "shop.json")["d"].AsArray())
				foreach (JsonNode price in product["pr"].AsArray())
					foreach (JsonNode item in price["it"].AsArray())
						if (productId != null && (string)item["s"] == productId)
							return new JsonObject { ["c"] = 200, ["s"] = (string)product["s"], ["ex"] = productId, ["i"] = (string)purchase["orderId"] ?? "order-" + Guid.NewGuid().ToString("N") };
			return new JsonObject { ["c"] = 400, ["m"] = "no product with external sku " + productId };
		}

		static JsonObject Table(string dataDir, string file, string z, string kind)
		{
			JsonNode data = Load(dataDir, file);
			if (z == data["z"].ToJsonString()) return new JsonObject { ["c"] = 304 };
			JsonObject answer = new JsonObject { ["c"] = 200, ["z"] = data["z"].DeepClone(), ["d"] = data["d"].DeepClone() };
			if (kind != null) answer["k"] = kind;
			return answer;
		}

		static JsonNode Load(string dataDir, string file)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, file)));
		}

		static string Short(string value)
		{
			return value != null && value.Length > 40 ? value.Substring(0, 40) + "..." : value;
		}
	}
}
