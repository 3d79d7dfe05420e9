/*
 * Contract for two asynchronous calls that each return a SampleDto.
 */
using System.Threading.Tasks;

namespace Pelmenia.Dash.SaaSService.Samples;

public interface ISampleAppService
{
    Task<SampleDto> GetAsync();

    Task<SampleDto> GetAuthorizedAsync();
}
