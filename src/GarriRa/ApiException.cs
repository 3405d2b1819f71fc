/*
 * Exception carrying the parsed ApiError of a failed web API call, which ZalberixWebApi throws on
 * a non-success response status.
 */
using System;

namespace GarriRa
{
    public class ApiException : Exception
    {
        ApiError apiError;

        public ApiError ApiError {
            get { return apiError; }
            set { apiError = value; }
        }

        public ApiException(ApiError apiError) 
        {
            this.ApiError = apiError;
        }

        public ApiException()
        {
        }

        public ApiException(string message) : base(message)
        {
        }

        public ApiException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Shows only the ApiError, not the base message or inner exception; with none set it
        /// yields "apiError: ".
        /// </summary>
        public override string ToString()
        {
            return String.Format("apiError: {0}", apiError);
        }
    }
}
