using System.Collections.Generic;

namespace CoreFramework
{
    public static class List
    {
        /// <summary>
        /// Count different elements of the source at random (all of them when it holds fewer),
        /// in random order. The source is left as it is.
        /// </summary>
        public static List<T> GetDistinctRandoms<T>(List<T> source, int count)
        {
            List<T> items = new List<T>(source);
            int picked = System.Math.Min(count, items.Count);

            for (int i = 0; i < picked; ++i)
            {
                int other = UnityEngine.Random.Range(i, items.Count);
                T item = items[i];
                items[i] = items[other];
                items[other] = item;
            }

            return items.GetRange(0, picked);
        }
    }
}
