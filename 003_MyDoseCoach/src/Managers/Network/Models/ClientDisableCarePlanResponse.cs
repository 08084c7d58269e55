/*
 * Reply type for DisableCarePlan, carrying only the inherited error fields.
 */
namespace MyDoseCoach.Managers.Network.Models
{
	public class ClientDisableCarePlanResponse : BaseMDCResponse
	{
		public ClientDisableCarePlanResponse()
		{
		}
	}
}
