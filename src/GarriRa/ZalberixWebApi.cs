/*
 * Client for the web API that logs a user in and reports trade executions. Auth posts the
 * credentials, stores the returned token and the user, and sets the token as the Bearer header on
 * the one shared HttpClient. SendExecution checks the token's expiry, calls Auth again with the
 * stored user when needed, then posts the execution as a trade. Both methods turn non-success
 * responses into an ApiException carrying the parsed error body, log every failure and rethrow it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.NinjaScript;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace GarriRa
{
    public class ZalberixWebApi
    {
        private HttpClient httpClient;
        private JsonSerializerSettings jsonSettings;

        private AuthRes auth;
        private User user;

        public ZalberixWebApi()
        {
            httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The base address comes from the ZALBERIX_API_URL environment variable when it is
            // set; the relative request paths below are resolved against it.
            httpClient.BaseAddress = new Uri(Environment.GetEnvironmentVariable("ZALBERIX_API_URL") ?? "https://api.example");

            // add a JSON contract resolver that forces camel case
            DefaultContractResolver contractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy()
            };

            // Used for every serialization and deserialization in this class, so sent property
            // names are camel case and sent JSON is indented.
            jsonSettings = new JsonSerializerSettings
            {
                ContractResolver = contractResolver,
                Formatting = Newtonsoft.Json.Formatting.Indented
            };
        }

        public async System.Threading.Tasks.Task Auth(User user)
        {
            NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - Auth: baseAddress={httpClient.BaseAddress}");

            try
            {
                // The user's properties are written as userId, password and authInfo; ToJson is
                // not used here.
                var httpRequest = JsonConvert.SerializeObject(user, jsonSettings);

                HttpResponseMessage response = httpClient.PostAsync("hrv_service/auth/broker-client",
                            new StringContent(httpRequest, Encoding.UTF8, "application/json")).Result;

                var httpResponse = await response.Content.ReadAsStringAsync();

                // The body is read before the status check so that an error body can be parsed
                // into ApiError. The thrown exception is then caught below, logged again and
                // rethrown.
                if (!response.IsSuccessStatusCode)
                {
                    NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - Auth: unsuccesfull api response: {response}", LogLevel.Error);
                    throw new ApiException(JsonConvert.DeserializeObject<ApiError>(httpResponse, jsonSettings));
                }

                auth = JsonConvert.DeserializeObject<AuthRes>(httpResponse, jsonSettings);
                // The user is kept only after a successful response, for later re-authentication.
                this.user = user;

                NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - Auth: success. Token expireDate={auth.ExpDateTime}");

                // Set on the default headers, so every later request from this client carries the
                // token.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", auth.ClientToken);
            }
            catch (Exception e)
            {
                NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - Auth: Exception: {e.Message}, exception: {e}", LogLevel.Error);
                throw e;
            }
        }

        public async System.Threading.Tasks.Task SendExecution(Execution execution)
        {
            try
            {
                // Re-authenticates when no token is held yet or its expiry is at or before now.
                // This reuses the stored user, so Auth must have succeeded once before.
                if (auth == null || auth.ExpDateTime.ToUniversalTime().CompareTo(DateTime.UtcNow) <= 0)
                {
                    NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - SendExecution: token expired -> re-auth", LogLevel.Error);
                    await Auth(user);
                }

                BrokerTrade trade = new BrokerTrade(execution);
                NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - SendExecution: broker trade: {trade}");

                // Each call sends one trade in its own request.
                var httpRequest = JsonConvert.SerializeObject(new BrokerClientTrades(user, trade), jsonSettings);
                HttpResponseMessage httpResponse =
                    await httpClient.PostAsync("hrv_service/broker-client/trades",
                            new StringContent(httpRequest, Encoding.UTF8, "application/json"));

                if (!httpResponse.IsSuccessStatusCode)
                {
                    NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - SendExecution: unsuccesfull api response: {httpResponse}", LogLevel.Error);
                    throw new ApiException(JsonConvert.DeserializeObject<ApiError>(await httpResponse.Content.ReadAsStringAsync(), jsonSettings));
                }
            }
            catch (Exception e)
            {
                NinjaTrader.NinjaScript.NinjaScript.Log($"Zalberix - SendExecution: Exception msg: {e.Message}, exception: {e}", LogLevel.Error);
                throw e;
            }
        }
    }
}
