/*
 * Declares a cache that holds one reference-type state object of type TState. It offers reads and
 * writes keyed by AppProperty, a save and restore of the whole state, and a separate save to
 * secure storage.
 */
using Renvetor.ElneLia.Mobile.Core.Enums;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;

namespace Renvetor.ElneLia.Mobile.Core.Interfaces
{
    public interface IAppCacheService<TState> where TState : class
    {
        Task SaveToSecureStorage();

        /// <summary>
        /// Returns a string whatever type was written through Save&lt;T&gt;, so callers must
        /// convert the value themselves.
        /// </summary>
        Task<string> GetValue(AppProperty key);

        Task<bool> Restore();

        Task Save();

        Task Save<T>(AppProperty key, T value) where T : class;

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        TState State { get; }
    }
}
