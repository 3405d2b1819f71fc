/*
 * Holds the deserialized authentication response: the client token becomes the Bearer header, and
 * the expiry time decides when to re-authenticate.
 */
using System;

namespace GarriRa
{
    class AuthRes
    {
        private string clientToken;
        private long exp;
        private DateTime expDateTime;

        public override String ToString()
        {
            return String.Format("clientToken:{0}, exp:{1}, expDateTime:{2}", clientToken, exp, expDateTime);
        }

        public string ClientToken
        {
            get { return clientToken; }
            set { clientToken = value; }
        }

        public long Exp
        {
            get { return exp; }
            set { exp = value; }
        }

        /// <summary>
        /// Compared in UTC against the current time; a value at or before now triggers a new Auth
        /// call.
        /// </summary>
        public DateTime ExpDateTime
        {
            get { return expDateTime; }
            set { expDateTime = value; }
        }
    }
}
