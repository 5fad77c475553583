/*
 * Runs the game's client code against the local game server, covering user creation and the island
 * backup. The constructor points persistentDataPath at a fresh temp folder, collects every
 * exception the engine loop reports, and starts the server unless one is already running. Dispose
 * stops the server only when this instance started it. Request and StepUntil turn the
 * callback-based HTTPRequest2 into a blocking call by stepping frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The server stand-in, reached through the game's own client code (HTTPRequest2, WebRequest, SaveDataManager).
public class ServerTests : IDisposable
{
    private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "servertests-" + Guid.NewGuid().ToString("N"));
    private readonly List<Exception> m_Errors = new List<Exception>();
    private readonly bool m_Started;

    public ServerTests()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = m_Dir;
        // Exceptions raised inside frames land in m_Errors, and each test ends by asserting that
        // it is empty.
        EngineLoop.ExceptionThrown += m_Errors.Add;
        m_Started = GameServer.EnsureRunning(m_Dir);
    }

    public void Dispose()
    {
        EngineLoop.ExceptionThrown -= m_Errors.Add;
        if (m_Started)
        {
            GameServer.Stop();
        }
        EngineLoop.Reset();
        Directory.Delete(m_Dir, true);
    }

    [Fact]
    public void UserIsCreatedOncePerDevice()
    {
        UserMyModel first = CreateUser();
        Assert.Equal(ErrorCode.NON_ERROR, first.GetErrorCode());
        Assert.True(first.my.id > 0);
        Assert.True(CookieManager.HasCookie());

        // A second create from the same device id is refused.
        Assert.Equal(ErrorCode.ERR_USER_ALREADY_REGISTRY, CreateUser().GetErrorCode());
        Assert.Empty(m_Errors);
    }

    [Fact]
    public void BackupIsTakenOnlyWithTheSeedHash()
    {
        string data = "{\"lv\":3,\"name\":\"a \\\"b\\\"\"}";
        Dictionary<string, string> island = HTTP.MakePostParams2("id", CreateUser().my.id.ToString());

        // WebRequest.SaveBackupPre's request, then SaveBackup's post with a hash that is not the seed's.
        Assert.NotNull(Request<BackupModel>("/save/backuppre", null).seed);
        // Without the seed's hash the backup is refused, and the island stays unreadable.
        Assert.True(Request<BackupModel>("/save/backup", HTTP.MakePostParams2("data", data, "s", new string('0', 128))).IsError());
        Assert.True(Request<FriendIslandGetIslandModel>("/friendisland/getisland", island).IsError());

        // SaveDataManager's own upload, with the game scene's WebRequest and UIController (connecting panel).
        new GameObject("WebRequest").AddComponent<WebRequest>();
        UIController ui = new GameObject("UIController").AddComponent<UIController>();
        // Child objects for the panel, the icon and the badge, so the UI code finds none of these
        // fields null.
        ui.m_NetworkConnectPanel = Child(ui, "NetworkConnectPanel");
        ui.m_PresentIcon = Child(ui, "PresentIcon");
        ui.m_ShopBadge = Child(ui, "ShopBadge");
        bool? issued = null;
        SaveDataManager.Backup(data, ok => issued = ok);
        // Done only once the callback has reported true and the connecting panel is hidden again.
        StepUntil(() => issued == true && !ui.m_NetworkConnectPanel.activeSelf);

        // The island now returns exactly the uploaded text, escaped quotes included.
        Assert.Equal(data, Request<FriendIslandGetIslandModel>("/friendisland/getisland", island).saveData);
        Assert.Empty(m_Errors);
    }

    // The post of WebRequest.CreateUserData; the device has no install referrer.
    private static UserMyModel CreateUser()
    {
        return Request<UserMyModel>("/user/create", HTTP.MakePostParams2(new string[] {
            "agreement", 1.ToString(), "d", NetworkNative.getUniqueDeviceId(), "a", "", "c", "", "p", "" }));
    }

    // Sends through HTTPRequest2 and runs frames until one of its callbacks fires.
    private static T Request<T>(string api, Dictionary<string, string> post) where T : BaseModel<T>, new()
    {
        T reply = null;
        bool failed = false;
        if (post == null)
        {
            Singleton<HTTPRequest2>.I.RequestAPI<T>(api, r => reply = r, () => failed = true);
        }
        else
        {
            Singleton<HTTPRequest2>.I.RequestAPI<T>(api, post, r => reply = r, () => failed = true);
        }
        // Either callback ends the wait; a failure is then reported together with the API path.
        StepUntil(() => reply != null || failed);
        Assert.False(failed, api + " failed");
        return reply;
    }

    private static void StepUntil(Func<bool> done)
    {
        // At most 300 frames with 10 ms sleeps, about three seconds plus frame time, which gives
        // the server time to answer; the final assert fails if done never turns true.
        for (int i = 0; i < 300 && !done(); i++)
        {
            EngineLoop.Step();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    private static GameObject Child(Component parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }
}
