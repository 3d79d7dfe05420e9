// Stand-in for the ABP packages not served here: only the members this module calls; tenants are kept in memory.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Volo.Abp.Application.Services;
using Volo.Abp.AutoMapper;
using Volo.Abp.Data;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EventBus.Distributed;
using Volo.Abp.EventBus.Local;
using Volo.Abp.Modularity;
using Volo.Abp.TenantManagement;

namespace Volo.Abp.Application
{
    public class AbpDddApplicationModule : AbpModule
    {
        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            ApplicationService.ServiceProvider = context.ServiceProvider.GetRequiredService<IRootServiceProvider>();
        }
    }
}

namespace Volo.Abp.Application.Services
{
    public abstract class ApplicationService : ITransientDependency
    {
        /// <summary>
        /// One provider is shared by every instance and set when the application initializes. ABP
        /// instead resolves each service through its own property-injected lazy service provider.
        /// </summary>
        internal static IServiceProvider ServiceProvider;

        protected Type LocalizationResource { get; set; }

        protected Type ObjectMapperContext { get; set; }

        protected IMapper ObjectMapper => ServiceProvider.GetRequiredService<IMapper>();

        /// <summary>
        /// Returns the in-memory tenant store, whose SaveChangesAsync does nothing. In ABP this is
        /// the ambient unit of work, which is null outside a unit of work.
        /// </summary>
        protected InMemoryTenantRepository CurrentUnitOfWork => ServiceProvider.GetRequiredService<InMemoryTenantRepository>();
    }
}

namespace Volo.Abp.AutoMapper
{
    public class AbpAutoMapperOptions
    {
        public Dictionary<Assembly, bool> Maps { get; } = new();

        public void AddMaps<TModule>(bool validate = false)
        {
            Maps[typeof(TModule).Assembly] = validate;
        }
    }

    public static class AbpAutoMapperServiceCollectionExtensions
    {
        public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
        {
            services.TryAddSingleton<IMapper>(provider =>
            {
                var options = provider.GetRequiredService<IOptions<AbpAutoMapperOptions>>().Value;
                var configuration = new MapperConfiguration(cfg => cfg.AddMaps(options.Maps.Keys));
                // The whole configuration is validated if any assembly asked for validation. ABP
                // validates only the profiles from assemblies added with validate set.
                if (options.Maps.ContainsValue(true))
                {
                    configuration.AssertConfigurationIsValid();
                }

                return configuration.CreateMapper();
            });
            return services;
        }
    }

    public class AbpAutoMapperModule : AbpModule
    {
        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            context.ServiceProvider.GetRequiredService<IMapper>();
        }
    }
}

namespace Volo.Abp.Data
{
    public interface IDataSeeder
    {
    }
}

namespace Volo.Abp.EventBus.Distributed
{
    public interface IDistributedEventBus
    {
    }
}

namespace Volo.Abp.EventBus.Local
{
    public interface ILocalEventBus
    {
    }
}

namespace Volo.Abp.ObjectExtending
{
    public static class ExtensibleObjectMapper
    {
        public static void MapExtraPropertiesTo(this TenantCreateDto source, Tenant destination)
        {
            foreach (var property in source.ExtraProperties)
            {
                destination.ExtraProperties[property.Key] = property.Value;
            }
        }
    }
}

namespace Volo.Abp.Domain.Repositories
{
    public class InMemoryTenantRepository : ITenantRepository, ISingletonDependency
    {
        public List<Tenant> Tenants { get; } = new();

        public Task InsertAsync(Tenant tenant)
        {
            Tenants.Add(tenant);
            return Task.CompletedTask;
        }

        public Task SaveChangesAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Volo.Abp.TenantManagement
{
    public class Tenant
    {
        public Tenant(string name)
        {
            Id = Guid.NewGuid();
            Name = Check.NotNullOrWhiteSpace(name, nameof(name));
        }

        public Guid Id { get; }

        public string Name { get; }

        public Dictionary<string, object> ExtraProperties { get; } = new();

        public Dictionary<string, string> ConnectionStrings { get; } = new();

        public void SetDefaultConnectionString(string connectionString)
        {
            SetConnectionString("Default", connectionString);
        }

        public void SetConnectionString(string name, string connectionString)
        {
            ConnectionStrings[name] = connectionString;
        }
    }

    public class TenantDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class TenantCreateDto
    {
        public string Name { get; set; }

        public Dictionary<string, object> ExtraProperties { get; set; } = new();
    }

    public interface ITenantRepository
    {
        Task InsertAsync(Tenant tenant);
    }

    public interface ITenantManager
    {
        Task<Tenant> CreateAsync(string name);
    }

    public interface ITenantAppService
    {
        Task<TenantDto> CreateAsync(TenantCreateDto input);
    }

    [ExposeServices(typeof(ITenantManager), typeof(IDataSeeder), typeof(IDistributedEventBus), typeof(ILocalEventBus))]
    public class TenantManager : ITenantManager, IDataSeeder, IDistributedEventBus, ILocalEventBus, ISingletonDependency
    {
        public Task<Tenant> CreateAsync(string name)
        {
            // Skips the duplicate-name check that ABP's TenantManager performs, so repeated names
            // are accepted.
            return Task.FromResult(new Tenant(name));
        }
    }

    public abstract class TenantAppService : ApplicationService, ITenantAppService
    {
        protected TenantAppService(ITenantRepository tenantRepository, ITenantManager tenantManager, IDataSeeder dataSeeder,
            IDistributedEventBus distributedEventBus, ILocalEventBus localEventBus)
        {
            // Only the manager is kept and CreateAsync is abstract. ABP's TenantAppService is
            // concrete and creates tenants itself.
            TenantManager = tenantManager;
        }

        protected ITenantManager TenantManager { get; }

        public abstract Task<TenantDto> CreateAsync(TenantCreateDto input);
    }

    public class AbpTenantManagementApplicationProfile : Profile
    {
        public AbpTenantManagementApplicationProfile()
        {
            CreateMap<Tenant, TenantDto>();
        }
    }

    [DependsOn(typeof(AbpAutoMapperModule))]
    public class AbpTenantManagementApplicationModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddAutoMapperObjectMapper<AbpTenantManagementApplicationModule>();
            Configure<AbpAutoMapperOptions>(options => options.AddMaps<AbpTenantManagementApplicationModule>(validate: true));
        }
    }
}
