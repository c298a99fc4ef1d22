using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 排序列表: keeps its items in the comparer's order as they are added; equal items keep the order
/// they came in.
/// </summary>
public class SortList<T> : IEnumerable<T>
{
    private readonly List<T> m_list = new List<T>();
    private readonly IComparer<T> m_comparer;

    public SortList(IComparer<T> comparer)
    {
        m_comparer = comparer;
    }

    public void Add(T item)
    {
        int i = m_list.Count;
        while (i > 0 && m_comparer.Compare(m_list[i - 1], item) > 0)
            i--;
        m_list.Insert(i, item);
    }

    public T[] ToArray()
    {
        return m_list.ToArray();
    }

    public IEnumerator<T> GetEnumerator()
    {
        return m_list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return m_list.GetEnumerator();
    }
}
