// Stand-in for the app's account backend (Urls.BaseUrl) and Google's sign-in endpoints
// (oauth2/auth, userinfo). Not the real servers: a local stand-in, state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Balance.Backend
{
	public static class Server
	{
		static readonly Dictionary<string, (string Password, string Json)> users = new(StringComparer.OrdinalIgnoreCase);
		// access token -> userinfo JSON
		static readonly Dictionary<string, string> tokens = new();
		static readonly Dictionary<string, int> ids = new(StringComparer.OrdinalIgnoreCase);

		public static HttpListener Start(int port)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add($"http://127.0.0.1:{port}/");
			listener.Start();
			Task.Run(async () =>
			{
				// Ends when GetContextAsync throws (listener stopped).
				while (listener.IsListening)
				{
					var context = await listener.GetContextAsync();
					_ = Task.Run(() => Serve(context));
				}
			});
			return listener;
		}

		static void Serve(HttpListenerContext context)
		{
			// Any exception (e.g. malformed JSON) means 400.
			var (status, reply) = (400, "");
			try
			{
				var body = new StreamReader(context.Request.InputStream).ReadToEnd();
				lock (users)
				{
					(status, reply) = Handle(context.Request, body);
				}
			}
			catch
			{
			}
			// A gone client only faults this task.
			context.Response.StatusCode = status;
			context.Response.ContentType = reply.StartsWith("access_token") ? "text/plain" : "application/json";
			context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
			context.Response.Close();
		}

		static (int, string) Handle(HttpListenerRequest request, string body)
		{
			var query = request.QueryString;
			return (request.HttpMethod, request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant()) switch
			{
				("GET", "/o/oauth2/auth") => Authorize(query["email"], query["name"] ?? ""),
				("GET", "/oauth2/v1/userinfo") => tokens.TryGetValue(query["access_token"] ?? "", out var info) ? (200, info) : (401, ""),
				("POST", "/api/account/register") => Register(Fields(body)),
				("POST", "/api/account/login") => Login(Fields(body)),
				("POST", "/api/account/forgotpassword") => users.ContainsKey(Fields(body)("email")) ? (200, "\"sent\"") : (400, ""),
				_ => (404, ""),
			};
		}

		/// <summary>
		/// Unlike Google's endpoint, there is no consent page or redirect: any non-empty e-mail
		/// gets a token at once in the reply body.
		/// </summary>
		static (int, string) Authorize(string email, string name)
		{
			ArgumentException.ThrowIfNullOrEmpty(email);
			ids.TryAdd(email, ids.Count + 1);
			var token = Guid.NewGuid().ToString("N");
			tokens[token] = new JsonObject { ["id"] = ids[email].ToString(), ["email"] = email, ["name"] = name, ["picture"] = "" }.ToJsonString();
			return (200, $"access_token={token}&token_type=Bearer");
		}

		static (int, string) Register(Func<string, string> field)
		{
			string email = field("email"), password = field("password");
			var json = new JsonObject { ["user"] = new JsonObject { ["firstName"] = field("firstName"), ["lastName"] = field("lastName"), ["email"] = email } }.ToJsonString();
			return password == field("confirmPassword") && users.TryAdd(email, (password, json)) ? (200, json) : (400, "");
		}

		static (int, string) Login(Func<string, string> field)
		{
			string email = field("userName"), password = field("password");
			return users.TryGetValue(email, out var user) && user.Password == password ? (200, user.Json) : (401, "");
		}

		// Parses a JSON object body; non-objects and missing/empty/non-string fields throw.
		static Func<string, string> Fields(string body)
		{
			var json = JsonNode.Parse(body, new() { PropertyNameCaseInsensitive = true }).AsObject();
			return name => json[name] is JsonValue value && value.TryGetValue(out string text) && text != "" ? text : throw new FormatException(name);
		}

		static void Main(string[] args)
		{
			Start(int.Parse(args[0]));
			Console.WriteLine($"backend on http://127.0.0.1:{args[0]}/");
			Task.Delay(-1).Wait();
		}
	}
}
