using System;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace TaldaLor.Common.Http
{
    /// <summary>
    /// Http configuration to build request
    /// </summary>
    public class HttpConfiguration
    {
        /// <summary>
        /// Parameters of the request. For a `GET` request are these the query parameters.
        /// For a `POST` request are these the FORM form-parameters.
        /// The Key defines the `QueryParameter` key or the `Form` key
        /// The Value defines the `QueryParameter` value or the `Form` value
        /// </summary>
        public Dictionary<String, String> Parameters { get; set; }
        /// <summary>
        /// The header parameters. For example, the `Authentication` parameter.
        /// The key defines the Header key. Value the Header value.
        /// </summary>
        public Dictionary<String, String> Headers { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public HttpConfiguration()
        {
            // Starts with empty dictionaries so callers can add entries without checking for null.
            Parameters = new Dictionary<String, String>();

            Headers = new Dictionary<String, String>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameters">Parameters of the request. For a `GET` request are these the query parameters.
        /// For a `POST` request are these the FORM form-parameters.
        /// The Key defines the `QueryParameter` key or the `Form` key
        /// The Value defines the `QueryParameter` value or the `Form` value</param>
        /// <param name="headers">The header parameters. For example, the `Authentication` parameter.
        /// The key defines the Header key. Value the Header value.</param>
        public HttpConfiguration(Dictionary<String, String> parameters, Dictionary<String, String> headers)
        {
            // Keeps the caller's dictionary references as given, so later changes to them show up
            // here; null arguments are stored unchanged.
            Parameters = parameters;

            Headers = headers;
        }
    }
}
