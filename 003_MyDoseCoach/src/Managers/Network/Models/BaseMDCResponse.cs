/*
 * Base type for the app's server replies. It adds the JSON "errors" array to the inherited
 * serializable response and turns any failure into one localized message. TranslatedErrorMessage
 * checks the inherited Exception first, then the raw body and the first error's code. When none of
 * these produce text, it falls back to a generic bad-response message.
 */
using System;
using Symenix.RestAPI;
using MyDoseCoach.Resources.Localization;
using Newtonsoft.Json;
using System.Linq;
using MyDoseCoach.Utils;

namespace MyDoseCoach.Managers.Network.Models
{
	public class BaseMDCResponse : BaseSerializableResponse
	{
		[JsonProperty("errors")]
		public RestApiError[] Errors { get; set; }

		public class RestApiError
		{
			[JsonProperty("id")]
			public string Id { get; set; }

			[JsonProperty("href")]
			public string Href { get; set; }

			[JsonProperty("status")]
			public string Status { get; set; }

			[JsonProperty("code")]
			public string Code { get; set; }

			[JsonProperty("detail")]
			public string Detail { get; set; }

			[JsonProperty("title")]
			public string Title { get; set; }

			[JsonProperty("time")]
			public DateTime Time { get; set; }
		}


		/// <summary>
		/// The checks run in a fixed order: an exception message containing "authentication", then
		/// IOException, then InvalidOperationException, then the body's error codes. Only Errors[0]
		/// is read; any later entries are ignored.
		/// </summary>
		public string TranslatedErrorMessage
		{
			get
			{
				string message = null;

				if (Exception != null && Exception.Message.Contains("authentication")) // request timeouts etc
				{
					message = Strings.ERROR_NETWORKING_PROBLEM;
				}
				else if (Exception is System.IO.IOException)
				{
					message = Strings.ERROR_NETWORK_TIMEOUT;
				}
				else if (Exception is System.InvalidOperationException) // '6' when server sent back empty stream
				{
					message = Strings.ERROR_SERVER_RESPONSE_BAD;
				}
				else
				{
					try
					{
						if (String.IsNullOrWhiteSpace(RawContent))
						{
							message = Exception?.Message;
						}
						else
						{
							if (Errors?.Length > 0)
							{
								var code = Errors[0].Code;
								if (code?.Equals("TOKEN_CONSUMED", StringComparison.InvariantCultureIgnoreCase) == true)
								{
									// message is still null here, and C# string concatenation
									// treats null as empty, so += yields just the localized text.
									message += Strings.ERROR_TOKEN_CONSUMED;
								}
								else if (code?.Equals("TOKEN_EXPIRED", StringComparison.InvariantCultureIgnoreCase) == true)
								{
									message += Strings.ERROR_TOKEN_EXPIRED;
								}
								else
								{
									message += Strings.ONBOARDING_AUTHENTICATION_ERROR_BODY;
								}
							}
						}
					}
					catch(Exception e)
                    {
						Logger.LogInformation(e.ToString(), nameof(TranslatedErrorMessage));
					}
					finally
                    {
						// This runs after the try and after any caught exception. A blank body
						// with no exception, or an empty Errors array, therefore ends as
						// ERROR_SERVER_RESPONSE_BAD rather than null.
						if (String.IsNullOrWhiteSpace(message))
						{
							message = Strings.ERROR_SERVER_RESPONSE_BAD;
						}
					}
				}

				return message;
			}
		}
	}
}
