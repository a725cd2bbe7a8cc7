/*
 * Shuffles any IList in place (Fisher–Yates). It walks n down from Count-1 and swaps each slot
 * with a random index from 0 to n, drawn from the calling thread's Random.
 */
using System.Collections.Generic;

static class MyExtensions
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = ThreadSafeRandom.ThisThreadsRandom.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
