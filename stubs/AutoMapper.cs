// Stand-in for ABP's Volo.Abp.AutoMapper: one AutoMapper configuration from the added assemblies.
using System.Reflection;
using AutoMapper;
using AutoMapper.Internal;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.Modularity;

namespace Volo.Abp.AutoMapper;

public class AbpAutoMapperOptions
{
    public Dictionary<Assembly, bool> Maps { get; } = [];

    public void AddMaps<TModule>(bool validate) => Maps[typeof(TModule).Assembly] = validate;
}

public class AbpAutoMapperModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context) =>
        context.Services.AddSingleton(provider =>
        {
            var maps = provider.GetRequiredService<IOptions<AbpAutoMapperOptions>>().Value.Maps;
            IGlobalConfiguration configuration = new MapperConfiguration(c => c.AddMaps(maps.Keys));
            foreach (var profile in maps.Where(x => x.Value).SelectMany(x => x.Key.GetTypes()).Where(x => x.IsSubclassOf(typeof(Profile))))
            {
                configuration.AssertConfigurationIsValid(profile.FullName!);
            }
            return configuration.CreateMapper();
        });

    public override void OnApplicationInitialization(ApplicationInitializationContext context) =>
        context.ServiceProvider.GetRequiredService<IMapper>();
}

public static class AbpAutoMapperServiceCollectionExtensions
{
    public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services) =>
        services.AddKeyedSingleton(typeof(TContext), (provider, _) => provider.GetRequiredService<IMapper>());
}
