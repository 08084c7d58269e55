/*
 * Holds relative API path segments and builds the HTTPS base address, ending in api/1.0/, for a
 * given host.
 */
namespace MyDoseCoach.Managers.Network
{
    public class EndPoints
    {
        public static string Identity = "identity";
        public static string Patient = "patient";
        public static string Authenticate = "authenticate/userpass";

        public static string MDCHost(string host)
        {
            return $"https://{host}/api/1.0/";
        }

        public static string ClientCheck = "clientcheck";
    }
}
