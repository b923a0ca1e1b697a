using System;
using System.Collections.Generic;

namespace com.torvinex.common
{
    /// <summary>
    /// Locker that hands out tokens of type T and remembers every token it has handed out,
    /// so that their owner can still be told (e.g. faded out) after they were released.
    /// </summary>
    public class SALocker<T> : SALocker where T : SALocker.LockToken, new()
    {
        private List<T> tokens = new List<T>();

        public new T Retain()
        {
            T token = new T();
            Retain(token);
            tokens.Add(token);
            return token;
        }

        public void ReleaseAll()
        {
            tokens.ForEach(token => token.Release());
        }

        public void ForEachLockToken(Action<T> action)
        {
            Array.ForEach(tokens.ToArray(), action);
        }
    }
}
