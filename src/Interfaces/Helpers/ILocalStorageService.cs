/*
 * Declares two interfaces with the same string get and set methods keyed by name: one backed by
 * sessionStorage and one by localStorage.
 */
namespace Application.Interfaces.Helpers
{
    public interface IMySessionStorageService
    {
        public Task<string> GetItemAsync(string key);

        public Task SetItemAsync(string key, string value);
    }

    public interface ILocalStorageService
    {
        public Task<string> GetItemAsync(string key);

        public Task SetItemAsync(string key, string value);
    }
}
