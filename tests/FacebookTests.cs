using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Facebook.Unity;
using Servers;
using UnityEngine;
using Xunit;

public class FacebookTests : GameTest
{
    StandInServer server;

    /// <summary>
    /// With "salt" the fallbackToken upload is expected to be accepted; with "pepper" the fallback
    /// step is expected to report an error and no fallbackToken upload is made.
    /// </summary>
    void Serve(string aCondiment, params string[] aPageTokens)
    {
        server = new StandInServer(aPageTokens, "fallbackToken", aCondiment);
        server.Redirect();
    }

    public override void Dispose()
    {
        server?.Dispose();
        Environment.SetEnvironmentVariable("GAME_WEB_REDIRECT", null);
        base.Dispose();
    }

    void PhotoAndSignIn()
    {
        EnterGame("Elephant");
        // The scripted sign-in answers as user 42, Ann, whose ID the upload later tags and whose
        // ID the fallback helper receives.
        Run("target found", "frames 5", "click CameraButton", "frames 30", "click PreviewShareButton", "login accept 42 Ann ann@example.org", "frames 60");
    }

    [Fact]
    public void TheUploadTriesTheStoredTokensInTurn()
    {
        Serve("salt", "tokenB");
        PhotoAndSignIn();
        Assert.True(Panel("SupportSharePanel").activeSelf);
        Assert.Equal("42", XFacebook.userDetails.userID);
        Assert.Equal("Ann", XFacebook.userDetails.name);
        Assert.Equal(32, XFacebook.userDetails.profileImage.texture.width);

        Run("click SupportShareUploadButton", "frames 10");
        // tokenA was not given to Serve, so the server refuses it and the game moves on to tokenB,
        // which it accepts.
        Assert.Equal(new[] { "tokenA", "tokenB" }, server.uploads.Select(u => u.fields["access_token"]));
        Assert.Equal(new[] { false, true }, server.uploads.Select(u => u.accepted));
        Assert.True(Logged("Dialog was PhotoSupportShareDone"));
        Assert.False(Panel("WaitingPanel").activeSelf);

        StandInServer.Upload upload = server.uploads[1];
        Assert.Equal("555", upload.albumID);
        // The upload carries the animal name with hashtags, a tag for the signed-in user, a fixed
        // place and more than 100 image bytes, and it lands in album 555.
        Assert.Equal("Elephant #Partner #SaveWildlife #Elephant", upload.fields["message"]);
        Assert.Equal("[{\"tag_uid\":\"42\"}]", upload.fields["tags"]);
        Assert.Equal("1234567890", upload.fields["place"]);
        Assert.True(upload.imageBytes > 100);
        Assert.Contains(FB.loggedEvents, e => e.name == "ClickSupportUs");
    }

    [Fact]
    public void OnceAllTokensAreRefusedTheHelpersTokenUploads()
    {
        Serve("salt");
        PhotoAndSignIn();
        Run("click SupportShareUploadButton", "frames 10");
        // With no token accepted, three stored tokens are refused before a fourth upload uses the
        // helper's fallbackToken; the helper is asked once, with user ID 42.
        Assert.Equal(4, server.uploads.Count);
        Assert.Equal("fallbackToken", server.uploads[3].fields["access_token"]);
        Assert.True(server.uploads[3].accepted);
        Assert.Equal("42", server.helperRequests.Single()["userID"]);
        Assert.True(Logged("Dialog was PhotoSupportShareDone"));
    }

    [Fact]
    public void ARefusedFallbackEndsInTheCustomDialog()
    {
        Serve("pepper");
        PhotoAndSignIn();
        Run("click SupportShareUploadButton", "frames 10");
        // Only the three stored-token uploads happen, because the refused fallback leaves
        // fallbackResult.error set.
        Assert.Equal(3, server.uploads.Count);
        Assert.True(XFacebook.fallbackResult.error);
        Assert.True(Logged("Dialog was Custom"));
        Assert.False(Logged("Dialog was PhotoSupportShareDone"));
    }

    [Fact]
    public void AnUploadRefusedForAnotherReasonEndsInTheCustomDialog()
    {
        PhotoAndSignIn();
        // Binding port 0 picks a free port; the probe is then stopped so HttpListener can take
        // that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using (var busy = new HttpListener())
        {
            busy.Prefixes.Add(url + "/");
            busy.Start();
            // Only the first request is answered, with status 500 and an error body of code 2,
            // which is not a token refusal; Run stays inside the using block so the listener lives
            // through the upload.
            busy.GetContextAsync().ContinueWith(c =>
            {
                c.Result.Request.InputStream.CopyTo(Stream.Null);
                c.Result.Response.StatusCode = 500;
                byte[] body = Encoding.UTF8.GetBytes("{\"error\":{\"message\":\"Service temporarily unavailable\",\"code\":2}}");
                c.Result.Response.OutputStream.Write(body, 0, body.Length);
                c.Result.Response.Close();
            });
            Environment.SetEnvironmentVariable("GAME_WEB_REDIRECT", url);
            Run("click SupportShareUploadButton", "frames 10");
        }
        Assert.True(Logged("Dialog was Custom"));
        Assert.False(Panel("WaitingPanel").activeSelf);
    }

    [Fact]
    public void CancelAndErrorShowTheirDialogs()
    {
        EnterGame("Elephant");
        Run("target found", "frames 5", "click CameraButton", "frames 30", "click PreviewShareButton", "login cancel", "frames 30");
        Assert.True(Logged("Dialog was FacebookLoginCancelled"));
        Assert.False(Panel("WaitingPanel").activeSelf);
        // nextLogin is cleared before the second share, whose sign-in is then answered by the
        // later "login error" step.
        FB.nextLogin = null;
        Run("click PreviewShareButton", "frames 30", "login error", "frames 2");
        Assert.True(Logged("Dialog was FacebookLoginError"));
        Assert.False(FB.IsLoggedIn);
    }

    [Fact]
    public void ASessionSignedInAtStartIsTakenSilently()
    {
        // The Restart callback runs before the game starts, so the session is already open; it is
        // taken within 5 frames without showing SupportSharePanel and without instaLogin.
        Restart(() => FB.SignedInAtStart("7", "Bo", "bo@example.org"));
        Run("frames 5");
        Assert.True(XFacebook.loggedIn);
        Assert.Equal("Bo", XFacebook.userDetails.name);
        Assert.False(Panel("SupportSharePanel").activeSelf);
        Assert.False(XFacebook.instaLogin);

        XFacebook.ShareURL();
        Assert.Single(FB.sharedLinks);
    }

    [Fact]
    public void EveryAppEventReachesTheSdkAndTheFallbackTokenTurnsBack()
    {
        foreach (XFacebook.AppEvents e in Enum.GetValues(typeof(XFacebook.AppEvents)))
        {
            // Purchase needs a product and is logged separately below; the expected list holds one
            // more AppOpened than the loop sends.
            if (e != XFacebook.AppEvents.Purchase) XFacebook.LogAppEvent(e);
        }
        Assert.Equal(new[] { "AppOpened", "AppOpened", "AnimalInstantiated", "TookPhoto", "ClickLearnMore", "ClickSupportUs", "Bounce" }, FB.loggedEvents.Select(e => e.name));
        XFacebook.LogAppEvent(XFacebook.AppEvents.Purchase, new VoxelBusters.NativePlugins.BillingProduct("com.game.gold", false));
        Assert.Equal("com.game.gold", FB.loggedPurchases.Single().parameters["productID"]);

        var result = new XFacebook.FallbackTokenResult { accessToken = "321cba" };
        // Reversing turns "321cba" into "abc123"; an empty token stays empty.
        result.ReverseAccessToken();
        Assert.Equal("abc123", result.accessToken);
        result.accessToken = "";
        result.ReverseAccessToken();
        Assert.Equal("", result.accessToken);
    }

    [Fact]
    public void ThePageDomainAndTheAllowedGeoLocationAreRead()
    {
        Serve("salt");
        Restart(() =>
        {
            Application.absoluteURL = "https://games.example.org/animals/index.html";
            System.IO.File.WriteAllText(System.IO.Path.Combine(dataPath, "UserData.json"), "{\"allowGeoLocation\":true}");
        });
        Application.absoluteURL = "";
        Run("frames 3");
        Assert.Equal("games.example.org", HTMLHelper.domain);
        Assert.Equal("127.0.0.1", User.geoLocation.ip);
    }
}
