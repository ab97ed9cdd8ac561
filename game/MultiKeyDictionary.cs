/*
 * A dictionary of inner dictionaries addressed by two keys. Its indexer creates and stores an
 * empty inner dictionary for an unknown first key, so map[a][b] = v works without setup, but a
 * plain read also adds an entry. ContainsKey(a, b) checks both levels without adding anything.
 */
using System.Collections.Generic;

/// <summary>
/// 可多个键的Dictionary
/// </summary>
/// <typeparam name="T1">第一键的类型</typeparam>
/// <typeparam name="T2">第二键的类型</typeparam>
/// <typeparam name="T3">值的类型</typeparam>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    //重写索引器
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!this.ContainsKey(key))
                this.Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> tmp;
            this.TryGetValue(key, out tmp);
            return tmp;
        }
    }

    /// <summary>
    /// 判断是否包含指定的双键
    /// </summary>
    /// <param name="key1">第一个键</param>
    /// <param name="key2">第二个键</param>
    /// <returns></returns>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> tmpDic;
        this.TryGetValue(key1, out tmpDic);

        if (tmpDic == null)
            return false;

        return tmpDic.ContainsKey(key2);
    }
}
