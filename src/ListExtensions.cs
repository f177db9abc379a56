using System.Collections.Generic;

/// <summary>
/// Helpers on List.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// The last item of the list, or the default value (null for objects) when the list is empty.
    /// </summary>
    public static T GetLastItem<T>(this List<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }

        return list[list.Count - 1];
    }
}
