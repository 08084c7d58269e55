using System;
using Newtonsoft.Json;

namespace Symenix.RestAPI
{
    /// <summary>
    /// Fills the subclass's own JSON members from the body, on error statuses too, so the
    /// server's error fields can be read.
    /// </summary>
    public abstract class BaseSerializableResponse : BaseRawResponse
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        /// <summary>
        /// An empty body is accepted (true), so a bare error status still reaches the caller's
        /// failure handling; a body that is not JSON of this shape gives false.
        /// </summary>
        protected override bool OnContentReceived()
        {
            if (String.IsNullOrWhiteSpace(RawContent))
            {
                return true;
            }

            try
            {
                JsonConvert.PopulateObject(RawContent, this, settings);
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
