/*
 * Replaces the tenant-management application service so that creating a tenant also gives it its
 * own database connection strings. CreateAsync strips spaces from the requested name and creates
 * the tenant through the tenant manager. It then fills a configured connection-string template
 * with that name and stores the result as the default string and under each service name. Finally
 * it inserts the tenant, saves the unit of work and maps the tenant to a DTO.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.EventBus.Local;
using Volo.Abp.ObjectExtending;
using Volo.Abp.TenantManagement;

namespace Pelmenia.Dash.SaaSService;

/// <summary>
/// ReplaceServices together with ExposeServices makes requests for ITenantAppService or
/// TenantAppService resolve to this class instead of the base implementation.
/// </summary>
[Dependency(ReplaceServices = true)]
[ExposeServices(typeof(ITenantAppService), typeof(TenantAppService), typeof(DashTenantService))]
public class DashTenantService : TenantAppService
{
    private readonly IConfiguration _configuration;
    private readonly IServiceProvider _serviceProvider;
    private readonly ITenantRepository _tenantRepository;

    protected IDistributedEventBus _distributedEventBus { get; }
    protected ILocalEventBus _localEventBus { get; }

    public DashTenantService(
        ITenantRepository tenantRepository,
        ITenantManager tenantManager,
        IDataSeeder dataSeeder,
        IDistributedEventBus distributedEventBus,
        ILocalEventBus localEventBus,
        IConfiguration configuration,
        IServiceProvider serviceProvider) : base(tenantRepository, tenantManager, dataSeeder, distributedEventBus,
        localEventBus)
    {
        _tenantRepository = tenantRepository;
        _configuration = configuration;
        _serviceProvider = serviceProvider;
        _distributedEventBus = distributedEventBus;
    }

    /// <summary>
    /// Overrides creation without calling the base method; the name is cleaned before
    /// TenantManager.CreateAsync, so the stored tenant name and the connection-string key are the
    /// same space-free value.
    /// </summary>
    public override async Task<TenantDto> CreateAsync(TenantCreateDto input)
    {
        // The template comes from the TenantProvision connection string; if it is missing or
        // empty, the tenant is saved with no connection strings.
        var newConnectionString = _configuration.GetConnectionString("TenantProvision");
        input.Name = input.Name?.Replace(" ", "");
        var tenant = await TenantManager.CreateAsync(input.Name).ConfigureAwait(false);
        input.MapExtraPropertiesTo(tenant);
        // For example, the template Database=dash_[tenant_key] and the name "Acme Corp" give
        // Database=dash_AcmeCorp.
        newConnectionString = newConnectionString?.Replace("[tenant_key]", input.Name);

        if (tenant != null && !string.IsNullOrEmpty(newConnectionString))
        {
            // The same string is registered under every listed service name, so all five services
            // share one tenant database.
            tenant.SetDefaultConnectionString(newConnectionString);
            tenant.SetConnectionString("AdministrationService", newConnectionString);
            tenant.SetConnectionString("ProjectService", newConnectionString);
            tenant.SetConnectionString("IdentityService", newConnectionString);
            tenant.SetConnectionString("TaskService", newConnectionString);
            tenant.SetConnectionString("CommentService", newConnectionString);
        }

        await _tenantRepository.InsertAsync(tenant).ConfigureAwait(false);
        // Saves explicitly so the tenant is persisted within the current unit of work before it is
        // mapped and returned.
        await CurrentUnitOfWork.SaveChangesAsync().ConfigureAwait(false);
        return ObjectMapper.Map<Tenant, TenantDto>(tenant);
    }
}
