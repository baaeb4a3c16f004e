using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;

namespace Renvetor.ELLETEC.RestClient.Services
{
    /// <summary>
    /// REST client over HttpClient: the URL is the base URL plus the operation name, the request object
    /// goes as the JSON body, the given headers and the auth token go as HTTP headers, and the body
    /// comes back as text in <see cref="ServiceResponse{T}.StringData"/>.
    /// </summary>
    public class RestClient : IRestClient
    {
        private readonly HttpClient _httpClient;
        private readonly IRestConfiguration _configuration;
        private AuthToken _currentAuthToken;

        public RestClient(IRestConfiguration configuration = null)
            : this(new HttpClient(), configuration)
        {
        }

        public RestClient(HttpClient httpClient, IRestConfiguration configuration = null)
        {
            _httpClient = httpClient;
            _configuration = configuration;
            if (configuration != null && configuration.TimeOut > 0)
            {
                _httpClient.Timeout = TimeSpan.FromSeconds(configuration.TimeOut);
            }
        }

        public void SetCurrentAuthToken(AuthToken authToken)
        {
            _currentAuthToken = authToken;
        }

        public Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, Dictionary<string, string> headers = null, int connectionTimeout = -1,
            int readWriteTimeout = -1, string urlParam = "", Dictionary<string, string> urlParams = null, Dictionary<string, string> bodyParams = null,
            HttpParamMode httpParamMode = HttpParamMode.Body, string path = null, Dictionary<string, string> headerParams = null, AuthToken authToken = null,
            bool rethrowError = false, bool redirectIfLoginRequired = false, bool useBasicAuth = false, Dictionary<string, string> httpHeaders = null,
            string traceName = null)
        {
            return SendAsync<TResp>(verb, data, path, traceName, urlParam, urlParams, Merge(headers, headerParams, httpHeaders), authToken, rethrowError);
        }

        public Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, object resourceObject = null, int resourceVersion = -1,
            int idInUrl = -1, string id = "", Dictionary<string, string> uriParameters = null, object postData = null,
            HttpParamMode type = HttpParamMode.Body, string url = null, Dictionary<string, string> additionalHTTPHeaders = null, AuthToken authToken = null,
            bool throwExceptionIfCallIsNotOK = false, bool jsonIncludeFields = false, bool addVersionModelHeaderLimit = false, object customMetaTags = null,
            string resource = null)
        {
            string idPart = !string.IsNullOrEmpty(id) ? id : idInUrl >= 0 ? idInUrl.ToString() : null;
            return SendAsync<TResp>(verb, (object)data ?? postData, url, resource ?? resourceObject?.ToString(), idPart, uriParameters, additionalHTTPHeaders,
                authToken, throwExceptionIfCallIsNotOK);
        }

        public Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, HttpParamMode httpParamMode = HttpParamMode.Body, string url = null,
            Dictionary<string, string> headers = null, string operationTag = null)
        {
            return SendAsync<TResp>(verb, data, url, operationTag, null, null, headers, null, false);
        }

        public Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, string operationName = null, Dictionary<string, string> header = null,
            bool isRefreshToken = false, string baseUrl = null)
        {
            return SendAsync<TResp>(verb, data, baseUrl, operationName, null, null, header, null, false);
        }

        public Task<ServiceResponse<TResp>> ExecuteAsync<TResp>(HttpVerb verb, string operationName = null, string baseUrl = null)
        {
            return SendAsync<TResp>(verb, null, baseUrl, operationName, null, null, null, null, false);
        }

        public Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, string resource = null, string metaData = null,
            HttpParamMode httpParamMode = HttpParamMode.Body, string endpointUrl = null, Dictionary<string, string> headers = null)
        {
            return SendAsync<TResp>(verb, data, endpointUrl, resource ?? metaData, null, null, headers, null, false);
        }

        public Task<ServiceResponse<string>> ExecuteAsync(HttpVerb verb, string resource = null, string endpointUrl = null)
        {
            return SendAsync<string>(verb, null, endpointUrl, resource, null, null, null, null, false);
        }

        public Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data = default, HttpParamMode httpParamMode = HttpParamMode.Body,
            string endpoint = null, IDictionary<string, string> requestHeader = null, string resourceName = null)
        {
            return SendAsync<TResp>(verb, data, endpoint, resourceName, null, null, requestHeader, null, false);
        }

        /// <summary>
        /// The one implementation behind every overload.
        /// </summary>
        private async Task<ServiceResponse<TResp>> SendAsync<TResp>(HttpVerb verb, object data, string baseUrl, string operation, string idPart,
            IDictionary<string, string> query, IDictionary<string, string> headers, AuthToken authToken, bool throwOnError)
        {
            try
            {
                using var request = new HttpRequestMessage(ToMethod(verb), BuildUrl(baseUrl, operation, idPart, query));
                if (data != null && verb != HttpVerb.GET)
                {
                    request.Content = new StringContent(JsonSerializer.Serialize(data, data.GetType()), Encoding.UTF8, "application/json");
                }
                if (headers != null)
                {
                    foreach (var header in headers.Where(h => h.Value != null))
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                var token = authToken ?? _currentAuthToken;
                if (token != null && !string.IsNullOrEmpty(token.AccessToken))
                {
                    request.Headers.TryAddWithoutValidation("Authorization", $"{token.TokenType} {token.AccessToken}");
                }

                using var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var result = new ServiceResponse<TResp>(response.IsSuccessStatusCode ? ServiceStatus.Success : ServiceStatus.Error, body,
                    response.IsSuccessStatusCode ? null : response.ReasonPhrase)
                {
                    StatusCode = (int)response.StatusCode
                };
                if (typeof(TResp) == typeof(string))
                {
                    result.Data = (TResp)(object)body;
                }
                else if (response.IsSuccessStatusCode && !string.IsNullOrWhiteSpace(body))
                {
                    result.Data = JsonSerializer.Deserialize<TResp>(body);
                }
                if (throwOnError && !response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}", null, response.StatusCode);
                }
                return result;
            }
            catch (HttpRequestException ex) when (!throwOnError)
            {
                return new ServiceResponse<TResp>(ex.StatusCode == null ? ServiceStatus.InvalidOrNoNetwork : ServiceStatus.Error, null, ex.Message);
            }
            catch (Exception ex) when (!throwOnError)
            {
                return new ServiceResponse<TResp>(ServiceStatus.Error, null, ex.Message);
            }
        }

        /// <summary>
        /// Base URL (or the configured rewrite of it) and operation joined by one '/', then '/{id}' and the query.
        /// </summary>
        private string BuildUrl(string baseUrl, string operation, string idPart, IDictionary<string, string> query)
        {
            string url = baseUrl ?? string.Empty;
            if (!string.IsNullOrEmpty(operation))
            {
                url = url.Length == 0 ? operation : url.TrimEnd('/') + "/" + operation.TrimStart('/');
            }
            if (!string.IsNullOrEmpty(idPart))
            {
                url = url.TrimEnd('/') + "/" + Uri.EscapeDataString(idPart);
            }
            if (query != null && query.Count > 0)
            {
                url += (url.Contains('?') ? "&" : "?") + string.Join("&", query.Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value ?? string.Empty)));
            }
            return _configuration?.UrlRewriteProvider?.RewriteUrl(url) ?? url;
        }

        private static HttpMethod ToMethod(HttpVerb verb)
        {
            switch (verb)
            {
                case HttpVerb.POST:
                    return HttpMethod.Post;
                case HttpVerb.Delete:
                    return HttpMethod.Delete;
                default:
                    return HttpMethod.Get;
            }
        }

        private static Dictionary<string, string> Merge(params Dictionary<string, string>[] headerSets)
        {
            var merged = new Dictionary<string, string>();
            foreach (var set in headerSets.Where(s => s != null))
            {
                foreach (var header in set)
                {
                    merged[header.Key] = header.Value;
                }
            }
            return merged;
        }
    }
}
