/*
 * Tests that start the whole application once per test, passing the tenant provisioning template
 * through an environment variable. They check the sample service and tenant creation, reading the
 * result from the in-memory repository. Each test builds a new container, so its singleton tenant
 * list starts empty and Assert.Single sees only the tenant that test created.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Pelmenia.Dash.SaaSService.Samples;
using Volo.Abp;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.TenantManagement;
using Xunit;

namespace Pelmenia.Dash.SaaSService;

// One class: the stand-in's static service provider is the process's, so tests must not run in parallel.
public class SaaSServiceApplicationTests
{
    private static async Task<IAbpApplicationWithInternalServiceProvider> StartAsync(string tenantProvision)
    {
        // A double underscore stands for the configuration separator, so this becomes
        // ConnectionStrings:TenantProvision. A null value removes the variable, which resets any
        // template an earlier test left in the process.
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

    [Fact]
    public async Task Creating_a_tenant_strips_spaces_and_sets_every_connection_string()
    {
        // The test expects [tenant_key] to be replaced by the tenant name with its spaces
        // stripped. For example, "Acme Corp" gives "Database=Dash_AcmeCorp".
        using var application = await StartAsync("Database=Dash_[tenant_key]");
        var input = new TenantCreateDto { Name = "Acme Corp" };
        input.ExtraProperties["Plan"] = "Gold";

        var dto = await application.ServiceProvider.GetRequiredService<ITenantAppService>().CreateAsync(input);

        var tenant = Assert.Single(application.ServiceProvider.GetRequiredService<InMemoryTenantRepository>().Tenants);
        Assert.Equal("AcmeCorp", dto.Name);
        Assert.Equal(tenant.Id, dto.Id);
        Assert.Equal("Gold", tenant.ExtraProperties["Plan"]);
        // Six named connection strings are expected, each built from the same template.
        Assert.Equal(6, tenant.ConnectionStrings.Count);
        Assert.All(tenant.ConnectionStrings.Values, value => Assert.Equal("Database=Dash_AcmeCorp", value));
    }

    [Fact]
    public async Task Creating_a_tenant_without_a_template_sets_no_connection_strings()
    {
        using var application = await StartAsync(null);

        await application.ServiceProvider.GetRequiredService<ITenantAppService>().CreateAsync(new TenantCreateDto { Name = "Beta" });

        // With no template, the tenant is still stored but gets no connection strings.
        Assert.Empty(Assert.Single(application.ServiceProvider.GetRequiredService<InMemoryTenantRepository>().Tenants).ConnectionStrings);
    }
}
