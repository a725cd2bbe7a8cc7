/*
 * Gives each thread its own Random, created on first use, with the seed taken from the tick count
 * and the thread id.
 */
using System;
using System.Threading;

public static class ThreadSafeRandom
{
    /// <summary>
    /// ThreadStatic gives every thread its own Local, starting out null on each thread.
    /// </summary>
    [ThreadStatic]
    private static Random Local;

    public static Random ThisThreadsRandom
    {
        get { return Local ?? (Local = new Random(Environment.TickCount * 31 + Thread.CurrentThread.ManagedThreadId)); }
    }
}
