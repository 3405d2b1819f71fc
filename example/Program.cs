// Does the platform's part, which can't run here: signs in, then hands each execution read from
// standard input to ZalberixWebApi.SendExecution, as AddOnPage does with each execution update.
// Usage: mono Example.exe USER_ID PASSWORD < executions.txt
// Each line: account,symbol,buy|sell,price,quantity,commission
using GarriRa;
using NinjaTrader.Cbi;
using System;
using System.Globalization;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ZalberixWebApi webApi = new ZalberixWebApi();
            try
            {
                // Sign-in comes before any input is read; a refused sign-in, or fewer than two
                // arguments, ends in one of the catch blocks below with exit code 1.
                webApi.Auth(new User(args[0], args[1])).GetAwaiter().GetResult();
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    // Fields are split on every comma with no quoting; a line with fewer than six
                    // fields throws and stops the run, while executions already sent stay sent.
                    string[] fields = line.Split(',');
                    // Only the exact text buy gives Long, so Buy, sell or any other word gives
                    // Short; the invariant culture makes 6050.25 parse with a dot in every locale,
                    // and Time is when the line is read.
                    Execution execution = new Execution
                    {
                        Account = new Account { Name = fields[0] },
                        Instrument = new Instrument { FullName = fields[1] },
                        MarketPosition = fields[2] == "buy" ? MarketPosition.Long : MarketPosition.Short,
                        Price = double.Parse(fields[3], CultureInfo.InvariantCulture),
                        Quantity = int.Parse(fields[4], CultureInfo.InvariantCulture),
                        Commission = double.Parse(fields[5], CultureInfo.InvariantCulture),
                        Time = DateTime.Now
                    };
                    // Each upload is waited for, so executions go in input order, one at a time.
                    webApi.SendExecution(execution).GetAwaiter().GetResult();
                }
                return 0;
            }
            catch (ApiException e)
            {
                Console.Error.WriteLine("Zalberix API error: {0}", e.ApiError);
                return 1;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
