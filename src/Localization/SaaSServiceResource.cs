/*
 * Empty class with no members; it is used only as a type.
 */
namespace Pelmenia.Dash.SaaSService.Localization;

public class SaaSServiceResource
{
}
