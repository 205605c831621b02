// Stand-in for ABP's Volo.Abp.Caching: typed per-tenant caches over Microsoft's IDistributedCache.
using System.Text.Json;
using Microsoft.Extensions.Caching.Distributed;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Caching;

public interface IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
{
    Task<TCacheItem?> GetAsync(TCacheKey key);
    Task SetAsync(TCacheKey key, TCacheItem value, DistributedCacheEntryOptions? options = null);
}

public interface IDistributedCache<TCacheItem> : IDistributedCache<TCacheItem, string> where TCacheItem : class;

public class DistributedCache<TCacheItem, TCacheKey>(IDistributedCache cache, CurrentTenant currentTenant)
    : IDistributedCache<TCacheItem, TCacheKey> where TCacheItem : class
{
    private string Key(TCacheKey key) => $"{currentTenant.Id}:{typeof(TCacheItem).FullName}:{key}";

    public async Task<TCacheItem?> GetAsync(TCacheKey key)
    {
        var bytes = await cache.GetAsync(Key(key));
        return bytes == null ? null : JsonSerializer.Deserialize<TCacheItem>(bytes);
    }

    /// <summary>
    /// Without options, an entry here gets no expiry. ABP instead falls back to its global entry
    /// options, a 20-minute sliding expiration by default.
    /// </summary>
    public Task SetAsync(TCacheKey key, TCacheItem value, DistributedCacheEntryOptions? options = null) =>
        cache.SetAsync(Key(key), JsonSerializer.SerializeToUtf8Bytes(value), options ?? new());
}

public class DistributedCache<TCacheItem>(IDistributedCache cache, CurrentTenant currentTenant)
    : DistributedCache<TCacheItem, string>(cache, currentTenant), IDistributedCache<TCacheItem> where TCacheItem : class;
