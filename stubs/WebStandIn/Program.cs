// Runs the web stand-in on the loopback port given as the first argument until the process is killed.
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        using (var server = new WebStandInServer(int.Parse(args[0])))
        {
            Console.WriteLine("listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
