/*
 * Sends DELETE, GET, POST and PUT requests and wraps each outcome in a RestClientResponse<T>, so
 * ordinary HTTP failures come back as results instead of exceptions. Every verb follows the same
 * path. It appends a query string built from the parameters to the URL, puts the caller's headers
 * other than Content-Type on a fresh HttpClient, and sends the request. On a success status the
 * body is deserialized into T through GetResponse; on any other status the raw response text
 * becomes ErrorMessage. The short overloads and the HttpConfiguration overloads only forward to
 * the full versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TaldaLor.Common.Http {
    public partial class RestClient : IRestClient {
        /// <summary>
        /// Forwards with an empty parameter dictionary, which GetParameters turns into an empty
        /// query string, and with no headers.
        /// </summary>
        public Task<RestClientResponse<T>> Delete<T>(string url) {
            return this.Delete<T>(url, new Dictionary<string, string>(), null);
        }

        public async Task<RestClientResponse<T>> Delete<T>(string url, Dictionary<string, string> parameters, Dictionary<string, string> headers = null) {
            var endPoint = new RestClientResponse<T>();
            try {
                // A new HttpClient is created and disposed for each request, so headers added
                // below apply to this request only and never carry over to another call.
                using (var client = new HttpClient()) {
                    // The query suffix is appended to url exactly as given, with no check for a
                    // query already present in it.
                    url += this.GetParameters(parameters);

                    if (headers != null) {
                        this.AddHeadersToClient(client, headers);
                    }

                    // DELETE sends no body and, unlike Get, adds no Accept header.
                    HttpResponseMessage httpResponse = await client.DeleteAsync(url);

                    T responseContent = default(T);
                    if (httpResponse.IsSuccessStatusCode) {
                        // Body is set only on a success status; otherwise it keeps its default and
                        // ErrorMessage holds the response text instead.
                        responseContent = await this.GetResponse<T>(httpResponse);
                        endPoint.Body = responseContent;
                    } else {
                        string errorMessage = await httpResponse.Content.ReadAsStringAsync();
                        endPoint.ErrorMessage = errorMessage;
                    }

                    // Status and success flag are copied only after the body has been read, so an
                    // exception thrown by GetResponse leaves the method before they are set and is
                    // not caught below.
                    endPoint.StatusCode = httpResponse.StatusCode;
                    endPoint.IsSuccess = httpResponse.IsSuccessStatusCode;
                }
            } catch (HttpRequestException) {
                // Only HttpRequestException is caught. Since there is then no server response, the
                // status comes from ArrayData.GetInt(12), and Body and ErrorMessage stay unset.
                endPoint.StatusCode = (HttpStatusCode)ArrayData.GetInt(12);
                endPoint.IsSuccess = false;
            }

            return endPoint;
        }

        public Task<RestClientResponse<T>> Get<T>(string url) {
            return this.Get<T>(url, new Dictionary<string, string>(), null);
        }

        public async Task<RestClientResponse<T>> Get<T>(string url, Dictionary<string, string> parameters, Dictionary<string, string> headers = null) {
            var endPoint = new RestClientResponse<T>();

            try {
                using (var client = new HttpClient()) {
                    url += this.GetParameters(parameters);

                    if (headers != null) {
                        this.AddHeadersToClient(client, headers);
                    }

                    // Accept is added after the caller's headers; because Add appends, a
                    // caller-supplied Accept header ends up carrying both values.
                    client.DefaultRequestHeaders.Add("Accept", "application/json");
                    HttpResponseMessage httpResponse = await client.GetAsync(url);

                    T responseContent = default(T);
                    if (httpResponse.IsSuccessStatusCode) {
                        responseContent = await this.GetResponse<T>(httpResponse);
                        endPoint.Body = responseContent;
                    } else {
                        string errorMessage = await httpResponse.Content.ReadAsStringAsync();
                        endPoint.ErrorMessage = errorMessage;
                    }

                    endPoint.StatusCode = httpResponse.StatusCode;
                    endPoint.IsSuccess = httpResponse.IsSuccessStatusCode;
                }
            } catch (HttpRequestException) {
                endPoint.StatusCode = (HttpStatusCode)ArrayData.GetInt(12);
                endPoint.IsSuccess = false;
            }

            return endPoint;
        }

        public Task<RestClientResponse<T>> Post<T>(string url, object body) {
            return this.Post<T>(url, body, new Dictionary<string, string>(), null);
        }

        public async Task<RestClientResponse<T>> Post<T>(string url, object body, Dictionary<string, string> parameters, Dictionary<string, string> headers = null) {
            var endPoint = new RestClientResponse<T>();

            try {
                using (var client = new HttpClient()) {
                    url += this.GetParameters(parameters);

                    if (headers != null) {
                        this.AddHeadersToClient(client, headers);
                    }

                    // GetContent receives the original headers, including any Content-Type that
                    // AddHeadersToClient skipped, together with the body object.
                    StringContent content = this.GetContent(headers, body);

                    HttpResponseMessage httpResponse = await client.PostAsync(url, content);

                    T responseContent = default(T);
                    if (httpResponse.IsSuccessStatusCode) {
                        responseContent = await this.GetResponse<T>(httpResponse);
                        endPoint.Body = responseContent;
                    } else {
                        string errorMessage = await httpResponse.Content.ReadAsStringAsync();
                        endPoint.ErrorMessage = errorMessage;
                    }

                    endPoint.StatusCode = httpResponse.StatusCode;
                    endPoint.IsSuccess = httpResponse.IsSuccessStatusCode;
                }
            } catch (HttpRequestException) {
                endPoint.StatusCode = (HttpStatusCode)ArrayData.GetInt(12);
                endPoint.IsSuccess = false;
            }

            return endPoint;
        }

        public Task<RestClientResponse<T>> Put<T>(string url, object body) {
            return this.Put<T>(url, body, new Dictionary<string, string>(), null);
        }

        public async Task<RestClientResponse<T>> Put<T>(string url, object body, Dictionary<string, string> parameters, Dictionary<string, string> headers = null) {
            var endPoint = new RestClientResponse<T>();

            try {
                using (var client = new HttpClient()) {
                    url += this.GetParameters(parameters);

                    if (headers != null) {
                        this.AddHeadersToClient(client, headers);
                    }

                    // The body is built the same way as in Post; PUT differs only in the
                    // HttpClient call used.
                    StringContent content = this.GetContent(headers, body);

                    HttpResponseMessage httpResponse = await client.PutAsync(url, content);

                    T responseContent = default(T);
                    if (httpResponse.IsSuccessStatusCode) {
                        responseContent = await this.GetResponse<T>(httpResponse);
                        endPoint.Body = responseContent;
                    } else {
                        string errorMessage = await httpResponse.Content.ReadAsStringAsync();
                        endPoint.ErrorMessage = errorMessage;
                    }

                    endPoint.StatusCode = httpResponse.StatusCode;
                    endPoint.IsSuccess = httpResponse.IsSuccessStatusCode;
                }
            } catch (HttpRequestException) {
                endPoint.StatusCode = (HttpStatusCode)ArrayData.GetInt(12);
                endPoint.IsSuccess = false;
            }

            return endPoint;
        }

        /// <summary>
        /// An empty dictionary yields an empty string, leaving url unchanged. A null dictionary
        /// fails in Any() with ArgumentNullException, which the verb methods do not catch.
        /// </summary>
        private string GetParameters(Dictionary<string, string> parameters) {
            string result = string.Empty;
            bool isFirstParameter = parameters.Any();
            if (isFirstParameter) {
                result += "?";
                var firstParameter = parameters.First();
                // A null value is written as an empty string after the key's equals sign.
                result += "&" + Uri.EscapeDataString(firstParameter.Key) + "=" + Uri.EscapeDataString(firstParameter.Value ?? string.Empty);

                // The first pair was written above, so iteration resumes at the second. Keys and
                // values are URL-encoded before they are appended.
                foreach (var parameter in parameters.Skip(1)) {
                    result += "&" + Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(parameter.Value ?? string.Empty);
                }
            }

            return result;
        }

        private void AddHeadersToClient(HttpClient client, Dictionary<string, string> headers) {
            foreach (var header in headers) {
                // Content-Type is a content header, and HttpClient throws
                // InvalidOperationException if it is added to DefaultRequestHeaders. The
                // comparison is case-sensitive, so only this exact spelling is skipped.
                if (header.Key != "Content-Type") {
                    // Add validates header names and values and throws on invalid ones; that
                    // exception is not caught by the verb methods.
                    client.DefaultRequestHeaders.Add(header.Key, header.Value);
                }
            }
        }

        private async Task<T> GetResponse<T>(HttpResponseMessage httpResponse) {
            T content = default(T);

            // Without content the result stays default(T), for example null for a reference type
            // or 0 for int.
            if (httpResponse.Content != null) {
                string responseText = await httpResponse.Content.ReadAsStringAsync();
                try {
                    // Uses the shared JsonSettingsProvider.JsonSettings, the same settings
                    // GetJsonContent uses to write bodies.
                    content = JsonConvert.DeserializeObject<T>(responseText, JsonSettingsProvider.JsonSettings);
                } catch (Exception) {
                    // The exception is rethrown unchanged, so a body that is not valid JSON for T
                    // reaches the caller of Get, Post, Put or Delete as an exception rather than
                    // as a failed RestClientResponse.
                    throw;
                }
            }

            return content;
        }

        public async Task<RestClientResponse<T>> Get<T>(string url, HttpConfiguration configuration) {
            // Parameters and Headers are read from configuration without checks: a null
            // configuration throws NullReferenceException here, and null Parameters fail in
            // GetParameters.
            return await this.Get<T>(url, configuration.Parameters, configuration.Headers);
        }

        public async Task<RestClientResponse<T>> Delete<T>(string url, HttpConfiguration configuration) {
            return await this.Delete<T>(url, configuration.Parameters, configuration.Headers);
        }


        public async Task<RestClientResponse<T>> Post<T>(string url, object body, HttpConfiguration configuration) {
            return await this.Post<T>(url, body, configuration.Parameters, configuration.Headers);
        }


        public async Task<RestClientResponse<T>> Put<T>(string url, object body, HttpConfiguration configuration) {
            return await this.Put<T>(url, body, configuration.Parameters, configuration.Headers);
        }

        private StringContent GetJsonContent(object parameters) {
            // A null object produces no content at all rather than the JSON text null.
            if (parameters == null) {
                return null;
            }

            // The object is serialized with the shared JSON settings and wrapped as UTF-8 text
            // with media type application/json.
            string objContent = JsonConvert.SerializeObject(parameters, JsonSettingsProvider.JsonSettings);

            StringContent stringContent = new StringContent(objContent, Encoding.UTF8, "application/json");

            return stringContent;
        }

        private StringContent GetFormContent(string parameters) {
            // The string is sent as given, so it must already be form-encoded; null or empty input
            // yields no content.
            StringContent stringContent = string.IsNullOrEmpty(parameters) ? null : new StringContent(parameters, Encoding.UTF8, "application/x-www-form-urlencoded");

            return stringContent;
        }
    }
}
