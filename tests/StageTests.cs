/*
 * Stage tests for the boss, blocks, pickups, pit, camera, parallax and letterboxing, run mostly in
 * stage 1 through the Play base. The helpers teleport the player together with the camera's x,
 * read the boss Animator's LoopState integer and count how often a sound appears in log. Most
 * tests put the player at a boss or block position, step a fixed number of frames and then check
 * positions, HP, sprites, active children and "Sound:" lines.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StageTests : Play
{
    static GameManager Gm { get { return GameManager.Instance; } }

    static ChomperBoss Boss { get { return Find("Boss").GetComponent<ChomperBoss>(); } }

    static Transform Cam { get { return Camera.main.transform; } }

    static float X(string name) { return Find(name).transform.position.x; }

    static int Loop(ChomperBoss boss) { return boss.GetComponent<Animator>().GetInteger("LoopState"); }

    /// <summary>
    /// Splitting on part gives one more piece than there are matches, e.g. "x treasure y treasure"
    /// splits into 3 pieces, so the count is 2.
    /// </summary>
    static int Count(string text, string part) { return text.Split(part).Length - 1; }

    static void Put(float x, float y = 0)
    {
        Player.Instance.transform.position = new Vector3(x, y, 0);
        Cam.position = new Vector3(x, Cam.position.y, Cam.position.z);
        // the player's move target goes along
        Host.Set(Player.Instance.Movement, "prevTargetX", x);
        Frames(3);
    }

    /// <summary>
    /// Five frames of Space start the jump, and 40 more frames let the player land again.
    /// </summary>
    static void Jump()
    {
        Hold(KeyCode.Space, 5);
        Frames(40);
    }

    [Fact]
    public void BossDropsInWhenReachedTakesHitsOutsideItsWindowDiesAndTheEndTreasureShows()
    {
        Stage(1);
        var boss = Boss;
        Put(111);
        Assert.Null(Gm.ActiveBoss);
        Assert.Equal(22, boss.transform.position.y);
        // At x 111 the boss is still inactive and held at y 22; x 117 is far enough to activate it
        // and start bossTheme.
        Put(117);
        Assert.Same(boss, Gm.ActiveBoss);
        Assert.Contains("Sound: bossTheme", log.ToString());
        Frames(27);
        float y = boss.transform.position.y;
        Assert.InRange(y, 1, 21);
        for (int i = 0; i < 5; i++)
        {
            // The five links are spaced evenly from y 12 down to the boss, Link(i + 1) at 12 + (y
            // − 12) · i / 4; with the boss at y 8 they sit at 12, 11, 10, 9 and 8.
            Assert.Equal(12 + (y - 12) * i / 4, Find("Link" + (i + 1)).transform.position.y, 3);
        }
        Frames(35);
        Assert.Equal(0, boss.transform.position.y, 3);
        Assert.Equal(1, Loop(boss));
        Hold(KeyCode.LeftControl, 1);
        Assert.Equal(2, boss.CurHP);
        Assert.Equal(2, Loop(boss));
        // The first punch takes the boss from 3 to 2 HP and starts its hit window, shown as alpha
        // 0.5; a punch inside the window is ignored, and 190 frames later the alpha is back to 1.
        Assert.Equal(0.5f, boss.GetComponent<SpriteRenderer>().color.a);
        Hold(KeyCode.LeftControl, 1);
        Assert.Equal(2, boss.CurHP);
        Frames(190);
        Assert.Equal(1f, boss.GetComponent<SpriteRenderer>().color.a);
        Hold(KeyCode.LeftControl, 1);
        Assert.Equal(3, Loop(boss));
        Frames(190);
        Hold(KeyCode.LeftControl, 1);
        Assert.Equal(0, boss.CurHP);
        // Child 1 is the defeated look and child 2 the explosion: the first shows at death, and
        // 160 frames later the second replaces it and plays bossExplode.
        var defeated = boss.transform.GetChild(1).gameObject;
        var explode = boss.transform.GetChild(2).gameObject;
        Assert.True(defeated.activeSelf && !explode.activeSelf);
        Assert.Contains("Sound: bossDefeated", log.ToString());
        Assert.DoesNotContain("bossExplode", log.ToString());
        Frames(160);
        Assert.True(explode.activeSelf && !defeated.activeSelf);
        Assert.Contains("Sound: bossExplode", log.ToString());
        Assert.False(Gm.BeatBoss);
        Frames(150);
        Assert.True(boss == null);
        Assert.True(Gm.BeatBoss);
        Assert.True(Find("EndTreasure").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ChomperEventsSwitchSpritesReleaseMinionsInTurnAndShakeTheCamera()
    {
        Stage(1);
        Put(113);
        Frames(62);
        var boss = Find("Boss");
        var looks = boss.transform.GetChild(0);
        // The string shows which of the three sprite children are active, child 0 first, e.g.
        // "010" means that only the minion sprite shows.
        Func<string> shown = () => string.Concat(Enumerable.Range(0, 3).Select(i => looks.GetChild(i).gameObject.activeSelf ? 1 : 0));
        boss.SendMessage("GotoMinionSprite");
        Assert.Equal("010", shown());
        boss.SendMessage("GotoAltSprite");
        Assert.Equal("001", shown());
        boss.SendMessage("GotoNormalSprite");
        Assert.Equal("100", shown());
        var rest = Cam.position;
        boss.SendMessage("AnimCamShake");
        Frames(1);
        Assert.NotEqual(rest, Cam.position);
        Frames(62);
        Assert.Equal(rest, Cam.position);
        for (int i = 0; i < 3; i++)
        {
            boss.SendMessage("ReleaseMinion");
        }
        var minions = Object.FindObjectsOfType<EnemyMovementStandard>().Where(m => m.name.StartsWith("Minion")).ToArray();
        // The releases alternate Minion1, Minion2, Minion1, and this order assumes
        // FindObjectsOfType returns them as they were created.
        Assert.Equal(new[] { "Minion1(Clone)", "Minion2(Clone)", "Minion1(Clone)" }, minions.Select(m => m.name));
        Assert.Equal(new Vector3(118, 1, 0), minions[0].transform.position);
        var inside = new Vector3(120, 0.5f, 0);
        minions[1].transform.position = inside;
        Frames(2);
        Assert.InRange(Vector3.Distance(inside, minions[1].transform.position), 0, 0.2f);
        // the left-facing minion keeps its facing as it moves down and left, in frames with no physics step too
        var look = minions[0].transform.GetChild(0);
        for (int i = 0; i < 12; i++)
        {
            Frames(1);
            Assert.InRange(look.eulerAngles.z, 0f, 90f);
        }
    }

    [Fact]
    public void BlocksBounceWhenHitFromBelowAndGiveCoinsItemsOrShowThemselves()
    {
        Stage(1);
        var block = Find("CoinBlock");
        Put(8);
        Hold(KeyCode.Space, 5);
        Assert.InRange(block.transform.position.y, 3.05f, 3.5f);
        Assert.Equal(1, Gm.CoinsThisLevel);
        Frames(40);
        Assert.Equal(3, block.transform.position.y);
        Jump();
        Jump();
        Jump();
        Assert.Equal(3, Gm.CoinsThisLevel);
        // Four hits in all yield three coins, after which the block shows blockEmpty.
        Assert.Equal("blockEmpty", block.GetComponent<SpriteRenderer>().sprite.name);
        Put(11);
        Hold(KeyCode.Space, 5);
        // The item block spawns a Blueberry that rises to just under y 4 within 45 frames and then
        // starts to fall.
        var item = Find("Blueberry(Clone)").transform;
        Frames(45);
        float top = item.position.y;
        Assert.InRange(top, 3.9f, 4f);
        Frames(20);
        Assert.True(item.position.y < top);
        var hidden = Find("HiddenBlock").GetComponent<SpriteRenderer>();
        Put(14);
        Assert.False(hidden.enabled);
        Jump();
        Assert.True(hidden.enabled);
        Assert.Equal("blockEmpty", hidden.sprite.name);
    }

    [Fact]
    public void PickupsGiveTheirEffectAndSoundAndTheChestOpensOnce()
    {
        Stage(1);
        Player.Instance.Hit();
        Put(14);
        Hold(KeyCode.RightArrow, 95);
        Frames(40);
        Assert.Equal(4, Player.Instance.HP);
        Assert.Equal(4, Gm.CoinsThisLevel);
        Assert.Equal(1, Gm.Powerups);
        Assert.Equal(1, Gm.CollectablesThisLevel);
        // The hit first lowers HP so that the health pickup heals rather than turning into a coin;
        // the run collects seven pickups, each leaving a PickupEffect.
        Assert.Equal(7, Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "PickupEffect(Clone)"));
        foreach (var sound in new[] { "coin", "health", "powerup", "collectable", "treasure" })
        {
            Assert.Contains("Sound: " + sound + " (SoundManager)", log.ToString());
        }
        Assert.Equal("treasureOpen", Find("Treasure").GetComponent<SpriteRenderer>().sprite.name);
        Hold(KeyCode.LeftArrow, 30);
        Hold(KeyCode.RightArrow, 30);
        // Walking back and over the chest again plays no second treasure sound and adds no coins.
        Assert.Equal(1, Count(log.ToString(), "Sound: treasure"));
        Assert.Equal(4, Gm.CoinsThisLevel);
    }

    [Fact]
    public void FallingIntoThePitTakesThePlayerOutAndRestartsTheLevelAfter3s()
    {
        Stage(1);
        var player = Player.Instance.gameObject;
        Put(11);
        Hold(KeyCode.Space, 5);
        Frames(50);
        var berry = Find("Blueberry(Clone)");
        berry.transform.position = new Vector2(30, 2);
        Put(30);
        Frames(90);
        // The berry and player fall into the pit at x 30: after 90 frames the berry is destroyed
        // and the player deactivated with no Instance; the old object is destroyed 60 to 150
        // frames later, when a new player starts at x 0.
        Assert.True(berry == null);
        Assert.False(player.activeSelf);
        Assert.Null(Player.Instance);
        Frames(90);
        Assert.True(player != null);
        Frames(60);
        Assert.True(player == null);
        Assert.Equal(0, Player.Instance.transform.position.x);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void CameraLeadsThePlayerZoomsForBerryPowerStaysInTheWorldShakesAndLetterboxes()
    {
        Stage(1);
        Assert.Equal(8, Cam.position.x);
        Put(100);
        Frames(20);
        // Facing right, the camera leads the player by 2 units (102 at x 100); after turning left
        // it sits 2 units to the left.
        Assert.Equal(102, Cam.position.x, 3);
        Hold(KeyCode.LeftArrow, 1);
        Frames(20);
        Assert.Equal(X("Player") - 2, Cam.position.x, 3);
        Gm.Powerups = 1;
        Hold(KeyCode.LeftAlt, 1);
        Frames(150);
        Assert.Equal(X("Player"), Cam.position.x, 3);
        // During the berry power the camera centres on the player and zooms in to about 5.5, then
        // returns to 7.3125 once the power ends.
        Assert.InRange(Camera.main.orthographicSize, 5.48f, 5.55f);
        Frames(100);
        Assert.Equal(7.3125f, Camera.main.orthographicSize, 3);
        Put(134);
        // At x 134 the camera stops at 127 and stays there when the player walks left, so the view
        // never passes the world's right end.
        Assert.Equal(127, Cam.position.x);
        Hold(KeyCode.LeftArrow, 30);
        Assert.Equal(127, Cam.position.x);
        MainCam.Instance.CamShake(0.5f);
        Frames(1);
        Assert.NotEqual(127, Cam.position.x);
        Frames(62);
        Assert.Equal(127, Cam.position.x);
        Screen.SetResolution(1440, 1080, false);
        Frames(1);
        // The view keeps 16:9: 1440×1080 is 4:3, and (4/3) / (16/9) = 0.75, so the picture fills
        // 0.75 of the height with 0.125 bars above and below.
        Assert.Equal(new Rect(0, 0.125f, 1, 0.75f), Camera.main.rect);
        Assert.Equal(0.75f, Find("HUD").GetComponent<Canvas>().scaleFactor);
    }

    [Fact]
    public void ParallaxLayerMovesAtHalfTheCameraMotionAndRepeats()
    {
        Stage(1);
        var bg = Find("Background").transform;
        Put(8);
        Frames(20);
        float cam = Cam.position.x, start = bg.position.x;
        Put(14);
        Frames(20);
        Assert.Equal(start + (Cam.position.x - cam) / 2, bg.position.x, 3);
        Put(64);
        Frames(20);
        // After a larger move the layer is half the camera motion plus 30, so it has jumped one
        // 30-unit repeat.
        Assert.Equal(start + (Cam.position.x - cam) / 2 + 30, bg.position.x, 3);
    }

    [Theory]
    [InlineData(0, "11123")]
    [InlineData(1, "12223")]
    [InlineData(2, "12333")]
    public void BossLoopStateFollowsHPInEachMode(int mode, string states)
    {
        var stage = typeof(Scenes).GetMethod("Stage", BindingFlags.NonPublic | BindingFlags.Static);
        var type = typeof(EnemyBoss).GetNestedType("StateMode", BindingFlags.NonPublic);
        // a boss with 5 HP in that mode, as a scene file could set it
        Host.AddScene("1", () =>
        {
            // Scenes.Stage is private and reached by reflection, and the boss's HP and stateMode
            // are then set on the freshly built stage.
            stage.Invoke(null, null);
            Host.Set(Boss, "HP", 5);
            Host.Set(Boss, "stateMode", Enum.ToObject(type, mode));
        });
        Stage(1);
        Put(113);
        Frames(62);
        var seen = "";
        for (int i = 0; i < 5; i++)
        {
            seen += Loop(Boss);
            Boss.Hit(true);
        }
        // LoopState is read before each of five forced hits, at HP 5, 4, 3, 2 and 1: mode 0 moves
        // to state 2 at 2 HP, mode 1 at 4 HP and mode 2 at 4 then 3 at 3 HP, and every mode ends
        // in state 3 at 1 HP.
        Assert.Equal(states, seen);
    }

    [Fact]
    public void BossIgnoresHitsBeforeItIsActiveAndOnceDying()
    {
        Stage(1);
        var boss = Boss;
        boss.Hit(true);
        // A hit before the player reaches the boss leaves its 3 HP untouched; later three forced
        // hits are enough, and the fourth finds it already dying.
        Assert.Equal(3, boss.CurHP);
        Put(113);
        Frames(62);
        for (int i = 0; i < 4; i++)
        {
            boss.Hit(true);
        }
        Assert.Equal(0, boss.CurHP);
        Frames(300);
        Assert.True(boss == null);
        Assert.True(Gm.BeatBoss);
    }

    [Fact]
    public void BlocksIgnoreHitsFromAbove()
    {
        Stage(1);
        Put(8, 3.6f);
        Frames(30);
        // Dropped onto the block, the player rests on its top at about y 3.5, and the block
        // neither moves nor gives a coin.
        Assert.Equal(3.5f, Player.Instance.transform.position.y, 1);
        Assert.Equal(0, Gm.CoinsThisLevel);
        Assert.Equal(3, Find("CoinBlock").transform.position.y);
        Assert.Equal("block", Find("CoinBlock").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void OnlyThePlayerCollectsPickups()
    {
        Stage(1);
        Find("Walker").transform.position = new Vector2(16, 0);
        Frames(2);
        // With the walker moved onto the coins, all three Coin pickups must remain.
        Assert.Equal(3, Object.FindObjectsOfType<Pickup>().Count(p => p.name == "Coin"));
    }

    [Fact]
    public void WideWindowGetsBarsAtTheSides()
    {
        Stage(1);
        Screen.SetResolution(2560, 1080, false);
        Frames(1);
        // 2560×1080 is wider than 16:9, so (16/9) / (2560/1080) = 0.75 of the width is used with
        // 0.125 bars at each side, and the HUD scale and camera size stay as at 16:9.
        Assert.Equal(new Rect(0.125f, 0, 0.75f, 1), Camera.main.rect);
        Assert.Equal(1f, Find("HUD").GetComponent<Canvas>().scaleFactor);
        Assert.Equal(7.3125f, Camera.main.orthographicSize, 3);
    }
}
