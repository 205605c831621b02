// Stand-in for ABP's Volo.Abp.Ddd.Application module: registers application services and caches.
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Application.Services;
using Volo.Abp.Caching;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.Application;

public class AbpDddApplicationModule : AbpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context) =>
        context.Services.AddConventionalRegistrar(new ApplicationServiceRegistrar());

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddDistributedMemoryCache();
        context.Services.AddSingleton(typeof(IDistributedCache<>), typeof(DistributedCache<>));
        context.Services.AddSingleton(typeof(IDistributedCache<,>), typeof(DistributedCache<,>));
    }

    private class ApplicationServiceRegistrar : ConventionalRegistrarBase
    {
        public override void AddType(IServiceCollection services, Type type)
        {
            if (!type.IsSubclassOf(typeof(ApplicationService)))
            {
                return;
            }
            foreach (var serviceType in GetExposedServiceTypes(type))
            {
                services.AddTransient(serviceType, provider =>
                {
                    var service = (ApplicationService)ActivatorUtilities.CreateInstance(provider, type);
                    // ABP's own base gets its services by property injection, not this assignment.
                    service.ServiceProvider = provider;
                    return service;
                });
            }
        }
    }
}
