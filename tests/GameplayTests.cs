/*
 * Tests aiming, shooting, merging, levelling up, running out of shots, saving and screen fitting
 * by running a Play on a save that Continue writes to this instance's m_Dir, or on a fresh game,
 * with touches, clicks and frames sent through Host. The later facts and theories call
 * Data_Player, Manager_Math and Manager_Game directly, some with no Play at all. Dispose sets the
 * screen back to 1080x1920, because the screen-fit test changes it, and then deletes the save
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 2-5, 14 and 16 (aim and shoot, merge, level up, out of shots, save and continue, screen fit),
// then the rules they rest on: Data_Player, Manager_Math, AddRedPackageNum and Manager_Local.
[Collection("Game")]
public class GameplayTests : IDisposable
{
    const string M = Play.UI + "UI_Main(Clone)/";
    static Data_Player Me { get { return Play.Player; } }
    static Manager_Game Game { get { return Manager_Game._Instance; } }
    /// <summary>
    /// Each instance, and so each test, has its own folder name.
    /// </summary>
    readonly string m_Dir = Path.Combine(Path.GetTempPath(), "game-play-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // Undoes the 1080x2400 screen that the screen-fit test sets, so the next test starts at
        // the usual size.
        Host.SetScreen(1080, 1920);
        try { Directory.Delete(m_Dir, true); } catch (IOException) { }
    }

    // Continues the saved game (Play.WriteSave, target power 6; BallType 3 is a flash ball) written
    // to the persistent folder, as a player's next start does.
    Play Continue(string player, int wait, params string[] balls)
    {
        Play.WriteSave(m_Dir, player, wait, balls, 6);
        Play play = new Play(m_Dir);
        // Runs 0.2 s before returning, so every test starts on a game that has had time to load.
        play.Run(0.2f);
        return play;
    }

    static Ctr_Ball Waiting { get { return GameObject.Find("SceneRoot/Root_Born/ShotDir").GetComponentInChildren<Ctr_Ball>(); } }
    static Ctr_Ball[] Table { get { return GameObject.Find("SceneRoot/Root_Ball").GetComponentsInChildren<Ctr_Ball>(); } }
    /// <summary>
    /// Aim in degrees from +z toward +x, from Atan2(x, z): 0 is straight ahead and positive angles
    /// are to the right.
    /// </summary>
    static float Aim { get { Vector3 f = Ctr_Line._Instance.GetDir(); return Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg; } }

    [Fact]
    public void ADragTurnsTheAimAndLiftingShootsAlongItButNotFromAButtonOrAnOpenPanel()
    {
        using (Play play = new Play())
        {
            play.StartNewGame();
            Ctr_Ball ball = Waiting;
            // The aim follows the drag from the press point: +270 px gives 25° and -270 px gives
            // -25°, while -600 px stops at -50°.
            Host.TouchDown(600, 1000);
            Host.TouchMove(870, 1000);
            play.Run(0.1f);
            Assert.Equal(25, Aim, 2);
            Host.TouchMove(0, 1000);
            play.Run(0.1f);
            Assert.Equal(-50, Aim, 2);
            Host.TouchMove(330, 1000);
            Host.TouchUp();
            play.Run(0.05f);
            // Lifting shoots at once: within 0.05 s the ball has left ShotDir for the table and
            // moves at -25°.
            Assert.Null(Waiting);
            Assert.Contains(ball, Table);
            Vector3 v = ball.GetComponent<Rigidbody>().velocity;
            Assert.Equal(-25, Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg, 0.5);
            // The count is still 14, a new game's count, after the lift. It drops to 13 only when
            // the next ball waits: not yet after 1.8 s, but after 0.3 s more.
            Assert.Equal(14, Me.m_Shot);
            play.Run(1.8f);
            Assert.Null(Waiting);
            play.Run(0.3f);
            Assert.NotNull(Waiting);
            Assert.Equal(13, Me.m_Shot);

            ball = Waiting;
            float aim = Aim;
            // Where the player sees the bomb button: the bottom bar sits at the shooter's pixel.
            Vector3 p = Manager_Touch._Instance.WolrdCamera.WorldToScreenPoint(Game.Root_Born.position) + play.Find(M + "lock_Down/btn_Bomb").transform.localPosition;
            // A drag that starts on the bomb button must neither turn the aim nor shoot: after 2.5
            // s the same ball waits, the aim is unchanged and the count is 13.
            Host.TouchDown(p.x, p.y);
            Host.TouchMove(p.x + 300, p.y);
            Host.TouchUp();
            play.Run(2.5f);
            Assert.Same(ball, Waiting);
            Assert.Equal(aim, Aim);
            Assert.Equal(13, Me.m_Shot);

            // Nor from the skin button, whose click opens the shop; the open shop covers the table.
            Host.TouchDown(990, 1540);
            Host.TouchMove(1090, 1540);
            Host.TouchUp();
            play.Click(M + "btn_skin");
            // With the shop open, Shoot(100) must be ignored.
            play.Shoot(100);
            play.Run(2.5f);
            Assert.Same(ball, Waiting);
            Assert.Equal(13, Me.m_Shot);
            play.Click(Play.UI + "UI_Skin(Clone)/UI/Btn_Close");
            // After the close animation the shop is gone, and the same ball can be shot.
            play.Run(1f);
            Assert.Null(play.Find(Play.UI + "UI_Skin(Clone)"));
            play.Shoot(100);
            Assert.Contains(ball, Table);
        }
    }

    [Fact]
    public void EqualBallsMergeIntoTheNextPowerAndTwoMergesFromOneShotShowTheCombo()
    {
        // The waiting 2 hits a flash 2; the 3 they make lands against a 3, and 4 is the target power.
        using (Play play = Continue(",\"m_nMaxPower\":4", 2, "2,0,0,3", "3,0.51,-0.2"))
        {
            play.Shoot();
            // Steps one frame at a time, at most 120 frames, until the first merge scores, so the
            // state between the two merges can be checked.
            for (int i = 0; i < 120 && Me.m_CurScore == 0; i++) Host.Frame();
            // After the first merge there are two 3s and the score is 2, with no combo marker yet.
            Assert.Equal(new[] { 3, 3 }, Table.Select(b => b.PowerNum));
            Assert.Equal(2, Me.m_CurScore);
            Assert.Equal(1, Me.m_CurExp);
            Assert.Equal(11, Me.m_Shot);
            Assert.Equal(20, Me.m_Gold);
            Assert.Null(play.Find(M + "D_Hit"));
            play.Run(0.8f);
            // The second merge makes a 4, the target power. The score gains 4 (2 + 4), one shot is
            // added (11 to 12), D_Hit appears, and the target moves to 5, as the top bar's texture
            // shows.
            Assert.Equal(4, Assert.Single(Table).PowerNum);
            Assert.Equal(2 + 4, Me.m_CurScore);
            Assert.Equal(2, Me.m_CurExp);
            Assert.Equal(12, Me.m_Shot);
            Assert.NotNull(play.Find(M + "D_Hit"));
            Assert.Equal(5, Game.m_nMaxPower);
            Assert.Equal("5", UI_Main._Instance.transform.Find("lock_Up/Back/DestBall/BallPic").GetComponent<MeshRenderer>().material.mainTexture.name);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FullExperienceOpensLevelUpWhoseButtonGivesGoldThenFreeOrClose(bool free)
    {
        // Two touching 2s merge at once: the 100th point of experience.
        using (Play play = Continue(",\"m_CurExp\":99", 1, "2,0,0.5", "2,0,1"))
        {
            string P = Play.UI + "UI_LvUp(Clone)/Back/";
            // Level 2, with experience reset to 0 and max experience raised from 100 at level 1 to
            // 300.
            Assert.Equal(2, Me.m_Lv);
            Assert.Equal(0, Me.m_CurExp);
            Assert.Equal(300, Me.m_MaxExp);
            Assert.Null(play.Find(P + "Btn_Free"));
            // Btn_2 gives one of the Const_Data.LvUP_Gold amounts, then swaps the buttons for the
            // gold number.
            play.Click(P + "BtnObj/Btn_2");
            Assert.Contains(Me.m_Gold, Const_Data.LvUP_Gold);
            Assert.Null(play.Find(P + "BtnObj"));
            Assert.NotNull(play.Find(P + "Num_Gold"));
            int gold = Me.m_Gold;
            // Btn_Free appears only after 1 s, and no Btn_Close is shown then. While the level-up
            // panel is open, no task is offered.
            play.Run(1f);
            Assert.NotNull(play.Find(P + "Btn_Free"));
            Assert.Null(play.Find(P + "Btn_Close"));
            play.Run(1f);
            Assert.Null(play.Find(Play.UI + "UI_Task(Clone)/Offer"));
            play.Click(P + (free ? "Btn_Free" : "Btn_Close"));
            play.Run(0.6f);
            Assert.Null(play.Find(Play.UI + "UI_LvUp(Clone)"));
            // Free adds 300 gold and Close adds none. Either way, a task offer follows once the
            // panel is gone.
            Assert.Equal(gold + (free ? 300 : 0), Me.m_Gold);
            if (free) Assert.Equal("金币+300", play.Get<Text>(Play.UI + "UI_Reward(Clone)/Back/InfoText").text);
            Assert.NotNull(play.Find(Play.UI + "UI_Task(Clone)/Offer"));
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OutOfShotsOpensTheResultWithReviveOrRestart(bool revive)
    {
        // No shots left, score 50, two bombs in stock. After the last shot no ball waits, and the
        // result panel is up.
        using (Play play = Continue(",\"m_Shot\":0,\"m_CurScore\":50,\"m_BombNum\":2", 1, "3,0,2"))
        {
            string R = Play.UI + "UI_Result(Clone)/Back/";
            play.Shoot();
            play.Run(2.2f);
            Assert.Null(Waiting);
            // A bomb still waiting when the new game starts goes back to the bomb pool.
            Ctr_Ball bomb = null;
            // The bomb button still loads a ball while the result panel is open.
            if (!revive) { play.Click(M + "lock_Down/btn_Bomb"); bomb = Waiting; }
            play.Click(R + (revive ? "Btn_Free" : "Btn_Restart"));
            play.Run(0.6f);
            Assert.Null(play.Find(Play.UI + "UI_Result(Clone)"));
            Assert.NotNull(Waiting);
            if (revive)
            {
                Assert.Equal("复活+1", play.Get<Text>(Play.UI + "UI_Reward(Clone)/Back/InfoText").text);
                // Revive gives 4 shots and keeps both table balls and the score of 50.
                Assert.Equal(4, Me.m_Shot);
                Assert.Equal(2, Table.Length);
                Assert.Equal(50, Me.m_CurScore);
            }
            else
            {
                // Restart gives 14 shots, an empty table and a score of 0. Pressing bomb again
                // loads the same bomb object that was waiting.
                Assert.Equal(14, Me.m_Shot);
                Assert.Empty(Table);
                Assert.Equal(0, Me.m_CurScore);
                play.Click(M + "lock_Down/btn_Bomb");
                Assert.Same(bomb, Waiting);
            }
        }
    }

    [Fact]
    public void TheGameIsSavedEveryTwoSecondsAndTheNextStartContinuesIt()
    {
        Vector3 pos;
        int next;
        using (Play play = Continue(",\"m_Gold\":1234,\"m_Lv\":3,\"m_CurScore\":42,\"m_UseBallSkin\":3,\"m_UseTableSkin\":102,"
            + "\"m_Skin\":[{\"ID\":3,\"bLock\":false,\"Cnt\":1},{\"ID\":102,\"bLock\":false,\"Cnt\":0}]", 2, "5,-0.8,2"))
        {
            // The waiting 2 is shot. After 2.5 s it rests on the table and a new ball waits.
            play.Shoot(100);
            play.Run(2.5f);
            pos = Table.Single(b => b.PowerNum == 2).transform.localPosition;
            next = Waiting.PowerNum;
            // 3 s of wall-clock time covers at least one two-second save.
            Thread.Sleep(3000);
        }
        Thread.Sleep(100);
        // The last write has the shot ball on the table and the next one waiting, and one shot less.
        string[] lines = File.ReadAllLines(Path.Combine(m_Dir, "user"));
        Assert.Equal(9, JsonUtility.FromJson<Data_PlayerSaveData>(lines[0]).m_Shot);
        Assert.Equal(new[] { 0, 1, 1 }, lines.Skip(1).Select(l => JsonUtility.FromJson<Data_SaveData>(l).BallState).OrderBy(x => x));
        // A new Play on the same folder continues the game with no guide. Positions must match the
        // saved ones to 0.1.
        using (Play play = new Play(m_Dir))
        {
            play.Run(0.2f);
            Assert.Null(play.Find(M + "UI_Guide"));
            Assert.True(Game.GameRunning);
            Assert.Equal(new[] { 3, 42, 1234, 9 }, new[] { Me.m_Lv, Me.m_CurScore, Me.m_Gold, Me.m_Shot });
            Assert.Equal(3, Me.m_UseBallSkin);
            Assert.False(Me.GetSkin(3).bLock);
            Assert.Equal("102", Play.Tex("SceneRoot/Table/TableSkin").name);
            Assert.Equal(next, Waiting.PowerNum);
            Ctr_Ball shot = Table.Single(b => b.PowerNum == 2);
            Assert.Equal(pos.x, shot.transform.localPosition.x, 0.1);
            Assert.Equal(pos.z, shot.transform.localPosition.z, 0.1);
            Assert.Contains(Table, b => b.PowerNum == 5);
        }
    }

    [Fact]
    public void TheSceneIsScaledToWhatTheCameraSeesAndTheBarsFollowIt()
    {
        using (Play play = new Play())
        {
            // At 1080x1920 the scale is 1. At 1080x2400 it becomes 0.45 / 0.5625 = 0.8.
            Assert.Equal(1, GameObject.Find("SceneRoot").transform.localScale.x, 3);
            Host.SetScreen(1080, 2400);
            Host.LoadScene("Main");
            Host.Run(0.2f);
            // The ground the camera sees is as wide as the screen's aspect: 0.45 / 0.5625.
            Transform root = GameObject.Find("SceneRoot").transform;
            Assert.Equal(0.8f, root.localScale.x, 3);
            Assert.Equal(0.1f, root.position.z, 3);
            Camera cam = Manager_Touch._Instance.WolrdCamera;
            foreach (string bar in new[] { "lock_Up:SceneRoot/Root_Dest", "lock_Down:SceneRoot/Root_Born/ShotDir" })
            {
                string[] s = bar.Split(':');
                // Each bar's anchored position must equal its scene anchor's viewport point times
                // 1080 x 1920. That is the 1920 reference height, not the screen's 2400.
                Vector3 v = cam.WorldToViewportPoint(GameObject.Find(s[1]).transform.position);
                Vector2 at = play.Get<RectTransform>(M + s[0]).anchoredPosition;
                Assert.Equal(v.x * 1080, at.x, 1);
                Assert.Equal(v.y * 1920, at.y, 1);
            }
        }
    }

    static Data_Player Skins()
    {
        // Loads only the skin table from Skin.txt into a bare Data_Player, with no game running.
        Data_Player p = new Data_Player();
        p.LoadSkinData(File.ReadAllText(Path.Combine(Host.AssetsPath, "Resources", "Config", "Skin.txt")));
        return p;
    }

    [Fact]
    public void SkinListsByTypeAndUnlockingAndTheCheapestLockedSkin()
    {
        Data_Player p = Skins();
        // Types 0 to 3 each hold six IDs, t × 100 + 1 to t × 100 + 6 (1-6, 101-106, 201-206,
        // 301-306). Type 4 has none and gives null.
        for (int t = 0; t < 4; t++) Assert.Equal(Enumerable.Range(t * 100 + 1, 6), p.GetSkinList(t).Keys.OrderBy(k => k));
        Assert.Null(p.GetSkinList(4));
        // The cheapest locked ball skin is 2, at 200 gold. With 2 unlocked it is 3. Once 2 to 6
        // are unlocked, both the ID and the price are 0.
        Assert.Equal(2, p.GetCheapestSkinID(0));
        Assert.Equal(200, p.GetCheapestSkinGold(0));
        p.SetUnLock(2);
        Assert.False(p.GetSkinList(0)[2].bLock);
        Assert.Equal(3, p.GetCheapestSkinID(0));
        foreach (int id in new[] { 3, 4, 5, 6 }) p.SetUnLock(id);
        Assert.Equal(0, p.GetCheapestSkinID(0));
        Assert.Equal(0, p.GetCheapestSkinGold(0));
        Assert.Equal(102, p.GetCheapestSkinID(1));
        // VIP skins need MaxCnt (3) steps; a step without auto-lock counts but leaves the lock.
        Assert.Equal(201, p.GetVipSkinByTask());
        p.AddOneToSkin(201);
        p.AddOneToSkin(201);
        Assert.True(p.GetSkin(201).bLock);
        p.AddOneToSkin(201);
        Assert.False(p.GetSkin(201).bLock);
        // Three steps without auto-unlock leave 202 locked, so it is still the VIP skin offered.
        // With 202 to 206 unlocked there is none, and the result is -1.
        for (int i = 0; i < 3; i++) p.AddOneToSkin(202, false);
        Assert.Equal(3, p.GetSkinProgressNum(202));
        Assert.True(p.GetSkin(202).bLock);
        Assert.Equal(202, p.GetVipSkinByTask());
        foreach (int id in new[] { 202, 203, 204, 205, 206 }) p.SetUnLock(id);
        Assert.Equal(-1, p.GetVipSkinByTask());
    }

    // Out-of-range choices in a save fall back to the first skin, table and scene; level 0 counts as 1.
    [Fact]
    public void PlayerSaveDataOutOfRangeFallsBackToTheFirstSkinTableAndScene()
    {
        Data_Player b = Skins();
        Data_PlayerSaveData d = new Data_PlayerSaveData { m_Lv = 0, m_UseBallSkin = 207, m_UseTableSkin = 107, m_UseSceneID = 300, m_Skin = new Data_SkinSaveData[0] };
        b.InitFromSaveData(d);
        // Level 0 becomes 1, with max experience 100. Ball skin 207, table 107 and scene 300 lie
        // outside 1-6, 101-106 and 301-306, and fall back to 1, 101 and 301.
        Assert.Equal(new[] { 1, 100, 1, 101, 301 }, new[] { b.m_Lv, b.m_MaxExp, b.m_UseBallSkin, b.m_UseTableSkin, b.m_UseSceneID });
    }

    [Fact]
    public void AddExpBelowMaxExpDoesNotLevelUp()
    {
        using (Play play = new Play())
        {
            play.StartNewGame();
            // 99 of 100 experience returns false and opens no level-up panel.
            Assert.False(Me.AddExp(99));
            Assert.Equal(new[] { 1, 99, 100 }, new[] { Me.m_Lv, Me.m_CurExp, Me.m_MaxExp });
            Assert.Null(play.Find(Play.UI + "UI_LvUp(Clone)"));
        }
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(20, 10)]
    [InlineData(25, 5)]
    public void GetBallLVRunsOneToTen(int power, int lv)
    {
        Assert.Equal(lv, Manager_Math._Instance.GetBallLV(power));
    }

    [Theory]
    [InlineData(3, "T")]
    [InlineData(5, "C")]
    [InlineData(701, "ZZ")]
    [InlineData(702, null)]
    public void GetLetterGivesKMBTThenTheOtherLettersThenPairs(int index, string letter)
    {
        char[] c = Manager_Math._Instance.GetLetter(index);
        // A null array means the index has no letter, as for 702, and is compared as a null
        // string.
        Assert.Equal(letter, c == null ? null : new string(c));
    }

    [Theory]
    [InlineData(0f, 66.66f, 66.66f, true)]
    [InlineData(70f, 0.5f, 1.5f, true)]
    [InlineData(80f, 0.1f, 0.5f, true)]
    [InlineData(90f, 0.01f, 0.1f, true)]
    [InlineData(95f, 0.01f, 0.01f, true)]
    [InlineData(95.01f, 0f, 0f, false)]
    public void RedPacketMoneyShrinksByTierUpToTheCap(float before, float min, float max, bool added)
    {
        // The seed makes the drawn amount repeatable. From 0 the amount is exactly 66.66; at 70 it
        // is 0.5 to 1.5, at 80 0.1 to 0.5, at 90 0.01 to 0.1 and at 95 0.01. Above 95 nothing is
        // added and the call returns false.
        UnityEngine.Random.InitState(1);
        Manager_Game g = new Manager_Game { RedPackageNum = before };
        Assert.Equal(added, g.AddRedPackageNum());
        Assert.InRange(g.AddPackageNum, min, max);
        Assert.Equal(before + g.AddPackageNum, g.RedPackageNum, 4);
    }

    [Fact]
    public void ASaveOfAnotherVersionStartsANewGame()
    {
        // A save with m_Ver 0.9.0 is not continued: the guide shows, no game runs, the gold is 0
        // and the table is empty. Starting a new game then gives 14 shots and a waiting ball.
        using (Play play = Continue(",\"m_Gold\":500,\"m_Ver\":\"0.9.0\"", 3, "4,0,1"))
        {
            Assert.NotNull(play.Find(M + "UI_Guide"));
            Assert.False(Game.GameRunning);
            Assert.Equal(0, Me.m_Gold);
            Assert.Empty(Table);
            play.StartNewGame();
            Assert.Equal(14, Me.m_Shot);
            Assert.NotNull(Waiting);
        }
    }

    [Fact]
    public void ContinuePutsASecondWaitingBallOnTheTableAndPullsBallsInsideTheWalls()
    {
        // Max power not above min power becomes min + 9.
        using (Play play = Continue(",\"m_nMinPower\":3,\"m_nMaxPower\":3", 2, "5", "3,2.5,-3", "4,0.5,1.6,3"))
        {
            // Min 3 and max 3 give 3 + 9 = 12. The waiting ball is the 2 from wait. The "5", saved
            // with no position, ends on the table at (0, 1).
            Assert.Equal(12, Game.m_nMaxPower);
            Assert.Equal(2, Waiting.PowerNum);
            Vector3 five = Table.Single(b => b.PowerNum == 5).transform.localPosition;
            Assert.Equal(0, five.x, 2);
            Assert.Equal(1, five.z, 2);
            // The 3 saved at (2.5, -3) is pulled inside the walls to (1.4, -0.9). The 4's fourth
            // field, 3, makes it a flash ball.
            Vector3 three = Table.Single(b => b.PowerNum == 3).transform.localPosition;
            Assert.Equal(1.4f, three.x, 2);
            Assert.Equal(-0.9f, three.z, 2);
            Assert.True(Table.Single(b => b.PowerNum == 4).CheckBallType(Type_Ball.Type_Flash));
        }
    }
}
