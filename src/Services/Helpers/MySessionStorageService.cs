/*
 * Reads and writes string values in the browser's sessionStorage through the injected JavaScript
 * runtime. It works like LocalStorageService, but the stored data lasts only for the tab's
 * session.
 */
using Application.Interfaces.Helpers;
using Microsoft.JSInterop;

namespace Application.Services.Helpers
{
    public class MySessionStorageService : IMySessionStorageService
    {
        private IJSRuntime _jsRuntime;

        public MySessionStorageService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async Task<string> GetItemAsync(string key)
        {
            // Resolves to null when the key is not stored in sessionStorage.
            return await _jsRuntime.InvokeAsync<string>("sessionStorage.getItem", key);
        }

        public async Task SetItemAsync(string key, string value)
        {
            await _jsRuntime.InvokeVoidAsync("sessionStorage.setItem", key, value);
        }
    }
}
