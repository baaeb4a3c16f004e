using System;
using Renvetor.ELLETEC.RestClient.Helpers;
using Renvetor.ELLETEC.RestClient.Infrastructure;

namespace Renvetor.ELLETEC.RestClient.Models
{
    /// <summary>
    /// Result of a service call: its status, the raw body text, the typed data and the error message.
    /// </summary>
    public class ServiceResponse<T>
    {
        public ServiceResponse()
        {
        }

        public ServiceResponse(ServiceStatus status, string stringData, string errorMessage)
        {
            Status = status;
            StringData = stringData;
            ErrorMessage = errorMessage;
        }

        public ServiceResponse(ServiceStatus Status, string StringData = null, string Message = null, T Body = default)
            : this(Status, StringData, Message)
        {
            Data = Body;
        }

        public ServiceResponse(ServiceStatus status, string stringData, string errorMessage, Exception exception, T data)
            : this(status, stringData, errorMessage)
        {
            Data = data;
        }

        public ServiceResponse(ServiceStatus status, string stringData = null, string message = null, Exception exception = null, int statusCode = 0, int errorCode = 0,
            T body = default, object errorData = null, ServiceErrorType errorType = ServiceErrorType.None, string errorDetail = null)
            : this(status, stringData, message)
        {
            StatusCode = statusCode;
            Data = body;
        }

        public ServiceStatus Status { get; set; }

        /// <summary>
        /// The response body as text.
        /// </summary>
        public string StringData { get; set; }

        public T Data { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// The message the service gave with its answer, under the name the view models read; the same text as ErrorMessage.
        /// </summary>
        public string Message
        {
            get => ErrorMessage;
            set => ErrorMessage = value;
        }

        /// <summary>
        /// The HTTP status code of the call; 0 when no HTTP answer came.
        /// </summary>
        public int StatusCode { get; set; }

        public bool IsOK()
        {
            return Status == ServiceStatus.Success;
        }
    }
}
