// Stand-in for ABP's Volo.Abp.Ddd.Application: the application service base.
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Application.Services;

public abstract class ApplicationService
{
    public IServiceProvider ServiceProvider { get; set; } = null!;
    public Type? LocalizationResource { get; set; }
    public Type? ObjectMapperContext { get; set; }
    /// <summary>
    /// Gives AutoMapper's IMapper, where ABP's base exposes IObjectMapper.
    /// </summary>
    protected IMapper ObjectMapper => ServiceProvider.GetRequiredKeyedService<IMapper>(ObjectMapperContext);
    protected ILogger Logger => ServiceProvider.GetRequiredService<ILoggerFactory>().CreateLogger(GetType());
    protected CurrentTenant CurrentTenant => ServiceProvider.GetRequiredService<CurrentTenant>();
}
