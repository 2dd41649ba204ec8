/*
 * Maps object keys to values with a list of pairs searched in order by Equals, so each lookup
 * grows with the entry count.
 */
using System;
using System.Collections;

class RefHashArray
{
    ArrayList entries = new ArrayList();

    KeyValue Find(System.Object key)
    {
        foreach(KeyValue kv in entries)
            if(kv.key.Equals(key))
                return kv;
        return null;
    }

    /// <summary>
    /// Returns null both for a missing key and for a key stored with a null value.
    /// </summary>
    public System.Object Get(System.Object key)
    {
        KeyValue ret = Find(key);
        if(ret != null)
            return ret.value;
        return null;
    }

    public void Set(System.Object key, System.Object value)
    {
        KeyValue ret = Find(key);
        if(ret != null)
            ret.value = value;
        else
            entries.Add(new KeyValue(key,value));
    }

    class KeyValue
    {
        public System.Object key, value;
        public KeyValue(System.Object k, System.Object v)
        {
            key = k;
            value = v;
        }
    }
}
