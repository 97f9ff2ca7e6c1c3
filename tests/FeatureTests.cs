/*
 * Drives the game as a player would: each test writes a saved game into a new temporary folder,
 * starts a Play on it, clicks UI paths and advances time, then checks the player data in
 * Play.Player, the manager singletons and which objects GameObject.Find can reach. The path
 * constants name the cloned panels under Play.UI, so Shown tells whether a panel or button is in
 * the scene at that moment. Continue records its folder in m_Dir so that Dispose can delete it
 * after the using block has disposed the Play. A test that builds Play without a save leaves m_Dir
 * null, and Dispose skips it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 6-10 and 13 (bomb, random ball, tasks, skin shop, scene panel, settings), then Manager_Task's
// conditions and the harmless mistakes, on boards set up as a player's saved game.
[Collection("Game")]
public class FeatureTests : IDisposable
{
    /// <summary>
    /// Paths are joined by plain concatenation, so each constant ends in a slash and a test appends
    /// the child path to it.
    /// </summary>
    const string M = Play.UI + "UI_Main(Clone)/";
    const string Task = Play.UI + "UI_Task(Clone)/";
    const string Skin = Play.UI + "UI_Skin(Clone)/UI/";
    const string Scene = Play.UI + "UI_Scene(Clone)/";
    /// <summary>
    /// Reads Play.Player on every access, so after a new Play it gives that game's player.
    /// </summary>
    static Data_Player Me { get { return Play.Player; } }
    /// <summary>
    /// Set only by Continue. xUnit makes a new instance for each test, so each test has its own
    /// value.
    /// </summary>
    string m_Dir;

    // Continues a saved game (Play.WriteSave) with the target power 6.
    Play Continue(string player, int wait, string[] balls, int seed = 1)
    {
        // A GUID in the name gives every test its own folder, so no test can read another test's
        // save.
        m_Dir = Path.Combine(Path.GetTempPath(), "game-feat-" + Guid.NewGuid().ToString("N"));
        // Every caller passes the player fields as a JSON fragment that starts with a comma, or an
        // empty string for none. The wait value is the power of the waiting ball, and the last
        // argument sets the target power to 6.
        Play.WriteSave(m_Dir, player, wait, balls, 6);
        // The seed fixes the random draws of the run. The task test needs seed 31 for its offer.
        return new Play(m_Dir, seed);
    }
    /// <summary>
    /// Lets a test write a ball list inline. B() gives an empty list, for a save with no balls on
    /// the table.
    /// </summary>
    static string[] B(params string[] balls) { return balls; }

    public void Dispose()
    {
        // Only an IOException is caught while deleting, so a folder that can't be removed doesn't
        // fail a test that has passed.
        if (m_Dir != null) try { Directory.Delete(m_Dir, true); } catch (IOException) { }
    }

    /// <summary>
    /// The ball ready to shoot is a child of ShotDir. This is null while a shot is still rolling or
    /// no game is running.
    /// </summary>
    static Ctr_Ball Waiting { get { return GameObject.Find("SceneRoot/Root_Born/ShotDir").GetComponentInChildren<Ctr_Ball>(); } }
    static Ctr_Ball[] OnTable { get { return GameObject.Find("SceneRoot/Root_Ball").GetComponentsInChildren<Ctr_Ball>(); } }
    /// <summary>
    /// True only when GameObject.Find gives an object for the path, so a closed panel or a hidden
    /// Off marker reads as false.
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path) != null; }

    [Fact]
    public void BombButtonUsesABombThatClearsTheBallsItHitsAndAnAdGivesAnother()
    {
        // One bomb in stock; the table holds a 3, a 4 and a 5, and the one bomb shot must clear
        // all three within a second.
        using (Play play = Continue(",\"m_BombNum\":1", 2, B("3,0,0.4", "4,0.6,1.4", "5,-1,2.2")))
        {
            Assert.Equal(3, OnTable.Length);
            // The click uses up the stock at once: the count is 0 before the shot, and the waiting
            // ball has already turned into a bomb.
            play.Click(M + "lock_Down/btn_Bomb");
            Assert.Equal(0, Me.m_BombNum);
            Assert.Equal(Type_Ball.Type_Bomb, Waiting.BallType);
            play.Shoot();
            play.Run(1f);
            Assert.Empty(OnTable);
            // The extra 1.5 s gives a new waiting ball, which the next assertions read.
            play.Run(1.5f);
            // None left: the waiting ball stays a ball, and the ad gives a bomb and shows it.
            Host.Click(M + "lock_Down/btn_Bomb");
            Assert.Equal(Type_Ball.Type_Normal, Waiting.BallType);
            Assert.Equal(0, Me.m_BombNum);
            // The count is 0 right after the click and 1 after 0.2 s, so the bomb is granted some
            // time after the click.
            play.Run(0.2f);
            Assert.Equal(1, Me.m_BombNum);
            // The reward panel shows the bomb sprite. The waiting ball is checked again to show
            // that the granted bomb is only added to the stock and is not loaded.
            Assert.Equal("ball_bomb", play.Get<Image>(Play.UI + "UI_Reward(Clone)/Back/Ball/Ball").sprite.name);
            Assert.Equal(Type_Ball.Type_Normal, Waiting.BallType);
        }
    }

    [Fact]
    public void RandomButtonMakesABallThatMergesWithAnyAndAnAdGivesAnother()
    {
        // One random ball in stock and a single 4 on the table.
        using (Play play = Continue(",\"m_RadomNum\":1", 2, B("4,0,0.5")))
        {
            play.Click(M + "lock_Down/btn_Random");
            Assert.Equal(0, Me.m_RadomNum);
            Assert.Equal(Type_Ball.Type_Random, Waiting.BallType);
            play.Shoot();
            play.Run(1f);
            // The random ball merges with the 4 as an equal ball would, so one ball of the next
            // power, 5, is left.
            Assert.Equal(new[] { 5 }, OnTable.Select(b => b.PowerNum));
            play.Run(1.5f);
            // With none in stock, this click goes to the ad. Unlike the bomb test, the count is
            // checked with no Run after the click.
            play.Click(M + "lock_Down/btn_Random");
            Assert.Equal(1, Me.m_RadomNum);
            Assert.Equal("ball_random", play.Get<Image>(Play.UI + "UI_Reward(Clone)/Back/Ball/Ball").sprite.name);
        }
    }

    [Fact]
    public void TaskOfferAcceptedRunsOnTheTaskBarAndSuccessGivesAVipSkinStep()
    {
        // Seed 31: the continued game's CreateNewTask offers task 4, "unlock the next target".
        using (Play play = Continue("", 5, B("5,0,0.05"), 31))
        {
            // While the offer is open, the task bar (Collect) stays hidden. It shows only after
            // the offer is accepted.
            Assert.Equal("解锁下一个目标", play.Get<Text>(Task + "Offer/Desc").text);
            Assert.False(Shown(M + "Collect"));
            play.Click(Task + "Offer/Btn_OK");
            // 0.6 s lets the offer panel close before it is checked.
            play.Run(0.6f);
            Assert.False(Shown(Task + "Offer"));
            Assert.Equal("解锁下一个目标", play.Get<Text>(M + "Collect/Desc/Desc").text);
            Assert.Equal(1f, play.Get<Image>(M + "Collect/btn_collect/fill").fillAmount);
            // The waiting 5 hits the 5 at the origin and makes a 6, the target power. The target
            // moves to 7, which completes the task and hides the task bar.
            play.Shoot();
            play.Run(1f);
            Assert.Equal(7, Manager_Game._Instance.m_nMaxPower);
            Assert.False(Shown(M + "Collect"));
            // The reward is one step, shown as the vip sprite with count 1. Collecting it adds
            // that step to VIP skin 201, and afterwards the task slot is empty.
            Assert.Equal("vip", play.Get<Image>(Task + "Complete/Pic").sprite.name);
            Assert.Equal("1", play.Get<Text>(Task + "Complete/Num").text);
            play.Click(Task + "Complete/Btn_Get");
            play.Run(0.6f);
            Assert.False(Shown(Task + "Complete"));
            Assert.Equal(1, Me.GetSkin(201).CurCnt);
            Assert.Null(Manager_Task._Instance.ActTask.CurTask);
        }
    }

    [Fact]
    public void SkinShopPagesBuysPicksAndClosesWithItsAnimation()
    {
        // A "#n" suffix picks the sibling at zero-based index n among objects of the same name,
        // and a path with no suffix gives the first. Page 0, entry 1 is ball skin 2; page 1, entry
        // 1 is table skin 102; page 2, entry 0 is VIP skin 201.
        string icon = Skin + "List_Skin/Child_Group(Clone)#{0}/List/Pre_Skin(Clone)#{1}/Icon";
        // 250 gold, and VIP skin 201 already has 3 steps and is unlocked.
        using (Play play = Continue(",\"m_Gold\":250,\"m_Skin\":[{\"ID\":201,\"bLock\":false,\"Cnt\":3}]", 2, B("3,0,1")))
        {
            play.Click(M + "btn_skin");
            Assert.Equal("title_ball", play.Get<Image>(Skin + "Title").sprite.name);
            // Btn_Gold buys the cheapest locked skin on the page: skin 2 for 200 gold, which
            // leaves 250 - 200 = 50.
            play.Click(Skin + "Btn_Gold");
            Assert.Equal(50, Me.m_Gold);
            Assert.False(Me.GetSkin(2).bLock);
            play.Click(string.Format(icon, 0, 1));
            Assert.Equal(2, Me.m_UseBallSkin);
            Ctr_Ball ball = OnTable[0];
            // The ball already on the table takes the new texture at once. The key "2/3" pairs
            // skin 2 with the ball's power 3.
            Assert.Same(Manager_Asset._Instance.GetTex("2/3"), ball.GetComponent<MeshRenderer>().material.mainTexture);
            // On the ball page Btn_Notice gives 300 gold: 50 + 300 = 350, and the reward panel
            // shows the matching text.
            play.Click(Skin + "Btn_Notice");
            Assert.Equal(350, Me.m_Gold);
            Assert.Equal("金币+300", play.Get<Text>(Play.UI + "UI_Reward(Clone)/Back/InfoText").text);

            play.Run(1f);
            // Btn_Left goes from the ball page to the table page, then to the VIP page; Btn_Right
            // goes back. Each page change comes after 1 s of run time.
            play.Click(Skin + "Btn_Left");
            Assert.Equal("title_table", play.Get<Image>(Skin + "Title").sprite.name);
            // The cheapest locked table skin costs 300 here: 350 - 300 = 50. Picking it moves the
            // table texture to 102 at once.
            play.Click(Skin + "Btn_Gold");
            Assert.Equal(50, Me.m_Gold);
            play.Click(string.Format(icon, 1, 1));
            Assert.Equal(102, Me.m_UseTableSkin);
            Assert.Equal("102", Play.Tex("SceneRoot/Table/TableSkin").name);

            play.Run(1f);
            play.Click(Skin + "Btn_Left");
            Assert.Equal("title_vipball", play.Get<Image>(Skin + "Title").sprite.name);
            // Picking unlocked VIP skin 201 adds a Ring child to the ball on the table.
            play.Click(string.Format(icon, 2, 0));
            Assert.Equal(201, Me.m_UseBallSkin);
            Assert.NotNull(ball.transform.Find("Ring(Clone)"));
            // On the VIP page Btn_Notice adds a step to skin 202 instead of gold, so the gold
            // stays at 50.
            play.Click(Skin + "Btn_Notice");
            Assert.Equal(1, Me.GetSkin(202).CurCnt);
            Assert.Equal(50, Me.m_Gold);

            play.Run(1f);
            play.Click(Skin + "Btn_Right");
            Assert.Equal("title_table", play.Get<Image>(Skin + "Title").sprite.name);
            // Close doesn't remove the shop at once. It is still found until 0.5 s of its closing
            // animation has run.
            play.Click(Skin + "Btn_Close");
            Assert.True(Shown(Skin + "Title"));
            play.Run(0.5f);
            Assert.False(Shown(Skin + "Title"));
        }
    }

    [Fact]
    public void ScenePanelBuysStepsUnlocksUsesAndRestoresTheSceneInUseOnClose()
    {
        // 450 gold. The game starts on the scene in use, whose panel page has no gold button.
        using (Play play = Continue(",\"m_Gold\":450", 2, B("3,0,1")))
        {
            play.Click(M + "btn_Scene");
            Assert.False(Shown(Scene + "Btn_Gold"));
            // Paging to 302 previews it: the Plane texture and the Scene1 clone's lock position
            // change before anything is bought.
            play.Click(Scene + "Btn_Right");
            Assert.Equal("title_302", play.Get<Image>(Scene + "Title").sprite.name);
            Assert.Equal("302", Play.Tex("Plane").name);
            Assert.Equal(2.7f, GameObject.Find("Scene1(Clone)").GetComponent<LockToPos>().vLockPos.x);
            Assert.Equal(0f, play.Get<Image>(Scene + "ProGress/Fill").fillAmount);
            // Each gold step costs 200 (450 - 2 × 200 = 50). Two steps fill 2/3, so this scene
            // needs three.
            play.Click(Scene + "Btn_Gold");
            play.Click(Scene + "Btn_Gold");
            Assert.Equal(50, Me.m_Gold);
            Assert.Equal(2f / 3, play.Get<Image>(Scene + "ProGress/Fill").fillAmount, 3);
            // The free step adds the third one. With all steps in, the gold button goes away.
            play.Click(Scene + "Btn_Free");
            Assert.Equal("解锁次数+1", play.Get<Text>(Play.UI + "UI_Reward(Clone)/Back/InfoText").text);
            Assert.False(Shown(Scene + "Btn_Gold"));
            // Btn_Unlock unlocks 302. Btn_Use then makes it the scene in use and hides Btn_Use.
            play.Click(Scene + "Btn_Unlock");
            Assert.False(Me.GetSkin(302).bLock);
            play.Click(Scene + "Btn_Use");
            Assert.Equal(302, Me.m_UseSceneID);
            Assert.False(Shown(Scene + "Btn_Use"));
            // Paging on previews 303. Closing puts back the Plane texture of the scene in use
            // (302) and leaves one Scene1 clone, with no second one at index 1.
            play.Click(Scene + "Btn_Right");
            Assert.Equal("303", Play.Tex("Plane").name);
            play.Click(Scene + "Btn_Close");
            Assert.False(Shown(Scene + "Title"));
            Assert.Equal("302", Play.Tex("Plane").name);
            Assert.Equal(2.7f, GameObject.Find("Scene1(Clone)").GetComponent<LockToPos>().vLockPos.x);
            Assert.Null(Host.Resolve("Scene1(Clone)#1"));
        }
    }

    [Fact]
    public void SystemButtonOpensSettingsWithAnInterstitialAndTogglesSoundAndVibration()
    {
        List<string> log = new List<string>();
        // Collects every log line. The finally block unhooks it, so the hook can't outlive this
        // test.
        Action<LogType, string> hook = (t, s) => log.Add(s);
        Host.LogMessage += hook;
        try
        {
            using (Play play = Continue("", 2, B()))
            {
                const string P = Play.UI + "UI_System(Clone)/Back/";
                Manager_SDK._Instance.mySDKType = 1; // the remote config's "1": the SDK with interstitials
                play.Click(M + "btn_system");
                // The SDK type is set before the click, so opening settings runs with it and logs
                // the interstitial load call.
                Assert.Contains("[Activity] LoadADInterstitia()", log);
                // Sound starts on, with no Off marker. One click turns it off and shows the
                // marker.
                Assert.False(Shown(P + "Btn_Sound/Off"));
                play.Click(P + "Btn_Sound");
                Assert.False(Manater_Sound._Instance.bSoundOn);
                Assert.True(Shown(P + "Btn_Sound/Off"));
                // Vibration is clicked off and back on before the third click, so both directions
                // are checked against the Off marker.
                play.Click(P + "Btn_Vib");
                play.Click(P + "Btn_Vib");
                Assert.True(Manager_Vib._Instance.bShakeOn);
                Assert.False(Shown(P + "Btn_Vib/Off"));
                play.Click(P + "Btn_Vib");
                Assert.False(Manager_Vib._Instance.bShakeOn);
                Assert.True(Shown(P + "Btn_Vib/Off"));
                // The panel is still there right after the click and is gone after 0.5 s of its
                // closing animation.
                play.Click(P + "Btn_Close");
                play.Run(0.5f);
                Assert.False(Shown(P + "Btn_Close"));
            }
        }
        finally { Host.LogMessage -= hook; }
    }

    // Manager_Task: the task offered as CreateNewTask's draws fall (a colour task with colour level
    // `col`) is accepted, then fed: "cL*n" n merges of colour level L, "f*n" flash-ball merges,
    // "m*n" merges of equal balls on the board (CombineBall), "s*n" shots, "t*n" seconds,
    // "p" the next target unlocked, "d" declined from the task bar, "nI" task I offered and accepted.
    [Theory]
    [InlineData(1, 0, "c1*9", "running")]
    [InlineData(1, 0, "c1*10", "won")]
    [InlineData(1, 0, "c1*3 d", "cleared")]
    [InlineData(2, 0, "t*50 c1*8", "won")]
    [InlineData(2, 0, "c1*7 t*63", "cleared")]
    [InlineData(3, 0, "m*4 s*9", "running")]
    [InlineData(3, 0, "m*4 s*10", "cleared")]
    [InlineData(3, 0, "s*9 m*5", "won")]
    [InlineData(5, 0, "t*170 p", "won")]
    [InlineData(5, 0, "t*185", "cleared")]
    [InlineData(6, 2, "c1*5 c3*5 c4*5 c2*3", "running")]
    [InlineData(6, 2, "c2*4", "won")]
    [InlineData(8, 0, "c1*5 f*2", "running")]
    [InlineData(8, 0, "f*3", "won")]
    [InlineData(2, 0, "d n1 m*1", "running")]
    public void TaskConditionsEndTheTaskAsItsTextSays(int id, int col, string steps, string end)
    {
        // The ten balls give powers 1, 1, 2, 2, 3, 3, 4, 4, 1, 1, so merges of equal balls are
        // available. The cases set limits: task 1 wins on the 10th merge of colour level 1, not
        // the 9th. Task 3 wins on the 5th board merge within 9 shots and is cleared on the 10th
        // shot. Task 2 wins with 8 merges at 50 s but is cleared at 63 s. Task 5 wins when the
        // next target is unlocked at 170 s and is cleared at 185 s.
        using (Play play = Continue(",\"m_Shot\":30", 1, B("1,-1,0", "1,-1,0.7", "2,1,0", "2,1,0.7", "3,-1,1.6", "3,-1,2.3", "4,1,1.6", "4,1,2.3", "1,0,1.2", "1,0,1.9")))
        {
            Manager_Task tasks = Manager_Task._Instance;
            Manager_Game game = Manager_Game._Instance;
            string desc = null;
            Action<int> offer = task =>
            {
                // Searches for the first seed whose draws match what the test expects
                // CreateNewTask to need for this task. The first Range(1, 10), which gives 1 to 9,
                // must be at least 6, and the second must equal the task id. For a colour task a
                // third draw over the ball powers must equal col; when col is 0, || stops the
                // third draw from being made.
                for (int s = 0; ; s++)
                {
                    UnityEngine.Random.InitState(s);
                    // Once a seed matches, the state is reset to it, so CreateNewTask starts from
                    // the same draws the loop checked.
                    if (UnityEngine.Random.Range(1, 10) >= 6 && UnityEngine.Random.Range(1, 10) == task
                        && (col == 0 || UnityEngine.Random.Range(game.m_nMinPower, game.m_nMaxPower - 1) == col)) { UnityEngine.Random.InitState(s); break; }
                }
                // The offer must be made. Its description is saved so a running task can be
                // compared with the task bar's text.
                Assert.True(tasks.CreateNewTask());
                desc = play.Get<Text>(Task + "Offer/Desc").text;
                play.Click(Task + "Offer/Btn_OK");
                play.Run(0.6f);
            };
            offer(id);
            // With col 2, the offer must show this colour-task text.
            if (col > 0) Assert.Equal("合成4次红色球", desc);
            foreach (string step in steps.Split(' '))
            {
                // A step is a letter, an optional digit, then '*' and a count. A step of two
                // characters or fewer ("p", "d", "n1") counts 1. Examples: "c1*10" gives n = 10,
                // and "t*50" gives 50.
                int n = step.Length > 2 ? int.Parse(step.Substring(step.IndexOf('*') + 1)) : 1;
                // A time step runs once for n seconds. Every other step repeats n times.
                for (int i = 0; i < (step[0] == 't' ? 1 : n); i++)
                    switch (step[0])
                    {
                        // step[1] - '0' turns the digit into the colour level: "c3" gives 3.
                        case 'c': tasks.RefreshTask(Type_Condition.Type_Combine, 1, step[1] - '0', Type_Ball.Type_Normal); break;
                        case 'f': tasks.RefreshTask(Type_Condition.Type_Combine, 1, 1, Type_Ball.Type_Flash); break;
                        // Each shot is reported with power one below the current target.
                        case 's': tasks.UpdateShotCnt(game.m_nMaxPower - 1); break;
                        // Takes the first power, in table order, that has at least two balls, and
                        // merges two of those balls through CombineBall.
                        case 'm': Ctr_Ball[] pair = OnTable.GroupBy(b => b.PowerNum).First(g => g.Count() > 1).Take(2).ToArray(); game.CombineBall(pair[0], pair[1]); break;
                        case 't': play.Run(n); break;
                        case 'p': game.SetNextStepData(); break;
                    }
                // Declining opens the offer again from the task bar's button, then closes it.
                if (step[0] == 'd') { play.Click(M + "Collect/btn_collect"); play.Click(Task + "Offer/Btn_Close"); }
                // Offers and accepts the task whose id is the digit, for example "n1".
                if (step[0] == 'n') offer(step[1] - '0');
            }
            play.Run(0.6f);
            // Exactly one of the three outcomes may hold: the task bar shown for running, the
            // Complete panel for won, an empty task slot for cleared. The other two must be false.
            Assert.Equal(end == "running", Shown(M + "Collect"));
            Assert.Equal(end == "won", Shown(Task + "Complete"));
            Assert.Equal(end == "cleared", tasks.ActTask.CurTask == null);
            if (end == "running") Assert.Equal(desc, play.Get<Text>(M + "Collect/Desc/Desc").text);
        }
    }

    // Harmless mistakes leave everything as it was: a skin or scene step without enough gold, a
    // locked skin, a random ball before any game runs.
    [Theory]
    [InlineData("gold")]
    [InlineData("locked")]
    [InlineData("random")]
    public void HarmlessMistakesChangeNothing(string mistake)
    {
        // A Play without a save has no running game. Clicking Random there must not change the
        // count, load a ball or open the reward panel.
        if (mistake == "random")
        {
            using (Play play = new Play())
            {
                play.Click(M + "lock_Down/btn_Random");
                play.Run(0.2f);
                Assert.False(Manager_Game._Instance.GameRunning);
                Assert.Equal(0, Me.m_RadomNum);
                Assert.Null(Waiting);
                Assert.False(Shown(Play.UI + "UI_Reward(Clone)"));
            }
            return;
        }
        // 150 gold is less than the 200 that a skin or scene step costs in these tests.
        using (Play play = Continue(",\"m_Gold\":150", 2, B("3,0,1")))
        {
            Ctr_Ball ball = OnTable[0];
            Material before = ball.GetComponent<MeshRenderer>().material;
            play.Click(M + "btn_skin");
            if (mistake == "gold")
            {
                // The failed shop purchase is followed by a failed scene gold step. Neither may
                // spend gold or add a step to scene 302.
                play.Click(Skin + "Btn_Gold");
                play.Click(Skin + "Btn_Close");
                play.Run(0.5f);
                play.Click(M + "btn_Scene");
                play.Click(Scene + "Btn_Right");
                play.Click(Scene + "Btn_Gold");
                Assert.Equal(0, Me.GetSkin(302).CurCnt);
                Assert.Equal(0f, play.Get<Image>(Scene + "ProGress/Fill").fillAmount);
            }
            else
            {
                // Entry #1 is ball skin 2, still locked. Picking it keeps skin 1 in use, keeps the
                // ball's material object and leaves the selection mark on the first entry.
                play.Click(Skin + "List_Skin/Child_Group(Clone)/List/Pre_Skin(Clone)#1/Icon");
                Assert.Equal(1, Me.m_UseBallSkin);
                Assert.Same(before, ball.GetComponent<MeshRenderer>().material);
                Assert.True(Shown(Skin + "List_Skin/Child_Group(Clone)/List/Pre_Skin(Clone)/Sel"));
            }
            // Both mistakes must leave the gold and the lock on skin 2 as they were.
            Assert.Equal(150, Me.m_Gold);
            Assert.True(Me.GetSkin(2).bLock);
        }
    }
}
