/*
 * Tests SALocker counting: its callbacks fire only on the first retain and the last release, and a
 * token released twice counts once. For SALocker<T>, ReleaseAll unlocks whatever is still held.
 * ForEachLockToken still visits tokens already released, in retain order, because the token list
 * is never pruned.
 */
using System.Collections.Generic;
using com.torvinex.common;
using Xunit;

namespace com.torvinex.unityui.Tests
{
    public class SALockerTests
    {
        [Fact]
        public void CallbacksRunOnFirstRetainAndLastRelease()
        {
            var calls = new List<string>();
            SALocker locker = new SALocker(() => calls.Add("retained"), () => calls.Add("released"));
            SALocker.LockToken first = locker.Retain();
            SALocker.LockToken second = locker.Retain();
            first.Release();
            // A no-op, because the first Release cleared the token's locker; counting it would
            // reach zero and fire "released" early.
            first.Release();
            Assert.False(locker.Unlocked);
            Assert.Equal(new[] { "retained" }, calls);
            second.Release();
            Assert.True(locker.Unlocked);
            Assert.Equal(new[] { "retained", "released" }, calls);
        }

        [Fact]
        public void ReleaseAllUnlocksAndTokensStayVisited()
        {
            var locker = new SALocker<SAUITransitionLock>();
            SAUITransitionLock first = locker.Retain();
            SAUITransitionLock second = locker.Retain();
            // ReleaseAll calls Release on first again, which does nothing, so the count goes 2, 1,
            // 0 and never below zero.
            first.Release();
            locker.ReleaseAll();
            Assert.True(locker.Unlocked);
            var visited = new List<SAUITransitionLock>();
            locker.ForEachLockToken(visited.Add);
            Assert.Equal(new[] { first, second }, visited);
        }
    }
}
