/*
 * Player movement and combat tests on stage 1. Each test drives the player by holding keys through
 * Host, moves named colliders with Put, and checks velocity, position, health, enemy HP, the shown
 * sprite name and the time scale. Jump records every sprite name it sees in looks, a set that
 * lasts for the whole test, so later asserts can check that the jump and fall sprites appeared. P
 * reads Player.Instance each time, so after a level restart it returns the new player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : Play
{
    readonly HashSet<string> looks = new HashSet<string>();

    static Player P { get { return Player.Instance; } }

    static float X { get { return P.transform.position.x; } }

    static string Look { get { return Find("Sprite").GetComponent<SpriteRenderer>().sprite.name; } }

    static Transform Put(string name, float x, float y = 0)
    {
        // Only objects with a Collider2D can be found this way; because the Vector2 is widened, z
        // becomes 0.
        var t = Object.FindObjectsOfType<Collider2D>().First(c => c.name == name).transform;
        t.position = new Vector2(x, y);
        return t;
    }

    static Enemy Foe(string name)
    {
        return Find(name).GetComponent<Enemy>();
    }

    // Jumps with Space held for `hold` frames; returns the highest point, noting the sprites shown.
    float Jump(int hold)
    {
        float top = 0;
        // The loop always runs 70 frames, enough to land again, with Space held for the first hold
        // frames; top starts at 0, so a jump that never rises above the ground reports 0.
        for (int i = 0; i < 70; i++)
        {
            Host.Hold(KeyCode.Space, i < hold);
            Frames(1);
            top = Mathf.Max(top, P.transform.position.y);
            looks.Add(Look);
        }
        return top;
    }

    [Fact]
    public void RunsBrakesTurnsJumpsAndStopsUnderCeilingAndAtTheCameraEdge()
    {
        Stage(1);
        var a = P.Movement;
        Host.Hold(KeyCode.RightArrow, true);
        Frames(12);
        // Held right, the player reaches about 3 units per second after 12 frames and the 10 cap
        // by frame 55. After release it brakes to about 7.5 in six frames and shows the slide
        // sprite.
        Assert.Equal(3f, a.velocity.x, 1);
        Assert.StartsWith("run", Look);
        Frames(43);
        Assert.Equal(10f, a.velocity.x);
        Host.Hold(KeyCode.RightArrow, false);
        Frames(6);
        Assert.Equal(7.5f, a.velocity.x, 1);
        Assert.Equal("slide", Look);
        Frames(30);
        Assert.Equal("idle", Look);
        // Under the coin block: the head stops at its bottom (y 2.5).
        Assert.Equal(0.9f, Jump(30), 1);
        Hold(KeyCode.LeftArrow, 20);
        Assert.Equal(180f, P.transform.eulerAngles.y, 3);
        Frames(30);
        // A 30-frame hold reaches a height of about 5, while a one-frame tap stays under 3, so the
        // jump height depends on how long Space is held.
        float high = Jump(30), low = Jump(1);
        Assert.True(a.grounded);
        Assert.Equal(0f, P.transform.position.y, 2);
        Assert.Equal(5f, high, 0);
        Assert.True(low < 3f);
        Assert.Contains("jump", looks);
        Assert.Contains("fall", looks);
        // The wall stands at the world's left end; moved away, only the camera's edge holds the player.
        Put("WallLeft", -20);
        Hold(KeyCode.LeftArrow, 200);
        var cam = Camera.main;
        // The expected x is the camera's left edge, its x minus orthographicSize × aspect (half
        // the view width), plus 0.5.
        Assert.Equal(cam.transform.position.x - cam.orthographicSize * cam.aspect + 0.5f, X, 3);
        Frames(905); // over 15 s without input
        Assert.StartsWith("idleLong", Look);
    }

    [Fact]
    public void PunchHitsEnemiesInFrontShowsTheEffectAndStopsTime()
    {
        Stage(1);
        var walker = Put("Walker", 2).GetComponent<Enemy>();
        Put("Faller", -2);
        // The walker at x 2 is in front of the right-facing player and is hit; the faller at x −2
        // is behind and keeps its 1 HP.
        Hold(KeyCode.LeftControl, 1);
        Assert.Equal(0, walker.CurHP);
        Assert.Equal(1, Foe("Faller").CurHP);
        var fx = Find("PunchFX").GetComponent<SpriteRenderer>();
        Assert.True(fx.enabled);
        Assert.Equal("punchFX1", fx.sprite.name);
        Assert.Equal(new Vector3(1.4f, 0.8f, 0), fx.transform.position);
        Assert.Equal("punch1", Look);
        Assert.Contains("Sound: punch1", log.ToString());
        // The time scale stays 0 for the two frames of Hold and three more, and it is back to 1
        // within the next three.
        Assert.Equal(0f, Time.timeScale);
        Frames(3);
        Assert.Equal(0f, Time.timeScale);
        Frames(3);
        Assert.Equal(1f, Time.timeScale);
        Frames(6);
        Assert.False(fx.enabled);
        // UnityEngine.Object's == treats a destroyed object as null, so this checks that the
        // walker has been destroyed.
        Assert.True(walker == null);
    }

    [Fact]
    public void BerryPowerSlowsTimeAndHitsEnemiesOnScreenAndTheBoss()
    {
        Stage(1);
        var walker = Put("Walker", 6);
        var boss = Foe("Boss");
        GameManager.Instance.ActiveBoss = boss;
        Hold(KeyCode.LeftAlt, 1);
        // With no powerups LeftAlt does nothing; once one is granted, the same key starts the
        // power and uses it up.
        Assert.False(P.Movement.usingBerryPower);
        GameManager.Instance.Powerups = 1;
        Hold(KeyCode.LeftAlt, 1);
        Frames(1);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(0, GameManager.Instance.Powerups);
        Assert.Equal("usePowerupFirstTime", Look);
        Assert.Contains("Sound: bbPowerFirst", log.ToString());
        Frames(200);
        // After the power, the walker on screen is squashed, the boss drops from 3 to 2 HP and the
        // shell keeps its 1 HP.
        Assert.Equal(0.25f, walker.localScale.y);
        Assert.Equal(2, boss.CurHP);
        Assert.Equal(1, Foe("Shell").CurHP);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ContactAndHurtFloorsCostHealthPickupHealsAndDeathRestartsTheLevel()
    {
        Stage(1);
        var gm = GameManager.Instance;
        Put("Walker", 6);
        Host.Hold(KeyCode.RightArrow, true);
        Frames(45);
        // Walking into the walker costs one of the 4 HP and leaves the player invincible for a
        // while.
        Assert.Equal(3, P.HP);
        Assert.True(P.Invincible);
        Assert.Equal("gotHit", Look);
        Assert.Contains("Sound: hurt1", log.ToString());
        while (X < 26.5f) Frames(1);
        Assert.Equal(4, P.HP);
        Assert.Equal(4, gm.CoinsThisLevel);
        Assert.Equal(1, gm.CollectablesTotal);
        Jump(30);
        Assert.Equal(3, P.HP);
        while (X < 39) Frames(1);
        Host.Hold(KeyCode.RightArrow, false);
        Frames(110);
        Assert.Equal(3, P.HP);
        Assert.True(P.RecentlyHit);
        Hold(KeyCode.RightArrow, 25);
        while (P.Invincible) Frames(1);
        var dead = P;
        // dead keeps the old instance, because P changes to the respawned player once the level
        // restarts.
        dead.Hit(2.5f);
        Frames(1);
        Assert.True(dead.Dead);
        Assert.Equal("playerDead", dead.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("Sound: dead", log.ToString());
        // The old player stays for 179 frames after death and is replaced by the end of the next
        // two, with full HP and with the coin and collectable totals back at 0.
        Frames(178);
        Assert.Same(dead, P);
        Frames(2);
        Assert.NotSame(dead, P);
        Assert.Equal(4, P.HP);
        Assert.Equal(0, gm.CoinsTotal);
        Assert.Equal(0, gm.CollectablesTotal);
    }

    [Fact]
    public void EnemiesMoveOnScreenTurnAtEdgesAndWallsAndAreShelledOrStomped()
    {
        Stage(1);
        Frames(30);
        var w = Find("Walker").transform;
        Assert.Equal(50f, w.position.x);
        // Stage enemies stay put until they are on screen, as the walker still at x 50 after 30
        // frames shows; moved near the player, it starts moving.
        Put("Walker", -3.5f); // heads left to the wall, turns, and meets the player's jump
        Frames(30);
        Assert.True(w.position.x < -4.4f);
        Frames(15);
        Assert.Equal(180f, w.eulerAngles.y, 3);
        Frames(65);
        Jump(30);
        Assert.Equal(0.25f, w.localScale.y);
        Assert.Equal(0, w.GetComponent<Enemy>().CurHP);
        Assert.Equal(4, P.HP);
        // The shell placed on the block has to turn at the block's edges, so it stays within half
        // a unit of x 11 and keeps its height.
        var shell = Put("Shell", 11, 3.5f); // on the one-unit item block
        Frames(60);
        Assert.InRange(shell.position.x, 10.5f, 11.5f);
        Assert.Equal(3.5f, shell.position.y, 1);
        var faller = Put("Faller", 11, 3.5f).GetComponent<Enemy>();
        Frames(2);
        Assert.Equal(0, faller.CurHP);
        // At x 40, off screen, the shell stops moving.
        Put("Shell", 40);
        Frames(1);
        float x = shell.position.x;
        Frames(30);
        Assert.Equal(x, shell.position.x);
    }

    [Fact]
    public void FallingEnemyDropsOnceThePlayerPassesIt()
    {
        Stage(1);
        var f = Put("Faller", 3, 6);
        Host.Hold(KeyCode.RightArrow, true);
        while (X < 3) Frames(1);
        // The faller holds its height until the player reaches x 3, then drops to the ground
        // within 60 frames.
        Assert.Equal(6f, f.position.y);
        Frames(60);
        Assert.InRange(f.position.y, 0, 0.5f);
    }

    [Fact]
    public void ChainEnemyLungesWhereThePlayerStoodThenPullsBack()
    {
        Stage(1);
        var head = Find("Head").transform;
        Put("ChainChomp", 5.7f);
        Frames(60);
        Assert.Equal(5.7f, head.position.x, 1);
        Hold(KeyCode.RightArrow, 16);
        Frames(60);
        var stood = new Vector3(X, 1, 0);
        var pivot = new Vector3(5.7f, 0, 0);
        // The head lunges 4 units from the pivot toward where the player stood, e.g. with X = 1.7
        // the offset is (−4, 1, 0), of length √17 ≈ 4.12, giving about (1.82, 0.97, 0).
        Assert.True(Vector3.Distance(pivot + (stood - pivot).normalized * 4, head.position) < 0.1f);
        var lunge = head.position;
        Hold(KeyCode.Space, 30);
        Assert.True(P.transform.position.y > 4);
        Assert.True(Vector3.Distance(lunge, head.position) < 0.01f);
        Frames(40);
        Hold(KeyCode.LeftArrow, 30);
        Frames(30);
        Assert.True(Vector3.Distance(pivot, head.position) < 0.01f);
    }

    [Fact]
    public void HealingWorksBelowFullHealthUpToItAndAtFullGivesACoin()
    {
        Stage(1);
        P.Hit(0.5f);
        // A 0.5 hit from full health still reads as 4 HP, yet it counts as below full, since the
        // first TryHeal succeeds and the second fails at full.
        Assert.Equal(4, P.HP);
        Assert.True(P.TryHeal());
        Assert.False(P.TryHeal());
        Put("Health", 0.5f, 0.5f);
        Frames(2);
        Assert.Equal(1, GameManager.Instance.CoinsThisLevel);
    }

    [Fact]
    public void PlayerHitsAreIgnoredWhileInvincibleAndAfterDeath()
    {
        Stage(1);
        P.Hit();
        P.Hit();
        // The second Hit falls within the invincible time after the first, so only one HP is lost.
        Assert.Equal(3, P.HP);
        Frames(121);
        GameManager.Instance.Powerups = 1;
        Hold(KeyCode.LeftAlt, 1);
        P.Hit();
        Assert.Equal(3, P.HP);
        Frames(200);
        P.Hit();
        Assert.Equal(2, P.HP);
        Frames(121);
        P.Death();
        P.Hit();
        Assert.Equal(2, P.HP);
    }

    [Fact]
    public void EnemyHitsAreIgnoredInItsHitWindowUnlessForcedAndOnceDying()
    {
        Stage(1);
        var e = Foe("Walker");
        // HP is set to 3 so the enemy survives long enough to show its hit window: a second plain
        // hit is ignored, a forced one lands, and after 31 frames a plain hit lands too.
        Host.Set(e, "HP", 3);
        e.Hit();
        e.Hit();
        Assert.Equal(2, e.CurHP);
        e.Hit(true);
        Assert.Equal(1, e.CurHP);
        Frames(31);
        e.Hit();
        Assert.Equal(0, e.CurHP);
        e.Hit(true);
        Assert.Equal(0, e.CurHP);
    }
}
