// Stand-in for the browser's JavaScript runtime: serves localStorage and sessionStorage getItem/setItem
// from two dictionaries, as the browser does for one tab.
using Microsoft.JSInterop;

namespace Stubs.Host
{
    public class BrowserStorageJSRuntime : IJSRuntime
    {
        public Dictionary<string, string> LocalStorage { get; } = new();
        public Dictionary<string, string> SessionStorage { get; } = new();

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args)
        {
            var parts = identifier.Split('.');
            var storage = parts[0] switch
            {
                "localStorage" => LocalStorage,
                "sessionStorage" => SessionStorage,
                _ => throw new JSException($"Could not find '{identifier}'.")
            };
            var key = (string)args[0];
            switch (parts[1])
            {
                case "getItem":
                    // A missing key gives null, as getItem does.
                    return ValueTask.FromResult(storage.TryGetValue(key, out var value) ? (TValue)(object)value : default);
                case "setItem":
                    storage[key] = (string)args[1];
                    return ValueTask.FromResult<TValue>(default);
                default:
                    throw new JSException($"Could not find '{identifier}'.");
            }
        }

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
        {
            return InvokeAsync<TValue>(identifier, args);
        }
    }
}
