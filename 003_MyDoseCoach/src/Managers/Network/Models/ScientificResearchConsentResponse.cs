/*
 * Response to a research consent update; it adds nothing to the base response.
 */
namespace MyDoseCoach.Managers.Network.Models
{
    public class ScientificResearchConsentResponse : BaseMDCResponse
    {
    }
}
