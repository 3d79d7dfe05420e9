/*
 * Console example that starts the SaaS service application, creates one tenant for each
 * command-line argument and prints its id and name. It then prints the values returned by the
 * sample service's plain and authorized methods.
 */
#:project ../src/Pelmenia.Dash.SaaSService.Application.csproj
using System;
using Microsoft.Extensions.DependencyInjection;
using Pelmenia.Dash.SaaSService;
using Pelmenia.Dash.SaaSService.Samples;
using Volo.Abp;
using Volo.Abp.TenantManagement;

using var application = await AbpApplicationFactory.CreateAsync<SaaSServiceApplicationModule>();
// Initialization must run before any service is used, because it sets the provider that
// application services use for mapping.
await application.InitializeAsync();
var tenants = application.ServiceProvider.GetRequiredService<ITenantAppService>();
foreach (var name in args)
{
    var tenant = await tenants.CreateAsync(new TenantCreateDto { Name = name });
    Console.WriteLine($"{tenant.Id} {tenant.Name}");
}

var sample = application.ServiceProvider.GetRequiredService<ISampleAppService>();
Console.WriteLine($"{(await sample.GetAsync()).Value} {(await sample.GetAuthorizedAsync()).Value}");
