/*
 * Sample service that returns the fixed value 42 through two endpoints, one open to any caller and
 * one that requires an authenticated caller.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Pelmenia.Dash.SaaSService.Samples;

public class SampleAppService : SaaSServiceAppService, ISampleAppService
{
    public Task<SampleDto> GetAsync()
    {
        return Task.FromResult(
            new SampleDto
            {
                Value = 42
            }
        );
    }

    /// <summary>
    /// Only this attribute differs from GetAsync, so unauthenticated calls are rejected before the
    /// body runs.
    /// </summary>
    [Authorize]
    public Task<SampleDto> GetAuthorizedAsync()
    {
        return Task.FromResult(
            new SampleDto
            {
                Value = 42
            }
        );
    }
}
