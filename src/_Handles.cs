/*
 * Holds the id of the pressed control in hot and lazily creates one cached state object per
 * integer key.
 */
using System;

public class _Handles
{
	public static int hot;
    static RefHashArray cache = new RefHashArray();

    public static System.Object GetState(Type t, int key)
    {
        System.Object o = cache.Get(key);
        if(o == null)
        {
            o = Activator.CreateInstance(t);
            cache.Set(key, o);
        }
        return o;
    }
}
