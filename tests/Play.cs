using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// All test classes share one collection, whose fixture stops the config server after the last test.
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameCollection>, IDisposable
{
    public void Dispose() { Play.StopConfigServer(); }
}

// One run of the main scene as the player loads it: a fresh persistent data folder (or a given
// one), seeded randomness, and the config server stand-in behind http_proxy.
public sealed class Play : IDisposable
{
    static Process s_Server;
    public readonly string SaveDir;
    readonly bool m_OwnDir;

    public Play(string saveDir = null, int seed = 1)
    {
        StartConfigServer();
        m_OwnDir = saveDir == null;
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
        Host.PersistentDataPath = SaveDir;
        UnityEngine.Random.InitState(seed);
        Host.SetScreen(1080, 1920);
        Host.LoadScene("Main");
        // The config replies come in real time; the game reads them 2 s in.
        for (int i = 0; i < 300 && Manager_GetURL.getInstance().constList == null; i++)
        {
            Host.Frame();
            System.Threading.Thread.Sleep(10);
        }
        Host.Run(0.1f);
    }

    public static Data_Player Player { get { return Manager_Game._Instance.MePlayer; } }
    public void Run(float seconds) { Host.Run(seconds); }
    public GameObject Find(string path) { return GameObject.Find(path); }
    public T Get<T>(string path) { GameObject go = GameObject.Find(path); Assert.True(go != null, "no active " + path); return go.GetComponent<T>(); }
    public void Click(string path) { Assert.True(Host.Click(path), "no active " + path); Host.Run(0.1f); }
    public GameObject Resolve(string path) { return Host.Resolve(path); }
    public static Texture Tex(string path) { return GameObject.Find(path).GetComponent<MeshRenderer>().material.mainTexture; }
    public const string UI = "GUIRoot/Canvas_UI/";

    // The guide's OK on a first start: a new game begins.
    public void StartNewGame()
    {
        Click(UI + "UI_Main(Clone)/UI_Guide/OK");
        Run(2.5f);
    }

    // A drag of dx pixels from the middle of the screen, then the finger lifts: the waiting ball is shot.
    public void Shoot(float dx = 0)
    {
        Host.TouchDown(540, 1000);
        Host.TouchMove(540 + dx, 1000);
        Host.TouchUp();
        Host.Run(0.1f);
    }

    // Closes the settings panel, then shoots a random ball, which merges with a ball on the table.
    public void CloseSettingsAndShootARandomBall()
    {
        Click(UI + "UI_System(Clone)/Back/Btn_Close");
        Run(2f);
        Click(UI + "UI_Main(Clone)/lock_Down/btn_Random");
        Shoot();
        Run(2f);
    }

    // Writes a player's saved game to dir: player fields as JSON members (they override the defaults
    // here), a waiting ball of power `wait`, and balls "power,x,z[,type]" on the table ("power"
    // alone: one more waiting ball).
    public static void WriteSave(string dir, string player, int wait, string[] balls, int maxPower)
    {
        Directory.CreateDirectory(dir);
        StringBuilder sb = new StringBuilder("{\"m_Ver\":\"1.0.0\",\"m_bGameRun\":true,\"m_nMinPower\":1,\"m_nMaxPower\":" + maxPower + ",\"m_Lv\":1,\"m_Shot\":10,\"m_Skin\":[]" + player + "}\n");
        sb.Append("{\"BallState\":0,\"Step\":" + wait + "}\n");
        foreach (string b in balls)
        {
            string[] p = b.Split(',');
            if (p.Length == 1) sb.Append("{\"BallState\":0,\"Step\":" + p[0] + "}\n");
            else sb.Append("{\"BallState\":1,\"Step\":" + p[0] + ",\"PosX\":" + (int)Math.Round(float.Parse(p[1]) * 100) + ",\"PosY\":" + (int)Math.Round(float.Parse(p[2]) * 100) + ",\"BallType\":" + (p.Length > 3 ? p[3] : "0") + "}\n");
        }
        File.WriteAllText(Path.Combine(dir, "user"), sb.ToString());
    }

    public void Dispose()
    {
        Host.Unload();
        if (m_OwnDir) try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }

    public static void StopConfigServer()
    {
        if (s_Server == null) return;
        try { s_Server.Kill(); } catch (InvalidOperationException) { }
        s_Server = null;
    }

    // A port on this machine that nothing listens on.
    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static void StartConfigServer()
    {
        if (s_Server != null) return;
        int port = FreePort();
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "stubs", "config_server.py"))) root = Path.GetDirectoryName(root);
        s_Server = Process.Start(new ProcessStartInfo("python3", "stubs/config_server.py " + port) { WorkingDirectory = root, RedirectStandardOutput = true, RedirectStandardError = true });
        s_Server.OutputDataReceived += (s, e) => { };
        s_Server.ErrorDataReceived += (s, e) => { };
        s_Server.BeginOutputReadLine();
        s_Server.BeginErrorReadLine();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        for (int i = 0; i < 50; i++)
        {
            try { using (TcpClient c = new TcpClient("127.0.0.1", port)) return; }
            catch (SocketException) { System.Threading.Thread.Sleep(100); }
        }
    }
}
