using System;

namespace com.torvinex.common
{
    /// <summary>
    /// Counts held lock tokens.
    /// Calls onRetained when the first token is retained
    /// and onFullyReleased when the last held token is released.
    /// </summary>
    public class SALocker
    {
        private Action onRetained;
        private Action onFullyReleased;
        private int heldCount;

        public SALocker()
        {
        }

        public SALocker(Action onRetained, Action onFullyReleased)
        {
            this.onRetained = onRetained;
            this.onFullyReleased = onFullyReleased;
        }

        public bool Unlocked
        {
            get { return heldCount == 0; }
        }

        public LockToken Retain()
        {
            return Retain(new LockToken());
        }

        protected LockToken Retain(LockToken token)
        {
            token.locker = this;
            heldCount++;
            if (heldCount == 1 && onRetained != null)
            {
                onRetained();
            }
            return token;
        }

        private void Release()
        {
            heldCount--;
            if (heldCount == 0 && onFullyReleased != null)
            {
                onFullyReleased();
            }
        }

        public class LockToken
        {
            internal SALocker locker;

            /// <summary>
            /// Releases this token; releasing it again does nothing.
            /// </summary>
            public void Release()
            {
                if (locker != null)
                {
                    SALocker releasedFrom = locker;
                    locker = null;
                    releasedFrom.Release();
                }
            }
        }
    }
}
