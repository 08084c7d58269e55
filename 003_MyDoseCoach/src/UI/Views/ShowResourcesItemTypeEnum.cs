/*
 * Kinds of item a resources view shows: unactivated, information, resources.
 */
namespace MyDoseCoach.UI.Views
{
	public enum ShowResourcesItemTypeEnum { UNACTIVATED, INFORMATION, RESOURCES }
}
