/*
 * Tests that drive the game with HostScript scripts of waits, taps and "screen" dumps against a
 * fresh data directory, then check the text those runs print. The first test runs twice on the
 * same directory, so whatever the first run stores is what the second run starts from. The last
 * two tests call GameServer.Stop and put their own listener on port 8110, one that answers every
 * request with HTTP 500 and one that accepts connections but never replies. Each test deletes its
 * data directory in finally, even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

// The boot scene's dialogs, reached from the title and the first start's terms dialog.
public class BootDialogTests
{
    /// <summary>
    /// The second run has no agreement tap because the first run already agreed. BGM must come back
    /// in its OffGroup while SE stays in its OnGroup. The trailing "\n" keeps a longer path that
    /// starts the same way from matching.
    /// </summary>
    [Fact]
    public void TheTitlesSettingsAreKeptToTheNextStart()
    {
        string data = HostScript.NewDataDir();
        try
        {
            HostScript.Run(data, "wait 3", "tap BootController/DialogAgreement/AgreeButton", "wait 5", "tap BootController/title/Config", "wait 2",
                "tap BootController/DialogConfig/TopGroupUS/BGMButton", "wait 1", "quit");
            string output = HostScript.Run(data, "wait 3", "tap BootController/title/Config", "wait 2", "screen", "quit");
            Assert.Contains("BootController/DialogConfig/TopGroupUS/BGMButton/OffGroup\n", output);
            Assert.Contains("BootController/DialogConfig/TopGroupUS/SEButton/OnGroup\n", output);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void TheTermsButtonOpensTheTermsPageOnTheServer()
    {
        string data = HostScript.NewDataDir();
        // Console.Out is swapped for a StringWriter so the WebViewObject.LoadURL line can be read
        // back, and the finally block puts it back so later tests print to the real console.
        var console = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(console);
        try
        {
            string output = HostScript.Run(data, "wait 3", "tap BootController/DialogAgreement/TermsButton", "wait 2", "screen", "quit");
            Assert.Contains("BootController/DialogWebView\n", output);
            // The session's first page.
            Assert.Contains("WebViewObject.LoadURL http://localhost:8110/help/terms\n", console.ToString().Replace("\r", ""));
        }
        finally
        {
            Console.SetOut(stdout);
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void AFirstStartWhileTheServerFailsShowsTheNetworkError()
    {
        string data = HostScript.NewDataDir();
        // Something else answers on the server's port, with HTTP 500 to every request.
        GameServer.Stop();
        var failing = new HttpListener();
        failing.Prefixes.Add("http://localhost:8110/");
        failing.Prefixes.Add("http://127.0.0.1:8110/");
        failing.Start();
        // GetContext throws once failing.Close runs in finally, and the empty catch lets the task
        // end quietly.
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = failing.GetContext();
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        });
        try
        {
            string output = HostScript.Run(data, "wait 3", "tap BootController/DialogAgreement/AgreeButton", "wait 5", "screen", "quit");
            Assert.Equal("A network error occurred.", HostScript.Text(output, "BootController/DialogNetworkError/MainText"));
            Assert.Equal("Error code:1001", HostScript.Text(output, "BootController/DialogNetworkError/ErrorCordText"));
            // The agreement dialog is still expected under the error dialog, so a first start that
            // fails does not get past the terms.
            Assert.Contains("BootController/DialogAgreement\n", output);
        }
        finally
        {
            failing.Close();
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void ALaterStartWhileTheServerNeverAnswersShowsTheGamesNoConnectionDialogThenTakesTouches()
    {
        string data = HostScript.NewDataDir();
        HostScript.Run(data, HostScript.FirstStart.Append("quit").ToArray());
        // Something else accepts connections on the server's port and never answers.
        GameServer.Stop();
        var silent = new TcpListener(IPAddress.Loopback, GameServer.Port);
        silent.Start();
        try
        {
            // "wait 20" gives the client time to give up on a connection that is accepted but
            // never answered. Screens(output, 2) then separates the two dumps.
            string output = HostScript.Run(data, "wait 3", "tap BootController/title/Start", "wait 20", "screen",
                "tap UI/DialogNetworkNoConnection/CloseButton", "wait 2", HostScript.CloseTutorial, "wait 1", "tap UI/ShopButton", "wait 2", "screen", "quit");
            string[] screens = HostScript.Screens(output, 2);
            Assert.Contains("UI/DialogNetworkNoConnection/LoginBonusObj\n", screens[0]);
            Assert.Contains("UI/DialogShop\n", screens[1]);
        }
        finally
        {
            silent.Stop();
            Directory.Delete(data, true);
        }
    }
}
