/*
 * Builds every scene in code and registers each builder with Host under its scene name; stages "1"
 * to "4" share one builder. Builders create objects through small helpers and fill serialized
 * fields by name with Set, which hands name and value pairs to Host.Set. Init makes the
 * GameManager with its sound, music, HUD and low-health beep beneath it. Within Stage the order
 * matters: fx must exist before any pickup is made, and the prefabs before the blocks and boss
 * that take them.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The scene files' part: each build function creates the objects a scene file holds, fields set as in the Inspector.
public static class Scenes
{
    /// <summary>
    /// The stage's pickup effect, shared by every pickup made after it through Loot; being static,
    /// each Stage build replaces it.
    /// </summary>
    static GameObject fx;

    public static void Register()
    {
        Host.AddScene("Init", Init);
        Host.AddScene("Menu", Menu);
        Host.AddScene("Intro", Intro);
        Host.AddScene("HowToPlay", HowToPlay);
        Host.AddScene("HighScores", HighScores);
        Host.AddScene("GameOver", GameOver);
        Host.AddScene("YouWinTransition", YouWin);
        for (int i = 1; i <= 4; i++)
        {
            Host.AddScene(i.ToString(), Stage);
        }
    }

    // Title: the GameManager and what it keeps across loads (sounds, music, the in-game HUD); "press space".
    static void Init()
    {
        Cam(0);
        var gm = Go("GameManager");
        var inGame = Go("InGame", gm);
        // InGame holds the HUD and beep and is deactivated at the end of Init, so they start
        // hidden on the title screen.
        Set(gm.AddComponent<GameManager>(), "inGameContent", inGame);
        var s = Go("SoundManager", gm);
        Set(s.AddComponent<SoundManager>(), "oneshotSource", s.AddComponent<AudioSource>(), "stoppableSource", s.AddComponent<AudioSource>());
        var m = Go("MusicManager", gm);
        Set(m.AddComponent<MusicManager>(), "musicSource", m.AddComponent<AudioSource>(), "lowpassFilter", m.AddComponent<AudioLowPassFilter>(),
            "mainTheme", A("mainTheme"), "mainThemeInstrumental", A("mainThemeInstrumental"),
            "levelThemes", As("level1", "level2", "level3", "level4"), "bossTheme", A("bossTheme"));
        var hud = Ui("HUD", inGame);
        var canvas = hud.AddComponent<Canvas>();
        Set(hud.AddComponent<FixedRatioCanvasScaler>(), "m_ReferenceResolution", new Vector2(1920, 1080));
        var ui = Ui("UI", hud);
        var health = Img("Health", ui, "health4");
        var blue = Ui("GotBlueberry", ui);
        Txt("GotBlueberryText", blue, "Got a blueberry!");
        // The blueberry notice and boss bar start inactive; the level-won image only has its Image
        // disabled.
        blue.SetActive(false);
        var bar = Ui("BossHealthBar", ui);
        var fill = Img("BossHealthFill", bar, "bossHealth").GetComponent<RectTransform>();
        // Full fill width is 400; Print shows each image's sizeDelta.x as its width.
        fill.sizeDelta = new Vector2(400, 40);
        bar.SetActive(false);
        var won = Img("WonLevel", ui, "levelWon");
        won.enabled = false;
        // UIStat's nested Type enum is private, so it is found by reflection; Enum.ToObject(type,
        // i) gives the member numbered i, pairing Coins with 0 up to Score with 3.
        var type = typeof(UIStat).GetNestedType("Type", BindingFlags.NonPublic);
        var stats = new[] { "Coins", "Powerups", "Collectables", "Score" };
        for (int i = 0; i < 4; i++)
        {
            var t = Txt(stats[i], hud, "0");
            Set(t.gameObject.AddComponent<UIStat>(), "amountText", t, "type", Enum.ToObject(type, i));
        }
        // The HUD's quit dialog is built with inGame true and comes back hidden.
        Set(ui.AddComponent<UI>(), "uiCanvas", canvas, "viewportRect", ui.GetComponent<RectTransform>(), "health", health,
            "healthSprites", Ss("health0", "health1", "health2", "health3", "health4"), "gotBlueberry", blue,
            "bossHealthBar", bar, "bossHealthBarFill", fill, "wonLevel", won, "quitDialog", QuitDlg(hud, true));
        var beep = Go("LowHealthBeep", inGame);
        var src = beep.AddComponent<AudioSource>();
        src.clip = A("beep");
        Set(beep.AddComponent<LowHealthBeep>(), "audioSource", src);
        inGame.SetActive(false);
        // PressSpace has no parent and starts hidden; DelayedActivate on Title gets it with a
        // one-second delay, and SpacebarNextScene names Menu as the next scene.
        var press = Txt("PressSpace", null, "Press Space").gameObject;
        press.SetActive(false);
        var title = Go("Title");
        Set(title.AddComponent<DelayedActivate>(), "timeUntilActivation", 1f, "gameObjects", new[] { press });
        Set(title.AddComponent<SpacebarNextScene>(), "sceneName", "Menu");
    }

    // Main menu; the quit dialog comes first, so while it shows its Quit is found before the menu's.
    static void Menu()
    {
        Cam(0);
        var q = QuitDlg(null, false);
        var m = Go("MainMenu").AddComponent<MainMenuScreen>();
        // Play is also handed to the menu screen; the other buttons only get listeners. Buttons
        // show their own names, so "click Play" finds this one.
        Set(m, "playButton", Btn("Play", null, m.Play), "quitDialog", q);
        Btn("HowToPlay", null, m.HowToPlay);
        Btn("HighScores", null, m.HighScores);
        Btn("Quit", null, m.Quit);
    }

    // Intro: three slides of clearly different text lengths, each with its two pictures and clip.
    static void Intro()
    {
        Cam(0);
        var texts = new[]
        {
            "Blueberries grew on every hill.",
            "Then a huge chomping beast fell from the sky and swallowed them, every last one.",
            "Only you are left to win them back. Run, jump and punch your way through four lands, and beat the beast at the end of each!"
        };
        // Slide i uses assets intro1 to intro3 with Static and Active suffixes, and the bare name
        // for its clip.
        var slides = new IntroSlides.IntroSlide[3];
        for (int i = 0; i < 3; i++)
        {
            var n = "intro" + (i + 1);
            slides[i] = new IntroSlides.IntroSlide { StaticImage = S(n + "Static"), ActiveImage = S(n + "Active"), Text = texts[i], Audio = A(n) };
        }
        var g = Go("IntroSlides");
        Set(g.AddComponent<IntroSlides>(), "slides", slides, "staticImage", Img("StaticImage", null, "intro1Static"),
            "activeImage", Img("ActiveImage", null, "intro1Active"), "text", Txt("SlideText", null, ""), "audioSource", g.AddComponent<AudioSource>());
    }

    // How to play: the controls and a Back button, selected at start.
    static void HowToPlay()
    {
        Cam(0);
        Txt("Controls", null, "Arrows: run\nSpace: jump (hold for higher)\nCtrl: punch\nAlt: blueberry power\nEscape: back");
        Nav(true);
    }

    // High scores: the board's ten rows and a Back button.
    static void HighScores()
    {
        Cam(0);
        Txt("Title", null, "High scores");
        Rows();
        Nav(true);
    }

    // Game over: the score, the board, and the name dialog (hidden by GameOverScreen when the score won't make the board).
    static void GameOver()
    {
        Cam(0);
        var list = Rows();
        var d = Ui("NameDialog", null);
        Txt("Prompt", d, "New high score! Your name:");
        var nd = d.AddComponent<NameDialog>();
        // OK calls NameDialog.OK; the input field is what the type command fills once it is
        // selected.
        Set(nd, "nameInput", Ui("NameInput", d).AddComponent<TMP_InputField>(), "okButton", Btn("OK", d, nd.OK), "highScoreList", list);
        Set(Go("GameOverScreen").AddComponent<GameOverScreen>(), "highScoreList", list, "nameDialog", d, "yourScore", Txt("YourScore", null, ""));
        Nav(false);
    }

    // After the last stage: a text, then "GameOver" 3 s later.
    static void YouWin()
    {
        Cam(0);
        Txt("YouWin", null, "You won!");
        Set(Go("ChangeScenes").AddComponent<ChangeScenesAfter>(), "sceneName", "GameOver", "time", 3f);
    }

    // Stages "1" to "4": ground top at y 0 from x -5 to 140; running right from x 0 meets blocks (8-14), pickups (16-26),
    // the pit (28.5-31.5), spikes (35-38) and thorns (40-42), walker 50, faller 58, chain enemy 70, shell 90, boss 120, end treasure 128.
    static void Stage()
    {
        // The camera starts at y 7.3125, equal to the orthographic half-height, so the bottom of
        // the view is y 0, the ground top.
        var cam = Cam(7.3125f);
        cam.GetComponent<Camera>().orthographicSize = 7.3125f;
        Set(cam.AddComponent<MainCam>(), "camOffset", 2f);
        cam.AddComponent<FixedAspectRatio>();
        // As a child at local z 10 of the camera at z -10, the background lies at world z 0.
        var bg = Go("Background", cam, 0, 0, 10);
        Spr(bg, "background", 30, 15);
        Set(bg.AddComponent<ParallaxBackground>(), "parallaxEffect", 0.5f, "yMoveScale", 0.1f);
        // WorldMin and WorldMax are found by tag and mark x -5 and 140, the ends of the ground.
        Go("WorldMin", null, -5).tag = "WorldMin";
        Go("WorldMax", null, 140).tag = "WorldMax";
        // Each material is shared by its floor collider and the matching hurtMats entry, spikes
        // High and thorns Low.
        var spikes = new PhysicsMaterial2D("spikes");
        var thorns = new PhysicsMaterial2D("thorns");
        // Floor pieces join end to end except the pit from 28.5 to 31.5.
        Solid("Ground", -5, 28.5f);
        Solid("Ground", 31.5f, 35);
        Solid("Spikes", 35, 38).sharedMaterial = spikes;
        Solid("Ground", 38, 40);
        Solid("Thorns", 40, 42).sharedMaterial = thorns;
        Solid("Ground", 42, 140);
        // With top 20 a wall is a 1-wide box centred at y 9, 22 tall: from -2 up to 20.
        Solid("WallLeft", -6, -5, 20);
        Solid("WallRight", 140, 141, 20);
        // The trigger box spans x -12.5 to 147.5 (67.5 ± 80) and y -6.5 to -5.5, beneath all the
        // ground.
        var death = Go("DeathBarrier", null, 67.5f, -6);
        Box(death, 160, 1, 0, true);
        death.AddComponent<DeathBarrier>();

        var p = Go("Player");
        p.tag = "Player";
        p.layer = L("Player");
        p.AddComponent<Rigidbody2D>().gravityScale = 0;
        // Body capsule 0.8 wide, 1.6 tall, centred 0.8 up: from the object's y to 1.6 above it.
        Capsule(p, 1.6f, 0.8f);
        // This root renderer only shows the dead sprite; it and DeathAnimation start disabled.
        var deadLook = p.AddComponent<SpriteRenderer>();
        deadLook.enabled = false;
        var da = p.AddComponent<DeathAnimation>();
        da.enabled = false;
        da.spriteRenderer = deadLook;
        da.deadSprite = S("playerDead");
        var pa = p.AddComponent<PlayerActions>();
        var pl = p.AddComponent<Player>();
        Set(pl, "hurtMats", new[]
        {
            new Player.HurtMat { mat = spikes, hurtiness = Player.HurtMat.Hurtiness.High },
            new Player.HurtMat { mat = thorns, hurtiness = Player.HurtMat.Hurtiness.Low }
        });
        var side = Go("SideCol", p);
        side.layer = p.layer;
        // Side trigger 0.8 wide, 1.2 tall, centred 0.9 up: y 0.3 to 1.5, on the player layer.
        var sc = Capsule(side, 1.2f, 0.9f);
        sc.isTrigger = true;
        Set(pa, "sideColCapsule", sc);
        Set(p.AddComponent<PlayerSounds>(), "player", pl, "actions", pa, "fall", A("fall"), "go", A("go"), "hurt", As("hurt1", "hurt2"),
            "idle", A("idle"), "punch", As("punch1", "punch2"), "jump", As("jump1", "jump2"), "bbPowerFirst", A("bbPowerFirst"),
            "bbPower", A("bbPower"), "yay", A("yay"), "dead", A("dead"));
        // The visible sprite is on a child 0.8 up, level with the body capsule's centre.
        var look = Go("Sprite", p, 0, 0.8f);
        var idle = S("idle", 1, 1.6f);
        look.AddComponent<SpriteRenderer>().sprite = idle;
        var punchLook = Spr(Go("PunchFX", p), "punchFX1", 2, 2);
        punchLook.enabled = false;
        // idleLong and run are AnimatedSprite components on this child, left disabled by Anim;
        // both particle systems are on their own children of the player.
        Set(look.AddComponent<PlayerSpriteRenderer>(), "idleShort", idle, "idleLong", Anim(look, "idleLong1", "idleLong2"),
            "jump", S("jump"), "fall", S("fall"), "slide", S("slide"), "punches", Ss("punch1", "punch2"),
            "run", Anim(look, "run1", "run2", "run3", "run4"), "gotHit", S("gotHit"), "usePowerupFirstTime", S("usePowerupFirstTime"),
            "usePowerup", S("usePowerup"), "punchRenderer", punchLook, "punchFX", Ss("punchFX1", "punchFX2"),
            "berryPowerFirst", Go("BerryPowerFirstFX", p).AddComponent<ParticleSystem>(),
            "berryPower", Go("BerryPowerFX", p).AddComponent<ParticleSystem>());

        // Made before the first Loot call, which gives fx to each pickup.
        fx = Host.Prefab("PickupEffect");
        fx.AddComponent<ParticleSystem>();
        var coin = Host.Prefab("BlockCoin");
        Spr(coin, "coin");
        coin.AddComponent<BlockCoin>();
        var berry = Host.Prefab("Blueberry");
        berry.layer = L("PowerUp");
        berry.AddComponent<Rigidbody2D>();
        // The blueberry carries a solid circle of radius 0.4 and a 1x1 trigger box.
        berry.AddComponent<CircleCollider2D>().radius = 0.4f;
        Box(berry, 1, 1, 0, true);
        Spr(berry, "blueberry");
        berry.AddComponent<BlockItem>();
        Loot(berry.AddComponent<Pickup>(), Pickup.Type.Powerup, "powerup");
        // Blocks sit at y 3 at x 8, 11 and 14, with maxHits 3, 1 and 1 and items coin, blueberry
        // and none.
        Block("CoinBlock", 8, 3, coin);
        Block("ItemBlock", 11, 1, berry);
        // Block returns the SpriteRenderer, so only the hidden block's sprite is turned off; its
        // box stays.
        Block("HiddenBlock", 14, 1, null).enabled = false;
        for (int i = 0; i < 3; i++)
        {
            Pick<Pickup>("Coin", 16 + i, Pickup.Type.Coin);
        }
        Pick<Pickup>("Health", 20, Pickup.Type.Health);
        Pick<Pickup>("Powerup", 22, Pickup.Type.Powerup);
        Pick<Pickup>("Collectable", 24, Pickup.Type.Collectable);
        // The treasure's own SpriteRenderer, added by Pick, is given together with the open
        // sprite.
        var chest = Pick<PickupTreasure>("Treasure", 26, Pickup.Type.Coin);
        Set(chest, "spriteRenderer", chest.GetComponent<SpriteRenderer>(), "openSprite", S("treasureOpen"));

        Foe<EnemyMovementStandard>(Go("Walker", null, 50)).speed = 2;
        Foe<EnemyMovementFalling>(Go("Faller", null, 58, 6));
        var chomp = Go("ChainChomp", null, 70);
        var cm = Foe<EnemyMovementChainChomp>(chomp);
        chomp.GetComponent<Rigidbody2D>().isKinematic = true;
        var pivot = Go("Pivot", chomp);
        // pieces[0] is the pivot; Piece1 to Piece3 and Head follow at local x -1 to -4 under it,
        // so the array runs pivot to head.
        var pieces = new Transform[5];
        pieces[0] = pivot.transform;
        GameObject head = null;
        for (int i = 1; i < 5; i++)
        {
            head = Go(i < 4 ? "Piece" + i : "Head", pivot, -i);
            Spr(head, i < 4 ? "chainLink" : "chompHead");
            pieces[i] = head.transform;
        }
        // Only the head gets the enemy layer and a collider; the links have sprites alone.
        head.layer = chomp.layer;
        Box(head, 1, 1);
        Set(cm, "attackDist", 5f, "chompPieces", pieces, "spriteAnim", Anim(head, "chompOpen", "chompShut"));
        var shell = Go("Shell", null, 90);
        var sm = Foe<EnemyMovementStandard>(shell);
        sm.speed = 4;
        sm.speedInAir = false;
        // The Shell layer replaces the Enemy layer Foe set, and the 1.2 trigger box (y -0.1 to
        // 1.1) comes on top of Foe's solid one.
        shell.layer = L("Shell");
        Box(shell, 1.2f, 1.2f, 0.5f, true);

        // BossDropIn sits 10 above the anchor at (120, 12); the curve's ends, 10 and -12, added to
        // the anchor's 12 give 22 and 0, the ground top.
        var drop = Go("BossDropIn", Go("BossAnchor", null, 120, 12), 0, 10);
        var boss = Go("Boss", drop);
        boss.layer = L("Enemy");
        // 3x3 box centred 1.5 up: from the boss's feet to 3 above.
        Box(boss, 3, 3, 1.5f);
        var normal = Go("Normal", boss, 0, 1.5f);
        var looks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            looks[i] = Go(new[] { "NormalSprite", "MinionSprite", "AltSprite" }[i], normal);
            Spr(looks[i], looks[i].name, 3, 3);
            looks[i].SetActive(i == 0);
        }
        var defeated = Go("Defeated", boss, 0, 1.5f);
        Spr(defeated, "bossDefeated", 3, 3);
        defeated.SetActive(false);
        var explode = Go("Explode", boss, 0, 1.5f);
        Spr(explode, "bossExplode", 4, 4);
        explode.SetActive(false);
        var minions = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Minion1 and Minion2 get speeds 2 and 3, each with its own look child 0.5 up whose
            // renderer SpriteRotFollowMovement is given.
            minions[i] = Host.Prefab("Minion" + (i + 1));
            Foe<EnemyMovementStandard>(minions[i]).speed = 2 + i;
            var ml = Host.Prefab("MinionLook");
            ml.transform.SetParent(minions[i].transform, false);
            ml.transform.localPosition = new Vector3(0, 0.5f, 0);
            Set(ml.AddComponent<SpriteRotFollowMovement>(), "spriteRenderer", Spr(ml, "minion"));
        }
        // HP 3; the renderer in spriteRenderers is added to the boss object itself, besides those
        // on its children.
        Set(boss.AddComponent<ChomperBoss>(), "HP", 3, "spriteRenderers", new[] { Spr(boss, "chomper", 3, 3) },
            "bossAnim", boss.AddComponent<Animator>(), "dropIn", new AnimationCurve(new Keyframe(0, 10), new Keyframe(1, -12)),
            "dropInOffset", 8f, "normalGO", normal, "defeatedGO", defeated, "explodeGO", explode,
            "defeatedSound", A("bossDefeated"), "explodeSound", A("bossExplode"), "normalObj", looks[0], "minionObj", looks[1],
            "altObj", looks[2], "minionPrefabs", minions, "minionReleasePoint", Go("ReleasePoint", boss, -2, 1).transform);
        // The chain hangs from BossDropIn, not the boss; its five links start at the chain's
        // origin and CascadeBossChain is given the boss as head.
        var chain = Go("Chain", drop);
        var links = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            var k = Go("Link" + (i + 1), chain);
            Spr(k, "bossChainLink", 0.5f, 0.5f);
            links[i] = k.transform;
        }
        Set(chain.AddComponent<CascadeBossChain>(), "head", boss.transform, "chainLinks", links);
        // The end treasure at x 128 also gets its trigger box as col.
        var end = Pick<PickupTreasureEndLevel>("EndTreasure", 128, Pickup.Type.Coin);
        Set(end, "spriteRenderer", end.GetComponent<SpriteRenderer>(), "col", end.GetComponent<BoxCollider2D>(),
            "openSprite", S("treasureOpen"), "levelWinYay", A("levelWinYay"));
    }

    /// <summary>
    /// Reads fields as name, value pairs; an odd count throws IndexOutOfRangeException on the last
    /// name, and a non-string name throws InvalidCastException.
    /// </summary>
    static void Set(object c, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            Host.Set(c, (string)fields[i], fields[i + 1]);
        }
    }

    static int L(string n) => LayerMask.NameToLayer(n);

    static Sprite S(string n, float w = 1, float h = 1) => new Sprite(n, w, h);

    static Sprite[] Ss(params string[] n) => n.Select(s => S(s)).ToArray();

    static AudioClip A(string n) => new AudioClip(n);

    static AudioClip[] As(params string[] n) => n.Select(A).ToArray();

    /// <summary>
    /// The position is set after SetParent(..., false), so x, y and z are local to p, or world when
    /// p is null.
    /// </summary>
    static GameObject Go(string n, GameObject p = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(n);
        if (p != null)
        {
            g.transform.SetParent(p.transform, false);
        }
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static GameObject Ui(string n, GameObject p)
    {
        var g = new GameObject(n, typeof(RectTransform));
        if (p != null)
        {
            g.transform.SetParent(p.transform, false);
        }
        return g;
    }

    static TextMeshProUGUI Txt(string n, GameObject p, string text)
    {
        var t = Ui(n, p).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A button is a text object showing its own name, so the name the click command uses is what
    /// the printout shows.
    /// </summary>
    static Button Btn(string n, GameObject p, UnityAction click)
    {
        var b = Txt(n, p, n).gameObject.AddComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }

    static Image Img(string n, GameObject p, string sprite)
    {
        var i = Ui(n, p).AddComponent<Image>();
        i.sprite = S(sprite);
        return i;
    }

    /// <summary>
    /// Every builder calls this first, so each scene has its own EventSystem and a
    /// MainCamera-tagged camera at z -10.
    /// </summary>
    static GameObject Cam(float y)
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var c = Go("Camera", null, 0, y, -10);
        c.tag = "MainCamera";
        c.AddComponent<Camera>();
        return c;
    }

    /// <summary>
    /// Returns the dialog object hidden, with Cancel and Quit wired to the QuitDialog.
    /// </summary>
    static GameObject QuitDlg(GameObject p, bool inGame)
    {
        var g = Ui("QuitDialog", p);
        var q = g.AddComponent<QuitDialog>();
        Txt("QuitQuestion", g, "Really quit?");
        Set(q, "inGame", inGame, "cancelButton", Btn("Cancel", g, q.Cancel), "quitButton", Btn("Quit", g, q.Quit));
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// The Back button exists only when back is true and is then set as defaultButton, calling
    /// GoToMenu.
    /// </summary>
    static void Nav(bool back)
    {
        var n = Go("Navigation").AddComponent<NavigationOnSubScreens>();
        if (back)
        {
            Set(n, "defaultButton", Btn("Back", null, n.GoToMenu).gameObject);
        }
    }

    /// <summary>
    /// Rows Row1 to Row10, each with a hidden highlight image, name and score texts showing "-",
    /// and an Animation; the list gets them in that order.
    /// </summary>
    static HighScoreList Rows()
    {
        var g = Ui("HighScoreList", null);
        var rows = new HighScoreUI[10];
        for (int i = 0; i < 10; i++)
        {
            var n = (i + 1).ToString();
            var r = Ui("Row" + n, g);
            var h = Img("Highlight" + n, r, "highlight");
            h.enabled = false;
            rows[i] = r.AddComponent<HighScoreUI>();
            Set(rows[i], "imhighlight", h, "tName", Txt("Name" + n, r, "-"), "tScore", Txt("Score" + n, r, "-"), "anim", r.AddComponent<Animation>());
        }
        var list = g.AddComponent<HighScoreList>();
        Set(list, "highScoresUI", rows);
        return list;
    }

    static SpriteRenderer Spr(GameObject g, string sprite, float w = 1, float h = 1)
    {
        var r = g.AddComponent<SpriteRenderer>();
        r.sprite = S(sprite, w, h);
        return r;
    }

    static BoxCollider2D Box(GameObject g, float w, float h, float oy = 0, bool trigger = false)
    {
        var c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.offset = new Vector2(0, oy);
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// A box from x0 to x1 reaching from y -2 up to top: Solid("Ground", -5, 28.5) is centred at
    /// (11.75, -1), 33.5 wide and 2 tall.
    /// </summary>
    static BoxCollider2D Solid(string n, float x0, float x1, float top = 0)
    {
        return Box(Go(n, null, (x0 + x1) / 2, (top - 2) / 2), x1 - x0, top + 2);
    }

    static CapsuleCollider2D Capsule(GameObject g, float h, float oy)
    {
        var c = g.AddComponent<CapsuleCollider2D>();
        c.size = new Vector2(0.8f, h);
        c.offset = new Vector2(0, oy);
        return c;
    }

    static AnimatedSprite Anim(GameObject g, params string[] frames)
    {
        var a = g.AddComponent<AnimatedSprite>();
        a.enabled = false;
        Set(a, "sprites", Ss(frames), "frameRate", 10f);
        return a;
    }

    static SpriteRenderer Block(string n, float x, int hits, GameObject item)
    {
        var g = Go(n, null, x, 3);
        Box(g, 1, 1);
        var b = g.AddComponent<BlockHit>();
        b.item = item;
        b.maxHits = hits;
        b.emptyBlock = S("blockEmpty");
        return Spr(g, "block");
    }

    /// <summary>
    /// A 1x1 trigger at y 0.5, so from 0 to 1 just on the ground; the sprite takes the name and the
    /// sound its lower case, "Coin" gives "coin".
    /// </summary>
    static T Pick<T>(string n, float x, Pickup.Type type) where T : Pickup
    {
        var g = Go(n, null, x, 0.5f);
        Box(g, 1, 1, 0, true);
        Spr(g, n);
        return Loot(g.AddComponent<T>(), type, n.ToLower());
    }

    /// <summary>
    /// Uses fx as it is now, so it must run after Stage sets it.
    /// </summary>
    static T Loot<T>(T p, Pickup.Type type, string sound) where T : Pickup
    {
        Set(p, "type", type, "pickupEffect", fx, "pickupSound", A(sound));
        return p;
    }

    /// <summary>
    /// Every enemy gets the Enemy layer, a body with gravity 0, a solid 1x1 box from its feet to 1
    /// up, a sprite named after the object, an Enemy and the movement T, which VisMovementPause is
    /// given.
    /// </summary>
    static T Foe<T>(GameObject g) where T : EnemyMovement
    {
        g.layer = L("Enemy");
        g.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(g, 1, 1, 0.5f);
        Spr(g, g.name);
        g.AddComponent<Enemy>();
        var m = g.AddComponent<T>();
        Set(g.AddComponent<VisMovementPause>(), "movementScript", m);
        return m;
    }
}
