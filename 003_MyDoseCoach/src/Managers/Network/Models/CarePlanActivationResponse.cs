/*
 * Reply type for ActivateCarePlan, carrying only the inherited error fields.
 */
namespace MyDoseCoach.Managers.Network.Models
{
	public class CarePlanActivationResponse : BaseMDCResponse
	{
		public CarePlanActivationResponse()
		{
		}
	}
}
