/*
 * Reads and writes string values in the browser's localStorage by calling its getItem and setItem
 * functions through the JavaScript runtime passed to the constructor.
 */
using Application.Interfaces.Helpers;
using Microsoft.JSInterop;

namespace Application.Helpers
{
    public class LocalStorageService : ILocalStorageService
    {

        private IJSRuntime _jsRuntime;

        public LocalStorageService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async Task<string> GetItemAsync(string key)
        {
            // Resolves to null when the key is not stored, because getItem returns null.
            return await _jsRuntime.InvokeAsync<string>("localStorage.getItem", key);
        }

        public async Task SetItemAsync(string key, string value)
        {
            await _jsRuntime.InvokeVoidAsync("localStorage.setItem", key, value);
        }
    }
}
