/*
 * Holds the credentials sent to the authentication endpoint, either serialized by ZalberixWebApi
 * with camel-case names or written by hand through ToJson.
 */
using System;
using System.Linq;
using System.Text;

namespace GarriRa
{
    public class User
    {
        private string userId;
        private string password;
        /// <summary>
        /// Defaults to "Ninja" and is included when ZalberixWebApi serializes the object with its
        /// settings, but ToJson leaves it out.
        /// </summary>
        private string authInfo = "Ninja";

        public User(string userId, string password)
        {
            this.userId = userId;
            this.password = password;
        }

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string AuthInfo
        {
             get { return authInfo; }
             set { authInfo = value; }
        }

        public override String ToString()
        {
            // Shows the password's length instead of its value.
            return String.Format("userId={0}, password.len={1}", userId, password.Length);
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder(1024);

            // Builds the object by hand; for example, userId "a" and password "b" give
            // {"userId":"a","password":"b"}.
            sb.Append("{")

            .Append("\"").Append("userId").Append("\"")
            .Append(":")
            .Append("\"").Append(UserId).Append("\"")
            .Append(",")
            .Append("\"")
            .Append("password")
            .Append("\"")
            .Append(":")
            .Append("\"")
            .Append(Password)
            .Append("\"")
            .Append("}");

            return sb.ToString();
        }
    }
}
