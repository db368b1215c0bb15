/*
 * Holds local storage as a dictionary of JSON strings. Typed writes serialize with
 * System.Text.Json and typed reads deserialize. The string methods read and write the raw text, so
 * tests can inspect Items directly, as the booking tests do for SearchData.
 */
using Blazored.LocalStorage;
using System.Text.Json;

namespace Galvelin.Client.Tests;

/// <summary>
/// Local storage kept in memory, as JSON, for pages rendered without a browser.
/// </summary>
public class MemoryLocalStorage : ILocalStorageService
{
    /// <summary>
    /// Items is public so tests can check or remove keys without going through the async interface.
    /// </summary>
    public readonly Dictionary<string, string> Items = new();

    /// <summary>
    /// Change events are never raised, and any handlers added are discarded.
    /// </summary>
    public event EventHandler<ChangingEventArgs> Changing { add { } remove { } }
    public event EventHandler<ChangedEventArgs> Changed { add { } remove { } }

    public ValueTask ClearAsync(CancellationToken cancellationToken = default) { Items.Clear(); return default; }
    public ValueTask<bool> ContainKeyAsync(string key, CancellationToken cancellationToken = default) => new(Items.ContainsKey(key));
    public ValueTask<string> GetItemAsStringAsync(string key, CancellationToken cancellationToken = default) => new(Items.GetValueOrDefault(key));
    public ValueTask<T> GetItemAsync<T>(string key, CancellationToken cancellationToken = default) =>
        new(Items.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : default);
    /// <summary>
    /// Keys come in the dictionary's enumeration order, and an index out of range throws.
    /// </summary>
    public ValueTask<string> KeyAsync(int index, CancellationToken cancellationToken = default) => new(Items.Keys.ElementAt(index));
    public ValueTask<IEnumerable<string>> KeysAsync(CancellationToken cancellationToken = default) => new(Items.Keys.ToList());
    public ValueTask<int> LengthAsync(CancellationToken cancellationToken = default) => new(Items.Count);
    public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default) { Items.Remove(key); return default; }
    public ValueTask RemoveItemsAsync(IEnumerable<string> keys, CancellationToken cancellationToken = default) { foreach (var key in keys) Items.Remove(key); return default; }
    /// <summary>
    /// The string is stored as given, unlike in SetItemAsync, so a later GetItemAsync on that key
    /// needs it to be valid JSON.
    /// </summary>
    public ValueTask SetItemAsStringAsync(string key, string data, CancellationToken cancellationToken = default) { Items[key] = data; return default; }
    public ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default) { Items[key] = JsonSerializer.Serialize(data); return default; }
}
