/*
 * Each test starts the built player as a child process with two fixed room addresses, writes its
 * whole command script to standard input and closes it. It then splits everything printed into
 * screens at each echoed "> " command. Panel narrows a screen to the objects named by script's
 * GameObject fields. Some runs pass speed figures through environment variables or bind a private
 * hosts file through unshare. Several checks look for lines printed during a click, such as
 * OpenURL or DoWindows calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the built player as a user does, in its own output folder, and reads the screens it prints.
/// </summary>
public class PlayerTests
{
    private const string Red = "RGBA(1.000, 0.000, 0.000, 1.000)";

    /// <summary>
    /// The start screen first, then one for each command, each beginning with the command.
    /// </summary>
    private static string[] Run(string commands, string download = "", string upload = "", string hosts = null)
    {
        // The player's folder is found by swapping this test's /tests/bin/ path segment for
        // /player/bin/. Both projects must therefore be built with the same configuration and
        // target.
        var start = new ProcessStartInfo("dotnet", "player.dll https://a.test/1 https://a.test/2")
        {
            WorkingDirectory = AppContext.BaseDirectory.Replace("/tests/bin/", "/player/bin/"),
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        if (hosts != null)
        {
            // unshare gives the shell its own mount namespace, so binding the file over /etc/hosts
            // changes name lookups for the player only. exec replaces the shell with dotnet,
            // keeping the redirected pipes attached to the player.
            start.Arguments = $"--mount sh -c \"mount --bind {hosts} /etc/hosts && exec dotnet {start.Arguments}\"";
            start.FileName = "unshare";
        }
        start.Environment["SPEEDTEST_DOWNLOAD"] = download;
        start.Environment["SPEEDTEST_UPLOAD"] = upload;
        using var player = Process.Start(start);
        // Closing standard input ends the player's ReadLine loop. Reading all output before
        // WaitForExit keeps a full pipe from stalling the child.
        player.StandardInput.Write(commands);
        player.StandardInput.Close();
        var output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        // For example, Run("tap a\n") gives two parts: the start screen, and one starting "tap a"
        // that holds that click's output and screen.
        return output.Split("\n> ");
    }

    /// <summary>
    /// The panel objects of script that a screen shows, in the scene's order.
    /// </summary>
    private static string[] Panel(string screen)
    {
        var panel = typeof(script).GetFields().Where(f => f.FieldType == typeof(GameObject)).Select(f => f.Name).ToList();
        // Object lines start with two spaces. An object with a Graphic prints its text and colour
        // after the name, so exact matching keeps only objects without one.
        return screen.Split('\n').Where(l => l.StartsWith("  ")).Select(l => l.Trim()).Where(panel.Contains).ToArray();
    }

    [Fact]
    public void StartShowsTheRoomChooserInATopmostSeeThroughWindow()
    {
        var screens = Run("");
        Assert.Equal(new[] { "fond", "bouton_go_debug", "bouton_go_room_1", "bouton_go_room_2", "Text_select_a_room" }, Panel(screens[0]));
        // These lines come from the first frame's Start calls, which run before the start screen
        // is printed.
        Assert.Contains("DwmExtendFrameIntoClientArea 0x1000 left=-1 right=0 top=0 bottom=0\n", screens[0]);
        Assert.Contains("SetWindowLong 0x1000 index=-20 style=0x80000\n", screens[0]);
        Assert.Contains("SetLayeredWindowAttributes 0x1000 key=0x0 alpha=0 flags=0x1\n", screens[0]);
        Assert.Contains("SetWindowPos 0x1000 topmost", screens[0]);
    }

    [Fact]
    public void RoomButtonOpensItsUrlAndHidesTheChooser()
    {
        var screens = Run("tap bouton_go_room_2\n");
        Assert.StartsWith("tap bouton_go_room_2\nOpenURL https://a.test/2\n", screens[1]);
        Assert.Equal(new[] { "bouton_go_debug" }, Panel(screens[1]));
    }

    [Fact]
    public void DebugPanelOpensShowsItsToolsThroughDebugOpenAndCloses()
    {
        var screens = Run("tap bouton_go_debug\ntap Debug_open\ntap bouton_close_debug\n");
        Assert.Equal(new[] { "fond", "barre", "bouton_close_debug" }, Panel(screens[1]));
        Assert.Equal(new[] { "fond", "barre", "bouton_close_debug", "Text1", "bouton_test_connection", "bouton_test_speed", "bouton_reload_app" }, Panel(screens[2]));
        Assert.Equal(new[] { "bouton_go_debug" }, Panel(screens[3]));
    }

    [Fact]
    public void AnyTouchSetsTheCloseLabel()
    {
        var screens = Run("tap fond\n");
        // fond gets no listener in Program, so only the touch itself, seen by Update for one
        // frame, can change the label.
        Assert.Contains("  Text \"\"", screens[0]);
        Assert.Contains("  Text \"BOUTON CLOSED\"", screens[1]);
    }

    [Fact]
    public void ConnectionTestLabelsEachHostAndNeedsBoth()
    {
        var commands = "tap bouton_go_debug\ntap Debug_open\ntap bouton_test_connection\n";
        var screens = Run(commands);
        Assert.Contains("  Text_result_internet \"Not OK\" " + Red, screens[3]);
        Assert.Contains("  Text_result_media \"Not OK\" " + Red, screens[3]);
        Assert.Contains("resultat_NOTOK_connection", Panel(screens[3]));
        Assert.DoesNotContain("resultat_OK_connection", Panel(screens[3]));

        var hosts = Path.GetTempFileName();
        // Only media-server.example points at loopback, so the media host answers and the internet
        // host still fails. The overall verdict stays NOT OK.
        File.WriteAllText(hosts, "127.0.0.1 localhost\n127.0.0.1 media-server.example\n");
        screens = Run(commands, hosts: hosts);
        File.Delete(hosts);
        Assert.Contains("  Text_result_internet \"Not OK\" " + Red, screens[3]);
        Assert.Contains("  Text_result_media \"OK\" RGBA(0.000, 1.000, 0.000, 1.000)", screens[3]);
        Assert.Contains("resultat_NOTOK_connection", Panel(screens[3]));
        Assert.DoesNotContain("resultat_OK_connection", Panel(screens[3]));
    }

    [Fact]
    public void PingHostAnswersOnlyForAReachableHost()
    {
        Assert.True(script.PingHost("localhost"));
        Assert.False(script.PingHost("no-such-host.invalid"));
    }

    /// <summary>
    /// The second case fails because 35 up is not above 35, while 31.5 down and 40 up clear both
    /// limits.
    /// </summary>
    [Theory]
    [InlineData("31.5", "40", "resultat_OK_speed_connection", "resultat_NOTOK_speed_connection")]
    [InlineData("30", "35", "resultat_NOTOK_speed_connection", "resultat_OK_speed_connection")]
    public void SpeedTestShowsBothFiguresAndPassesAbove25DownAnd35Up(string download, string upload, string verdict, string other)
    {
        // screens[4] is the screen after the wait, which gives the speed test four seconds of
        // frames.
        var screens = Run("tap bouton_go_debug\ntap Debug_open\ntap bouton_test_speed\nwait 4\n", download, upload);
        Assert.Contains($"  Text_download \"{download}\"", screens[4]);
        Assert.Contains($"  Text_upload \"{upload}\"", screens[4]);
        Assert.Contains(verdict, Panel(screens[4]));
        Assert.DoesNotContain(other, Panel(screens[4]));
    }

    [Fact]
    public void ReloadRebootsThroughThePowerPlugin()
    {
        var screens = Run("tap bouton_go_debug\ntap Debug_open\ntap bouton_reload_app\n");
        Assert.StartsWith("tap bouton_reload_app\nDoWindowsReboot\n", screens[3]);
    }

    [Fact]
    public void PowerRequestAsksWithTheActionAndNoCancelsIt()
    {
        var screens = Run("tap ShutdownButton\ntap NoButton\ntap YesButton\n");
        Assert.Contains("  ConfirmationDialogueParent\n", screens[1]);
        Assert.Contains("  warningText \"Do you really want to shutdown your system?\"", screens[1]);
        Assert.DoesNotContain("ConfirmationDialogueParent", screens[2]);
        Assert.DoesNotContain("DoWindowsShutdown", string.Join("", screens));
    }

    [Fact]
    public void YesRunsOnlyTheLatestPowerActionOnce()
    {
        // Reboot replaces the pending shutdown before the first Yes, and each later Yes runs only
        // the action tapped just before it. That gives exactly three calls, in this order.
        var screens = Run("tap ShutdownButton\ntap RebootButton\ntap YesButton\ntap LogoffButton\ntap YesButton\ntap ShutdownButton\ntap YesButton\n");
        var calls = string.Join("", screens).Split('\n').Where(l => l.StartsWith("DoWindows"));
        Assert.Equal(new[] { "DoWindowsReboot", "DoWindowsLogoff", "DoWindowsShutdown" }, calls);
    }

    [Fact]
    public void YesOnLockLocksAndHidesTheDialogue()
    {
        var screens = Run("tap LockWStationButton\ntap YesButton\n");
        Assert.StartsWith("tap YesButton\nDoWindowsLockWorkStation\n", screens[2]);
        Assert.DoesNotContain("ConfirmationDialogueParent", screens[2]);
    }
}
