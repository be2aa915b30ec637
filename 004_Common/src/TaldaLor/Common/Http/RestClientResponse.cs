using System.Net;
namespace TaldaLor.Common.Http
{
    /// <summary>
    /// RestClient Response Object
    /// </summary>
    public class RestClientResponse<T>
    {
        /// <summary>
        /// Get Status Code
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// Get Body 
        /// </summary>
        public T Body { get; set; }
        /// <summary>
        /// Falls ein Fehler beim aufruf der Service-Api gab, dann wird diese als false markiert.
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Falls ein Fehler beim Aufruf der Service-Api gab, dann wird dieser als string in ErrorMessage geschrieben
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
