/*
 * Exercises the game's network features against local HTTP servers on free loopback ports. A
 * WebStandInServer or a hand-written HttpListener answers, WebAddresses.PointAt or Play.Open's url
 * argument points the game at it, and Until pumps frames while background requests complete. Tests
 * cover the home footer's posts, refusal of a token that is not bearer, the network check, and the
 * phone-only social buttons.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

public class WebTests
{
    /// <summary>
    /// Port 0 lets the OS choose a free port, which is read and released so the server can bind it.
    /// </summary>
    private static string FreeUrl()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    private static WebStandInServer Server() { return new WebStandInServer(new Uri(FreeUrl()).Port); }

    /// <summary>Runs frames, letting the game's background requests finish, until done() or 10 s pass.</summary>
    private static void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        bool ok;
        // done() is checked before each frame, so a condition already true costs no frame; ok
        // keeps the last result, so the assertion fails only when 10 seconds ran out.
        while (!(ok = done()) && clock.ElapsedMilliseconds < 10000) { Play.Frames(1); Thread.Sleep(5); }
        Assert.True(ok);
    }

    [Fact]
    public void TheHomeFooterShowsTheLatestPostsOneAtATimeUnescaped()
    {
        using var server = Server();
        Play.Open("HomeScene", RuntimePlatform.WindowsPlayer, server.Url);
        Until(() => Play.Drawn("weekend fun run & bake sale"));
        Assert.False(Play.Drawn("early-career"));
        // 725 frames is taken as enough for the footer to move from the first post to the second,
        // which must then replace it.
        Play.Frames(725);
        Assert.True(Play.Drawn("early-career researchers > read the guidance"));
        Assert.False(Play.Drawn("fun run"));
    }

    [Fact]
    public void ATokenThatIsNotBearerLeavesNoPosts()
    {
        string url = FreeUrl();
        var asked = new ConcurrentQueue<string>();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // The background thread serves requests until GetContext throws once the listener is
        // disposed, and the catch ends it quietly.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var c = listener.GetContext();
                    asked.Enqueue(c.Request.Url.AbsolutePath);
                    // Every path but the token endpoint gets a posts array, so only the mac token
                    // type can stop the load; asked records each requested path.
                    c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath == "/oauth2/token"
                        ? "{\"token_type\":\"mac\",\"access_token\":\"t\"}" : "[{\"created_at\":\"now\",\"text\":\"a post\"}]"));
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        WebAddresses.PointAt(url);

        var posts = new Queue<string>();
        TweetLoader.LoadTweets(posts);
        Assert.Empty(posts);
        // Only the token endpoint was called: with a non-bearer token LoadTweets must not ask for
        // posts at all.
        Assert.Equal(new[] { "/oauth2/token" }, asked);
    }

    [Fact]
    public void TheNetworkCheckReadsTrueOnlyWhileTheHomePageAnswers()
    {
        var checker = new NetworkCheckerImpl();
        using (var server = Server())
        {
            WebAddresses.PointAt(server.Url);
            checker.CheckNetwork();
            Assert.True(checker.Connected);
        }
        // Once the server is disposed nothing answers at that address, so the same checker must
        // now report disconnected.
        checker.CheckNetwork();
        Assert.False(checker.Connected);
    }

    [Fact]
    public void OnAPhoneTheSocialButtonsFadeInThenShareAndFacebookGivesALifeUpToFive()
    {
        using var server = Server();
        Play.Open("HomeScene", RuntimePlatform.Android, server.Url);
        // The Facebook icon must reach full alpha before clicks are tried; each click is repeated
        // every frame until the expected output is printed.
        Until(() => Engine.Drawn.Any(i => i.Name == "HomeScene.Facebook" && i.Alpha >= 1));
        Until(() => { Play.Click("HomeScene.Twitter"); return Play.Printed("open: https://twitter.com/intent/tweet?text="); });
        Until(() => { Play.Click("HomeScene.Facebook"); return Play.Printed("Feed post: Memory Cure Trust"); });
        Assert.True(Play.Printed("FB init"));
        // One share raised lives to 4; two more clicks end at 5, so the reward stops at five.
        Assert.Equal(4, PlayerData.Instance.PlayerLives);
        Play.Click("HomeScene.Facebook");
        Play.Click("HomeScene.Facebook");
        Assert.Equal(5, PlayerData.Instance.PlayerLives);
    }

    [Fact]
    public void WithoutTheNetworkFacebookShowsNotConnected()
    {
        Play.Open("HomeScene", RuntimePlatform.Android);
        // Opened without a server url, a click must show the no-connection message and print no
        // feed post.
        Until(() => { Play.Click("HomeScene.Facebook"); return Play.Drawn("No internet connection available"); });
        Assert.False(Play.Printed("Feed post"));
    }
}
