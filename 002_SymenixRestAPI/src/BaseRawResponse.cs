/*
 * Abstract base for HTTP call results that stores outcome, status, error text, raw body and
 * timestamp, filled in through explicitly implemented IResponse methods. Subclasses check or parse
 * the body by overriding OnContentReceived; returning false turns the response into error -4093.
 */
using System;
using System.Net.Http;

namespace Symenix.RestAPI
{
    public abstract class BaseRawResponse : IResponse
    {
        /// <summary>
        /// Starts true, so the response counts as successful until a setter records a failure.
        /// </summary>
        public bool Success { get; protected set; } = true;

        public int StatusCode { get; protected set; }

        public string ErrorMessage { get; protected set; }

        public string RawContent { get; protected set; }

        public DateTime Timestamp { get; private set; }

        public Exception Exception { get; private set; }

        void IResponse.SetException(Exception ex)
        {
            OnSetException(ex);
        }

        protected void OnSetException(Exception ex)
        {
            Success = false;
            // Negative codes like this cannot clash with HTTP status codes, which are positive.
            StatusCode = -4095;
            ErrorMessage = ex.Message;
            Exception = ex;
        }

        void IResponse.SetError(int errorCode, string errorMessage)
        {
            OnSetError(errorCode, errorMessage);
        }

        protected void OnSetError(int errorCode, string errorMessage)
        {
            Success = false;
            StatusCode = errorCode;
            ErrorMessage = errorMessage;
        }

        void IResponse.SetCanceled()
        {
            OnSetError(-4094, "Operation canceled");
        }

        void IResponse.SetResponseMessage(HttpResponseMessage msg)
        {
            Success = msg.IsSuccessStatusCode;
            StatusCode = (int)msg.StatusCode;
            // Set even on success, so a non-null message does not mean failure.
            ErrorMessage = msg.ReasonPhrase;
            
            if (msg.Headers.Date.HasValue)
            {
                // Server's Date header in local time; the local clock is used only when the
                // header is absent.
                Timestamp = msg.Headers.Date.Value.LocalDateTime;
            }
            else
            {
                Timestamp = DateTime.Now;
            }

            // Waits for a body not yet buffered, so a read error reaches the caller.
            RawContent = msg.Content != null ? msg.Content.ReadAsStringAsync().GetAwaiter().GetResult() : null;
            
            // The status check keeps any error the hook set with a different code, instead of
            // overwriting it with -4093.
            if (!OnContentReceived() && StatusCode == (int)msg.StatusCode)
            {
                OnSetError(-4093, "Invalid response from server");
            }
        }

        /// <summary>
        /// By default any body is accepted, including a null one.
        /// </summary>
        protected virtual bool OnContentReceived()
        {
            return true;
        }
    }
}
