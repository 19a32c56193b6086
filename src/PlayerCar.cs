/*
 * Central controller for the player's car, wiring together the sibling Car, audio, effects and
 * movement components it requires. Start plays the engine start-up sounds and waits until the
 * Level reports the game started, then enables movement and sets the car active. While active,
 * each physics step adds score based on speed relative to the forced speed and eases the main
 * camera's zoom toward a matching size. Triggers and collisions add score and lives or cost lives.
 * DisableCar ends the run once by reporting the score to Level.GameOver and switching the
 * components off.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Car))]
[RequireComponent(typeof(PlayerCarAudio))]
[RequireComponent(typeof(PlayerCarEffects))]
[RequireComponent(typeof(PlayerCarMovement))]
public class PlayerCar : MonoBehaviour {

    /// <summary>
    /// Lives, kept in 0..3 by increaseLifes and decreaseLifes; starting at 3 means no engine smoke
    /// or fire at first.
    /// </summary>
    private int _lifes = 3;

    /// <summary>
    /// Follows the car on x and z every frame while keeping its own height.
    /// </summary>
    public Camera CamMapOverview;
    /// <summary>
    /// Orthographic sizes for fast and slow driving; the normal size is read from the main camera
    /// in Awake.
    /// </summary>
    private float _cameraSizeOut = 31f;
    private float _cameraSizeIn = 23f;
    /// <summary>
    /// Duration in seconds of each zoom transition.
    /// </summary>
    private float _timeDistorted = 0.3f;
    /// <summary>
    /// Set while a zoom coroutine runs; zoom requests made during that time are ignored rather than
    /// queued.
    /// </summary>
    private bool _isZooming;
    private bool _isActive;
    private Level _level;
    private int _score;
    private Car _car;
    private PlayerCarAudio _carAudio;
    private PlayerCarEffects _carEffects;
    private PlayerCarMovement _carMovement;
    private float _cameraSize;

    public bool IsActive {
       get { return _isActive; }
    }

    public int Score {
        get { return _score; }
    }

    public int Lifes
    {
        get { return _lifes; }
    }

    public Car CarComp
    {
        get { return _car; }
    }

    public PlayerCarAudio CarAudio
    {
        get {return _carAudio; }
    }

    public PlayerCarEffects CarEffects
    {
        get { return _carEffects; }
    }

    public PlayerCarMovement CarMovement
    {
        get { return _carMovement; }
    }

    private void Awake()
    {
        // Requires a scene object named "Level" carrying a Level component.
        _level = GameObject.Find("Level").GetComponent<Level>();
        _cameraSize = Camera.main.orthographicSize;
        _car = GetComponent<Car>();
        _carAudio = GetComponent<PlayerCarAudio>();
        _carEffects = GetComponent<PlayerCarEffects>();
        _carMovement = GetComponent<PlayerCarMovement>();
        // Movement stays off until startCar calls EnableCar after the level starts.
        CarMovement.enabled = false;
    }

    private void Update()
    {
        CamMapOverview.transform.position = new Vector3(transform.position.x, CamMapOverview.transform.position.y, transform.position.z);
    }

    private void FixedUpdate()
    {
        // Scoring only runs while active, so no points accrue before the start or after
        // DisableCar.
        if (IsActive)
        {
            updateStatistics();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Checkpoint cp = other.GetComponent<Checkpoint>();
        // A checkpoint is handled first and returns, so an object that is both checkpoint and loot
        // only scores as a checkpoint.
        if (cp != null)
        {
            IncreaseScore(cp.Points, showText:true);
            return;
        }

        Loot l = other.GetComponent<Loot>();
        if (l != null)
        {
            IncreaseScore(l.Amount, showText: true);
            // Loot also restores one life, capped at 3 by increaseLifes.
            increaseLifes();
            l.Collect();
            CarAudio.CollectLoot();
            return;
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        CarCollisionObject carCollObject = collision.collider.GetComponent<CarCollisionObject>();
        AICar otherCarObject = collision.collider.GetComponent<AICar>();

        // AI car hits count only when neither car is blinking. The AI component is disabled so it
        // stops acting, and the player loses a life.
        if (otherCarObject != null && !_car.IsBlinking && !otherCarObject.Car.IsBlinking)
        {
            otherCarObject.enabled = false;
            hitCar(collision.transform.position, carCollObject);
            return;
        }

        // Non-car obstacles only count while active and while their component is enabled. AI cars
        // are excluded here, so hits on a blinking AI car are ignored.
        if (carCollObject != null && carCollObject.enabled && IsActive && otherCarObject == null)
        {
            if (carCollObject.IsDeadly)
            {
                CarAudio.Explode();
                DisableCar(collision.transform.position);
            }
            else
            {
                hitCar(collision.transform.position, carCollObject);
            }
        }

    }
    private void Start()
    {
        StartCoroutine(startCar());
    }

    public void DisableCar(Vector3 explosion)
    {
        // The IsActive guard makes repeat calls do nothing, so GameOver is reported only once.
        if (IsActive)
        {
            CarEffects.DisableSmoke();
            CarEffects.ActivateCarFire();

            CarAudio.StopTireSqueaking();
            CarAudio.StopEngine();
            CarMovement.ExplodeCar(explosion);

            _isActive = false;

            _level.GameOver(_score);

            // Turning this component off stops FixedUpdate scoring, and turning the audio and
            // effects off stops their per-frame input and sound handling. Movement is disabled by
            // ExplodeCar.
            enabled = false;
            CarAudio.enabled = false;
            CarEffects.enabled = false;
        }

    }

    public void EnableCar()
    {
        CarMovement.enabled = true;
        CarAudio.RunEngine();
        _isActive = true;
    }


    private void updateStatistics()
    {
        // With forced speed 1 the per-step speed is 1.5 when accelerating, 1 when idle or 0.8 when
        // braking. These give 3, 1 and 0 (0.2 rounds down) points before the difficulty
        // multiplier.
        if (CarMovement.Speed > CarMovement.ForcedSpeed)
        {
            IncreaseScore(CarMovement.Speed * 2f, false);
            zoomOut();
        }
        else if (CarMovement.Speed < CarMovement.ForcedSpeed)
        {
            IncreaseScore(CarMovement.Speed / 4f, false);
            zoomIn();
        }
        else
        {
            IncreaseScore(CarMovement.Speed, false);
            zoomNormal();
        }

        _level.DistanceTextInGame.text = Mathf.RoundToInt(Score).ToString();
    }

    /// <summary>
    /// The difficulty multiplier is applied before adding, so the pop-up shows the multiplied
    /// amount. The clamp keeps the score from going below zero.
    /// </summary>
    public void IncreaseScore(int amount, bool showText)
    {
        amount *= _level.GetCurrentDifficultyLevel().PointMultiplier;
        _score += amount;
        _score = Mathf.Clamp(_score, 0, int.MaxValue);

        if (showText)
        {
            CarEffects.CreatePopUpText2D("+" + amount);
        }
    }

    public void IncreaseScore(float amount, bool showText)
    {
        // Rounds to the nearest whole point first, so small per-step amounts can round to zero.
        IncreaseScore(Mathf.RoundToInt(amount), showText);
    }

    private void decreaseScore(int amount, bool showText)
    {
        // Uses the same multiplier as IncreaseScore, so gains and losses scale alike.
        amount *= _level.GetCurrentDifficultyLevel().PointMultiplier;

        _score -= amount;
        _score = Mathf.Clamp(_score, 0, int.MaxValue);

        if (showText)
        {
            CarEffects.CreatePopUpText2D("-" + amount);
        }
    }

    private void decreaseLifes()
    {
        _lifes = Mathf.Clamp(_lifes - 1, 0, 3);
        lifeChanged();
    }

    private void increaseLifes()
    {
        _lifes = Mathf.Clamp(_lifes + 1, 0, 3);
        lifeChanged();
    }

    /// <summary>
    /// Engine effects reflect damage: 3 lives show nothing, 2 show smoke, 1 shows smoke and fire.
    /// At 0 nothing changes, since hitCar then disables the car.
    /// </summary>
    private void lifeChanged()
    {
        if (Lifes == 3)
        {
            CarEffects.DisableEngineSmoke();
            CarEffects.DisableEngineFire();

        }
        else if (Lifes == 2)
        {
            CarEffects.ActivateEngineSmoke();
            CarEffects.DisableEngineFire();

        }
        else if (Lifes == 1)
        {
            CarEffects.ActivateEngineSmoke();
            CarEffects.ActivateEngineFire();
        }
    }

    #region Continuous zoom
    private void zoomOut()
    {
        // Called every physics step, so once a zoom finishes the next step starts another toward
        // whichever target the current speed calls for.
        if (!_isZooming)
        {
            StartCoroutine(zoom(_cameraSizeOut));
        }
    }

    private void zoomIn()
    {
        if (!_isZooming)
        {
            StartCoroutine(zoom(_cameraSizeIn));
        }
    }

    private void zoomNormal()
    {
        if (!_isZooming)
        {
            StartCoroutine(zoom(_cameraSize));
        }
    }

    /// <summary>
    /// Lerps from the size at the start to the target over _timeDistorted seconds. The ratio can
    /// pass 1 on the last frame, but Lerp clamps it, so the size ends exactly on the target.
    /// </summary>
    private IEnumerator zoom(float targetSize)
    {
        _isZooming = true;
        float timer = 0;
        float initialSize = Camera.main.orthographicSize;
        while (timer <= _timeDistorted)
        {
            timer += Time.deltaTime;
            float val = timer / _timeDistorted;
            Camera.main.orthographicSize = Mathf.Lerp(initialSize, targetSize, val);
            yield return null;
        }
        _isZooming = false;
    }
    #endregion


    private IEnumerator startCar()
    {
        // Start-up sounds play right away; the loop then polls once per frame until the level
        // starts.
        CarAudio.StartEngine();

        while(!_level.IsGameStarted)
        {
            yield return null;
        }

        EnableCar();
    }

    private void hitCar(Vector3 position, CarCollisionObject obj)
    {
        // Disabling the obstacle's collision stops the same object from costing a second life.
        obj.DisableCollision();
        decreaseLifes();

        CarAudio.Explode();
        if (Lifes == 0)
        {
            DisableCar(position);
        }
    }

}
