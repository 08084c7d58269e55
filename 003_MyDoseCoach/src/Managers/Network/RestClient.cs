/*
 * HTTP client for the app's backend, built on BaseClient with singleton use, a 30-second timeout
 * and a fixed user agent. InitializeBaseAddress must run first to set the host. Every request
 * except the userpass login carries the auth token, which is set by ResetAuthToken or refreshed
 * after a 401. Successful responses that carry a date header feed a clock comparison that is saved
 * to the database. Each remaining method maps to one endpoint: it builds query values or a JSON
 * body and calls SendRequest with the reply type to deserialize into.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Symenix.RestAPI;
using Newtonsoft.Json.Linq;
using Plugin.Fingerprint;
using MyDoseCoach.Managers.Database;
using MyDoseCoach.Managers.Network.Models;
using MyDoseCoach.Models;
using MyDoseCoach.Extensions;
using MyDoseCoach.Resources.Localization;
using Xamarin.Essentials;

namespace MyDoseCoach.Managers.Network
{
	public class RestClient : BaseClient
	{
		/// <summary>
		/// The client is usable only after InitializeBaseAddress has set a non-blank base address.
		/// </summary>
		public bool IsInitialized => !String.IsNullOrWhiteSpace(BaseAddress);
		/// <summary>
		/// True once a non-blank token is held; calling ResetAuthToken() with no argument clears it
		/// to null.
		/// </summary>
		public bool IsAuthenticated => !String.IsNullOrWhiteSpace(authToken);
		/// <summary>
		/// The last server time parsed from a successful response header, set by LogDate; it stays
		/// null until such a response arrives.
		/// </summary>
		public DateTime? RemoteDate;

		/// <summary>
		/// Sent as X-Auth-Token on non-login requests. It starts empty and changes only through
		/// ResetAuthToken or a successful re-login after a 401.
		/// </summary>
		string authToken = "";

		public RestClient()
		{
			UseSingleton = true;
			Timeout = TimeSpan.FromSeconds(30);
			UserAgent = "MyDoseCoach";
		}

		public void InitializeBaseAddress(string host)
		{
			BaseAddress = EndPoints.MDCHost(host);
		}

		public void ResetAuthToken(string token = null)
		{
			authToken = token;
		}

		/// <summary>
		/// A 401 has three outcomes. If the last care plan has authentication active, the app
		/// enters the unauthorized status. Otherwise, a non-login request with RetryCount below 2
		/// logs in again with the stored credentials. Every other 401 goes straight to the base
		/// handler.
		/// </summary>
		protected override void OnHttpRequestFailed(HttpClientErrorArgs args)
		{
			if (args.Response.StatusCode == 401) // Unauthorized
			{
				var careplan = App.MDCDatabase.GetLastCarePlan();

				// If authentication is active we assume touchID token is expired
				if (careplan != null && careplan.AuthenticationActive)
				{
					// Then we show critical error to force patient login
					App.StatusManager.SetCriticalStatus(Utils.MDCAppStatus.STATUS_UNAUTHORIZED);
				}
				// Otherwise we try to get new token from server and if successful, let's try again
				else if (!args.Request.RequestUri.ToString().EndsWith("userpass") && args.RetryCount < 2)
				{
					// .Result blocks this handler until the re-login finishes. Authenticate goes
					// through this same client, and because its path ends in "userpass", a 401 on
					// it never triggers another re-login.
					var response = Task.Run(async () =>
					{
						var user = App.MDCDatabase.GetSetting(DbSettings.User, "");
						var pswd = App.MDCDatabase.GetSetting(DbSettings.Secret, "");
						return await Authenticate(user, pswd);
					}).Result;

					// On success the new token is kept and Retry is set for the base client. A
					// request with RetryCount 0 or 1 may refresh again here; one with 2 or more
					// may not.
					if (response.Success)
					{
						authToken = response.Token;
						args.Retry = true;
					}
					// Problem was 401 but server returned different reason OR authentication simply failed due to no internet connection
					// THAT IS where we correctly set the STATUS_AUTHENTICATION_ERROR status
					else
					{
						// The login failure's status code and message replace those on the
						// original response before the base handler runs.
						args.Response.SetError(response.StatusCode, response.ErrorMessage);
					}
					
				}
				// Otherwise (we are either logging in or we already retried to getting new token)
				// We will fall-through the base handler and return unsuccessful message
			}

			base.OnHttpRequestFailed(args);
		}

		protected override void OnSendingHttpRequest(HttpRequestMessage request)
		{
			request.Headers.Add("Accept", "application/json");

			// Don't add authorization to the authenticate request and ping
			if (!request.RequestUri.ToString().EndsWith("userpass"))
			{
				request.Headers.Add("X-Requested-With", "XMLHttpRequest");
				request.Headers.Add("X-Auth-Token", authToken);
			}
		}

		protected override void OnHttpResponseReceived(HttpRequestMessage request, HttpResponseMessage response)
		{
			// The base handler runs first, and the header handling below applies only to responses
			// with a success status code.
			base.OnHttpResponseReceived(request, response);

			if (response.IsSuccessStatusCode)
			{
				var headers = response.Headers;
				Console.WriteLine("Headers ----> " + headers);
				string date = null;
				// The standard Date header takes priority over the custom server date, and only
				// the first value of either header is used.
				if (headers.Contains("Date"))
				{
					date = headers.GetValues("Date").FirstOrDefault();
				}  
				else if (headers.Contains("mydosecoach-server-date")) // response from /ping call
				{
					date = headers.GetValues("mydosecoach-server-date").FirstOrDefault();
				}

				if (!string.IsNullOrEmpty(date))
				{
					var remote = Utils.TimeUtils.GetUTCDateForVerificationEntry(date);
					// LogDate is started but not awaited, so this method returns before the
					// database write completes.
					LogDate(remote).Forget();
				}
			}
		}

		/// <summary>
		/// Saves one clock comparison: server time, device time in UTC, and their difference in
		/// whole seconds.
		/// </summary>
		async Task LogDate(DateTime remoteDate)
		{
			RemoteDate = remoteDate;
			var now = App.Now;
			var entry = new DateVerificationEntry();
			entry.RemoteDate = remoteDate;
			entry.LocalDate = now.ToUniversalTime();
			// localTimeZoneOffset is the device's UTC offset in seconds when App.Now is local
			// time. LocalizedDate shifts UTC back by that offset once more. For example, 12:00
			// local at UTC+1 has an offset of 3600, which gives 11:00 UTC and 10:00 localized.
			var localTimeZoneOffset = (now - now.ToUniversalTime()).TotalSeconds;
			entry.LocalizedDate = now.ToUniversalTime().AddSeconds(-localTimeZoneOffset);
			// Casting to int truncates toward zero, so a device 90.7 s ahead of the server gives a
			// LocalDelta of 90.
			entry.LocalDelta = (int)(now.ToUniversalTime() - remoteDate).TotalSeconds;
			entry.LocalizedDelta = (int)(entry.LocalizedDate - remoteDate).TotalSeconds;
			await App.MDCDatabase.SaveDateVerification(entry);
		}

		// status
		public Task<ClientCheckResponseMeta> GetClientCheck()
		{
			var clientVersion = VersionTracking.CurrentVersion;
			var clientId = AppInfo.PackageName;
			var hardwareFamily = DeviceInfo.Name;
			var hardwareVersion = DeviceInfo.Model;
			var systemVersion = DeviceInfo.Version.ToString();
			var systemFamily = DeviceInfo.Platform.ToString();

			// App version, package name, device name, model, OS version and platform go out as GET
			// query values for the clientcheck endpoint.
			var parameters = new UrlEncodedValues();
			parameters.Add(("clientId", clientId),
						   ("clientVersion", clientVersion),
						   ("hardwareFamily", hardwareFamily),
						   ("hardwareVersion", hardwareVersion),
						   ("systemFamily", systemFamily),
						   ("systemVersion", systemVersion));

			return SendRequest<ClientCheckResponseMeta>(HttpMethod.Get,
														"clientcheck",
														parameters);
		}

		// documents

		public Task<MdcDocumentsResponseData> GetDocuments(DocumentsRequest documents)
		{
			// assemble request
			var version = VersionTracking.CurrentVersion;
			// The path is mobileassets/{version}/{language}, with /{variant} added only when the
			// last care plan has a non-blank variant, for example mobileassets/{version}/en/B.
			var language = CultureRegionHelper.FallbackLanguage;
			var careplan = App.MDCDatabase.GetLastCarePlan();
			var variant = "";
			if(careplan != null)
            {
				variant = careplan.Variant;
            }
			// Round-tripping through JSON text with NullValueHandling.Ignore leaves unset request
			// fields out of the body.
			var jsonData = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(documents,
																					 Newtonsoft.Json.Formatting.None,
																					 new Newtonsoft.Json.JsonSerializerSettings
																					 {
																						 NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
																					 }));
			// send request
			return SendRequest<MdcDocumentsResponseData>(HttpMethod.Post, "mobileassets/" + version + "/" + language + (String.IsNullOrWhiteSpace(variant) ? variant : "/" + variant), jsonData);
		}

		// authentication

		public Task<AuthenticationResponse> Authenticate(string user, string pswd)
		{
			// OnSendingHttpRequest and OnHttpRequestFailed test for this userpass path to skip the
			// token header and the re-login.
			var jsonContent = new JObject(new JProperty("username", user),
										  new JProperty("password", pswd));
			return SendRequest<AuthenticationResponse>(HttpMethod.Post, "authenticate/userpass", jsonContent);
		}

		// identification

		public Task<IdentificationResponse> PostIdentity(string token, string firstName, string lastName, string dob)
		{
			var jsonContent = new JObject(new JProperty("firstName", firstName),
										  new JProperty("lastName", lastName),
										  new JProperty("dob", dob));
			// The identification token travels in the URL path, not in the X-Auth-Token header.
			return SendRequest<IdentificationResponse>(HttpMethod.Post, "identity/" + token, jsonContent);
		}

		public Task<CarePlanActivationResponse> ActivateCarePlan(string pid, string cpid)
		{
			// Activation time and time zone each read App.Now separately.
			var jsonContent = new JObject(new JProperty("status", "active"),
										  new JProperty("activatedTZ", Utils.TimeUtils.GetTimeZoneForServer(App.Now)),
										  new JProperty("activated", Utils.TimeUtils.GetTimestampForServer(App.Now)));
			return SendRequest<CarePlanActivationResponse>(HttpMethod.Put,
															"patient/" + pid + "/careplan/" + cpid + "/status",
															jsonContent);
		}

		public Task<ClientCarePlanCheckResponseMeta> GetCarePlanCheckResults(string pid, string planId)
		{
			var parameters = new UrlEncodedValues();
			// Asks for at most one plan with status active or pending; the id filter is added only
			// when planId is non-blank.
			parameters.Add(("limit", "1"), ("status", "active,pending"));
			if (!string.IsNullOrWhiteSpace(planId))
			{
				parameters.Add(("id", planId));
			}
			return SendRequest<ClientCarePlanCheckResponseMeta>(HttpMethod.Get,
																"patient/" + pid + "/careplan",
																parameters);
		}

		public Task<ClientDisableCarePlanResponse> DisableCarePlan(string patientExternalId, string planId, Utils.Enums.CarePlanDeactivationReason.CarePlanDeactivationReasons deactivationReason)
		{
			// Description() on the enum value supplies the text sent as reasonEnded.
			var jsonContent = new JObject(new JProperty("status", "inactive"),
										  new JProperty("reasonEnded", deactivationReason.Description()));
			return SendRequest<ClientDisableCarePlanResponse>(HttpMethod.Put,
															  "patient/" + patientExternalId + "/careplan/" + planId + "/status",
															  jsonContent);
		}

		public Task<ClientCreateObservationResponse> SaveObservation(string patientExternalId, ClientCreateObservationRequest clientObservationRequest, string observationId = null)
		{
			var jsonData = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(clientObservationRequest,
																				 Newtonsoft.Json.Formatting.None,
																				 new Newtonsoft.Json.JsonSerializerSettings
																				 {
																					 NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
																				 }));
			// assemble request
			var uri = "patient/" + patientExternalId + "/observation" + (String.IsNullOrWhiteSpace(observationId) ? "" : "/" + observationId);
			// With no observationId this POSTs to patient/{pid}/observation. With one, for example
			// "7", it PUTs to patient/{pid}/observation/7.
			var method = String.IsNullOrWhiteSpace(observationId) ? HttpMethod.Post : HttpMethod.Put;

			// send request
			return SendRequest<ClientCreateObservationResponse>(method, uri, jsonData);
		}
		public Task<ScientificResearchConsentResponse> UpdateScientificResearchConsent(string patientExternalId, bool consent)
		{
			var jsonContent = new JObject(new JProperty("consent", consent));
			return SendRequest<ScientificResearchConsentResponse>(HttpMethod.Post,
																"patient/scientificresearch/" + patientExternalId,
																jsonContent);
		}

		// License
		public Task<PayerCodeResponseMeta> GetPayerCode(string patientExternalID)
		{
			return SendRequest<PayerCodeResponseMeta>(HttpMethod.Get, "patient/" + patientExternalID + "/license", System.Threading.CancellationToken.None);
		}

		public Task<ExportDataResponse> GetHistoryData(string patientExternalID, string email, int exportType)
		{
			var jsonPayload = new JObject(new JProperty("email", email),
										  new JProperty("exportType", exportType));
			return SendRequest<ExportDataResponse>(HttpMethod.Post, "patient/" + patientExternalID + "/history", jsonPayload);
		}

		public Task<PayerCodeResponseMeta> ActivatePayerCode(string patientExternalID, string licenseNumber)
		{
			var jsonContent = new JObject(new JProperty("license", licenseNumber));
			return SendRequest<PayerCodeResponseMeta>(HttpMethod.Post,
													  "patient/" + patientExternalID + "/license",
													  jsonContent);
		}

		// password
		public Task<LoginResponseMeta> ChangePassword(string user, string oldPswd, string newPswd)
		{
			var jsonContent = new JObject(new JProperty("oldPassword", oldPswd),
										  new JProperty("newPassword", newPswd));
			// Only the old and new passwords go in the body; the user name is part of the path.
			return SendRequest<LoginResponseMeta>(HttpMethod.Put, "provider/" + user + "/password", jsonContent);
		}

		public Task<LoginResponseMeta> ResetPassword(string smsToken, string salt)
		{
			// Both the SMS token and the salt are path segments, and the GET carries no body.
			return SendRequest<LoginResponseMeta>(HttpMethod.Get, "password/reset/" + smsToken + "/" + salt);
		}

		public Task<LoginResponseMeta> ForgotPassword()
		{
			// Reads the stored user name, falling back to an empty string, which is still sent if
			// no user is stored.
			var user = App.MDCDatabase.GetSetting(DbSettings.User, "");
			var jsonContent = new JObject(new JProperty("username", user));
			return SendRequest<LoginResponseMeta>(HttpMethod.Post, "password/forgot", jsonContent);
		}
	}
}
