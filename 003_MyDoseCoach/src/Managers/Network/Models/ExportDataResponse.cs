/*
 * Response to a data export request; it adds nothing to the base response.
 */
namespace MyDoseCoach.Managers.Network.Models
{
    public class ExportDataResponse : BaseMDCResponse
    {
    }
}
