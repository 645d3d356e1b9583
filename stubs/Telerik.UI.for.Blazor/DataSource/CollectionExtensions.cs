// Stand-in for Telerik UI for Blazor: the collection and string helpers the library calls.

namespace Telerik.DataSource.Extensions;

public static class CollectionExtensions
{
    public static void Each<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
        {
            action(item);
        }
    }

    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }

    public static bool HasValue(this string? value) => !string.IsNullOrEmpty(value);
}
