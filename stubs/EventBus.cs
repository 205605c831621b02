// Stand-in for ABP's Volo.Abp.EventBus: hands events to this process's handlers, no message broker.
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.EventBus.Distributed;

public interface IDistributedEventHandler<in TEvent>
{
    Task HandleEventAsync(TEvent eventData);
}

public interface IDistributedEventBus
{
    Task PublishAsync<TEvent>(TEvent eventData) where TEvent : class;
}

public class LocalDistributedEventBus(IServiceProvider serviceProvider) : IDistributedEventBus, ISingletonDependency
{
    public async Task PublishAsync<TEvent>(TEvent eventData) where TEvent : class
    {
        foreach (var handler in serviceProvider.GetServices<IDistributedEventHandler<TEvent>>())
        {
            // A throwing handler stops this loop; ABP runs every handler and rethrows afterwards.
            await handler.HandleEventAsync(eventData);
        }
    }
}
