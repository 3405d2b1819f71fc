// Replacement of the Zalberix web API, which can't be had here. Usage:
//   mono ZalberixApi.exe http://127.0.0.1:5080/ [--lifetime SECONDS] user:password ...
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZalberixApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TimeSpan lifetime = TimeSpan.FromHours(1);
            Dictionary<string, string> passwords = new Dictionary<string, string>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--lifetime")
                    lifetime = TimeSpan.FromSeconds(int.Parse(args[++i]));
                else
                {
                    int colon = args[i].IndexOf(':');
                    passwords[args[i].Substring(0, colon)] = args[i].Substring(colon + 1);
                }
            }

            new ApiServer(args[0], passwords, lifetime).Start();
            Console.WriteLine("Zalberix API replacement listening on {0}", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
