/*
 * Carries the single integer result of the sample service calls.
 */
namespace Pelmenia.Dash.SaaSService.Samples;

public class SampleDto
{
    public int Value { get; set; }
}
