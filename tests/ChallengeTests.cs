/*
 * Plays the two challenge rounds through the scene harness. Taps, drags, pointer-over-UI switches
 * and simulated hits go through Run. The tests then read back UI positions, saved PlayerPrefs
 * counters, coins and the loaded level objects. OpenChallenge stores the unlock state for both
 * challenges before starting, so each round can be entered straight from the main panel. InLevel
 * searches only under the currently loaded level, so its paths stop resolving once a round is
 * left.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests : SceneTest
{
    static Vector3 Cam { get { return Game.mainCamera.transform.position; } }

    static GameObject InLevel(string path)
    {
        return Host.FindUnder(Levels.currentLevelObj, path);
    }

    void OpenChallenge(string btn)
    {
        // The value 2 is what reaching level 151 stores in the unlock test, so both challenge
        // buttons are open.
        PlayerPrefs.SetInt("IsOpenChallenge", 2);
        StartOnMainPanel();
        Click("MainPanel/ChallengeBtn");
        Click("ChallengePanel/" + btn);
    }

    // Guards the unlock banner, its saved state and the challenge buttons after level 100 (falldown) and 150 (hit-head).
    [Fact]
    public void ChallengesUnlockAfterLevels100And150()
    {
        StartOnMainPanel(true);
        // Level 101 passes only the falldown threshold. After 3.2 s the unlock banner is mid-slide
        // at x 90.5, and by 6.2 s it rests at -140.
        LevelManager.HIGHEST_LEVEL = 101;
        Click("MainPanel/PlayBtn");
        Wait(3.2f);
        Assert.Equal(90.5f, Ui("PlayPanel/ChallengeBtn").GetComponent<RectTransform>().anchoredPosition.x, 1);
        Wait(3f);
        Assert.Equal(-140f, Ui("PlayPanel/ChallengeBtn").GetComponent<RectTransform>().anchoredPosition.x, 1);
        // State 1 enables falldown and keeps hit-head locked.
        Assert.Equal(1, PlayerPrefs.GetInt("IsOpenChallenge"));
        Assert.Equal("挑战 1", TextOf("MainPanel/ChallengeBtn/Type/Text"));
        Assert.True(Ui("MainPanel/ChallengeBtn/Redpoint").GetComponent<Image>().enabled);
        Click("PlayPanel/Top/PauseBtn");
        Click("PlayPanel/PausePanel/Panel/HomeBtn");
        Click("MainPanel/ChallengeBtn");
        Assert.True(Game.challengePanel.falldownBtn.interactable);
        Assert.False(Game.challengePanel.hitheadBtn.interactable);

        Restart(true);
        // At 151 the state becomes 2 and the main button switches to challenge sprite 1.
        LevelManager.HIGHEST_LEVEL = 151;
        Click("MainPanel/PlayBtn");
        Wait(5f);
        Assert.Equal(2, PlayerPrefs.GetInt("IsOpenChallenge"));
        Assert.Same(Levels.challengeSprites[1], Ui("MainPanel/ChallengeBtn/Type").GetComponent<Image>().sprite);
        Click("PlayPanel/Top/PauseBtn");
        Click("PlayPanel/PausePanel/Panel/HomeBtn");
        Click("MainPanel/ChallengeBtn");
        // Opening the challenge panel clears the red point.
        Assert.False(Ui("MainPanel/ChallengeBtn/Redpoint").GetComponent<Image>().enabled);
        Click("ChallengePanel/HitheadBtn");
        Assert.Equal("HitHead(Clone)", Levels.currentLevelObj.name);
        Assert.True(Shown("ChlgPlayPanel"));
    }

    // Guards the falldown round: pan, then line drawing (not over the UI); the first line drops the ball, the camera follows, bodies fall once on screen; the target pays 50 once.
    [Fact]
    public void FalldownPansFallsAndPaysOnce()
    {
        OpenChallenge("FalldownBtn");
        Assert.Equal("Falldown(Clone)", Levels.currentLevelObj.name);
        GameObject ball = InLevel("Ball");
        // Starting the camera at y 8 makes the pan visible: after 4 s it is between 1 and 7.
        Game.mainCamera.transform.position = new Vector3(0f, 8f, -20f);
        // A hit during the pan, while NormalBall is still disabled, pays nothing; coins are still
        // 0 when the pan ends at camera y 2.
        Run("hit Falldown/Ball Target");
        Wait(4f);
        Assert.False(ball.GetComponent<NormalBall>().enabled);
        Assert.InRange(Cam.y, 1f, 7f);
        Wait(3f);
        Assert.Equal(0, Game.coinNum);
        Assert.True(ball.GetComponent<NormalBall>().enabled);
        Assert.True(ball.GetComponent<CameraFollow>().enabled);
        Assert.True(Levels.currentLevelObj.GetComponent<ChallengePhysicsLine>().enabled);
        Assert.Equal(2f, Cam.y, 2);

        Rigidbody2D box = InLevel("Box").GetComponent<Rigidbody2D>();
        ChallengeLevel level = Levels.currentLevelObj.GetComponent<ChallengeLevel>();
        // With the pointer over the UI the drag draws no line and the ball stays kinematic.
        Run("pointer ui");
        Run("drag 300 900 700 1100");
        Assert.Empty(level.lineRigidList);
        Assert.True(ball.GetComponent<Rigidbody2D>().isKinematic);
        Run("pointer scene");
        Run("drag 300 900 700 1100");
        // A drag from (300, 900) to (700, 1100) makes one line body under the level, in ink
        // colour, with 11 collider points starting at (-1.25, 1.6875).
        Rigidbody2D line = Assert.Single(level.lineRigidList);
        Assert.Same(level.transform, line.transform.parent);
        Assert.Equal(level.inkColor, line.GetComponent<LineRenderer>().startColor);
        Assert.Equal(11, line.GetComponent<EdgeCollider2D>().points.Length);
        Assert.True(new Vector3(-1.25f, 1.6875f, 0f) == line.GetComponent<LineRenderer>().GetPosition(0));
        // The first line releases the ball. By the end of the drag it is below -10, with the
        // camera at most 1 above it.
        Assert.False(ball.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(ball.transform.position.y < -10f);
        Assert.InRange(Cam.y - ball.transform.position.y, 0f, 1f);
        // The box became dynamic once seen, fell to between -20 and -12.01, and its
        // ScreenActiveObj is now disabled.
        Assert.False(box.isKinematic);
        Assert.InRange(box.transform.position.y, -20f, -12.01f);
        Assert.False(box.GetComponent<ScreenActiveObj>().enabled);

        // Two hits on the target pay 50 once, raise ChallengeCurLevel1 to 2 and play the coin
        // sound.
        Run("hit Falldown/Ball Target");
        Run("hit Falldown/Ball Target");
        Assert.Equal(50, PlayerPrefs.GetInt("CoinNum"));
        Assert.Equal("50", TextOf("ChlgPlayPanel/Top/CoinTxt"));
        Assert.Equal(2, PlayerPrefs.GetInt("ChallengeCurLevel1"));
        Assert.Equal("AudioClip/Coin", Game.audioMng.normalAudio.clip.name);

        // Back destroys the level and resets the camera to (0, 0, -20). A new round pans again,
        // and the ball is enabled only after about 5.2 s.
        Click("ChlgPlayPanel/Top/BackBtn");
        Assert.True(Shown("MainPanel"));
        Assert.True(Levels.currentLevelObj == null);
        Assert.Equal(new Vector3(0f, 0f, -20f), Cam);
        Click("MainPanel/ChallengeBtn");
        Click("ChallengePanel/FalldownBtn");
        Wait(5.2f);
        Assert.True(InLevel("Ball").GetComponent<NormalBall>().enabled);
    }

    // Guards the kick (not over the UI), the edge wrap and a hit scoring once with the next item from the other side.
    [Fact]
    public void HitHeadKicksWrapsAndScoresOnce()
    {
        OpenChallenge("HitheadBtn");
        ChallengeHitHead round = Levels.currentLevelObj.GetComponent<ChallengeHitHead>();
        Rigidbody2D ball = InLevel("Ball").GetComponent<Rigidbody2D>();
        // A tap over the UI neither starts the round nor releases the ball.
        Run("pointer ui");
        Run("tap");
        Assert.False(Game.chlgPlayPanel.isStarted);
        Assert.True(ball.isKinematic);
        Run("pointer scene");
        Run("tap");
        Assert.True(Game.chlgPlayPanel.isStarted);
        Assert.False(ball.isKinematic);
        // After a kick the ball stays within 0.2 beyond the wrap edge, which is Game.ScreenSize.x
        // plus 0.2.
        float edge = Game.ScreenSize.x + 0.2f;
        Assert.InRange(ball.transform.position.x, -edge - 0.2f, edge + 0.2f);
        Assert.True(ball.velocity.x > 0f);

        GameObject first = InLevel("Item/Man/point");
        // Two collisions with the same point collider count as one hit.
        ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(first.GetComponent<Collider2D>()));
        ball.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(first.GetComponent<Collider2D>()));
        Assert.Equal(1, round.hitCount);
        Wait(1f);
        Assert.True(first == null);
        // The hit item is gone after 1 s. Its replacement enters from the left at x -2.45, and the
        // next tap kicks the ball leftwards.
        ChallengeItem next = Levels.currentLevelObj.GetComponentsInChildren<ChallengeItem>()[0];
        Assert.Equal(ChallengeItem.DirectionType.Left, next.direction);
        Assert.Equal(-2.45f, next.transform.position.x, 2);
        Run("tap");
        Assert.True(ball.velocity.x < 0f);
        Assert.InRange(ball.transform.position.x, -edge - 0.2f, edge + 0.2f);

        Run("hit HitHead/Ball point");
        Assert.Equal(2, round.hitCount);
        // The second hit brings the next item from the right again.
        Assert.Equal(ChallengeItem.DirectionType.Right, Levels.currentLevelObj.GetComponentsInChildren<ChallengeItem>()[0].direction);
    }

    // Guards the round's ends: RedBox loses at once; after the time-out taps are ignored and the floor wins.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HitHeadRoundEnds(bool timeOut)
    {
        OpenChallenge("HitheadBtn");
        Rigidbody2D ball = InLevel("Ball").GetComponent<Rigidbody2D>();
        Run("tap");
        if (timeOut)
        {
            // A floor contact before the time-out does not end the round; the exit message ends
            // that contact.
            Run("hit HitHead/Ball Floor");
            Assert.False(Shown("ChlgPlayPanel/GameOver"));
            ball.gameObject.SendMessage("OnCollisionExit2D", null);
            // After 17 s the round is still open, and a tap now drives the ball down faster than
            // 50 instead of kicking it.
            Wait(17f);
            Assert.False(Shown("ChlgPlayPanel/GameOver"));
            Run("tap");
            Assert.True(ball.velocity.y < -50f);
            Run("hit HitHead/Ball Floor");
        }
        else
        {
            Run("hit HitHead/Ball RedBox");
        }
        Assert.True(Shown("ChlgPlayPanel/GameOver"));
        Assert.Equal(timeOut, Shown("ChlgPlayPanel/GameOver/Win"));
        Assert.Equal(!timeOut, Shown("ChlgPlayPanel/GameOver/Lose"));
        Assert.Equal(timeOut ? "挑战成功" : "挑战失败", TextOf("ChlgPlayPanel/GameOver/ResultTxt"));
        // Only a win raises ChallengeCurLevel2 to 2; a loss leaves the default 1.
        Assert.Equal(timeOut ? 2 : 1, PlayerPrefs.GetInt("ChallengeCurLevel2", 1));
        // A later RedBox hit does not change the result already shown.
        Run("hit HitHead/Ball RedBox");
        Assert.Equal(timeOut, Shown("ChlgPlayPanel/GameOver/Win"));
    }
}
