// Stand-in for the MyDoseCoach care server: its state (patients, care plans, invitations,
// accounts and sessions, password resets, observations, consents, export requests, licences
// given by a seed file), the seed file it is made from, and its optional copy in a folder.
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CareServer
{
	public class Settings
	{
		// clientVersion -> "supported" | "blocked" | "unsupported"; other versions get DefaultSupport.
		public Dictionary<string, string> Clients = new();
		public string DefaultSupport = "supported";
		public bool Production = false;
		public double InvitationExpiryHours = 72;
		public double SessionMinutes = 60;
		public double ResetLinkHours = 24;
		// 0 = passwords never expire; otherwise a chosen password older than this gets PASSWORD_EXPIRED.
		public double PasswordMaxAgeDays = 0;
	}

	public class License
	{
		public string LicenseId;
		public string License_;
		public string Type;
		public DateTime ActivationDate;
		public DateTime ExpirationDate;
	}

	public class Patient
	{
		public string Id;
		public string FirstName, LastName, Dob, Gender, Phone, Email, Mrn, Pin;
		public List<License> Licenses = new();
		// Each plan is kept as the JSON object the app reads (IdentificationResponseCarePlan).
		public List<JObject> CarePlans = new();
	}

	public class Invitation
	{
		public string Token, PatientId, CarePlanId;
		public DateTime Created, Expires;
		public DateTime? ConsumedAt;
	}

	public class Account
	{
		public string User, PatientId, Salt, Hash;
		public bool Temporary;
		public DateTime PasswordSetAt;
	}

	public class Session
	{
		public string Token, User;
		public DateTime ExpiresOn;
	}

	public class ResetRequest
	{
		public string Token, Salt, User;
		public DateTime Expires;
		public DateTime? UsedAt;
	}

	public class Observation
	{
		public string Id, PatientId, DeviceDataId;
		public JObject Body;
		public DateTime Received, Updated;
	}

	public class Consent
	{
		public string PatientId;
		public bool Value;
		public DateTime Time;
	}

	public class ExportRequest
	{
		public string PatientId, Email;
		public int ExportType;
		public DateTime Time;
	}

	public class State
	{
		public Settings Settings = new();
		public List<Patient> Patients = new();
		public List<Invitation> Invitations = new();
		public List<Account> Accounts = new();
		public List<Session> Sessions = new();
		public List<ResetRequest> Resets = new();
		public List<Observation> Observations = new();
		public List<Consent> Consents = new();
		public List<ExportRequest> Exports = new();
		public int NextId = 1;

		[JsonIgnore] public string Folder;
		[JsonIgnore] public readonly object Lock = new();

		public string NewId(string prefix) => prefix + (NextId++).ToString("D6");

		public static string RandomToken(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

		public static string RandomSecret()
		{
			const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
			return new string(Enumerable.Range(0, 12).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
		}

		public static string Hash(string password, string salt) =>
			Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password ?? "", Convert.FromBase64String(salt), 100_000, HashAlgorithmName.SHA256, 32));

		public void SetPassword(Account a, string password, bool temporary, DateTime now)
		{
			a.Salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
			a.Hash = Hash(password, a.Salt);
			a.Temporary = temporary;
			a.PasswordSetAt = now;
		}

		public bool CheckPassword(Account a, string password) =>
			a.Hash != null && CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(a.Hash), Convert.FromBase64String(Hash(password, a.Salt)));

		// Settings of a seed file replace the defaults; its patient and care plan are added with a
		// fresh invitation, whose link the caller prints.
		public Invitation AddSeed(JObject seed, DateTime now)
		{
			if (seed["settings"] is JObject s)
				JsonConvert.PopulateObject(s.ToString(), Settings);

			var p = (JObject)seed["patient"] ?? throw new InvalidDataException("seed: no patient");
			var patient = new Patient
			{
				Id = NewId("pat-"),
				FirstName = (string)p["firstName"], LastName = (string)p["lastName"], Dob = (string)p["dob"],
				Gender = (string)p["gender"], Phone = (string)p["phone"], Email = (string)p["email"],
				Mrn = (string)p["mrn"], Pin = (string)p["pin"]
			};
			if (string.IsNullOrWhiteSpace(patient.FirstName) || string.IsNullOrWhiteSpace(patient.LastName) || !DateTime.TryParse(patient.Dob, out _))
				throw new InvalidDataException("seed: patient needs firstName, lastName and dob (yyyy-MM-dd)");
			foreach (JObject l in (JArray)p["licenses"] ?? new JArray())
			{
				var activation = l["activationDate"] != null ? l.Value<DateTime>("activationDate").ToUniversalTime() : now;
				var expiration = l["expirationDate"] != null ? l.Value<DateTime>("expirationDate").ToUniversalTime()
					: activation.AddDays(l.Value<double?>("validDays") ?? 90);
				patient.Licenses.Add(new License { LicenseId = NewId("lic-"), License_ = (string)l["license"], Type = (string)l["type"] ?? "trial", ActivationDate = activation, ExpirationDate = expiration });
			}

			var cp = (JObject)((JObject)seed["carePlan"] ?? throw new InvalidDataException("seed: no carePlan")).DeepClone();
			if (cp["details"] is not JObject details || details["bglRanges"] is not JArray || details["medication"] is not JObject)
				throw new InvalidDataException("seed: carePlan.details needs bglRanges and medication");
			var validDays = cp.Value<double?>("validDays") ?? 180;
			cp.Remove("validDays");
			cp["id"] = NewId("cp-");
			cp["status"] ??= "pending";
			cp["type"] ??= "basal";
			cp["version"] ??= 1;
			cp["created"] ??= now;
			cp["expires"] ??= now.AddDays(validDays);
			cp["reasonEnded"] ??= null;
			details["date"] ??= now.ToString("yyyy-MM-dd");
			details["expiration"] ??= cp["expires"];
			patient.CarePlans.Add(cp);
			Patients.Add(patient);

			var inv = new Invitation { Token = RandomToken(16), PatientId = patient.Id, CarePlanId = (string)cp["id"], Created = now, Expires = now.AddHours(Settings.InvitationExpiryHours) };
			Invitations.Add(inv);
			return inv;
		}

		public static State Load(string folder)
		{
			var file = folder == null ? null : Path.Combine(folder, "state.json");
			var state = file != null && File.Exists(file) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(file), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new State();
			state.Folder = folder;
			return state;
		}

		// Called under Lock after every change; without a folder the state lives in memory only.
		public void Save()
		{
			if (Folder == null) return;
			Directory.CreateDirectory(Folder);
			var file = Path.Combine(Folder, "state.json");
			File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(this, Formatting.Indented));
			File.Move(file + ".tmp", file, true);
		}
	}
}
