/*
 * Runs one round of the driving game. Awake reads the stored difficulty and zombie-mode flags,
 * applies the matching time scale and loot interval, and caches scene objects. Start runs a
 * countdown, after which Update spawns AI cars and loot, or only zombie groups in zombie mode.
 * Cops register and deregister to add or remove wanted stars and change the music distortion.
 * GameOver stores the rounded score, stops spawning and clears the AI and cop cars, then shows the
 * game-over panel with a HighscoreMenu attached after a short blur fade.
 */
using System.Collections;
using System.Collections.Generic;
using Colorful;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level : MonoBehaviour {

    public PlayerCar PlayerCar { get; private set; }
    public GameObject LootUI { get; private set; }

    public Text DistanceTextInGame { get; set; }

    public List<Loot> Loot { get; private set; }

    /// <summary>
    /// Indexed by CurrentDifficultyLevel, so 0 is Training, 1 Normal and 2 Hard, as HighscoreMenu
    /// labels them; a stored value outside 0 to 2 makes GetCurrentDifficultyLevel throw.
    /// </summary>
    public DifficultyLevel[] DifficultyLevels = new DifficultyLevel[]
    {
        new DifficultyLevel { TimeScale = 0.8f, LootTimer = 20.0f, MaxNoOfCars = 20, PointMultiplier = 1},
        new DifficultyLevel { TimeScale = 1.0f, LootTimer = 18.0f, MaxNoOfCars = 40, PointMultiplier = 2},
        new DifficultyLevel { TimeScale = 1.2f, LootTimer = 16.0f, MaxNoOfCars = 60, PointMultiplier = 3}
    };

    public bool IsGameStarted
    {
        get { return _isGameStarted; }
    }

    public bool IsGameOver
    {
        get { return _isGameOver; }
    }

    /// <summary>
    /// Set in Awake. Loot and LootSpawn read it in their own Awake, and LootSpawn also reads
    /// CurrentDifficultyLevel through it.
    /// </summary>
    public static Level SelfLevel;

    public GameObject ZombieGroupTemplate;
    public GameObject ZombieTown;
    public GameObject[] CarTemplates;

    public int CurrentDifficultyLevel;
    public float StartTime = 3.0f;
    public bool IsDebugSession;

    private DynamicGameMusic _dynamicGameMusic;
    private bool _isGameOver;
    private bool _isGameStarted;
    private bool _isZombieModeActive;
    private int _numberOfCars;
    private int _playerScore;
    private float _elapsedSpawnTimer;
    private float _elapsedLootTime;
    /// <summary>
    /// Cap on loot present at once, counted from the Loot list that each Loot fills in its Awake.
    /// </summary>
    private int _maxLootObjects = 3; // HardCoded
    /// <summary>
    /// Replaced in Awake by the difficulty's LootTimer, or by 5 seconds in zombie mode.
    /// </summary>
    private float _lootTimer = 15.0f;
    /// <summary>
    /// Seconds between AI car spawn attempts.
    /// </summary>
    private float _spawnTimer = 3.0f;
    /// <summary>
    /// Length of the game-over blur fade in seconds.
    /// </summary>
    private float _fadeTimer = 0.2f;

    private LootSpawn[] _lootSpawnPoints;
    private SpawnPoint[] _spawnPoints;
    private GameObject _uiGame;
    private GameObject _lootTemplate;
    private GameObject _gameOverUI;
    private GameObject _copStarList;
    private List<Image> _copStars = new List<Image>();
    public Image CopStarTemplate;

	void Awake ()
	{
	    SelfLevel = this;
        PlayerCar = FindObjectOfType<PlayerCar>();
        _dynamicGameMusic = FindObjectOfType<DynamicGameMusic>();
	    LootUI = GameObject.Find("LootUI");
	    Loot = new List<Loot>();

        _gameOverUI = GameObject.Find("GameOverUI");
	    _gameOverUI.SetActive(false);

        _copStarList = GameObject.Find("CopStarList");
	    _uiGame = GameObject.Find("GameUI");

        DistanceTextInGame = GameObject.Find("GameDistanceText").GetComponent<Text>();
        _spawnPoints = FindObjectsOfType(typeof(SpawnPoint)) as SpawnPoint[];
	    _lootSpawnPoints = FindObjectsOfType(typeof(LootSpawn)) as LootSpawn[];
	    _lootTemplate = Resources.Load<GameObject>("Loot");

        // Read selected DifficultyLevel
	    CurrentDifficultyLevel = PlayerPrefs.GetInt("DifficultyLevel", 1);

        // Set parameters for the current DifficultyLevel
	    _lootTimer = GetCurrentDifficultyLevel().LootTimer;
	    // Time.timeScale is global, so it also stretches every deltaTime timer and WaitForSeconds;
	    // the 3-second countdown lasts 3 / 0.8 = 3.75 real seconds on Training and 2.5 on Hard.
	    Time.timeScale = GetCurrentDifficultyLevel().TimeScale;
        Cursor.visible = false;

	    if (IsDebugSession)
	    {
		    Camera.main.GetComponent<CameraCarFollowing>().enabled = false;
		    Camera.main.GetComponent<CameraDebugMovement>().enabled = true;
            Destroy(FindObjectOfType<PlayerCar>().gameObject);
	    }

        // HighscoreMenu turns zombie mode on after a new top score, and LoginMenu turns it off
        // again.
        if (PlayerPrefs.GetInt("ZombieMode", 0) > 0)
	    {
	        _isZombieModeActive = true;
	        _lootTimer = 5.0f;
            Instantiate(ZombieTown);
	    }

	    if (CurrentDifficultyLevel == 0)
	    {
		    // Training has no cops, matching LootSpawn, which spawns none at difficulty 0.
		    destroyAllCopCars();
	    }

	}

    void Start()
    {
        StartCoroutine(startGame());
    }

	void Update ()
	{
	    // Nothing spawns during the countdown or after game over.
	    if (!_isGameOver && _isGameStarted)
	    {
	        if (!_isZombieModeActive)
	        {
                aiCarSpawn();
                lootSpawn();
	        }
	        else
	        {
                zombieSpawn();
	        }
	    }
	}

    public void GameOver(float score)
    {
        _dynamicGameMusic.EndMusic();
        // Stored before the game-over panel appears, because the HighscoreMenu added there reads
        // HighScore in its Awake.
        _playerScore = Mathf.RoundToInt(score);
        PlayerPrefs.SetInt("HighScore", _playerScore);
        // Setting this stops Update from spawning further cars, loot or zombies.
        _isGameOver = true;

        _uiGame.SetActive(false);
        StartCoroutine(fadeIn());

        var cars = FindObjectsOfType<AICar>();
        foreach (var car in cars)
        {
            Destroy(car.gameObject);
        }
        destroyAllCopCars();
    }

    public void ResetLevel()
    {
        FindObjectOfType<UIClick>().DoClick();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ExitGame()
    {
        FindObjectOfType<UIClick>().DoClick();
        SceneManager.LoadScene("Menu");
    }

    public DifficultyLevel GetCurrentDifficultyLevel()
    {
        return DifficultyLevels[CurrentDifficultyLevel];
    }

    public void RegisterCop()
    {
        addCopStar();
        _dynamicGameMusic.IncreaseDistortion();
    }

    public void DeregisterCop()
    {
        _dynamicGameMusic.DecreaseDistortion();
        removeCopStar();
    }

    /// <summary>
    /// This routine spawns loot during the normal game.
    /// Loot Spawns after a given delay has passed on a random LootSpawn node.
    /// </summary>
    void lootSpawn()
    {
        // The timer resets whenever it elapses, even when the cap is reached, so a freed slot
        // waits for the next full interval.
        _elapsedLootTime += Time.deltaTime;
        if (_elapsedLootTime > _lootTimer)
        {
            _elapsedLootTime = 0.0f;
            if (Loot.Count < _maxLootObjects)
            {
                LootSpawn spawnPoint = _lootSpawnPoints[Random.Range(0, _lootSpawnPoints.Length)];
                GameObject loot = Instantiate(_lootTemplate, spawnPoint.transform.position, transform.rotation) as GameObject;
                // Parenting the loot to its spawn point lets Loot.Start find its LootSpawn through
                // transform.parent.
                loot.transform.SetParent(spawnPoint.transform);
            }
        }
    }

    // HardCoded Hack
    void zombieSpawn()
    {
        _elapsedLootTime += Time.deltaTime;
        if (_elapsedLootTime > _lootTimer)
        {
            _elapsedLootTime = 0.0f;

            // Unlike lootSpawn, no cap applies here: a new zombie group appears every interval.
            LootSpawn spawnPoint = _lootSpawnPoints[Random.Range(0, _lootSpawnPoints.Length)];
            GameObject zombieGroup = Instantiate(ZombieGroupTemplate, spawnPoint.transform.position, transform.rotation) as GameObject;
            zombieGroup.transform.SetParent(spawnPoint.transform);
        }
    }

    /// <summary>
    /// Instanciates an AICar by choosing a CarTemplate and a SpawnPoint randomly.
    /// </summary>
    void spawnCar()
    {
        _spawnPoints[Random.Range(0, _spawnPoints.Length)].SpawnCar(CarTemplates[Random.Range(0, CarTemplates.Length)]);
    }

    void showGameOverUI()
    {
        Cursor.visible = true;
        _gameOverUI.SetActive(true);
        // Adding HighscoreMenu here runs its Awake and Start, which read the stored score and
        // build the table.
        _gameOverUI.AddComponent<HighscoreMenu>();
        // Highlights the end button
		GameObject.Find("ButtonEnd").GetComponent<Button>().Select();
		// This second Select replaces the first one, so ButtonRestart ends up selected.
		GameObject.Find("ButtonRestart").GetComponent<Button>().Select();
        // prints playerscore into textfield
        GameObject.Find("PlayerScore").GetComponent<Text>().text = string.Format("Score: {0}", _playerScore);
    }

    /// <summary>
    ///  This routine spawns AI driven cars during the normal game.
    /// </summary>
    void aiCarSpawn()
    {
        _elapsedSpawnTimer += Time.deltaTime;
        if (_elapsedSpawnTimer >= _spawnTimer)
        {
            _elapsedSpawnTimer = 0.0f;
            _numberOfCars = FindObjectsOfType<AICar>().Length;
            // The live AICar count is taken only on each spawn tick; on Normal, one car is added
            // every 3 seconds until 40 exist.
            if (_numberOfCars < GetCurrentDifficultyLevel().MaxNoOfCars && !_isGameOver)
            {
                spawnCar();
            }
        }
    }

    void addCopStar()
    {
        // Stars are laid out right to left from the top-right corner: the first sits 35 px from
        // the right edge and each further star 55 px more to the left, so the third sits at 145
        // px.
        int xDelta = -(35 + 55 * _copStars.Count);
        int yDelta = 30;
        var star = Instantiate(CopStarTemplate);
        star.transform.SetParent(_copStarList.transform);
        star.rectTransform.position = new Vector3(xDelta + Screen.width, Screen.height - yDelta, 0);
        _copStars.Add(star);
    }

    void removeCopStar()
    {
        // Removes the most recently added star, which is the leftmost one; with no stars it does
        // nothing.
        if (_copStars.Count > 0)
        {
            Image star = _copStars[_copStars.Count - 1];
            _copStars.Remove(star);
            Destroy(star.gameObject);
        }
    }

    private IEnumerator fadeIn()
    {
        var blur = Camera.main.GetComponent<GaussianBlur>();
        var vig = Camera.main.GetComponent<FastVignette>();

        float timer = 0.0f;
        while (timer <= _fadeTimer)
        {
            timer += Time.deltaTime;
            // scale rises from about 0 to 1 over _fadeTimer seconds, taking blur downscaling from
            // 1 to about 2.
            float scale = timer / _fadeTimer;
            blur.Amount = scale;
            blur.Downscaling = 1f + scale;
            // Darkness is raised by the running scale on each frame rather than set to it, so its
            // final value depends on how many frames the fade takes.
            vig.Darkness += scale;
            yield return null;
        }

        showGameOverUI();
    }

    IEnumerator startGame()
    {
        var startTimerText = GameObject.Find("StartTimerText").GetComponent<Text>();
        startTimerText.text = StartTime.ToString();
        float timer = 0.0f;
        while (timer < StartTime)
        {
            timer += Time.deltaTime;
            // Gives a ceiling-style count: with StartTime 3, a timer of 0.2 gives 3.3, rounded to
            // 3; 1.1 gives 2.4, rounded to 2; and 2.9 gives 0.6, rounded to 1.
            startTimerText.text = Mathf.RoundToInt(StartTime - timer + 0.5f).ToString();
            yield return null;
        }
        startTimerText.gameObject.SetActive(false);
        _isGameStarted = true;
    }

    /// <summary>
    /// Destroys the GameObject of each CopAI in the scene; it runs in Awake for Training and in
    /// GameOver for every difficulty.
    /// </summary>
    private static void destroyAllCopCars()
    {
        CopAI[] copCars = FindObjectsOfType<CopAI>();
        foreach (var copCar in copCars)
        {
            Destroy(copCar.gameObject);
        }
    }
}
