/*
 * Declares the application module's dependencies, including ABP tenant management, and registers
 * AutoMapper as its object mapper using the profiles found in this assembly.
 */
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;
using Volo.Abp.TenantManagement;

namespace Pelmenia.Dash.SaaSService
{
    [DependsOn(typeof(SaaSServiceDomainModule),
        typeof(SaaSServiceApplicationContractsModule),
        typeof(AbpDddApplicationModule),
        typeof(AbpAutoMapperModule))]
    [DependsOn(typeof(AbpTenantManagementApplicationModule))]
    public class SaaSServiceApplicationModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddAutoMapperObjectMapper<SaaSServiceApplicationModule>();
            Configure<AbpAutoMapperOptions>(options =>
            {
                // With validate set to true, AutoMapper checks the configuration of the discovered
                // profiles, so unmapped destination members are reported instead of silently
                // ignored.
                options.AddMaps<SaaSServiceApplicationModule>(validate: true);
            });
        }
    }
}
