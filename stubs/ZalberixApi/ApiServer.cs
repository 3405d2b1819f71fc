// Replacement of the Zalberix web API, which can't be had here: the two endpoints that
// GarriRa.ZalberixWebApi calls, on a loopback address only, with camel-case JSON.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ZalberixApi
{
    public class ApiServer
    {
        private HttpListener listener = new HttpListener();
        private IDictionary<string, string> passwords;
        private TimeSpan tokenLifetime;
        // token -> its user and expiry (UTC)
        private Dictionary<string, KeyValuePair<string, DateTime>> tokens = new Dictionary<string, KeyValuePair<string, DateTime>>();
        private List<JObject> uploads = new List<JObject>();
        private int signIns;

        /// <param name="prefix">a loopback address such as http://127.0.0.1:5080/</param>
        /// <param name="passwords">user id -> password</param>
        public ApiServer(string prefix, IDictionary<string, string> passwords, TimeSpan tokenLifetime)
        {
            Uri uri = new Uri(prefix);
            if (!uri.IsLoopback)
                throw new ArgumentException("not a loopback address: " + prefix);
            listener.Prefixes.Add(prefix);
            this.passwords = passwords;
            this.tokenLifetime = tokenLifetime;
        }

        /// <summary>The uploads taken, each as its {idUser, tradeList} body.</summary>
        public List<JObject> Uploads
        {
            get { lock (uploads) return new List<JObject>(uploads); }
        }

        /// <summary>How many sign-ins were granted.</summary>
        public int SignIns
        {
            get { return signIns; }
        }

        public void Start()
        {
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    Task.Run(() => Handle(context));
                }
            });
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            int status;
            object body;
            try
            {
                JObject request;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    request = JObject.Parse(reader.ReadToEnd());
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod == "POST" && path == "/hrv_service/auth/broker-client")
                    status = SignIn(request, out body);
                else if (context.Request.HttpMethod == "POST" && path == "/hrv_service/broker-client/trades")
                    status = TakeTrades(request, context.Request.Headers["Authorization"], out body);
                else
                    status = Error(404, "error.notFound", "no such endpoint: " + path, out body);
            }
            catch (JsonException e)
            {
                status = Error(400, "error.badRequest", e.Message, out body);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private int SignIn(JObject request, out object body)
        {
            string userId = (string)request["userId"];
            string password;
            if (userId == null || !passwords.TryGetValue(userId, out password) || password != (string)request["password"])
                return Error(401, "auth.badCredentials", "unknown user id or wrong password", out body);

            byte[] random = new byte[32];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(random);
            string token = Convert.ToBase64String(random);
            DateTime expires = DateTime.UtcNow + tokenLifetime;
            lock (tokens)
            {
                tokens[token] = new KeyValuePair<string, DateTime>(userId, expires);
                signIns++;
            }
            Console.WriteLine("signed in: {0}, token expires {1:u}", userId, expires);
            body = new { clientToken = token, exp = new DateTimeOffset(expires).ToUnixTimeSeconds(), expDateTime = expires };
            return 200;
        }

        private int TakeTrades(JObject request, string authorization, out object body)
        {
            KeyValuePair<string, DateTime> owner = default(KeyValuePair<string, DateTime>);
            bool known;
            lock (tokens)
                known = authorization != null && authorization.StartsWith("Bearer ")
                    && tokens.TryGetValue(authorization.Substring("Bearer ".Length), out owner);
            if (!known)
                return Error(401, "auth.badToken", "missing or unknown bearer token", out body);
            if (owner.Value <= DateTime.UtcNow)
                return Error(401, "auth.tokenExpired", "the token has expired", out body);
            string idUser = (string)request["idUser"];
            if (idUser != owner.Key)
                return Error(403, "auth.otherUser", "the token is not idUser's: " + idUser, out body);

            JArray trades = request["tradeList"] as JArray ?? new JArray();
            lock (uploads)
                uploads.Add(request);
            foreach (JToken trade in trades)
                Console.WriteLine("trade from {0}: {1} {2} {3} {4} @ {5}, commission {6}, at {7}", idUser,
                    trade["account"], trade["action"], trade["quantity"], trade["symbol"], trade["price"], trade["commission"], trade["time"]);
            body = new { };
            return 200;
        }

        private static int Error(int status, string messageKey, string message, out object body)
        {
            body = new { messageKey = messageKey, message = message };
            return status;
        }
    }
}
