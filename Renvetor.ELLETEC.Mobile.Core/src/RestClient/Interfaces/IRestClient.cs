using System.Collections.Generic;
using System.Threading.Tasks;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;

namespace Renvetor.ELLETEC.RestClient.Interfaces
{
    /// <summary>
    /// Sends a request object as JSON to a base URL plus an operation name and returns the body.
    /// The overloads are the parameter sets the services call with; all do the same.
    /// </summary>
    public interface IRestClient
    {
        /// <summary>
        /// The token sent with every later call that names none of its own.
        /// </summary>
        void SetCurrentAuthToken(AuthToken authToken);

        /// <summary>
        /// Positional form: <paramref name="path"/> plus <paramref name="traceName"/>, with the headers of
        /// <paramref name="headers"/>, <paramref name="headerParams"/> and <paramref name="httpHeaders"/>.
        /// </summary>
        Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, Dictionary<string, string> headers = null, int connectionTimeout = -1,
            int readWriteTimeout = -1, string urlParam = "", Dictionary<string, string> urlParams = null, Dictionary<string, string> bodyParams = null,
            HttpParamMode httpParamMode = HttpParamMode.Body, string path = null, Dictionary<string, string> headerParams = null, AuthToken authToken = null,
            bool rethrowError = false, bool redirectIfLoginRequired = false, bool useBasicAuth = false, Dictionary<string, string> httpHeaders = null,
            string traceName = null);

        /// <summary>
        /// Resource form: <paramref name="url"/> plus <paramref name="resource"/> (or <paramref name="resourceObject"/>), then
        /// <paramref name="id"/> and the <paramref name="uriParameters"/> as query.
        /// </summary>
        Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, object resourceObject = null, int resourceVersion = -1,
            int idInUrl = -1, string id = "", Dictionary<string, string> uriParameters = null, object postData = null,
            HttpParamMode type = HttpParamMode.Body, string url = null, Dictionary<string, string> additionalHTTPHeaders = null, AuthToken authToken = null,
            bool throwExceptionIfCallIsNotOK = false, bool jsonIncludeFields = false, bool addVersionModelHeaderLimit = false, object customMetaTags = null,
            string resource = null);

        /// <summary>
        /// Operation-tag form: <paramref name="url"/> plus <paramref name="operationTag"/>.
        /// </summary>
        Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, HttpParamMode httpParamMode = HttpParamMode.Body, string url = null,
            Dictionary<string, string> headers = null, string operationTag = null);

        /// <summary>
        /// Operation-name form: <paramref name="baseUrl"/> plus <paramref name="operationName"/>.
        /// </summary>
        Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, string operationName = null, Dictionary<string, string> header = null,
            bool isRefreshToken = false, string baseUrl = null);

        /// <summary>
        /// Operation-name form without a request object.
        /// </summary>
        Task<ServiceResponse<TResp>> ExecuteAsync<TResp>(HttpVerb verb, string operationName = null, string baseUrl = null);

        /// <summary>
        /// Endpoint form: <paramref name="endpointUrl"/> plus <paramref name="resource"/> or else <paramref name="metaData"/>.
        /// </summary>
        Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data, string resource = null, string metaData = null,
            HttpParamMode httpParamMode = HttpParamMode.Body, string endpointUrl = null, Dictionary<string, string> headers = null);

        /// <summary>
        /// Endpoint form without a request object; the body comes back as text.
        /// </summary>
        Task<ServiceResponse<string>> ExecuteAsync(HttpVerb verb, string resource = null, string endpointUrl = null);

        /// <summary>
        /// Resource-name form: <paramref name="endpoint"/> plus <paramref name="resourceName"/>.
        /// </summary>
        Task<ServiceResponse<TResp>> ExecuteAsync<TResp, TReq>(HttpVerb verb, TReq data = default, HttpParamMode httpParamMode = HttpParamMode.Body,
            string endpoint = null, IDictionary<string, string> requestHeader = null, string resourceName = null);
    }
}
