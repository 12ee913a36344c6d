/*
 * Runs one race scene. It loads the current level from shared save data, plays an intro and a
 * three-beat countdown, grades how close the Accelerate call lands to the GO! beat, and then
 * drives obstacle rounds until the level's round list runs out. Update adds distance from
 * player.speed and starts StartPhase once the distance passes the last event by the difficulty's
 * spacing; StartPhase announces and spawns the next round. NextPhase counts that round's obstacles
 * down, scores it and rearms the distance trigger, sharing IsInPhase, currentPhaseObstacleAmount
 * and _lastDistanceEvent with the other two. FinalPosition is compared each frame to drive
 * position feedback, and at the finish the spoken result's last word schedules the next race, a
 * retry, the ending or the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using System.Linq;
using Crosstales.RTVoice;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by each instance, so the most recently awoken manager is the one other code
    /// reaches.
    /// </summary>
    public static GameManager Instance;
    public enum GameState { Intro, Countdown, Playing, Finish, Paused };
    public GameState gameState;
    /// <summary>
    /// State to return to when PauseGame toggles out of Paused.
    /// </summary>
    private GameState previousGameState;

    [HideInInspector]
    public Player player;
    [HideInInspector]
    public Camera camera;
    private PlayerMovement playerMovement;
    /// <summary>
    /// Handle to the running MovePlayerCurve coroutine, kept so StartCurve can stop it before
    /// starting another or when straightening the track.
    /// </summary>
    private IEnumerator playerMovementCoroutine;

    [SerializeField] private TrackParticles[] particleRails;
    [SerializeField] private ParticleSystem particleStars;
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private GameObject asteroidPrefab;
    [SerializeField] private GameObject enemyPrefab;

    /// <summary>
    /// -1 means no round has started. StartPhase increments it before indexing roundsData, so the
    /// first round is index 0 and the first phase skips the pre-round wait.
    /// </summary>
    private int currentRound = -1;
    private LevelData levelData;
    private int remainingEventsFromPhase;
    /// <summary>
    /// Seconds since Accelerate, refreshed only by UpdateUI while Playing; its last value feeds
    /// FinalPosition and the spoken finish time.
    /// </summary>
    private float raceTimer = 0f;
    private int minutes;
    private int seconds;
    /// <summary>
    /// Summed from the level's enemy rounds in StartGame; each enemy counts as a place ahead of the
    /// player until defeated.
    /// </summary>
    private int totalEnemies = 0;
    private int defeatedEnemies = 0;
    private int hittedAsteroid = 0;
    /// <summary>
    /// Asteroid hits since the current phase began; a nonzero value stops NextPhase from crediting
    /// the round as avoided.
    /// </summary>
    private int hittedAsteroidCurrentPhase = 0;
    public int HittedWall = 0;
    private int avoidedAsteroids = 0;
    public float DistanceTravelled = 0;
    /// <summary>
    /// Obstacles spawned in the current phase that have not yet been reported to NextPhase.
    /// SpawnObject raises it and NextPhase lowers it, so a two-asteroid round ends only on the
    /// second report.
    /// </summary>
    public int currentPhaseObstacleAmount;
    /// <summary>
    /// Spawn point indexes used in this phase, so SpawnObject does not place two obstacles of one
    /// phase on the same point.
    /// </summary>
    private List<int> currentObstaclesSpawnedIndexes = new List<int>();
    /// <summary>
    /// Position last shown and compared with FinalPosition in Update; 0 means none yet, so the
    /// first frame records a value without up or down feedback.
    /// </summary>
    private float NewPosition;
    /// <summary>
    /// Countdown length in seconds; it is also the ideal moment for Accelerate, measured from
    /// accelerationStartTime.
    /// </summary>
    private float startTimer = 3f;
    private float timeOnStart;
    private float accelerationStartTime;
    /// <summary>
    /// Set by Update when a phase is triggered and cleared by NextPhase or PhaseFinished; while it
    /// is true, Update starts no further phase.
    /// </summary>
    public bool IsInPhase = false;
    /// <summary>
    /// True for 0.2 s after an enemy round resolves, so the position change from that round shows
    /// no fly-by model.
    /// </summary>
    private bool isOnEnemyPhase = false;
    /// <summary>
    /// Stays false until StartRace's opening delay ends; StartPhase does nothing before then.
    /// </summary>
    private bool startObstacles;
    [SerializeField] private GameObject[] flyByEnemyModels;
    [Header("UI")]
    [SerializeField] private TMP_Text speedText;
    [SerializeField] private TMP_Text timeText;
    [SerializeField] private TMP_Text positionText;
    [SerializeField] private GameObject endRacePanel;
    [SerializeField] private TMP_Text endRaceText;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private Animator flashAnimator;
    [Header("Lighting")]
    [SerializeField] private Light directionalLightRight;
    [SerializeField] private Light directionalLightLeft;
    [Header("Difficulty")]
    public Difficulty difficulty;
    /// <summary>
    /// DistanceTravelled when the last round ended; the next round starts after
    /// distanceBetweenPhase more.
    /// </summary>
    private float _lastDistanceEvent;

    /// <summary>
    /// Each accessor reads the other singleton's Instance on every use, so it reflects whatever
    /// instance exists at that moment; GM returns this class's own Instance.
    /// </summary>
    protected SFXManager SFX { get { return SFXManager.Instance; } }
    protected AccesibilityManager ACM { get { return AccesibilityManager.Instance; } }
    protected SharedDataHandler SDH { get { return SharedDataHandler.Instance; } }
    protected LevelChanger LVLC { get { return LevelChanger.Instance; } }
    protected SubtitleManager SUBM { get { return SubtitleManager.Instance; } }
    protected SpeakManager SPKM { get { return SpeakManager.Instance; } }
    protected GameManager GM { get { return GameManager.Instance; } }
    protected Localization LOC { get { return Localization.Instance; } }

    public float FinalPosition
    {
        get
        {
            // Race position is 1 plus each undefeated enemy, plus one place each for reaching the
            // asteroid-hit limit, the wall-hit limit and an average time per round above
            // MaxTimePerPhase. Example: 3 enemies with 1 defeated and only the asteroid limit
            // reached gives 3 - 1 + 1 + 1 = 4. The time term adds no place before the first round
            // has been counted.
            return (totalEnemies - defeatedEnemies + 1) + (hittedAsteroid >= difficulty.AsteroidToHitToLose ? 1 : 0) + (HittedWall >= difficulty.WallToHitToLose ? 1 : 0) + (currentRound > 0 && raceTimer / currentRound > difficulty.MaxTimePerPhase ? 1 : 0);
        }
    }
    void Awake()
    {
        Instance = this;
        this.camera = Camera.main;
        // Difficulty is read once here and used for the rest of the race.
        difficulty = DifficultyManager.Instance.GetDifficulty();
    }


    void Start()
    {
        // Both speech sources report completion into OnSpeakComplete_FinishGame; the RTVoice one
        // goes through OnSpeakComplete, which passes the spoken text.
        Crosstales.RTVoice.Speaker.OnSpeakComplete += OnSpeakComplete;
        SpeakManager.OnSpeakCompleteGenerated += OnSpeakComplete_FinishGame;
        // Only logs when the accessibility manager singleton is absent; setup continues either
        // way.
        if (ACM == null)
        {
            Debug.LogError("------------- START GAME FROM MAIN MENU SCENE -------------");
        }

        // Picks this race's level from the league by the shared data's currentLevel index;
        // NextRace raises that index before reloading the scene.
        levelData = SDH.Data.league.levels[SDH.Data.currentLevel];
        ConfigureLevel();
        RestartLevelVariables();
        StartGame();
        // Game speed comes from the shared data; PauseGame restores this same value on resume.
        Time.timeScale = SDH.Data.speed;

    }

    private void OnDestroy()
    {
        // Static events keep references to their handlers, so without unsubscribing, a destroyed
        // manager would still be called after a scene reload.
        Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete;
        SpeakManager.OnSpeakCompleteGenerated -= OnSpeakComplete_FinishGame;

    }

    private void ConfigureLevel()
    {
        Instantiate(levelData.planetPrefab);
        RenderSettings.skybox = levelData.skybox;
        directionalLightRight.color = levelData.rightLightColor;
        directionalLightLeft.color = levelData.leftLightColor;
    }

    /// <summary>
    /// Must run before StartGame, which adds each enemy round's amount onto totalEnemies.
    /// </summary>
    private void RestartLevelVariables()
    {
        currentRound = -1;
        remainingEventsFromPhase = 0;
        raceTimer = 0f;

        totalEnemies = 0;
        defeatedEnemies = 0;
        avoidedAsteroids = 0;
        hittedAsteroid = 0;
        HittedWall = 0;
    }

    void StartGame()
    {
        gameState = GameState.Intro;
        currentRound = -1;

        // Example: enemy rounds of 1 and 2 give totalEnemies 3 and a starting position of 4.
        foreach (RoundData round in levelData.roundsData)
        {
            if (round.obstacleType == RoundData.ObstacleType.Enemy)
            {
                totalEnemies += round.amount;
            }
        }
        print("totalEnemies: " + totalEnemies);

        player = GameObject.FindWithTag("Player").GetComponent<Player>();
        playerMovement = player.gameObject.GetComponent<PlayerMovement>();

        SUBM.ShowSubtitle("", 1f);
        Invoke("IntroSequence", 1f);
        SFX.PlayMusic(levelData.music, levelData.musicVolume);

    }

    /// <summary>
    /// Playing is set before the first yield, so the countdown's later automatic Accelerate call
    /// finds no Countdown state and does nothing.
    /// </summary>
    IEnumerator StartRace()
    {
        gameState = GameState.Playing;

        AnalyticsLib.TriggerGameStartEvent();
        foreach (TrackParticles sr in particleRails)
        {
            sr.Play();
        }

        playerMovement.EnableMovement();
        Debug.LogWarning("Start Race Delay");
        // Gives 1.5 s of open track. NextPhase with no obstacle type then clears IsInPhase and
        // sets _lastDistanceEvent, which arms the distance trigger for the first round.
        yield return new WaitForSeconds(1.5f);
        startObstacles = true;
        NextPhase(null, true);
    }

    /// <summary>
    /// Releases the phase guard without scoring or moving _lastDistanceEvent, so if the distance
    /// already exceeds the gap, Update starts the next phase on the following frame.
    /// </summary>
    public void PhaseFinished()
    {
        print("----PhaseFinished----");
        IsInPhase = false;
    }

    void FinishEnemyPhase()
    {
        isOnEnemyPhase = false;
    }

    /// <summary>
    /// Reports one resolved obstacle. It returns while others of the phase remain; with none
    /// spawned, as for curves or the race start, the count goes from 0 to -1 and the phase ends at
    /// once. The last report scores the round by type and outcome, clears IsInPhase, moves
    /// _lastDistanceEvent to the current distance and resets the phase counters.
    /// </summary>
    public void NextPhase(RoundData.ObstacleType? objectType = null, bool win = true)
    {
        print("currentPhaseObstacleAmount: " + currentPhaseObstacleAmount + "->" + (currentPhaseObstacleAmount - 1));
        currentPhaseObstacleAmount--;
        if (currentPhaseObstacleAmount > 0)
            return;
        Debug.LogWarning("NextPhase, objectType: " + objectType);

        if (objectType == RoundData.ObstacleType.Enemy)
        {
            // Set before defeatedEnemies changes, so Update, seeing the better position, skips the
            // fly-by; FinishEnemyPhase clears it 0.2 s later.
            isOnEnemyPhase = true;
            if (win)
            {
                Accesibility.AddText("enemy_Eliminated", true, true, 0f, true);
                defeatedEnemies++;
            }

            else
            {
                Accesibility.AddText("battle_enemyAttack", true, true, 0f, true);
            }

        }

        else if (objectType == RoundData.ObstacleType.Asteroid)
        {
            print("hittedAsteroidCurrentPhase: " + hittedAsteroidCurrentPhase);
            if (win)
            {
                // A round counts as avoided only if Damage was never called during it, even when
                // the final report is a win.
                if (hittedAsteroidCurrentPhase == 0)
                {
                    Accesibility.AddText("asteroid_Avoided", true, true, 0f, true);
                    avoidedAsteroids++;
                }
            }
            else
            {
                Accesibility.AddText("asteroid_Failed", true, true, 0f, true);
            }
        }

        this.IsInPhase = false;
        Invoke("FinishEnemyPhase", .2f);
        _lastDistanceEvent = DistanceTravelled;
        RestartPhaseVariables();

    }

    /// <summary>
    /// Zeroes the count even when NextPhase left it at -1, so the next SpawnObject counts from 0.
    /// </summary>
    void RestartPhaseVariables()
    {
        print("RestartPhaseVariables()");
        currentObstaclesSpawnedIndexes.Clear();
        hittedAsteroidCurrentPhase = 0;
        currentPhaseObstacleAmount = 0;
    }

    /// <summary>
    /// Started by Update once the distance trigger fires. It waits out a short gap, advances
    /// currentRound, and then either ends the race or announces and spawns the next round. The
    /// phase stays open until NextPhase is reported for the spawns, or until FinishCurve runs for a
    /// curve.
    /// </summary>
    IEnumerator StartPhase()
    {
        // Before the race opens, it exits and leaves IsInPhase as Update set it, so no other phase
        // starts until StartRace's NextPhase clears it.
        if(!startObstacles){
            yield break;
        }
        this.IsInPhase = true;
        print("StartPhase");
        


        // Three units that drain faster with speed: the multiplier is speed × 0.5 held between 1
        // and 10. At speed 4 it is 2 and the gap takes about 1.5 s; at speed 2 or below it takes 3
        // s.
        float timer = 3f;
        if (currentRound >= 0)
        {
            while (timer >= 0f)
            {
                float speedMult = Mathf.Clamp(player.speed * 0.5f, 1f, 10f);
                timer -= Time.deltaTime * speedMult;
                yield return 0;
            }
        }
        print("NEXT PHASE START");

        float delay = difficulty.roundDelay;

        currentRound++;
        // Past the last round the race ends; the Finish check keeps FinishRace from running twice.
        if (currentRound > levelData.roundsData.Count - 1)
        {
            if (this.gameState != GameState.Finish)
            {
                FinishRace();
            }

            yield break;
            //NO MORE PHASES
        }

        RoundData rData = levelData.roundsData[currentRound];
        switch (rData.obstacleType)
        {
            case RoundData.ObstacleType.Asteroid:
                // An amount of 1 spawns one asteroid; any larger amount spawns exactly two.
                if (rData.amount == 1)
                {
                    if (ACM)
                        Accesibility.AddText("asteroid_Incoming", true, true, 0f, true);

                }
                else
                {
                    if (ACM)
                        Accesibility.AddText("2asteroid_Incoming", true, true, 0f, true);
                }

                yield return new WaitForSeconds(0.8f);

                SpawnObject(asteroidPrefab, difficulty: rData.difficulty);
                if (rData.amount > 1)
                    SpawnObject(asteroidPrefab, difficulty: rData.difficulty);

                break;

            case RoundData.ObstacleType.LeftCurve:
            case RoundData.ObstacleType.RightCurve:
                // A left curve gives 1, which MovePlayerCurve turns into a push along +x; a right
                // curve gives -1.
                int direction = rData.obstacleType == RoundData.ObstacleType.LeftCurve ? 1 : -1;
                if (ACM)
                {

                    Accesibility.AddText(direction == 1 ? "lCurve_incoming" : "rCurve_incoming", true, true, 0f, true);

                }

                yield return new WaitForSeconds(1.85f);
                // The round's amount serves as the curve's length in seconds, and its difficulty
                // scales the sideways push.
                StartCurve(direction, rData.amount, rData.difficulty);
                break;

            case RoundData.ObstacleType.Enemy:
                if (ACM)
                {
                    Accesibility.AddText("enemy_Incoming", true, true, 0f, true);
                }

                yield return new WaitForSeconds(1f);
                SpawnObject(enemyPrefab, difficulty: rData.difficulty);
                break;
        }
    }

    void IntroSequence()
    {

        // Level 0 adds a tutorial line after the level name, and AccelerationCountdown waits
        // longer to match.
        if (SDH.Data.currentLevel == 0)
        {
            Accesibility.AddText(levelData.levelName, true, true, 0f, true);
            Accesibility.AddText("tutorial_engineStart", false, false, 0f, true);
        }
        else
        {
            Accesibility.AddText(levelData.levelName, true, true, 0f, true);
        }

        StartCoroutine(AccelerationCountdown());
    }

    /// <summary>
    /// Waits for the intro speech, then ticks startTimer down one second at a time with a rising
    /// pitch (1.0, 1.1, 1.2 for 3, 2, 1), so GO! sounds once startTimer seconds have passed since
    /// accelerationStartTime. One second after GO! it calls Accelerate itself, which grades as a
    /// slow start.
    /// </summary>
    IEnumerator AccelerationCountdown()
    {
        float timeToWait = SDH.Data.currentLevel == 0 ? 7 : 4.6f;
        yield return new WaitForSeconds(timeToWait);
        float currentTimer = startTimer;
        accelerationStartTime = Time.time;
        gameState = GameState.Countdown;

        float countPitch = 1;
        while (currentTimer > 0)
        {
            SFX.EmitAudioOnPosition(camera.transform.position, SFX.Count, 1f, true, false, true, SFXManager.SoundType.UI, countPitch);
            // Subtitles stop once the player has already accelerated and the race is Playing.
            if (gameState != GameState.Playing)
                SUBM.ShowSubtitle("" + currentTimer, 0.9f);
            currentTimer -= 1;
            countPitch += 0.1f;

            yield return new WaitForSeconds(1);

        }
        if (gameState != GameState.Playing)
            SUBM.ShowSubtitle("GO!", 0.9f);
        SFX.EmitAudioOnPosition(camera.transform.position, SFX.CountGo, 1f, true, false, true, SFXManager.SoundType.UI);

        yield return new WaitForSeconds(1);
        Accelerate();
    }

    /// <summary>
    /// Public so the player's input can start the engine. It acts only during Countdown, so later
    /// calls, including the countdown's own call after an early start, are ignored.
    /// </summary>
    public void Accelerate()
    {
        if (gameState == GameState.Countdown)
        {
            timeOnStart = Time.time;
            // Distance in seconds from the GO! moment, early or late alike. Example: a call 3.1 s
            // after the countdown began gives |3.1 - 3| = 0.1, a perfect start; the automatic call
            // near 4 s gives about 1.
            float startDelay = Mathf.Abs((Time.time - accelerationStartTime) - startTimer);
            print(startDelay);
            player.StartEngine();
            // Grades: under 0.12 s is perfect, under 0.3 good, under 0.6 not bad, otherwise slow.
            // Each grade raises maxSpeed and acceleration by 50, 40, 30 or 20 percent, and sets
            // the opening speed as a share of the raised maxSpeed.
            if (startDelay < 0.12f)
            {
                print("PERFECT START");
                Accesibility.AddText("start_perfect", true, true, 0f, true);
                player.maxSpeed += player.maxSpeed * 0.5f;
                player.acceleration += player.acceleration * 0.5f;
                player.speed = player.maxSpeed * 0.2f;
                SFX.EmitAudioOnPosition(transform.position, SFX.GP_Turbo);
            }
            else if (startDelay < 0.3f)
            {
                print("GOOD START");
                Accesibility.AddText("start_good", true, true, 0f, true);
                player.maxSpeed += player.maxSpeed * 0.4f;
                player.acceleration += player.acceleration * 0.4f;
                player.speed = player.maxSpeed * 0.1f;
                SFX.EmitAudioOnPosition(transform.position, SFX.GP_Turbo);

            }
            else if (startDelay < 0.6f)
            {
                print("NOT BAD START");
                Accesibility.AddText("start_notBad", true, true, 0f, true);
                player.maxSpeed += player.maxSpeed * 0.3f;
                player.acceleration += player.acceleration * 0.3f;
                player.speed = player.maxSpeed * 0.05f;
                SFX.EmitAudioOnPosition(transform.position, SFX.GP_PowerUp);

            }
            else
            {
                print("SLOW START");
                Accesibility.AddText("start_slow", true, true, 0f, true);
                player.maxSpeed += player.maxSpeed * 0.2f;
                player.acceleration += player.acceleration * 0.2f;
                player.speed = player.maxSpeed * 0.02f;
                SFX.EmitAudioOnPosition(transform.position, SFX.GP_BadStart);
            }

            StopCoroutine(AccelerationCountdown());
            StartCoroutine(StartRace());
        }

    }

    /// <summary>
    /// Bends the track particles toward direction. For a nonzero direction it starts the sideways
    /// push and schedules FinishCurve after duration seconds. Direction 0 straightens the track and
    /// only stops a running push, which is how FinishCurve ends a curve.
    /// </summary>
    void StartCurve(float direction = 0, float duration = 6, float difficultyMult = 0.5f)
    {
        print("StartCurve");
        SFX.EmitAudioOnPosition(camera.transform.position, SFX.Warning, 1.15f, true, false, true, SFXManager.SoundType.UI);
        foreach (TrackParticles sr in particleRails)
        {
            sr.Curve(direction);
        }
        if (playerMovementCoroutine != null)
        {
            StopCoroutine(playerMovementCoroutine);
        }

        if (direction != 0)
        {
            playerMovementCoroutine = MovePlayerCurve(direction, difficulty.turnReturningSpeed * difficultyMult);
            StartCoroutine(playerMovementCoroutine);
            // Cancelling first keeps a single pending FinishCurve, so the curve yields one
            // NextPhase.
            CancelInvoke("FinishCurve");
            Invoke("FinishCurve", duration);
        }
    }

    /// <summary>
    /// Runs until StartCurve stops it. On frames when the player is neither steering nor in its hit
    /// animation, it slides the player by direction × turnReturningSpeed × deltaTime × speed/10, so
    /// at speed 20 the push is twice what it is at speed 10.
    /// </summary>
    IEnumerator MovePlayerCurve(float direction, float turnReturningSpeed)
    {
        while (true)
        {
            yield return 0;
            if (!playerMovement.isMoving)
            {
                if (!playerMovement.onHitAnimation)
                {
                    player.transform.Translate(Vector3.right * direction * turnReturningSpeed * Time.deltaTime * (player.speed / 10f));

                }
            }
        }
    }

    /// <summary>
    /// Realigns the player, straightens the track through StartCurve with direction 0 and reports
    /// the phase over; curves spawn no obstacles, so NextPhase ends the phase at once.
    /// </summary>
    void FinishCurve()
    {
        print("FinishCurve");
        SFX.EmitAudioOnPosition(camera.transform.position, SFX.UI_Sucess, 1f, true, false, true, SFXManager.SoundType.UI);
        playerMovement.SnapToTrack();
        StartCurve(0, 6, 0.5f);
        NextPhase(null, true);
    }

    /// <summary>
    /// Counts a hit toward both the race total used by FinalPosition and the phase count that
    /// blocks the avoided credit; amount is only printed.
    /// </summary>
    public void Damage(float amount)
    {
        print("Damage amount: " + amount);
        hittedAsteroid++;
        hittedAsteroidCurrentPhase++;
        Accesibility.AddText("asteroid_Failed", true, true, 0f, true);
    }

    /// <summary>
    /// Switches to Finish, fades audio to the menu snapshot over one second and queues the spoken
    /// result; minutes and seconds are the last values UpdateUI computed while Playing.
    /// </summary>
    void FinishRace()
    {
        print("LEVEL COMPLETED");
        gameState = GameState.Finish;

        LVLC.menuSnapshot.TransitionTo(1f);
        Accesibility.AddText("race_finished", true, true, 0f, true);
        Accesibility.AddText("ui_yourPosition", false, false, 0f, true);
        if (FinalPosition == 1)
        {
            SFX.EmitAudioOnPosition(camera.transform.position, SFX.Feedback_RaceWin, 0.4f, true, false, true, SFXManager.SoundType.Voices);
        }
        else
        {
            SFX.EmitAudioOnPosition(camera.transform.position, SFX.Feedback_RaceLose, 0.4f, true, false, true, SFXManager.SoundType.Voices);

        }
        // The last item queued is "second" or "seconds". OnSpeakComplete_FinishGame waits for that
        // word to be spoken before moving on, so the order of these lines matters.
        Accesibility.AddText("" + FinalPosition, false, false, 0f, true);
        Accesibility.AddText("ui_yourTime", false, false, 0f, true);
        Accesibility.AddText("" + minutes, false, false, 0f, true);
        Accesibility.AddText(minutes == 1 ? "minute" : "minutes", false, false, 0f, true);
        Accesibility.AddText("" + seconds, false, false, 0f, true);
        Accesibility.AddText(seconds == 1 ? "second" : "seconds", false, false, 0f, true);


        AnalyticsLib.AnalyticValues["NumberEnemiesDefeated"] = defeatedEnemies;
        AnalyticsLib.AnalyticValues["NumberOfAsteroidsAvoided"] = avoidedAsteroids;

        AnalyticsLib.TriggerGameEndEvent();
        endRacePanel.SetActive(true);
    }

    /// <summary>
    /// RTVoice reports the text that was spoken, which is then matched like a localization id.
    /// </summary>
    void OnSpeakComplete(Crosstales.RTVoice.Model.Wrapper wrapper)
    {
        OnSpeakComplete_FinishGame(wrapper.Text);
    }

    /// <summary>
    /// Acts only when the finished text is the last word FinishRace queued, matched either as its
    /// id or as its localized text, depending on which speech path reported it.
    /// </summary>
    public void OnSpeakComplete_FinishGame(string localizationId)
    {
        print("GAMEMANAGER " + localizationId);
        string lastWord = seconds == 1 ? "second" : "seconds";
        if (localizationId == lastWord || localizationId == LOC.Get(lastWord))
        {

            // Completion can arrive from both sources, so a pending call is replaced.
            if (SDH.Data.gameMode == GameMode.CHAMPIONSHIP)
            {
                CancelInvoke("CheckEndGame");
                Invoke("CheckEndGame", 1.7f);
            }
            else
            {
                CancelInvoke("GoToMainMenu");
                Invoke("GoToMainMenu", 1.7f);
            }

        }
    }

    /// <summary>
    /// Championship only. First place moves on; any other result announces a retry and reloads
    /// Gameplay with the same level. Example: with 3 levels, index 1 goes to NextRace and index 2
    /// ends the championship.
    /// </summary>
    void CheckEndGame()
    {
        if (FinalPosition == 1)
        {
            print("CHECK END GAME, " + SDH.Data.currentLevel + "-" + SDH.Data.league.levels.Length);

            if (SDH.Data.currentLevel < (SDH.Data.league.levels.Length) - 1)
            {
                Accesibility.AddText("next_race", true, true, 0f, true);
                Invoke("NextRace", 2f);
            }
            else
            {
                FinishChampionship();
            }


        }
        else
        {
            Accesibility.AddText("try_again", true, true, 0f, true);
            LVLC.LoadScene("Gameplay");

        }
    }

    void NextRace()
    {
        // Raising currentLevel before the reload makes Start read the next level; maxLevelUnlocked
        // never goes down, and the save is written before the scene changes.
        SDH.Data.currentLevel++;
        SDH.Data.maxLevelUnlocked = Mathf.Max(SDH.Data.maxLevelUnlocked, SDH.Data.currentLevel);
        print("NextRace. currentLevel: " + SDH.Data.currentLevel);
        SDH.SaveGame();
        LVLC.LoadScene("Gameplay");
    }

    void FinishChampionship()
    {
        AccesibilityManager.Instance.ClearAll();
        LVLC.LoadScene("EndingScene");
    }

    /// <summary>
    /// Runs every frame in any state; distance accumulates from player.speed, and this distance
    /// spaces the rounds.
    /// </summary>
    void Update()
    {
        UpdateGameSpeed();
        this.DistanceTravelled += player.speed * Time.deltaTime;

        if (NewPosition != FinalPosition)
        {
            if (NewPosition != 0)
            {
                // A larger FinalPosition means the player fell back: the flash and sound go down
                // and a fly-by model passes forward with direction 1. A smaller one goes up and
                // the model passes backward. While isOnEnemyPhase is set, only the flash and sound
                // play.
                if (NewPosition < FinalPosition)
                {
                    print("POSITION DOWN");
                    flashAnimator.SetTrigger("FlashDown");
                    SFX.EmitAudioOnPosition(transform.position, SFX.Feedback_PositionDown);
                    if (!isOnEnemyPhase)
                        EnemyFlyBy(1);
                }
                else
                {
                    print("POSITION UP");
                    flashAnimator.SetTrigger("FlashUp");
                    SFX.EmitAudioOnPosition(transform.position, SFX.Feedback_PositionUp);
                    if (!isOnEnemyPhase)
                        EnemyFlyBy(-1);
                }
            }
            NewPosition = FinalPosition;
        }

        if (!IsInPhase)
        {
            // IsInPhase is set here before the coroutine starts, so the following frames start no
            // second phase.
            if (this.DistanceTravelled > _lastDistanceEvent + difficulty.distanceBetweenPhase)
            {
                this.IsInPhase = true;
                StartCoroutine(StartPhase());
            }
        }

        if (this.gameState == GameState.Playing)
        {
            UpdateUI();
        }

        // Escape toggles pause only while Playing or Paused; the public Pause also works in Intro
        // or Countdown.
        if (this.gameState == GameState.Playing || this.gameState == GameState.Paused)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PauseGame();
            }
        }


    }

    void UpdateUI()
    {
        // Speed is shown times ten and rounded, e.g. 3.27 shows 33.
        speedText.text = "" + (Mathf.Round(player.speed * 10));

        raceTimer = (Time.time - timeOnStart);

        // Example: 125.7 s gives minutes 2 and seconds 5, shown as 02:05.
        minutes = Mathf.FloorToInt(raceTimer / 60);
        seconds = Mathf.FloorToInt(raceTimer - minutes * 60);
        string niceTime = string.Format("{0:00}:{1:00}", minutes, seconds);
        timeText.text = niceTime;

        positionText.text = NewPosition + "";
    }

    void UpdateGameSpeed()
    {
        var main = particleStars.main;
        // Star particles launch at five times the player's speed, so the field streams faster as
        // the ship speeds up.
        main.startSpeed = player.speed * 5;
    }

    /// <summary>
    /// A random model placed in lane -1, 0 or 1 (integer Random.Range excludes 2) moves along z
    /// between -5 and 16 over 1.2 s and is then handed to RemoveFlyByEnemy. Direction -1 starts it
    /// at 16 and ends at -5; any other value runs it the other way.
    /// </summary>
    void EnemyFlyBy(float direction = 1)
    {

        GameObject go = Instantiate(flyByEnemyModels[UnityEngine.Random.Range(0, flyByEnemyModels.Length)]);
        float xRand = UnityEngine.Random.Range(-1, 2);
        float zPos = direction == -1 ? 16 : -5;
        go.transform.position = new Vector3(xRand, 0.85f, zPos);

        foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
        SFX.AttachAudioToGameObject(go, SFX.Random_ForceField);
        AudioSource s = go.GetComponent<AudioSource>();
        // Strong doppler and a fully 3D blend make the pass audible as it goes by.
        s.dopplerLevel = 2.5f;
        s.spatialBlend = 1;
        float newZ = direction == -1 ? -5 : 16;
        // iTween calls RemoveFlyByEnemy by name on this manager's object, with the model as its
        // argument.
        iTween.MoveTo(go, iTween.Hash("z", newZ, "time", 1.2f,
        "easetype", iTween.EaseType.easeInSine, "oncompletetarget", gameObject, "oncompleteparams", go,
         "oncomplete", "RemoveFlyByEnemy"));
    }

    void RemoveFlyByEnemy(GameObject enemy)
    {
        print("RemoveFlyByEnemy(" + enemy);
        Destroy(enemy);
    }



    private void GoToMainMenu()
    {
        LVLC.LoadScene("MainMenu");
    }

    /// <summary>
    /// Creates one obstacle of the current phase and counts it for NextPhase. With the default
    /// index -1 it draws random spawn points until it finds one not used in this phase. The
    /// difficulty goes to the ConstantMovement and Enemy components where they exist.
    /// </summary>
    GameObject SpawnObject(GameObject go, int spawnPointsIndex = -1, float difficulty = 1)
    {
        currentPhaseObstacleAmount++;
        print("currentPhaseObstacleAmount++ " + currentPhaseObstacleAmount);
        GameObject obstacle = Instantiate(go);
        int idx = spawnPointsIndex != -1 ? spawnPointsIndex : UnityEngine.Random.Range(0, spawnPoints.Length);
        print("idx 1: " + idx);
        while (currentObstaclesSpawnedIndexes.Contains(idx))
        {
            idx = spawnPointsIndex != -1 ? spawnPointsIndex : UnityEngine.Random.Range(0, spawnPoints.Length);
            print("retry idx 2: " + idx);
        }
        print("idx final: " + idx);
        currentObstaclesSpawnedIndexes.Add(idx);
        obstacle.transform.position = spawnPoints[idx].position;
        ConstantMovement cMov = obstacle.GetComponent<ConstantMovement>();
        if (cMov)
        {
            cMov.setDifficulty(difficulty);
        }
        Enemy enemy = obstacle.GetComponent<Enemy>();
        if (enemy)
        {
            enemy.setDifficulty(difficulty);
        }

        return obstacle;
    }

    /// <summary>
    /// Shakes the main camera by amount on each axis for duration seconds through iTween.
    /// </summary>
    public void ShakeCamera(float amount = 0.04f, float duration = 0.5f)
    {
        iTween.ShakePosition(
        Camera.main.gameObject,
        new Vector3(amount, amount, amount), duration);
    }
    /// <summary>
    /// From Playing, Intro or Countdown it saves the state, moves to the menu audio snapshot, stops
    /// time and shows the menu; from Paused it restores the saved state. In Finish it does nothing.
    /// With timeScale 0, WaitForSeconds and Invoke timers hold as well.
    /// </summary>
    void PauseGame()
    {
        print("PauseGame, " + this.gameState);
        if (this.gameState == GameState.Playing || this.gameState == GameState.Intro || this.gameState == GameState.Countdown)
        {
            previousGameState = this.gameState;
            this.gameState = GameState.Paused;
            SFX.EmitAudioOnPosition(camera.transform.position, SFX.UI_Confirm, 1f, true, false, true, SFXManager.SoundType.Master);

            LVLC.menuSnapshot.TransitionTo(0f);
            Time.timeScale = 0;
            pauseMenu.SetActive(true);

        }
        else if (this.gameState == GameState.Paused)
        {
            this.gameState = previousGameState;
            SFX.EmitAudioOnPosition(camera.transform.position, SFX.UI_Confirm, 1f, true, false, true, SFXManager.SoundType.Master);
            LVLC.gameSnapshot.TransitionTo(0f);
            // Resuming restores the game speed set in Start.
            Time.timeScale = SDH.Data.speed;
            pauseMenu.SetActive(false);

        }
    }

    public void Pause()
    {
        PauseGame();
    }

    /// <summary>
    /// Pause can leave timeScale at 0, so it is reset before the scene change; the Gameplay scene's
    /// Start sets its own speed.
    /// </summary>
    internal void GoToMenu()
    {
        Time.timeScale = 1;
        GoToMainMenu();
    }

    /// <summary>
    /// Resets timeScale for the same reason as GoToMenu before the scene restarts.
    /// </summary>
    internal void RestartCurrentLevel()
    {
        Time.timeScale = 1;
        LVLC.RestartScene();
    }
}
