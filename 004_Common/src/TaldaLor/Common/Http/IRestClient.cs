/*
 * Declares asynchronous HTTP calls for four verbs, each in three forms: URL only, URL with a
 * parameter dictionary and optional headers, or URL with an HttpConfiguration. Post and Put also
 * take a body, and every call yields a RestClientResponse<T> typed by the caller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TaldaLor.Common.Http {
    public interface IRestClient {
        Task<RestClientResponse<T>> Get<T>(string url);
        Task<RestClientResponse<T>> Get<T>(string url, Dictionary<string, string> parameters, Dictionary<string, string> headers = null);
        Task<RestClientResponse<T>> Get<T>(string url, HttpConfiguration configuration);
        Task<RestClientResponse<T>> Post<T>(string url, object body);
        /// <summary>
        /// In RestClient, a Content-Type header starting with application/x-www-form-urlencoded
        /// sends the body as a string, so pass a string body in that case.
        /// </summary>
        Task<RestClientResponse<T>> Post<T>(string url, object body, Dictionary<string, string> parameters, Dictionary<string, string> headers = null);
        Task<RestClientResponse<T>> Post<T>(string url, object body, HttpConfiguration configuration);
        Task<RestClientResponse<T>> Put<T>(string url, object body);
        Task<RestClientResponse<T>> Put<T>(string url, object body, Dictionary<string, string> parameters, Dictionary<string, string> headers = null);
        Task<RestClientResponse<T>> Put<T>(string url, object body, HttpConfiguration configuration);
        Task<RestClientResponse<T>> Delete<T>(string url);
        Task<RestClientResponse<T>> Delete<T>(string url, Dictionary<string, string> parameters, Dictionary<string, string> headers = null);
        Task<RestClientResponse<T>> Delete<T>(string url, HttpConfiguration configuration);
    }
}
