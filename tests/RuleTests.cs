/*
 * Drives the example game through Play, reaching menus and races by key presses and then reading
 * or setting GameManager, SharedDataHandler, accessibility and localization state directly, some
 * of it by reflection on private fields. Assertions are made on printed voice, sound, scene and
 * screen lines and on engine objects.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// A fresh run, taken from the main menu into the first ship's race.
    /// </summary>
    static Play ToRace() => new Play().ToMainMenu().ToRace();

    [Fact]
    public void SpeechQueueForcesClearsDelaysAndDropsEmptyText()
    {
        var play = new Play().ToMainMenu();
        var queue = AccesibilityManager.Instance.textQueue;
        play.Do("wait 8").New();
        // Empty text never reaches the queue.
        Accesibility.AddText("");
        Assert.Empty(queue);
        // menu_esci waits 2 seconds before it is spoken, so nothing is heard in the first 1.5
        // seconds and it is heard within the next second. menu_options is queued behind it.
        Accesibility.AddText("menu_esci", false, false, 2f);
        Accesibility.AddText("menu_options");
        play.Do("wait 1.5");
        Assert.DoesNotContain("[voice]", play.New());
        Assert.True(play.Until("[voice] Esci", 1));
        // A true second argument puts the text ahead of what is already waiting.
        Accesibility.AddText("menu_credits", true);
        Assert.Equal(new[] { "menu_credits", "menu_options" }, queue.Select(q => q.text));
        // A true third argument clears the queue first, so menu_credits and menu_options are
        // dropped and Opzioni is never heard.
        Accesibility.AddText("menu_race", false, true);
        Assert.Equal(new[] { "menu_race" }, queue.Select(q => q.text));
        Assert.True(play.Until("[voice] Campionato", 1));
        play.Do("wait 3");
        Assert.DoesNotContain("Opzioni", play.New());
    }

    [Fact]
    public void FinalPositionAndPhaseCounting()
    {
        var play = ToRace();
        play.Do("wait 1");
        GameManager gm = GameManager.Instance;
        // Right after the start the position is 2, and a running raceTimer alone does not change
        // it. Round 1 makes it 3, and with raceTimer at 0, five wall hits and two damages it
        // becomes 4.
        Assert.Equal(2f, gm.FinalPosition);
        Play.Field(gm, "currentRound", 0);
        Play.Field(gm, "raceTimer", 30f);
        Assert.Equal(2f, gm.FinalPosition);
        Play.Field(gm, "currentRound", 1);
        Assert.Equal(3f, gm.FinalPosition);
        Play.Field(gm, "raceTimer", 0f);
        gm.HittedWall = 5;
        gm.Damage(1);
        gm.Damage(1);
        Assert.Equal(4f, gm.FinalPosition);

        int Counter(string name) => (int)typeof(GameManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm);
        // With two obstacles in the phase, the first NextPhase only lowers the count. The enemy is
        // counted as defeated once the count reaches 0, which moves the position back to 3.
        gm.currentPhaseObstacleAmount = 2;
        gm.NextPhase(RoundData.ObstacleType.Enemy, true);
        Assert.Equal(1, gm.currentPhaseObstacleAmount);
        Assert.Equal(0, Counter("defeatedEnemies"));
        gm.NextPhase(RoundData.ObstacleType.Enemy, true);
        Assert.Equal(1, Counter("defeatedEnemies"));
        Assert.Equal(3f, gm.FinalPosition);
        Assert.Equal(0, gm.currentPhaseObstacleAmount);
        // An asteroid phase adds to avoidedAsteroids, but a one-obstacle phase in which Damage was
        // called adds nothing.
        gm.NextPhase(RoundData.ObstacleType.Asteroid, true);
        Assert.Equal(1, Counter("avoidedAsteroids"));
        gm.currentPhaseObstacleAmount = 1;
        gm.Damage(1);
        gm.NextPhase(RoundData.ObstacleType.Asteroid, true);
        Assert.Equal(1, Counter("avoidedAsteroids"));
    }

    [Theory]
    [InlineData(3.2f, "[voice] Buona partenza!")]
    [InlineData(3.45f, "[voice] Partenza discreta")]
    public void StartTimingTiers(float wait, string spoken)
    {
        var play = ToRace();
        Assert.True(play.Until("[sound] Count", 15));
        // Invariant culture keeps a decimal point in the command where a comma-decimal locale
        // would write 3,2. Measured from the first Count sound, 3.2 seconds earns the best start
        // line and 3.45 the lesser one.
        play.Do("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture), "press UpArrow");
        Assert.True(play.Until(spoken, 2));
    }

    [Fact]
    public void RaceEndsOnTheWordQueuedLast()
    {
        var play = ToRace();
        play.Do("wait 1");
        GameManager gm = GameManager.Instance;
        // One second and no enemies fix the words queued for the result. Only the callback for the
        // word queued last moves the race on, so "secondi" alone leaves it waiting.
        Play.Field(gm, "seconds", 1);
        Play.Field(gm, "totalEnemies", 0);
        gm.OnSpeakComplete_FinishGame("secondi");
        Assert.False(play.Until("[voice] Prossima gara", 3));
        gm.OnSpeakComplete_FinishGame("secondo");
        gm.OnSpeakComplete_FinishGame("second");
        Assert.True(play.Until("[voice] Prossima gara", 3));
        // The next race loads, and the saved data has moved to level 1 and unlocked it.
        Assert.True(play.Until("[scene] Gameplay", 5));
        Assert.Equal(1, SharedDataHandler.Instance.Data.currentLevel);
        Assert.Equal(1, SharedDataHandler.Instance.Data.maxLevelUnlocked);
    }

    [Fact]
    public void PositionedSoundsAreThreeDimensionalAndTheAlarmSurvivesALock()
    {
        var play = ToRace();
        play.Do("wait 1");
        SFXManager.Instance.EmitAudioOnPosition(new Vector3(3, 0, 0), SFXManager.Instance.GP_Asteroid);
        // A sound emitted at a position gets a spatial blend of 1, fully 3D.
        Assert.Equal(1f, Play.Named("AUDIO_GP_Asteroid").GetComponent<AudioSource>().spatialBlend);

        Player player = Play.Find<Player>();
        var alarm = player.GetComponent<AudioSource>();
        Vector3 Ahead(float z) => player.transform.position + new Vector3(0, 0, z);
        Vector3 aside = new Vector3(50, 0, 0);
        var enemyPrefab = (GameObject)typeof(GameManager).GetField("enemyPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Instance);
        GameObject enemy = Object.Instantiate(enemyPrefab);
        enemy.transform.position = Ahead(10);
        // On the player's layer, so the shot passes the rock.
        var rock = new GameObject("Rock") { tag = "Obstacle", layer = player.gameObject.layer };
        rock.AddComponent<SphereCollider>();
        rock.transform.position = aside;
        play.Do("wait 0.5");
        rock.transform.position = Ahead(5);
        play.Do("wait 1.5");
        // A collider straight ahead starts the Alarm clip on the player's source.
        Assert.True(alarm.isPlaying);
        Assert.Equal("Alarm", alarm.clip.name);

        rock.transform.position = aside;
        play.Do("wait 4");
        // With the rock gone and the enemy still ahead, the clip becomes Locking_Loop.
        Assert.Equal("Locking_Loop", alarm.clip.name);
        // The shot takes the enemy off the ray before the next physics step; the rock is behind it.
        rock.transform.position = Ahead(14);
        player.Shoot();
        enemy.transform.position = -aside;
        play.Do("wait 0.5");
        // Once the shot enemy is out of the way, the rock ahead brings Alarm back.
        Assert.Equal("Alarm", alarm.clip.name);
    }

    [Fact]
    public void LocalizationAndLanguageCodes()
    {
        new Play().ToMainMenu();
        Assert.Equal("Esci", Localization.Instance.Get("menu_esci"));
        // Unknown ids come back unchanged, and English gives the same text as before. Passing true
        // gives a lowercase code, Hebrew gives IW and Hungarian gives EN.
        Assert.Equal("no_such_id", Localization.Instance.Get("no_such_id"));
        Localization.Instance.language = SystemLanguage.English;
        Assert.Equal("Esci", Localization.Instance.Get("menu_esci"));
        Assert.Equal("it", LanguageHelper.Get2LetterISOCodeFromSystemLanguage(SystemLanguage.Italian, true));
        Assert.Equal("IW", LanguageHelper.Get2LetterISOCodeFromSystemLanguage(SystemLanguage.Hebrew));
        Assert.Equal("EN", LanguageHelper.Get2LetterISOCodeFromSystemLanguage(SystemLanguage.Hungarian));
    }

    [Fact]
    public void SavedGameReappliesModesAndFallsBackToTheFirstLeague()
    {
        var play = new Play().ToMainMenu();
        LeagueData first = SharedDataHandler.Instance.Data.league;
        SharedDataHandler.Instance.Data.BlindMode = true;
        SharedDataHandler.Instance.Data.league = null;
        SharedDataHandler.Instance.SaveGame();
        // A null league is saved as an instanceID of 0.
        Assert.Contains("\"league\":{\"instanceID\":0}", PlayerPrefs.GetString("SpaceStorm_SavedGame"));

        play = new Play(play.DataPath).ToMainMenu();
        // Reloading the same data folder reapplies blind mode, which sets the culling mask to 0,
        // and restores the league the first run started with.
        Assert.True(AccesibilityManager.Instance.blindMode);
        Assert.Equal(0, Camera.main.cullingMask);
        Assert.Equal(first.GetInstanceID(), SharedDataHandler.Instance.Data.league.GetInstanceID());

        SharedDataHandler.Instance.Data.BlindMode = false;
        // Adding a second SharedDataHandler brings blind mode in line with the cleared flag.
        new GameObject("Second").AddComponent<SharedDataHandler>();
        Assert.False(AccesibilityManager.Instance.blindMode);
    }

    [Fact]
    public void StatBarsAreClamped()
    {
        var play = new Play().ToMainMenu();
        play.Do("press Space", "wait 0.5", "press Space");
        Assert.True(play.Until("[scene] SpaceshipSelection", 10));
        play.Do("wait 1", "press UpArrow", "wait 0.5", "press UpArrow", "wait 0.5");
        // Two UpArrow presses reach a ship whose acceleration reads 100% with a fill of 1, while
        // max speed reads 50%.
        Assert.Equal("100%", Play.Named("Acceleration Label").GetComponent<TMP_Text>().text);
        Assert.Equal(1f, Play.Named("Acceleration Bar").GetComponent<Image>().fillAmount);
        Assert.Equal("50%", Play.Named("MaxSpeed Label").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void SideLayoutHidesUnusedSlots()
    {
        var play = new Play().ToMainMenu();
        play.Do("press Space", "wait 0.5", "press UpArrow", "wait 0.5");
        // Tutorial is selected, with Campionato and Sfida in the left slots and no right slot
        // printed.
        string screen = play.Screen();
        Assert.Contains("[screen] Selected: Tutorial", screen);
        Assert.Contains("[screen] Left 1: Campionato", screen);
        Assert.Contains("[screen] Left 2: Sfida", screen);
        Assert.DoesNotContain("Right", screen);
    }
}
