/*
 * Drives the game through Play to check the red packet, wallet, remote config, sounds, phone-side
 * calls, number displays, scene decorations and layout behaviours. Most tests write a saved game
 * into a fresh temp folder through Continue, start the scene on it, then steer it with clicks,
 * shots and Host messages, asserting on scene objects and on the log that the constructor's hook
 * collects with Host timestamps. Folders made by NewDir are recorded in m_Dirs and deleted in
 * Dispose, because Play only deletes folders it created itself. The assembly turns off test
 * parallelization, so the static Host log event and the shared config server serve one test at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 11, 12, 15, 17-22 (red packet, wallet, remote config, sounds, phone side, numbers, scene
// decorations, layout behaviours, debug parts), then Format_Num, the config JSON, the packet round
// and TestUI's input, on boards set up as a player's saved game.
[Collection("Game")]
public class ServiceTests : IDisposable
{
    /// <summary>
    /// Paths under the UI canvas end in '/' so child names can be appended; Shown trims that slash
    /// before looking the object up.
    /// </summary>
    const string M = Play.UI + "UI_Main(Clone)/";
    const string Packet = Play.UI + "UI_OpenPacke(Clone)/";
    const string Cash = Play.UI + "UI_GetPacke(Clone)/Back/";
    const string Wallet = Play.UI + "UI_RedPacke(Clone)/Back/";
    const string Sys = Play.UI + "UI_System(Clone)/Back/";
    /// <summary>
    /// Each entry pairs the Host time of the message with its text, so a test can check both what
    /// was logged and when, as the banner check does.
    /// </summary>
    readonly List<(float t, string s)> m_Log = new List<(float, string)>();
    readonly Action<LogType, string> m_Hook;
    string m_Dir;
    readonly List<string> m_Dirs = new List<string>();

    public ServiceTests()
    {
        // Plain logs keep their text, and other types get their type name in front, which lets the
        // tests pick out error and exception lines with StartsWith.
        m_Hook = (t, s) => m_Log.Add((Host.Time, t == LogType.Log ? s : t + ": " + s));
        // xUnit builds a new instance for each test, so hooking here means each log starts empty
        // and also covers the scene start inside Play.
        Host.LogMessage += m_Hook;
    }

    public void Dispose()
    {
        // Host.LogMessage is reached through the type, so without this removal the hooks of
        // finished tests would keep collecting messages.
        Host.LogMessage -= m_Hook;
        // A folder that is still locked is left behind instead of failing the test.
        foreach (string dir in m_Dirs) try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    // Continues a saved game (Play.WriteSave) with the target power 30; `prefs` runs with PlayerPrefs
    // in that folder before the start.
    Play Continue(string player, int wait, string[] balls, Action prefs = null, int seed = 1)
    {
        // The last argument, 30, is the saved m_nMaxPower, which the DestBall number shows as "1B"
        // (2^30 is 1073741824).
        Play.WriteSave(NewDir(), player, wait, balls, 30);
        // PersistentDataPath is pointed at the new folder first so the prefs written here land
        // where the Play below will read them.
        if (prefs != null) { Host.PersistentDataPath = m_Dir; prefs(); }
        // Passing the folder makes Play treat it as not its own, so Dispose in this class deletes
        // it instead.
        return new Play(m_Dir, seed);
    }
    /// <summary>
    /// Ball specs follow WriteSave: "power,x,z[,type]" for a ball on the table, or "power" alone
    /// for another waiting ball.
    /// </summary>
    static string[] B(params string[] balls) { return balls; }
    /// <summary>
    /// Continue relies on m_Dir holding the folder just made, since it reads the field after this
    /// call.
    /// </summary>
    string NewDir() { m_Dirs.Add(m_Dir = Path.Combine(Path.GetTempPath(), "game-svc-" + Guid.NewGuid().ToString("N"))); return m_Dir; }

    /// <summary>
    /// Matches whole formatted log lines only, so an error line must be written with its "Error: "
    /// prefix.
    /// </summary>
    bool Has(string s) { return m_Log.Any(e => e.s == s); }
    int Count(string s) { return m_Log.Count(e => e.s == s); }
    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden panel counts as not shown.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path.TrimEnd('/')) != null; }
    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
    static Transform T(string path) { return GameObject.Find(path).transform; }
    // Runs frames in real time until cond holds: the config replies come over the network.
    static void WaitFor(Func<bool> cond)
    {
        // At most 300 frames with 10 ms sleeps, about 3 s of real time, because the replies arrive
        // over the network rather than in game time.
        for (int i = 0; i < 300 && !cond(); i++) { Host.Frame(); Thread.Sleep(10); }
        // Checked once more after the loop, so a condition that never held fails here.
        Assert.True(cond());
    }
    /// <summary>
    /// Runs up to the absolute game time t; from 1.6 s, RunTo(2.1f) runs 0.5 s, and past t it runs
    /// nothing.
    /// </summary>
    static void RunTo(float t) { Host.Run(Math.Max(0, t - Host.Time)); }

    // What a Format_Num shows: its active digits' pictures, left to right.
    static string Shows(Transform t)
    {
        // Children are sorted by x because sibling order need not match screen order, and inactive
        // children are skipped as unused digits. UI numbers are read from Image sprites and
        // world-space labels from their material texture.
        return string.Concat(Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf)
            .OrderBy(c => c.localPosition.x)
            .Select(c => c.GetComponent<Image>() != null ? c.GetComponent<Image>().sprite.name : c.GetComponent<MeshRenderer>().material.mainTexture.name));
    }

    // Random-ball shots straight ahead until the red packet opens; returns the merges they made.
    static int ShootUntilPacket(Play play, int max)
    {
        // The merges are counted as the rise in the player's m_CurExp across the shots.
        int exp = Play.Player.m_CurExp;
        // Stops at the first shot that opens the packet, or after max shots.
        for (int i = 0; i < max && !Shown(Packet); i++)
        {
            play.Click(M + "lock_Down/btn_Random");
            play.Shoot();
            // Up to 25 steps of 0.1 s, 2.5 s per shot, for the balls to settle before the next
            // shot.
            for (int f = 0; f < 25 && !Shown(Packet); f++) play.Run(0.1f);
        }
        return Play.Player.m_CurExp - exp;
    }

    [Fact]
    public void RedPacketOpensAfterTheConfiguredContactsAndPaysOutThroughAnAd()
    {
        // m_RadomNum is 20, which matches the 8 + 12 shots the two rounds may take at most.
        using (Play play = Continue(",\"m_RadomNum\":20", 2, B("1,0,0.3")))
        {
            // The packet's close ad depends on the OpenUIad switch from the config, so the test
            // waits for it first.
            WaitFor(() => Manager_GetURL.getInstance().OpenUIad);
            // The game reads the config 2 s in, so by 2.1 s the first round's frequency of 5 is in
            // place.
            RunTo(2.1f);
            Assert.Equal(5, ShootUntilPacket(play, 8));
            Assert.True(Shown(Packet));
            Assert.True(Has("[sound] Sound_OpenRedPackage(Clone)"));
            // The back button stays hidden at first: still hidden 3.8 s after the packet opens,
            // shown by 4.2 s.
            Assert.False(Shown(Packet + "Back/btn_Back"));
            play.Run(3.7f);
            Assert.False(Shown(Packet + "Back/btn_Back"));
            play.Run(0.4f);
            play.Click(Packet + "Back/btn_Back");
            // Leaving by the back button requests the close-packet ad only, never the reward ad.
            Assert.True(Has("[Activity] LoadADRewardVideoByVivo(AD_CloseThisPackage)"));
            Assert.False(Has("[Activity] LoadADRewardVideoByVivo(AD_RedPackage)"));
            play.Run(0.5f);
            Assert.False(Shown(Packet));
            // Closing without the ad pays nothing, so the balance stays 0.
            Assert.Equal(0f, Manager_Game._Instance.RedPackageNum);

            // The second round uses frequency 8 from the config list "1:5 2:8 3:12".
            Assert.Equal(8, ShootUntilPacket(play, 12));
            play.Click(Packet + "Back/btn_Open");
            Assert.True(Has("[Activity] LoadADRewardVideoByVivo(AD_RedPackage)"));
            play.Run(0.5f);
            Assert.False(Shown(Packet));
            Assert.Equal("66.66元", Text(Cash + "GetCash"));
            Assert.Equal("66.66元", Text(Cash + "totalCash"));
            // 100 − 66.66 leaves 33.34 to go.
            Assert.Equal("再赚33.34即可提现", Text(Cash + "lastCash"));
            Assert.Equal("66.66", Text(M + "btn_redPackage/PackageNum"));
            play.Click(Cash + "btn_Close");
            play.Run(0.5f);
            Assert.False(Shown(Cash));

            // The reward callback is sent as the phone side would after an ad, which pays a random
            // extra amount.
            Host.SendMessage("Manager", "OnRewarded", "AD_RedPackage");
            float add = Manager_Game._Instance.AddPackageNum;
            Assert.InRange(add, 0.01f, 1.5f);
            Assert.Equal(add + "元", Text(Cash + "GetCash"));
            // With seed 1 the extra is 1.49: 100 − 66.66 − 1.49 = 31.85, which the fixed text
            // relies on.
            Assert.Equal("再赚31.85即可提现", Text(Cash + "lastCash"));
            Assert.Equal(Math.Round(66.66f + add, 2).ToString(), Text(M + "btn_redPackage/PackageNum"));
        }
        // At the cap the reward shows UI_PackgeMax instead, and its button closes it.
        using (Play play = Continue("", 2, B(), () => PlayerPrefs.SetFloat("RedPackageNum", 95.5f)))
        {
            // A balance of 95.5 is at the cap, so the reward adds nothing.
            Host.SendMessage("Manager", "OnRewarded", "AD_RedPackage");
            Assert.Equal(95.5f, Manager_Game._Instance.RedPackageNum);
            Assert.False(Shown(Play.UI + "UI_GetPacke(Clone)"));
            Assert.Equal("网络请求错误。。。", Text(Play.UI + "UI_PackgeMax(Clone)/Back/InfoText"));
            play.Click(Play.UI + "UI_PackgeMax(Clone)/Back/Btn_GO");
            play.Run(0.5f);
            Assert.False(Shown(Play.UI + "UI_PackgeMax(Clone)"));
        }
    }

    [Fact]
    public void WalletShowsTheBalanceSelectsAmountsAndShowsItsNotices()
    {
        // A balance of 66.66 + 1.11 is 67.770004 as a float.
        using (Play play = Continue("", 2, B(), () => PlayerPrefs.SetFloat("RedPackageNum", 66.66f + 1.11f)))
        {
            // 66.66 + 1.11 is stored as 67.770004 and shown as 67.77, so the display rounds to two
            // places.
            Assert.Equal("67.77", Text(M + "btn_redPackage/PackageNum"));
            play.Click(M + "btn_redPackage");
            Assert.Equal("67.77", Text(Wallet + "Back2/RedPackageNum"));
            // The amounts are clicked out of order; after each click only the selected button has
            // the plain sprite and the others the "(2)" one.
            foreach (int n in new[] { 200, 500, 100, 300 })
            {
                play.Click(Wallet + "btn_" + n);
                foreach (int k in new[] { 100, 200, 300, 500 })
                    Assert.Equal(k == n ? k + "" : k + "(2)", play.Get<Image>(Wallet + "btn_" + k).sprite.name);
            }
            // Each entry is "button:notice" split on ':'; the space in "btn_ CashOutNotes" is part
            // of the button's name.
            foreach (string btn in new[] { "btn_CashOutNow:insufficient", "btn_ CashOutNotes:unrecorded" })
            {
                Image notice = play.Get<Image>(Wallet + btn.Split(':')[1]);
                // The notice image starts fully transparent.
                Assert.Equal(0f, notice.color.a);
                // It fades in over frames, shows for 2 s, then fades out.
                play.Click(Wallet + btn.Split(':')[0]);
                // One 0.1 s run after the click leaves the fade part way, alpha 0.1 to 0.5; by 0.6
                // s it is past 1, still so at 2.1 s, and about 0 by 3.2 s.
                Assert.InRange(notice.color.a, 0.1f, 0.5f);
                play.Run(0.5f);
                Assert.True(notice.color.a > 1);
                play.Run(1.5f);
                Assert.True(notice.color.a > 1);
                play.Run(1.1f);
                Assert.InRange(notice.color.a, -0.05f, 0.01f);
            }
            // Closed while a notice shows, the wallet opens again with the notice gone.
            play.Click(Wallet + "btn_CashOutNow");
            // Closing 0.1 s after the notice starts, then running 3.5 s, outlasts its whole fade.
            play.Click(Wallet + "btn_Back");
            play.Run(3.5f);
            Assert.False(Shown(Wallet));
            play.Click(M + "btn_redPackage");
            Assert.InRange(play.Get<Image>(Wallet + "insufficient").color.a, -0.05f, 0.01f);
        }
    }

    [Fact]
    public void RemoteConfigGivesPacketFrequenciesTheAdSdkAndTheCloseAdSwitch()
    {
        // A fresh folder with no saved game, so only the config server decides what this test
        // sees.
        using (Play play = new Play())
        {
            // Both values come from the config replies, so the test waits for them in real time.
            WaitFor(() => Has("[Activity] SetSDKType(0)") && Manager_GetURL.getInstance().OpenUIad);
            // The config list arrives in order: round 1 frequency 5, round 2 frequency 8, round 3
            // frequency 12.
            Assert.Equal("1:5 2:8 3:12", string.Join(" ", Manager_GetURL.getInstance().constList.Select(d => d.id + ":" + d.frequency)));
            Assert.Equal((int)Manager_SDK.SDKType.VivoSDKType, Manager_SDK._Instance.mySDKType);
            RunTo(2.1f);
            // With no saved round, the game starts at round 1 and takes its frequency of 5.
            Assert.Equal(5, Manager_Game._Instance.OpenPackage);
            RunTo(5.1f);
            // The banner is requested by 5.1 s.
            Assert.True(Has("[Activity] LoadADBannerByVivo()"));
            // A full start with the server reachable logs no error lines.
            Assert.DoesNotContain(m_Log, e => e.s.StartsWith("Error"));
        }
    }

    // The HttpClient's proxy is read once per process, so the player runs in a process of its own
    // with http_proxy at a closed port, until the three refused requests are logged (60 s at most).
    [Fact]
    public void UnreachableConfigServerIsLoggedAsErrors()
    {
        // The port has just been freed, so connections to it are refused, giving each config
        // request an error.
        int port = Play.FreePort();
        // The player's build output is found by swapping tests/bin for player/bin in this test's
        // own output path.
        string player = AppContext.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("player", "bin"));
        NewDir();
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(player, "Player.dll") + "\"")
        { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        psi.Environment["http_proxy"] = "http://127.0.0.1:" + port;
        // An empty no_proxy keeps every host going through the closed proxy port.
        psi.Environment["no_proxy"] = "";
        psi.Environment["PERSISTENT_DATA_PATH"] = m_Dir;
        // The three expected error lines are built from one template, one per config value.
        string[] errors = new[] { "Json", "SDK", "红包关闭显示" }.Select(what => "Error: 获取" + what + "参数有误！").ToArray();
        StringBuilder output = new StringBuilder();
        // Output arrives on another thread, so reads and appends share a lock.
        Func<string> read = () => { lock (output) return output.ToString(); };
        using (Process p = Process.Start(psi))
        {
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 60 && !errors.All(read().Contains)) Thread.Sleep(100);
            // "quit" on standard input asks the player to exit, and closing the input ends the
            // stream.
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            Assert.True(p.WaitForExit(30000));
            // Checked after exit, so a missing line fails with its own text.
            foreach (string error in errors) Assert.Contains(error, read());
        }
    }

    [Fact]
    public void EachEventPlaysItsSoundFromAPoolAndSoundOffSilences()
    {
        // The waiting ball and the table ball both have power 2, so a straight shot hits and
        // merges.
        using (Play play = Continue(",\"m_RadomNum\":1", 2, B("2,0,0")))
        {
            Transform cam = T("Main Camera");
            // Counts the sound clones pooled under the camera with the given name.
            Func<string, int> pooled = n => Enumerable.Range(0, cam.childCount).Count(i => cam.GetChild(i).name == n + "(Clone)");
            play.Shoot();
            play.Run(1f);
            Assert.True(Has("[sound] Sound_Hit(Clone)"));
            Assert.True(Has("[sound] Sound_Combine(Clone)"));
            play.Click(M + "btn_system");
            Assert.True(Has("[sound] Sound_Btn(Clone)"));
            Assert.True(Has("[sound] Sound_UIOpen(Clone)"));
            // One button sound so far, so the pool holds one instance.
            Assert.Equal(1, pooled("Sound_Btn"));
            play.Run(1f);
            play.Click(Sys + "Btn_Vib");
            // After 1 s the first sound has ended and its instance is reused.
            Assert.Equal(1, pooled("Sound_Btn"));
            play.Click(Sys + "Btn_Vib");
            // A second click right after the first finds the instance still playing, so the pool
            // grows to two.
            Assert.Equal(2, pooled("Sound_Btn"));
            play.Run(1f);
            // This toggles sound off; the count taken after it must not change through the next
            // merge.
            play.Click(Sys + "Btn_Sound");
            int plays = m_Log.Count(e => e.s.StartsWith("[sound]"));
            play.CloseSettingsAndShootARandomBall();
            // The random ball's merge raises m_CurExp to 2.
            Assert.Equal(2, Play.Player.m_CurExp);
            Assert.Equal(plays, m_Log.Count(e => e.s.StartsWith("[sound]")));
            Assert.Equal(2, pooled("Sound_Btn"));
        }
    }

    [Fact]
    public void PhoneSideGetsBannerAdsVibrationAnalyticsAndQuit()
    {
        using (Play play = Continue(",\"m_RadomNum\":1", 2, B("2,0,0")))
        {
            Assert.True(Has("[Umeng] StartWithAppKeyAndChannelId appKey=YOUR_UMENG_APP_KEY channelId=Android"));
            Assert.True(Has("[Activity] GetIMEICode()"));
            // The reply to the code request is stored as PhoneCode.
            Host.SendMessage("Manager", "IMEICode", "860001");
            Assert.Equal("860001", Manager_Vib._Instance.PhoneCode);
            WaitFor(() => Has("[Activity] SetSDKType(0)"));
            // Switched before the 5 s banner time, so the banner request follows the new type.
            Manager_SDK._Instance.mySDKType = (int)Manager_SDK.SDKType.GDTSDKType;
            RunTo(4.9f);
            Assert.DoesNotContain(m_Log, e => e.s.Contains("Banner"));
            RunTo(5.1f);
            // The banner call carries a Host time of at least 5 s, and none came before 4.9 s.
            Assert.Contains(m_Log, e => e.s == "[Activity] LoadADBannerByGDT()" && e.t >= 5f);
            Manager_SDK._Instance.mySDKType = (int)Manager_SDK.SDKType.VivoSDKType;

            play.Shoot();
            play.Run(1f);
            // The merge shakes the phone once.
            Assert.Equal(1, Count("[Activity] PlayShake()"));
            Host.SendMessage("Manager", "OnRewarded", "AD_LvUP");
            // The reward leaves m_Gold at 300 and shows the same amount on the reward panel.
            Assert.Equal(300, Play.Player.m_Gold);
            Assert.Equal("金币+300", Text(Play.UI + "UI_Reward(Clone)/Back/InfoText"));
            play.Click(Play.UI + "UI_Reward(Clone)/Back/Btn_Free");
            play.Run(0.5f);

            play.Click(M + "btn_system");
            // Opening settings logs that no interstitial is hooked up, and requests none.
            Assert.True(Has("GameLog:未接入插屏广告"));
            Assert.DoesNotContain(m_Log, e => e.s.Contains("LoadADInterstitia"));
            // Turning vibration off here keeps the next merge from shaking, so the count stays 1.
            play.Click(Sys + "Btn_Vib");
            play.CloseSettingsAndShootARandomBall();
            Assert.Equal(2, Play.Player.m_CurExp);
            Assert.Equal(1, Count("[Activity] PlayShake()"));

            // Sending CloseGame logs its argument and sets QuitRequested.
            Assert.False(Host.QuitRequested);
            Host.SendMessage("Manager", "CloseGame", "back pressed");
            Assert.True(Has("back pressed"));
            Assert.True(Host.QuitRequested);
        }
    }

    [Fact]
    public void NumbersShowOnBallsAndInTheUi()
    {
        using (Play play = Continue(",\"m_Gold\":2500000,\"m_Lv\":7,\"m_CurScore\":305,\"m_RadomNum\":3", 2, B("12,0.8,1")))
        {
            play.Run(0.5f);
            Transform root = T("SceneRoot/Root_Text");
            List<string> labels = Enumerable.Range(0, root.childCount).Select(i => Shows(root.GetChild(i).Find("Label"))).ToList();
            // A ball of power n shows 2^n: the waiting ball's power 2 shows "4", and power 12
            // (4096) shows "4K".
            Assert.Contains("4", labels);
            Assert.Contains("4K", labels);
            // 2,500,000 gold shows as "2M", so the fractional part is dropped.
            Assert.Equal("2M", Shows(T(M + "Gold/GoldNum")));
            // "X10" is the m_Shot of 10 that WriteSave puts in every save, and "X3" on btn_Random
            // is the saved m_RadomNum.
            Assert.Equal("X10", Shows(T(M + "lock_Down/shotnum")));
            Assert.Equal("X3", Shows(T(M + "lock_Down/btn_Random/Num")));
            Assert.Equal("305", Shows(T(M + "lock_Up/Back/Score_Cur")));
            Assert.Equal("7", Shows(T(M + "lock_Up/Back/Lv_Num/LvNum")));
            Assert.Equal(Vector2.zero, T(M + "lock_Up/Back/Lv_Num/LvNum").GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal("1B", Shows(T(M + "lock_Up/Back/DestBall/Num")));
        }
    }

    [Theory]
    [InlineData(301)]
    [InlineData(303)]
    public void SceneDecorationsSitOnTheBackdropScaledWithItAndMove(int scene)
    {
        using (Play play = Continue(",\"m_UseSceneID\":" + scene, 2, B()))
        {
            Transform plane = T("Plane");
            Transform deco = T("Plane/Scene1(Clone)");
            LockToPos lt = deco.GetComponent<LockToPos>();
            // f is the plane's x scale relative to 9, the factor applied to the decoration's scale
            // and travel.
            float f = plane.localScale.x / 9;
            Vector3 s = deco.lossyScale;
            Assert.InRange(Vector3.Distance(s, lt.vMeScale * f), 0, 1e-3f);
            Vector3 from = plane.TransformPoint(lt.vLockPos);
            // The travel runs from the lock point along x or z, by MoveValue scaled by f.
            Vector3 to = from + (lt.bHorizontal ? Vector3.right : Vector3.forward) * lt.MoveValue * f;
            float far = 0;
            // 20 samples 0.25 s apart cover 5 s; each must lie on the segment within 1e-3.
            for (int i = 0; i < 20; i++)
            {
                play.Run(0.25f);
                Vector3 p = deco.position;
                float along = Vector3.Dot(p - from, (to - from).normalized);
                Assert.InRange(Vector3.Distance(p, from + (to - from).normalized * along), 0, 1e-3f);
                Assert.InRange(along, -1e-3f, Vector3.Distance(from, to) + 1e-3f);
                far = Math.Max(far, along);
            }
            // Over those 5 s the decoration gets past 90% of the segment's length.
            Assert.True(far > 0.9f * Vector3.Distance(from, to));
        }
    }

    [Fact]
    public void LayoutBehavioursFaceLockAnimateAndReturnEffects()
    {
        // Seed 6: the first merge's ball is no flash ball, so the second merge plays Type_Combine again.
        using (Play play = Continue(",\"m_RadomNum\":1", 2, B("2,0,0", "5,0.9,1.6", "7,-0.9,1.6,3"), null, 6))
        {
            play.Run(0.2f);
            Transform cam = T("Main Camera");
            Ctr_Ball five = T("SceneRoot/Root_Ball/5").GetComponent<Ctr_Ball>();
            // Labels are matched to ball "5" by position, within 0.01.
            Transform label = T("SceneRoot/Root_Text").Cast<Transform>().First(n => Vector3.Distance(n.position, five.transform.position) < 0.01f).Find("Label");
            Vector3 view = label.position - cam.position;
            view.x = 0;
            // With x zeroed, the label faces along the camera's view in the y-z plane.
            Assert.True(Vector3.Dot(label.forward, view.normalized) > 0.999f);
            Assert.Equal(0.5f, label.localPosition.y, 3);
            Assert.True(Vector3.Distance(label.position, cam.position) < Vector3.Distance(five.transform.position, cam.position));

            Transform flash = T("SceneRoot/Root_Ball/7/Type_Flash(Clone)");
            Assert.InRange(Vector3.Distance(flash.position, flash.parent.position), 0, 1e-4f);
            // Forward up and up pointing back: the flash lies flat on the table, centred on its
            // ball.
            Assert.InRange(Vector3.Distance(flash.forward, Vector3.up) + Vector3.Distance(flash.up, Vector3.back), 0, 1e-3f);
            Assert.Equal(T("SceneRoot/Root_Dest").position, T(Play.UI + "Lock_Dest").position);

            // The continued game's task offer covers the table: declined before the wallet opens.
            play.Click(Play.UI + "UI_Task(Clone)/Offer/Btn_Close");
            Transform btn = T(M + "btn_redPackage");
            // Host.Click without Play.Click's 0.1 s run, so the button's scale can be sampled
            // frame by frame.
            Host.Click(M + "btn_redPackage");
            float max = 0;
            for (int i = 0; i < 12; i++) { Host.Frame(); max = Math.Max(max, btn.localScale.x); }
            // Over 12 frames the scale peaks at 1.1 and comes back to 1.
            Assert.Equal(1.1f, max, 3);
            Assert.Equal(1f, btn.localScale.x, 3);
            play.Click(Wallet + "btn_Back");
            play.Run(0.5f);

            play.Shoot();
            // Polls in 0.05 s steps, at most 1 s, for the merge effect to appear.
            for (int i = 0; i < 20 && !Shown("SceneRoot/Root_Ball/Type_Combine(Clone)"); i++) play.Run(0.05f);
            Transform effect = T("SceneRoot/Root_Ball/Type_Combine(Clone)");
            // The effect is still active 0.9 s in and gone by 1.1 s.
            play.Run(0.9f);
            Assert.True(effect.gameObject.activeSelf);
            play.Run(0.2f);
            Assert.False(effect.gameObject.activeSelf);
            play.Run(1f);
            play.Click(M + "lock_Down/btn_Random");
            play.Shoot();
            for (int i = 0; i < 40 && !effect.gameObject.activeSelf; i++) play.Run(0.05f);
            Assert.True(effect.gameObject.activeSelf);
            // The second merge reactivates the same effect object, so exactly one clone exists
            // under Root_Ball.
            Assert.Single(T("SceneRoot/Root_Ball").Cast<Transform>(), c => c.name == "Type_Combine(Clone)");

            // An animation whose last step rises calls the end callback registered under its name.
            Anima_Scale anima = btn.GetComponent<Anima_Scale>();
            int ended = 0;
            // One step of BtnUpAnima, with 1f as the last argument; 0.2 s of running is enough to
            // reach the end callback.
            anima.AddAnima("grow", Const_Data.BtnUpAnima.Take(1).ToList(), 1f);
            anima.AddCall("grow", () => ended++);
            anima.ActAnima("grow");
            play.Run(0.2f);
            Assert.Equal(1, ended);
        }
    }

    [Fact]
    public void DebugPartsWorkWhenTicked()
    {
        using (Play play = Continue("", 2, B("3,0.5,1")))
        {
            Camera cam = T("Main Camera").GetComponent<Camera>();
            Assert.Same(cam, T("Test").GetComponent<Test>().viewCamera);
            Vector3[] c;
            // The four corners where the view meets the y = 0 plane map to viewport (0,0), (1,0),
            // (1,1), (0,1) in that order.
            Assert.True(Test.GetPlaneCorners(Vector3.up, Vector3.zero, cam, out c));
            Vector2[] vp = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(0f, c[i].y, 3);
                Vector3 v = cam.WorldToViewportPoint(c[i]);
                Assert.InRange(Vector2.Distance(new Vector2(v.x, v.y), vp[i]), 0, 1e-3f);
            }
            // A plane through y = 100 gives false.
            Assert.False(Test.GetPlaneCorners(Vector3.up, new Vector3(0, 100, 0), cam, out c));

            testitween tw = T("Test").GetComponent<testitween>();
            tw.bStart = true;
            Host.Frame();
            // The flag is cleared in one frame, which also starts the scale below 0.6; it is back
            // to one after 1.1 s.
            Assert.False(tw.bStart);
            Assert.True(T("Test").localScale.x < 0.6f);
            play.Run(1.1f);
            Assert.Equal(Vector3.one, T("Test").localScale);

            Format_Num num = T(M + "lock_Up/Back/Score_Cur").GetComponent<Format_Num>();
            // bTest shows TestNum on the next frame and clears itself.
            num.TestNum = 4096;
            num.bTest = true;
            Host.Frame();
            Assert.False(num.bTest);
            Assert.Equal("4096", Shows(num.transform));

            Transform deco = T("Plane/Scene1(Clone)");
            LockToPos lt = deco.GetComponent<LockToPos>();
            Vector3 home = T("Plane").TransformPoint(lt.vLockPos);
            play.Run(1f);
            // After 1 s the decoration has left its lock point; bTest puts it back within one
            // frame.
            Assert.True(Vector3.Distance(deco.position, home) > 0.01f);
            lt.bTest = true;
            Host.Frame();
            Assert.False(lt.bTest);
            Assert.InRange(Vector3.Distance(deco.position, home), 0, 0.01f);

            // Toast takes no argument and logs a fixed line.
            Host.SendMessage("Manager", "Toast");
            Assert.True(Has("[Toast] This is a Toast"));
            Assert.DoesNotContain(m_Log, e => e.s.StartsWith("Exception"));
        }
    }

    // Format_Num.ShowNum_Ball: a shorter number returns the digits it doesn't need; a letter with no
    // picture (C, the sixth step) shows A.
    [Theory]
    [InlineData(1, "2")]
    [InlineData(60, "1A")]
    public void BallNumbersArePowersOfTwoWithLetters(int power, string shows)
    {
        using (Play play = Continue("", 2, B()))
        {
            Format_Num num = T(M + "lock_Up/Back/DestBall/Num").GetComponent<Format_Num>();
            // Showing 20 first uses more digits, so the power 1 case checks that the extra ones
            // are turned off.
            num.ShowNum_Ball(20, "Num_Ball");
            num.ShowNum_Ball(power, "Num_Ball");
            // 2^60 is about 1.15 × 10^18, so the leading digit is 1, before the letter.
            Assert.Equal(shows, Shows(num.transform));
        }
    }

    // ShowNumByStep: millions with M, billions with A; ShowNum_X puts its sign before or after.
    [Theory]
    [InlineData(999999, "999999", "X999999", "999999P")]
    [InlineData(1000000, "1M", "X1000000", "1000000P")]
    [InlineData(2000000000, "2A", "X2000000000", "2000000000P")]
    [InlineData(-5, "0", "X0", "0P")]
    public void UiNumbersShowStepsAndSigns(long n, string step, string signed, string percent)
    {
        using (Play play = Continue("", 2, B()))
        {
            Format_Num num = T(M + "Gold/GoldNum").GetComponent<Format_Num>();
            // 12345678 fills more digits first, so shorter results must clear the extra ones.
            num.ShowNum(12345678, "Num_W");
            // 999999 stays in full, one million becomes "1M", two billion "2A", and −5 shows 0.
            num.ShowNumByStep(n, "Num_W");
            Assert.Equal(step, Shows(num.transform));
            num.ShowNum_X(n, "Num_W", "/X", true);
            Assert.Equal(signed, Shows(num.transform));
            num.ShowNum_X(n, "Num_P", "/P", false);
            Assert.Equal(percent, Shows(num.transform));
        }
    }

    // The remote config's JSON: a list of Id/Frequency; a null field is logged as an error.
    [Theory]
    [InlineData("[{\"Id\":null,\"Frequency\":4},{\"Id\":2,\"Frequency\":null}]", "0:4 2:0", 2)]
    [InlineData("[]", "", 0)]
    public void ConfigJsonListsFrequenciesAndLogsMissingFields(string list, string parsed, int errors)
    {
        // The list is wrapped under "NumberOfCollisions"; each null field becomes 0 and logs one
        // error.
        List<courseStuNoticeData> data = courseStuNoticeData.DesJsonList("{\"NumberOfCollisions\":" + list + "}");
        Assert.Equal(parsed, string.Join(" ", data.Select(d => d.id + ":" + d.frequency)));
        // No Play runs here, so the log holds only the parse errors.
        Assert.Equal(errors, m_Log.Count(e => e.s.StartsWith("Error")));
    }

    // The packet round saved by the last run picks the frequency; past the list it starts over.
    [Theory]
    [InlineData(3, 12)]
    [InlineData(4, 5)]
    public void SavedPacketRoundPicksItsFrequency(int round, int frequency)
    {
        // Round 3 takes frequency 12; round 4 lies past the three-entry list, so it starts over at
        // round 1's 5.
        using (Play play = Continue("", 2, B(), () => PlayerPrefs.SetInt("OpenPackageConst", round)))
        {
            RunTo(2.1f);
            Assert.Equal(frequency, Manager_Game._Instance.OpenPackage);
        }
    }

    // TestUI: OK takes a number as the drag fraction of the screen that turns the aim 50°; other
    // input is ignored. Either way the panel hides.
    [Theory]
    [InlineData("0.25", 25f)]
    [InlineData("abc", 12.5f)]
    public void TestUiSetsTheAimWidthFromANumber(string input, float yaw)
    {
        using (Play play = Continue("", 2, B()))
        {
            play.Get<InputField>(Play.UI + "TestUI/Input").text = input;
            play.Click(Play.UI + "TestUI/OK");
            Assert.False(Shown(Play.UI + "TestUI"));
            Host.TouchDown(540, 1000);
            // The drag is 135 px, 0.125 of the 1080 px width: 0.125 / 0.25 × 50° = 25°; with "abc"
            // ignored, 12.5° means a fraction of 0.5.
            Host.TouchMove(675, 1000);
            play.Run(0.1f);
            Assert.Equal(yaw, T("SceneRoot/Root_Born/Ctr_Line").localEulerAngles.y, 2);
            // Lifting the finger ends the drag, so the test leaves no touch held.
            Host.TouchUp();
            play.Run(0.1f);
        }
    }
}
