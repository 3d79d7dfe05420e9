using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Pelmenia.Dash.SaaSService.Samples;
using Volo.Abp;
using Xunit;

namespace Pelmenia.Dash.SaaSService;

// One class: the stand-in's static service provider is the process's, so tests must not run in parallel.
public class SaaSServiceApplicationTests
{
    private static async Task<IAbpApplicationWithInternalServiceProvider> StartAsync(string tenantProvision)
    {
        Environment.SetEnvironmentVariable("ConnectionStrings__TenantProvision", tenantProvision);
        var application = await AbpApplicationFactory.CreateAsync<SaaSServiceApplicationModule>();
        await application.InitializeAsync();
        return application;
    }

    [Fact]
    public async Task Sample_service_answers_42_from_both_methods()
    {
        using var application = await StartAsync(null);
        var sample = application.ServiceProvider.GetRequiredService<ISampleAppService>();

        Assert.Equal(42, (await sample.GetAsync()).Value);
        Assert.Equal(42, (await sample.GetAuthorizedAsync()).Value);
    }
}
