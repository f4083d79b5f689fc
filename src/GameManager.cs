/*
 * Holds game progress in a singleton that persists across scene loads. Scenes named with an
 * integer are levels, and loading one after a non-level scene starts a new game. LoadLevel,
 * NextLevel and ResetLevel move between levels while resetting the per-level counters and boss
 * state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public int Stage { get; private set; }
    public int CoinsThisLevel { get; set; }
    public int CoinsTotal { get; set; }
    public int CollectablesThisLevel { get; set; }
    public int CollectablesTotal { get; set; }
    public int Powerups { get; set; }
    /// <summary>
    /// For example, 12 coins and 3 collectables give 1200 + 450 = 1650.
    /// </summary>
    public int Score { get { return (CoinsTotal * 100) + (CollectablesTotal * 150); } }
    
    public bool BossIsActive { get { return ActiveBoss != null; } }
    public bool EverUsedBerryPower { get; set; }
    public bool IsInGame { get; private set; }
    [System.NonSerialized] public bool BeatBoss;
    [System.NonSerialized] public bool LevelWon;
    [System.NonSerialized] public Enemy ActiveBoss;

    [SerializeField] private GameObject inGameContent;

    protected void Awake()
    {
        // Any later copy destroys itself so that the first instance persists.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    protected void OnEnable()
    {
        Application.targetFrameRate = 120;
        QualitySettings.vSyncCount = 1;

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    protected void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    protected void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        bool wasInGame = IsInGame;

        // Scene names that parse as integers mark levels; a name like "YouWinTransition" leaves
        // IsInGame false.
        IsInGame = int.TryParse(scene.name, out int stage);
        inGameContent.SetActive(IsInGame);

        // NewGame reloads the level, which raises this event again, but wasInGame is then true so
        // the new game does not start twice.
        if (IsInGame && !wasInGame)
        {
            // we've just started the game
            NewGame(stage);
        }
    }

    public void NewGame(int stage)
    {
        CoinsThisLevel = 0;
        CoinsTotal = 0;
        CollectablesThisLevel = 0;
        CollectablesTotal = 0;
        EverUsedBerryPower = false;

        Powerups = 0;
        ActiveBoss = null;
        BeatBoss = false;
        LevelWon = false;

        LoadLevel(stage);
    }

    public void LoadLevel(int stage)
    {
        Stage = stage;
        SceneManager.LoadScene(string.Format("{0}", stage));

        Powerups = 0;
        ActiveBoss = null;
        BeatBoss = false;
        LevelWon = false;
        CoinsThisLevel = 0;
        CollectablesThisLevel = 0;
    }

    public void BossDefeated()
    {
        BeatBoss = true;
    }

    public void LevelComplete()
    {
        LevelWon = true;

        Invoke("NextLevel", 2.0f);
    }

    public void NextLevel()
    {
        ActiveBoss = null;
        BeatBoss = false;
        LevelWon = false;

        // Stage 4 is the last numbered level; finishing it loads the win scene.
        if (Stage < 4)
        {
            LoadLevel(Stage + 1);
        }

        else
        {
            SceneManager.LoadScene("YouWinTransition");
        }
    }

    public void ResetLevel(float delay)
    {
        // Invoke calls methods by name, so this schedules the parameterless overload below.
        Invoke("ResetLevel", delay);
    }

    // this has to be a parameterless method so it can work with `Invoke`
    public void ResetLevel()
    {
        // Removes what was earned in the current attempt at this level so a retry does not count
        // it twice; for example, 30 total with 8 this level drops to 22.
        CoinsTotal -= CoinsThisLevel;
        CollectablesTotal -= CollectablesThisLevel;

        CoinsThisLevel = 0;
        CollectablesThisLevel = 0;

        ActiveBoss = null;
        BeatBoss = false;
        LevelWon = false;

        LoadLevel(Stage);
    }
}
