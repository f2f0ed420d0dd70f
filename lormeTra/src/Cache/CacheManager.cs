/*
 * Keeps objects in memory under string keys in one process-wide instance. A read completes at
 * once, and an absent key or an entry of another type both come back as null.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Cache
{
    public class CacheManager
    {
        public static readonly CacheManager instances = new CacheManager();

        private readonly ConcurrentDictionary<string, object> cachedObjects = new ConcurrentDictionary<string, object>();

        public Task<T> objectFromCacheAsync<T>(string key) where T : class
        {
            object obj;
            return Task.FromResult(cachedObjects.TryGetValue(key, out obj) ? obj as T : null);
        }

        public Model.CachingResult<T> doCacheObject<T>(T obj, string key)
        {
            // A later call with the same key replaces the earlier entry.
            cachedObjects[key] = obj;
            return new Model.CachingResult<T> { isCached = true };
        }
    }
}

namespace Cache.Model
{
    public class CachingResult<T>
    {
        public bool isCached { get; set; }
    }
}
