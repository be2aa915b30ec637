using System.Collections.Generic;
using System.Net.Http;

namespace TaldaLor.Common.Http {
    public partial class RestClient {
        private StringContent GetContent(Dictionary<string, string> headers, object body) {
            // A form Content-Type header sends the body as form text; anything else as JSON.
            if (headers != null && headers.TryGetValue("Content-Type", out string contentType)
                && contentType.StartsWith("application/x-www-form-urlencoded")) {
                return this.GetFormContent(body as string);
            }

            return this.GetJsonContent(body);
        }
    }
}
