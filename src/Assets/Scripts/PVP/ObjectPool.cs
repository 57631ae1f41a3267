/*
 * Reuses objects of T: Get pops a freed one or creates a new one, and Free pushes one back, both
 * under a lock on the stack. Objects come back exactly as they were left.
 */
using System.Collections.Generic;

public class ObjectPool<T> where T : new()
{
    private Stack<T> freelist = new Stack<T>();

    public T Get()
    {
        lock (freelist)
        {
            return freelist.Count > 0 ? freelist.Pop() : new T();
        }
    }

    public void Free(T obj)
    {
        lock (freelist)
        {
            freelist.Push(obj);
        }
    }
}
