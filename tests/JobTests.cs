/*
 * Plays the example game end to end as a player would. Each test starts a Play host, usually moved
 * to the main menu, and sends key presses, swipes and waits through Keys and Do. It then checks
 * the lines the host prints for scenes, speech, sounds and analytics, or the dump returned by
 * Screen. Saved state lives under DataPath, so a test can quit the engine and start a second Play
 * on the same path to check what was stored. Several tests also read game singletons such as
 * SharedDataHandler and GameManager right after an input.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each thing a player can do, through the example's scenes.</summary>
public class JobTests
{
    [Fact]
    public void SplashAndLoreIntro()
    {
        var play = new Play();
        // From a fresh start, the splash must reach the lore intro within 10 s and the main menu
        // within 30 s.
        Assert.True(play.Until("[scene] LoreIntro", 10));
        Assert.True(play.Until("[scene] MainMenu", 30));
        string intro = play.New();
        Assert.Contains("[voice] Anno 3021. Le corse spaziali sono lo sport più seguito della galassia. Oggi inizia la Lega Andromeda.", intro);
        // No raw % marker may remain anywhere in the spoken intro.
        Assert.DoesNotContain("%", intro);
    }

    [Fact]
    public void MainMenuByVoiceAndOnScreen()
    {
        var play = new Play().ToMainMenu();
        Assert.Contains("[voice] Riconoscimenti", play.Keys("DownArrow").New());
        string ring = play.Screen();
        // Screen shows the selected item with numbered neighbours to its left and right.
        Assert.Contains("[screen] Selected: Riconoscimenti", ring);
        Assert.Contains("[screen] Left 2: Nuova partita", ring);
        Assert.Contains("[screen] Right 2: Opzioni", ring);

        // Return on the first item opens a submenu on Campionato with only items to its right, so
        // that list does not wrap round.
        play.Keys("UpArrow", "Return");
        Assert.Contains("[voice] Campionato", play.New());
        string sides = play.Screen();
        Assert.Contains("[screen] Right 1: Tutorial", sides);
        Assert.Contains("[screen] Right 2: Sfida", sides);
        Assert.DoesNotContain("Left", sides);

        Assert.Contains("[voice] Sfida", play.Keys("Tab").New());
        // Escape leaves the submenu and lands back on Nuova partita.
        Assert.Contains("[voice] Nuova partita", play.Keys("Escape").New());
    }

    [Fact]
    public void Championship()
    {
        var play = new Play().ToMainMenu();
        play.ToRace();
        // Winning the first race announces position 1 and loads the next Gameplay scene with
        // currentLevel 1. The second race ends in EndingScene with nothing written to Errors.
        Assert.Contains("La tua posizione\n[voice] 1\n", play.Race());
        Assert.True(play.Until("[scene] Gameplay", 20));
        Assert.Equal(1, SharedDataHandler.Instance.Data.currentLevel);
        play.Race();
        Assert.True(play.Until("[scene] EndingScene", 20));
        Assert.Equal("", play.Errors.ToString());
    }

    [Fact]
    public void Battle()
    {
        var play = new Play().ToMainMenu();
        play.Keys("Space", "DownArrow", "Space");
        string levels = play.Screen();
        // Battle offers only level 1 at this point; Nebulosa is not listed.
        Assert.Contains("[screen] Selected: 1 - Anello di Saturno", levels);
        Assert.DoesNotContain("Nebulosa", levels);
        play.Keys("Space");
        Assert.True(play.Until("[scene] SpaceshipSelection", 10));
        play.Do("wait 1", "press Space");
        Assert.True(play.Until("[scene] Gameplay", 20));
        // In battle mode, the race speaks the level's name and then returns to the main menu
        // instead of going on to another level.
        Assert.Equal(GameMode.BATTLE, SharedDataHandler.Instance.Data.gameMode);
        Assert.Contains("[voice] Anello di Saturno", play.Race());
        Assert.True(play.Until("[scene] MainMenu", 20));
    }

    [Fact]
    public void Tutorial()
    {
        var play = new Play().ToMainMenu();
        play.Keys("Space", "UpArrow", "Space");
        Assert.True(play.Until("[voice] Fine del tutorial", 80));
        string all = play.New();
        // Only output from the welcome line on is checked, and it must hold exactly 8 voice lines.
        // The line after voices[i + 1] must be sounds[i]: voices[1] then Feedback_RaceWin, through
        // voices[6] then Tutorial_Lock. The first and last voice lines get no sound check.
        string[] lines = all.Substring(all.IndexOf("[voice] Benvenuto nel tutorial.")).Split('\n');
        string[] sounds = { "Feedback_RaceWin", "LaneChangeSounds", "Tutorial_321_go", "Tutorial_Warning_lanes", "GP_EnemyApproach", "Tutorial_Lock" };
        var voices = lines.Where(l => l.StartsWith("[voice]")).ToList();
        Assert.Equal(8, voices.Count);
        for (int i = 0; i < sounds.Length; i++)
        {
            int after = System.Array.IndexOf(lines, voices[i + 1]);
            Assert.StartsWith("[sound] " + sounds[i], lines[after + 1]);
        }
    }

    [Fact]
    public void Continue()
    {
        var play = new Play().ToMainMenu();
        // One DownArrow on the selection screen picks the second ship; winning the race loads the
        // next Gameplay scene before the engine quits.
        play.ToRace(ship: "DownArrow");
        play.Race();
        Assert.True(play.Until("[scene] Gameplay", 20));
        Engine.Quit();

        // A second Play on the same DataPath reloads the save. The menu then offers Continua one
        // step down, which resumes on Nebulosa del Granchio with the ship_2 model.
        play = new Play(play.DataPath).ToMainMenu();
        Assert.Contains("[voice] Continua", play.Keys("DownArrow").New());
        play.Keys("Space");
        Assert.True(play.Until("[scene] Gameplay", 10));
        Assert.True(play.Until("[voice] Nebulosa del Granchio", 5));
        Assert.Equal("Model ship_2(Clone)", Play.Find<Player>().graphicsTransform.GetChild(0).name);
    }

    [Fact]
    public void Credits()
    {
        var play = new Play().ToMainMenu();
        Assert.Contains("[voice] Riconoscimenti. Un gioco", play.Keys("DownArrow", "Space").New());
        string credits = play.Screen();
        Assert.Contains("[screen] CreditsText: Un gioco di corse spaziali accessibile.", credits);
        // While the credits text is shown, the menu selection is hidden; the next DownArrow closes
        // it and moves on to Opzioni.
        Assert.DoesNotContain("Selected", credits);
        string moved = play.Keys("DownArrow").Screen();
        Assert.DoesNotContain("CreditsText", moved);
        Assert.Contains("[screen] Selected: Opzioni", moved);
    }

    [Fact]
    public void Options()
    {
        var play = new Play().ToMainMenu();
        play.Keys("DownArrow", "DownArrow", "Space");
        play.Keys("Space", "DownArrow", "DownArrow", "DownArrow", "Space");
        play.Keys("DownArrow", "Space", "DownArrow", "Space");
        play.Keys("DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "Space");
        play.Keys("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "Space");
        var text = Play.Named("Selected").GetComponent<Text>();
        Assert.Same(AccesibilityManager.Instance.dysFontAsset, text.font);
        Assert.Same(AccesibilityManager.Instance.postProcessProfileHighContrast, AccesibilityManager.Instance.postProcessVolume.profile);
        play.Keys("DownArrow", "DownArrow", "DownArrow", "Space", "DownArrow", "Space");
        Assert.DoesNotContain("Subtitle", play.Do("wait 1").Screen());
        play.Keys("DownArrow", "DownArrow", "Space", "DownArrow", "Space").New();
        Assert.DoesNotContain("[voice]", play.Keys("DownArrow", "DownArrow").New());

        string saved = File.ReadAllText(Path.Combine(play.DataPath, "PlayerPrefs.json"));
        // The saved game sits inside a JSON string in PlayerPrefs.json, so its quotes are escaped:
        // "dificulty\\\":3" in source matches dificulty\":3 in the file.
        foreach (string field in new[] { "dificulty\\\":3", "speed\\\":0.7", "VoiceOver\\\":false", "TextOnScreen\\\":false", "dyslexicMode\\\":true", "HighContrast\\\":true" })
            Assert.Contains(field, saved);

        play.Keys("Escape");
        play.ToRace();
        // Difficulty 3 appears as Hard in the race, and speed 0.7 becomes the time scale. Pausing
        // sets it to 0, and resuming restores 0.7, not 1.
        Assert.Equal("Hard", GameManager.Instance.difficulty.name);
        Assert.True(play.Until("[analytics] GameStart", 30));
        Assert.Equal(0.7f, Time.timeScale);
        play.Do("press Escape", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        play.Do("press Escape");
        Assert.Equal(0.7f, Time.timeScale);
    }

    [Fact]
    public void BlindDeafAndDyslexicModes()
    {
        var play = new Play().ToMainMenu();
        play.Keys("UpArrow", "UpArrow", "UpArrow", "UpArrow", "Space", "Space");
        // Blind mode sets the culling mask to 0, so the camera renders nothing, turns VoiceOver on
        // and saves "blindMode":true.
        Assert.Equal(0, Camera.main.cullingMask);
        Assert.Contains("\"blindMode\":true", PlayerPrefs.GetString("SpaceStorm_SavedGame"));
        Assert.True(SharedDataHandler.Instance.Data.VoiceOver);
        play.Keys("UpArrow", "UpArrow", "UpArrow", "Space", "Space");
        // After the next toggles the mask is back to -1, every layer. Deaf mode mutes the
        // listener, turns TextOnScreen on and is saved.
        Assert.Equal(-1, Camera.main.cullingMask);
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(SharedDataHandler.Instance.Data.TextOnScreen);
        Assert.Contains("\"deafMode\":true", PlayerPrefs.GetString("SpaceStorm_SavedGame"));
        play.Keys("UpArrow", "UpArrow", "Space", "Space");
        Assert.Same(AccesibilityManager.Instance.dysFontAsset, Play.Named("Selected").GetComponent<Text>().font);
        Engine.Quit();

        // Restarting on the same DataPath must bring back deaf and dyslexic mode, the muted
        // listener and the dyslexic font.
        play = new Play(play.DataPath).ToMainMenu();
        Assert.True(SharedDataHandler.Instance.Data.DeafMode);
        Assert.True(SharedDataHandler.Instance.Data.DyslexicMode);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Same(AccesibilityManager.Instance.dysFontAsset, Play.Named("Selected").GetComponent<Text>().font);
    }

    [Fact]
    public void Exit()
    {
        var play = new Play().ToMainMenu();
        play.Keys("UpArrow", "Space");
        Assert.True(Engine.HasQuit);
        // After quitting, the PlayerPrefs file under DataPath must hold the SpaceStorm_SavedGame
        // key.
        Assert.Contains("SpaceStorm_SavedGame", File.ReadAllText(Path.Combine(play.DataPath, "PlayerPrefs.json")));
    }

    [Fact]
    public void ShipSelection()
    {
        var play = new Play().ToMainMenu();
        play.Keys("Space", "Space");
        Assert.True(play.Until("[scene] SpaceshipSelection", 10));
        play.Do("wait 8");
        // The next ship, Cometa, is read as its name, then each stat with its percentage. Its 80%
        // top speed must match a bar fill of 0.8 to three decimal places.
        Assert.Contains("[voice] Cometa\n[voice] Velocità massima\n[voice] 80%\n[voice] Accelerazione\n[voice] 50%\n[voice] Manovrabilità\n[voice] 50%",
            play.Keys("DownArrow").Do("wait 8").New());
        Assert.Equal(0.8f, Play.Named("MaxSpeed Bar").GetComponent<Image>().fillAmount, 3);
        // The model shown must be a clone of the second ship's prefab.
        Assert.Equal("Model ship_2(Clone)", Play.Named("ShipSpawn").transform.GetChild(0).name);
        play.Keys("DownArrow", "DownArrow", "Space");
        Assert.True(play.Until("[scene] MainMenu", 10));
    }

    [Fact]
    public void RaceWithoutSteering()
    {
        var play = new Play().ToMainMenu();
        play.ToRace();
        Assert.True(play.Until("[sound] Count", 15));
        // Holding UpArrow for 30 s without steering should meet the hazards, take a hit, be
        // overtaken and finish in position 2.
        play.Do("hold UpArrow 30", "press DownArrow");
        Assert.True(play.Until("[voice] secondi", 90));
        string race = play.New();
        foreach (string line in new[] { "[voice] Partenza lenta", "[analytics] GameStart BlindMode=False", "[voice] Asteroide in arrivo", "[voice] Curva a sinistra",
            "[sound] Hit", "[voice] Nemico in arrivo", "[voice] Il nemico ti ha superato", "[analytics] GameEnd SecondsFromGameStart=", "[voice] La tua posizione\n[voice] 2" })
            Assert.Contains(line, race);
        Assert.StartsWith("00:", Play.Named("Time").GetComponent<TMP_Text>().text);
        // After this finish Gameplay reloads with currentLevel still 0, so the league does not
        // advance.
        Assert.True(play.Until("[scene] Gameplay", 10));
        Assert.Equal(0, SharedDataHandler.Instance.Data.currentLevel);
    }

    [Fact]
    public void PauseMenu()
    {
        var play = new Play().ToMainMenu();
        play.ToRace();
        Assert.True(play.Until("[analytics] GameStart", 30));
        // Escape pauses and reads the menu from Riprendi; DownArrow, UpArrow and Space land on
        // Riprendi again and resume play.
        Assert.Contains("[voice] Gioco in pausa\n[voice] Riprendi", play.Do("press Escape", "wait 3").New());
        play.Keys("DownArrow", "UpArrow", "Space");
        Assert.Equal(GameManager.GameState.Playing, GameManager.Instance.gameState);
        play.Keys("LeftControl");
        Assert.Contains("[screen] PauseSelected: Riprendi", play.Screen());
        // UpArrow from Riprendi picks an entry that reloads Gameplay; afterwards Escape, DownArrow
        // and Space leave for the main menu.
        play.Keys("UpArrow", "Space");
        Assert.True(play.Until("[scene] Gameplay", 10));
        Assert.True(play.Until("[analytics] GameStart", 30));
        play.Keys("Escape", "DownArrow", "Space");
        Assert.True(play.Until("[scene] MainMenu", 10));
        Assert.Equal("", play.Errors.ToString());
    }

    [Fact]
    public void Ending()
    {
        var play = new Play().ToMainMenu();
        // Reads the private static ships array of Example.Scenes by reflection, so the save can
        // name the third ship without going through selection.
        var ships = (SpaceshipData[])typeof(Example.Scenes).GetField("ships", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        SharedDataHandler.Instance.Data.currentLevel = 1;
        SharedDataHandler.Instance.Data.selectedSpaceship = ships[2];
        SharedDataHandler.Instance.SaveGame();
        play = new Play(play.DataPath).ToMainMenu();
        // The saved level 1 race is the last one: Continua and one race lead to EndingScene. Space
        // there returns to the main menu with currentLevel reset to 0.
        play.Keys("DownArrow", "Space");
        play.Race();
        Assert.True(play.Until("[scene] EndingScene", 20));
        play.Do("wait 1");
        Assert.Contains("[screen] LeagueText: Hai completato la Lega Andromeda", play.Screen());
        Assert.Equal("Model ship_3(Clone)", Play.Named("ShipWrapper").transform.GetChild(0).name);
        play.Do("press Space");
        Assert.True(play.Until("[scene] MainMenu", 10));
        Assert.Equal(0, SharedDataHandler.Instance.Data.currentLevel);
    }

    [Fact]
    public void TouchSwipes()
    {
        var play = new Play().ToMainMenu();
        // A 300-pixel downward swipe moves to Riconoscimenti. In LandscapeLeft a horizontal 300
        // swipe moves on to Opzioni, while a 100 swipe speaks nothing.
        Assert.Contains("[voice] Riconoscimenti", play.Do("swipe 0 -300", "wait 0.5").New());
        Assert.Contains("[voice] Opzioni", play.Do("orientation LandscapeLeft", "swipe 300 0", "wait 0.5").New());
        Assert.DoesNotContain("[voice]", play.Do("swipe 100 0", "wait 0.5").New());
        // Two upward swipes in portrait bring the selection back to the first item before the
        // race.
        play.Do("orientation Portrait", "swipe 0 300", "wait 0.5", "swipe 0 300", "wait 0.5");
        play.ToRace();
        Assert.True(play.Until("[analytics] GameStart", 30));
        play.Do("swipe -300 0", "wait 1");
        // In the race, a left swipe must move the player to x = -1, within two decimals.
        Assert.Equal(-1f, Play.Find<Player>().transform.position.x, 2);
    }

    [Fact]
    public void Subtitles()
    {
        var play = new Play().ToMainMenu();
        var subtitle = Play.Named("Subtitle").GetComponent<TMP_Text>();
        play.Do("press DownArrow");
        Assert.True(play.Until("[voice] Riconoscimenti", 1));
        // Right after the voice line the subtitle is still fading in. It is fully shown at 0.5 s
        // and faded out 3 s later.
        Assert.True(subtitle.alpha < 1);
        play.Do("wait 0.5");
        Assert.Equal("Riconoscimenti", subtitle.text);
        Assert.Equal(1f, subtitle.alpha);
        play.Do("wait 3");
        Assert.Equal(0f, subtitle.alpha);

        // A direct call with 0.9 must be visible at 0.5 s and gone by 2 s.
        SubtitleManager.Instance.ShowSubtitle("GO!", 0.9f);
        play.Do("wait 0.5");
        Assert.Equal(1f, subtitle.alpha);
        play.Do("wait 1.5");
        Assert.Equal(0f, subtitle.alpha);
    }
}
