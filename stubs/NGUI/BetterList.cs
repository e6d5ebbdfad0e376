// Stand-in for NGUI's BetterList<T> (a list exposing its buffer and size).
using System;

public class BetterList<T>
{
    public T[] buffer;
    public int size = 0;

    public T this[int i] { get { return buffer[i]; } }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            Array.Resize(ref buffer, buffer == null ? 32 : Math.Max(buffer.Length << 1, 32));
        }
        buffer[size++] = item;
    }
}
