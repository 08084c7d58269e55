using System;
using System.Net.Http;

namespace Symenix.RestAPI
{
    /// <summary>
    /// What BaseClient fills in for each request: the HTTP outcome, or the exception, the
    /// cancellation or the error that ended it.
    /// </summary>
    public interface IResponse
    {
        bool Success { get; }

        int StatusCode { get; }

        string ErrorMessage { get; }

        string RawContent { get; }

        void SetException(Exception ex);

        void SetError(int errorCode, string errorMessage);

        void SetCanceled();

        void SetResponseMessage(HttpResponseMessage msg);
    }
}
