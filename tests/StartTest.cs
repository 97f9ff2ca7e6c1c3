/*
 * Checks that a first start shows the guide with no game running, and that starting a new game
 * removes the guide and sets shots, max power, table skin and a single ball.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The Game collection keeps xUnit from running these tests in parallel with others sharing the
/// static Manager_Game._Instance.
/// </summary>
[Collection("Game")]
public class StartTest
{
    [Fact]
    public void FirstStartShowsTheGuideAndOkStartsANewGame()
    {
        using (Play play = new Play())
        {
            Assert.NotNull(play.Find(Play.UI + "UI_Main(Clone)/UI_Guide"));
            Assert.False(Manager_Game._Instance.GameRunning);
            play.StartNewGame();
            Assert.True(Manager_Game._Instance.GameRunning);
            Assert.Null(play.Find(Play.UI + "UI_Main(Clone)/UI_Guide"));
            Assert.Equal(14, Play.Player.m_Shot);
            Assert.Equal(6, Manager_Game._Instance.m_nMaxPower);
            Assert.Equal("101", Play.Tex("SceneRoot/Table/TableSkin").name);
            Assert.Single(GameObject.Find("SceneRoot/Root_Born/ShotDir").GetComponentsInChildren<Ctr_Ball>());
        }
    }
}
