/*
 * Adds the given items to the end of a list in one call.
 */
using System.Collections.Generic;

public static class XList {
  public static void AddMany<T>(this List<T> list, params T[] items) {
    list.AddRange(items);
  }
}
