/*
 * Runs ZalberixWebApi against an ApiServer on a loopback port and checks what the server received.
 * Each test first calls StartServer, which picks a port, starts a server that knows only alice,
 * points ZALBERIX_API_URL at it and then constructs the client. Assertions read the server's
 * SignIns count and its recorded upload bodies.
 */
using GarriRa;
using NinjaTrader.Cbi;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;
using ZalberixApi;

namespace GarriRa.Tests
{
    /// <summary>
    /// ZalberixWebApi as the add-on uses it, against the API replacement on a free loopback port.
    /// One class, so that the tests, which set ZALBERIX_API_URL, run one at a time.
    /// </summary>
    public class ZalberixWebApiTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this holds that test's server; tests that
        /// restart it reassign the field so Dispose stops the latest one.
        /// </summary>
        private ApiServer server;
        private string prefix;

        private ZalberixWebApi StartServer(TimeSpan tokenLifetime)
        {
            // Port 0 lets the system pick a free port, which is read back from the probe and
            // released before the server listens on it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            server = new ApiServer(prefix, new Dictionary<string, string> { { "alice", "secret" } }, tokenLifetime);
            server.Start();
            Environment.SetEnvironmentVariable("ZALBERIX_API_URL", prefix);
            return new ZalberixWebApi();
        }

        private static Execution NewExecution(MarketPosition side)
        {
            // Fixed values let the tests compare fields; the Time set here is expected in the
            // upload as yyyyMMdd, two spaces, HH:mm:ss.
            return new Execution
            {
                Account = new Account { Name = "Sim101" },
                Instrument = new Instrument { FullName = "ES 12-26" },
                Time = new DateTime(2026, 12, 13, 9, 5, 7),
                MarketPosition = side,
                Price = 6050.25,
                Quantity = 2,
                Commission = 4.08
            };
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public async Task SignsInOnceThenUploadsEntryAndExit()
        {
            ZalberixWebApi webApi = StartServer(TimeSpan.FromHours(1));

            await webApi.Auth(new User("alice", "secret"));
            // A short sale, then its cover.
            await webApi.SendExecution(NewExecution(MarketPosition.Short));
            await webApi.SendExecution(NewExecution(MarketPosition.Long));

            // One Auth covers both uploads while the token lives an hour; Short arrives as SLD and
            // Long as BOT, in sending order.
            Assert.Equal(1, server.SignIns);
            Assert.Equal(2, server.Uploads.Count);
            string[] actions = { "SLD", "BOT" };
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal("alice", (string)server.Uploads[i]["idUser"]);
                var trade = server.Uploads[i]["tradeList"][0];
                Assert.Equal("Sim101", (string)trade["account"]);
                Assert.Equal("ES 12-26", (string)trade["symbol"]);
                Assert.Equal(actions[i], (string)trade["action"]);
                Assert.Equal("20261213  09:05:07", (string)trade["time"]);
            }
        }

        [Fact]
        public async Task ExpiredTokenSignsInAgainBeforeTheUpload()
        {
            ZalberixWebApi webApi = StartServer(TimeSpan.FromSeconds(1));

            await webApi.Auth(new User("alice", "secret"));
            // 1100 ms outlasts the 1 s token, so the upload is preceded by a second sign-in.
            await Task.Delay(1100);
            await webApi.SendExecution(NewExecution(MarketPosition.Long));

            Assert.Equal(2, server.SignIns);
            Assert.Single(server.Uploads);

            // A sign-in that fails, here with the server down, is tried again at the next upload.
            await Task.Delay(1100);
            // The second token has expired too, so the next upload must sign in, which fails with
            // the server closed.
            server.Stop();
            await Assert.ThrowsAnyAsync<Exception>(() => webApi.SendExecution(NewExecution(MarketPosition.Long)));
            // The new server starts with no tokens and empty counts; a single upload afterwards
            // shows the client signed in again and did not resend the failed execution.
            server = new ApiServer(prefix, new Dictionary<string, string> { { "alice", "secret" } }, TimeSpan.FromHours(1));
            server.Start();
            await webApi.SendExecution(NewExecution(MarketPosition.Long));

            Assert.Single(server.Uploads);
        }

        [Fact]
        public async Task WrongPasswordGivesTheServersError()
        {
            ZalberixWebApi webApi = StartServer(TimeSpan.FromHours(1));

            ApiException e = await Assert.ThrowsAsync<ApiException>(() => webApi.Auth(new User("alice", "wrong")));

            Assert.Equal("auth.badCredentials", e.ApiError.MessageKey);
        }

        [Fact]
        public async Task RefusedUploadGivesApiException()
        {
            ZalberixWebApi webApi = StartServer(TimeSpan.FromHours(1));
            await webApi.Auth(new User("alice", "secret"));
            // A restarted server no longer knows the token.
            server.Stop();
            // An empty password map also refuses any sign-in, so the expected key auth.badToken
            // ties the exception to the upload's token check.
            server = new ApiServer(prefix, new Dictionary<string, string>(), TimeSpan.FromHours(1));
            server.Start();

            ApiException e = await Assert.ThrowsAsync<ApiException>(() => webApi.SendExecution(NewExecution(MarketPosition.Long)));

            Assert.Equal("auth.badToken", e.ApiError.MessageKey);
            Assert.Empty(server.Uploads);
        }
    }
}
