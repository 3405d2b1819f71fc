/*
 * Holds the error body the web API returns with a failed response, which ZalberixWebApi
 * deserializes and wraps in an ApiException. The outer type binds through its public properties,
 * and the nested detail type binds through its private fields. Both ToString overrides render a
 * brace-delimited, semicolon-separated text for logs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GarriRa
{
    public class ApiError
    {
        private string messageKey;
        private string message;
        private List<ApiErrorDetail> errorDetails;

        public string MessageKey {
            get { return messageKey; }
            set { messageKey = value; }
        }

        public string Message {
            get { return message; }
            set { message = value; }
        }

        public List<ApiErrorDetail> ErrorDetails {
            get { return errorDetails; }
            set { errorDetails = value; }
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder(1024);

            // A null detail list appends nothing, giving "errorDetails:;". Otherwise each detail's
            // own ToString is joined with commas, so two details give "{...},{...}".
            sb.Append("{").Append("messageKey:").Append(messageKey).Append(";")
                        .Append("message:").Append(message).Append(";")
                        .Append("errorDetails:").Append(errorDetails == null ? null : string.Join(",", errorDetails)).Append(";")
            .Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// This type has no public properties, so the serializer reads and writes its fields.
        /// </summary>
        [JsonObject(MemberSerialization.Fields)]
        public class ApiErrorDetail {
            private string fieldName;
            private string fieldValue;
            private string messageKey;
            private string message;

            public override String ToString()
            {
                StringBuilder sb = new StringBuilder(1024);

                // Same layout as the outer ToString; a null field leaves the value after its colon
                // empty.
                sb.Append("{").Append("fieldName:").Append(fieldName).Append(";")
                            .Append("fieldValue:").Append(fieldValue).Append(";")
                            .Append("messageKey:").Append(messageKey).Append(";")
                            .Append("message:").Append(message).Append(";")
                .Append("}");

                return sb.ToString();
            }
        }
    }
}
