using System;

namespace com.torvinex.common
{
    public static class ArrayUtils
    {
        /// <summary>
        /// Index of value in array, -1 when it is not there or there is no array.
        /// </summary>
        public static int IndexOf<T>(T[] array, T value)
        {
            return array != null ? Array.IndexOf(array, value) : -1;
        }
    }
}
