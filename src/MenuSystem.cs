/*
 * Builds the game's main menu as a tree of nodes, drives it through an input menu controller, and
 * presents it with spoken accessibility text, sound cues and labels around the highlighted entry.
 * Start builds the tree, then InitMenu creates the controller and wires its events; each highlight
 * change repaints the labels, hides the credits panel and queues the entry's id for speech. Menu
 * actions write settings to the shared save data and save at once, and the accessibility-mode
 * toggles call Restart, which rebuilds the controller over the same tree. Painting indexes a
 * snapshot of the current menu's ids with the controller's item index, so that snapshot must be
 * refreshed whenever the shown menu changes. A tutorial queues narrated lines and plays a sound
 * cue as each of certain lines finishes speaking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelteNix.Controls;
using VelteNix.Menu.Controller;
using VelteNix.Menu.Model;
using VelteNix.Menu.View;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu view showing the highlighted entry in selectedText and its neighbours in the left and right
/// slot arrays; the circular layout puts the nearest neighbour in the last slot of each array.
/// </summary>
public class MenuSystem : MenuView
{

    //UI
    [Header("GUI")]
    [Header("New UI")]
    public Text selectedText;
    public Text[] textsAtLeft;
    public Text[] textsAtRight;

    /// <summary>
    /// Localization ids of the shown menu's items in menu order; PaintUI and PaintSelectedItem
    /// index it with Controller.ActualItemIndex, so InitUI and ReInitGFXLogic rebuild it whenever
    /// the menu changes.
    /// </summary>
    private string[] menuLocalizationIds;
    private int currentElementIndex;

    /// <summary>
    /// Root of the tree built by MainMenu; InitMenu hands it to each new controller, so Restart
    /// reuses the tree instead of rebuilding it.
    /// </summary>
    private MenuNode mainmenu;
    /// <summary>
    /// Scene objects tagged Menu_Main and Menu_Credits, looked up once in MainMenu; PlayCredits
    /// shows the credits group in place of the main group and the next highlight change swaps them
    /// back.
    /// </summary>
    GameObject[] gosMain;
    GameObject[] gosCredits;
    [SerializeField] TMP_Text creditsText;

    // Use this for initialization
    public IEnumerator Start()
    {
        // Defers everything below by one frame.
        yield return 0;
        MainMenu();
        InitMenu();
        SFX.PlayMusic(SFX.Music_Menu, .8f);
        // Calls the highlight handler by hand for the starting item, so the first entry is
        // painted, sounded and queued for speech like any later highlight.
        Controller_OnItemChanged(null, new MenuItemEventArgs() { Next = Controller.ActualItem });
        Controller.Active = true;

        // The intro lines are queued half a second later, after the first entry's speech request,
        // which SpeakText delays by 0.1 s.
        Invoke("welcomeToGame", .5f);
    }

    private void welcomeToGame() {
        Accesibility.AddText("GameIntro", false, false, 0f, true);
        Accesibility.AddText("GameIntro2", false, false, 0f, true);
    }

    /// <summary>
    /// Replaces any existing controller with a new one over mainmenu, subscribes the view's
    /// handlers, then snapshots the current menu's ids and paints.
    /// </summary>
    protected override void InitMenu()
    {
        if (Controller != null) ControllerDisposer();

        Controller = new BaseInputMenuController(InputManagerBehaviour.Instance.CurrentInput, mainmenu, true);

        Controller.OnMenuItemChanged += Controller_OnItemChanged;
        ((MenuController)Controller).OnFirstMenuItemSelected += MenuSystem_OnFirstMenuItemSelected;
        Controller.OnMenuSelect += Controller_OnMenuSelect;
        Controller.OnMenuBack += Controller_OnMenuBack;
        Controller.Active = true;
        // InitUI must run before PaintUI, because painting reads the id snapshot InitUI builds.
        InitUI();
        PaintUI();
    }

    /// <summary>
    /// The speech-complete handlers are removed as well because PlayTutorialSounds subscribes them
    /// to static events, which would otherwise keep calling into this destroyed view.
    /// </summary>
    void OnDestroy()
    {
        if (Controller != null)
        {
            Controller.OnMenuItemChanged -= Controller_OnItemChanged;
            ((MenuController)Controller).OnFirstMenuItemSelected -= MenuSystem_OnFirstMenuItemSelected;
            Controller.OnMenuSelect -= Controller_OnMenuSelect;
            ControllerDisposer();
        }
        Speaker.OnSpeakComplete -= OnSpeakComplete_Sound;
        SpeakManager.OnSpeakCompleteGenerated -= OnSpeakComplete_SoundGenerated;


    }

    void Controller_OnMenuChanged(object sender, MenuEventArgs e)
    {
        ReInitGFXLogic(e.Next);
        PaintUI();
    }

    /// <summary>
    /// Rebuilds the id snapshot from the controller's current menu and wipes the old labels before
    /// repainting.
    /// </summary>
    void MenuSystem_OnFirstMenuItemSelected(object sender, MenuItemEventArgs e)
    {
        ReInitGFXLogic();
        PaintUI();
    }

    /// <summary>
    /// Runs on every highlight change; e.Next must be non-null because its Text is read below.
    /// </summary>
    protected virtual void Controller_OnItemChanged(object sender, MenuItemEventArgs e)
    {
        PaintUI();

        RPexts.SetGroupEnabled(gosCredits, false);
        RPexts.SetGroupEnabled(gosMain, true);

        // The championship intro is queued every time that entry is highlighted, half a second
        // later.
        if(e.Next.Text == "menu_race") {
            StartCoroutine(PlayChampionshipIntro());
        }
        
        SFX.EmitAudioOnPosition(Camera.main.transform.position, SFX.UI_Select, .8f);

        // Started by name with the localization id, not translated text, as argument.
        StartCoroutine("SpeakText", e.Next.Text);
    }

    IEnumerator SpeakText(string text) {

        // The id reaches the accessibility queue 0.1 s after the highlight change.
        yield return new WaitForSeconds(.1f);
        Accesibility.AddText(text, true, true, 0f, true);
    }

    /// <summary>
    /// Only picks a sound: accept when the item has an action or a submenu, the error sound when it
    /// has neither.
    /// </summary>
    void Controller_OnMenuSelect(object sender, EventArgs e)
    {
        print("Controller OnMenuSelect");
        if (Controller.ActualItem.SelectedAction != null)
            SFX.PlayUI(SFX.UI_Accept, 1);
        else if (Controller.ActualItem.SubMenu != null) {
            SFX.PlayUI(SFX.UI_Accept, 1);
        }
        else
        {
            SFX.PlayUI(SFX.UI_KO, 1);

        }
    }

    void Controller_OnMenuBack(object sender, EventArgs e)
    {
        SFX.PlayUI(SFX.UI_Back, 1);
        PaintUI();
    }

    /// <summary>
    /// Does nothing when there is no controller; otherwise disposes it through its
    /// BaseInputMenuController type and clears the field, so the next InitMenu starts fresh.
    /// </summary>
    public void ControllerDisposer()
    {
        if (Controller != null)
        {
            ((BaseInputMenuController)Controller).Dispose();
            Controller = null;
        }
    }

    /// <summary>
    /// Rebuilds the controller over the same tree and replays the highlight handler, so the current
    /// entry is repainted and spoken again under the new settings.
    /// </summary>
    public void Restart()
    {
         InitMenu();
         Controller_OnItemChanged(null, new MenuItemEventArgs() { Next = Controller.ActualItem });
    }

    /// <summary>
    /// Builds the whole tree; each AddItem gets an id, an optional submenu and an optional action.
    /// </summary>
    public virtual void MainMenu()
    {
        mainmenu = new MenuNode() { Name = "Main Menu" };

        var newGameSubmenu = new MenuNode() { Name = "Game Submenu" };

        // Choosing the championship sets the mode first, then NewGame resets the save data and
        // loads ship selection.
        newGameSubmenu.AddItem("menu_race", null, () => { SDH.Data.gameMode = GameMode.CHAMPIONSHIP; NewGame(); }, false);

        var battleSubmenu = new MenuNode() { Name = "Battle Submenu" };
        newGameSubmenu.AddItem("menu_battle", battleSubmenu, null, false);

        if (SDH.Data.league)
        {
            // Caps the loop at the last level; with maxLevelUnlocked 2 and 5 levels, len is 2 and
            // entries for levels 1 to 3 are added, while maxLevelUnlocked 9 would still stop at
            // index 4.
            var len = Mathf.Min(SDH.Data.maxLevelUnlocked, SDH.Data.league.levels.Length - 1);
            for (int i = 0; i <= len; i++)
            {
                // Labels here are built text, a number and a translated level name, not ids, yet
                // they are still passed through LOC.Get when painted.
                battleSubmenu.AddItem((i + 1) + " - " + LOC.Get(SDH.Data.league.levels[i].levelName) , null, () =>
                {
                    // Uses the highlighted index rather than i; since the battle submenu holds
                    // only these entries in loop order, that index equals the level's array index.
                    SDH.Data.currentLevel = Controller.ActualItemIndex;
                    SDH.Data.gameMode = GameMode.BATTLE;
                    GoSelectSpaceShip();
                }, false);
            }
        }
        
       
        newGameSubmenu.AddItem("menu_tutorial", null, () => { PlayTutorial(); }, false);
        mainmenu.AddItem("menu_newGame", newGameSubmenu, null);


        // Shown only when the save data records progress past level 0 at build time; Restart does
        // not rebuild the tree, so the entry does not appear or vanish until MainMenu runs again.
        if (SDH.Data.currentLevel>0) mainmenu.AddItem("menu_continueGame", null, () =>
        {
            ContinueGame();
        },false);

        mainmenu.AddItem("menu_credits", null, () => { PlayCredits(); } ,false);

        var optionSubmenu = new MenuNode() { Name = "Options submenu" };
        var difficultySubmenu = new MenuNode() { Name = "Difficulty submenu" };
        // Each difficulty entry sets one value and saves immediately; the speed, voice-over and
        // text entries below follow the same pattern.
        difficultySubmenu.AddItem("menu_options_difficulty_reallyeasy", null, () => { SDH.Data.dificulty = Dificulty.VERYEASY; SDH.SaveGame(); }, true);
        difficultySubmenu.AddItem("menu_options_difficulty_easy", null, () => { SDH.Data.dificulty = Dificulty.EASY; SDH.SaveGame(); }, true);
        difficultySubmenu.AddItem("menu_options_difficulty_medium", null, () => { SDH.Data.dificulty = Dificulty.MEDIUM; SDH.SaveGame(); }, true);
        difficultySubmenu.AddItem("menu_options_difficulty_hard", null, () => { SDH.Data.dificulty = Dificulty.HARD; SDH.SaveGame(); }, true);
        difficultySubmenu.AddItem("menu_options_difficulty_reallyhard", null, () => { SDH.Data.dificulty = Dificulty.VERYHARD; SDH.SaveGame(); }, true);
        optionSubmenu.AddItem("menu_options_difficulty", difficultySubmenu, null);

        var gameSpeedSubmenu = new MenuNode() { Name = "Game Speed submenu" };
        gameSpeedSubmenu.AddItem("menu_options_gamespeed_reallyslow", null, () => { SDH.Data.speed = Speed.REALLYSLOW; SDH.SaveGame(); }, true);
        gameSpeedSubmenu.AddItem("menu_options_gamespeed_slow", null, () => { SDH.Data.speed = Speed.SLOW; SDH.SaveGame(); }, true);
        gameSpeedSubmenu.AddItem("menu_options_gamespeed_medium", null, () => { SDH.Data.speed = Speed.MEDIUM; SDH.SaveGame(); }, true);
        gameSpeedSubmenu.AddItem("menu_options_gamespeed_fast", null, () => { SDH.Data.speed = Speed.FAST; SDH.SaveGame(); }, true);
        gameSpeedSubmenu.AddItem("menu_options_gamespeed_reallyfast", null, () => { SDH.Data.speed = Speed.LIGHTSPEED; SDH.SaveGame(); }, true);

        optionSubmenu.AddItem("menu_options_gameSpeed", gameSpeedSubmenu, null);


        var voiceOverSubmenu = new MenuNode() { Name = "Voice over submenu" };
        voiceOverSubmenu.AddItem("menu_generic_enable", null, () => { ACM.ToggleVoiceOver(true); SDH.SaveGame(); }, true);
        voiceOverSubmenu.AddItem("menu_generic_disable", null, () => { ACM.ToggleVoiceOver(false); SDH.SaveGame(); }, true);
        optionSubmenu.AddItem("menu_options_voiceover", voiceOverSubmenu, null);

        var textOnScreenSubmenu = new MenuNode() { Name = "Text present submenu" };
        textOnScreenSubmenu.AddItem("menu_generic_enable", null, () => { SDH.Data.TextOnScreen = true; SDH.SaveGame(); }, true);
        textOnScreenSubmenu.AddItem("menu_generic_disable", null, () => { SDH.Data.TextOnScreen = false; SDH.SaveGame(); }, true);
        optionSubmenu.AddItem("menu_options_textPresent", textOnScreenSubmenu, null);

        var dyslessiaOption = new MenuNode() { Name = "Dislessia submenu" };
        dyslessiaOption.AddItem("menu_generic_enable", null, () => { SDH.Data.DyslexicMode = true; SDH.SaveGame(); }, true);
        dyslessiaOption.AddItem("menu_generic_disable", null, () => { SDH.Data.DyslexicMode = false; SDH.SaveGame(); }, true);
        optionSubmenu.AddItem("menu_options_dislessiaText", dyslessiaOption, null);

        var highContrast = new MenuNode() { Name = "High contrast submenu" };
        // The flag is written before ChangeContrast is called.
        highContrast.AddItem("menu_generic_enable", null, () => { SDH.Data.HighContrast = true; ACM.ChangeContrast(); SDH.SaveGame(); }, true);
        highContrast.AddItem("menu_generic_disable", null, () => { SDH.Data.HighContrast = false; ACM.ChangeContrast(); SDH.SaveGame(); }, true);
        optionSubmenu.AddItem("menu_option_highContrast", highContrast, null);

        mainmenu.AddItem("menu_options", optionSubmenu, null);

        var blindPeopleSubMenu = new MenuNode() { Name = "Blind people submenu" };
        // Blind and deaf modes exclude each other: enabling one clears the other, and enabling
        // blind mode also turns voice over on. Restart runs before SaveGame, so the replayed entry
        // already sees the new values in memory.
        blindPeopleSubMenu.AddItem("menu_generic_enable", null, () => { SDH.Data.VoiceOver = true; SDH.Data.BlindMode = true; SDH.Data.DeafMode = false; Restart(); SDH.SaveGame(); }, true);
        blindPeopleSubMenu.AddItem("menu_generic_disable", null, () => { SDH.Data.BlindMode = false; SDH.Data.DeafMode = false; Restart(); SDH.SaveGame(); }, true);
        mainmenu.AddItem("menu_blindPeople", blindPeopleSubMenu, null);

        var deafPeopleSubMenu = new MenuNode() { Name = "Deaf people submenu" };
        // Deaf mode forces on-screen text on; disabling it turns text off too and calls
        // ACM.ClearAll.
        deafPeopleSubMenu.AddItem("menu_generic_enable", null, () => { SDH.Data.DeafMode = true; SDH.Data.BlindMode = false; SDH.Data.TextOnScreen = true; Restart(); SDH.SaveGame(); }, true);
        deafPeopleSubMenu.AddItem("menu_generic_disable", null, () => { SDH.Data.DeafMode = false; SDH.Data.BlindMode = false; SDH.Data.TextOnScreen = false; ACM.ClearAll(); Restart(); SDH.SaveGame(); }, true);
        mainmenu.AddItem("menu_deafpeople", deafPeopleSubMenu, null);

        var dislexicSubmenu = new MenuNode() { Name = "Dislexic people submenu" };
        dislexicSubmenu.AddItem("menu_generic_enable", null, () => { SDH.Data.DyslexicMode = true; Restart(); SDH.SaveGame(); }, true);
        dislexicSubmenu.AddItem("menu_generic_disable", null, () => { SDH.Data.DyslexicMode = false; Restart(); SDH.SaveGame(); }, true);
        mainmenu.AddItem("menu_dislexicPeople", dislexicSubmenu, null);

        // Quit is passed directly as the action.
        mainmenu.AddItem("menu_esci", null, Application.Quit);


        // FindGameObjectsWithTag returns only active objects, so both groups must be active when
        // the tree is built; the credits group is hidden only afterwards.
        gosMain = GameObject.FindGameObjectsWithTag("Menu_Main");
        gosCredits = GameObject.FindGameObjectsWithTag("Menu_Credits");
        RPexts.SetGroupEnabled(gosCredits, false);

    }

    void NewGame()
    {
        SDH.NewGame();
        GoSelectSpaceShip();
    }

    void ContinueGame()
    {
        SDH.LoadGame();
        GoSelectContinue();
    }

    void GoSelectSpaceShip()
    {
        // StopCoroutine with a string stops only coroutines started by the same name, which
        // matches how PlayTutorial starts the tutorial.
        StopCoroutine("PlayTutorialSounds");
        LVLC.LoadScene("SpaceshipSelection");
    }

    void GoSelectContinue()
    {
        StopCoroutine("PlayTutorialSounds");
        LVLC.LoadScene("Gameplay");
    }

    void PlayCredits()
    {
        // Speaks the credits, fills the credits label with its translated text, then shows the
        // credits group in place of the main group.
        Accesibility.AddText("menu_credits_full", true, true, 0f, true);

        creditsText.text = LOC.Get("menu_credits_full_text");
        RPexts.SetGroupEnabled(gosCredits, true);
        RPexts.SetGroupEnabled(gosMain, false);
    }

    void PlayTutorial()
    {
        // A running tutorial has its sound stopped and its flag cleared before a new run starts.
        if (SDH.isTutorialPlaying)
        {
            StopTutorial();
        }
        
        StartCoroutine("PlayTutorialSounds");


    }

    IEnumerator PlayTutorialSounds()
    {
        // Unsubscribing before subscribing keeps a single subscription per handler however many
        // times the tutorial runs.
        Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete_Sound;
        SpeakManager.OnSpeakCompleteGenerated -= OnSpeakComplete_SoundGenerated;
        Crosstales.RTVoice.Speaker.OnSpeakComplete += OnSpeakComplete_Sound;
        SpeakManager.OnSpeakCompleteGenerated += OnSpeakComplete_SoundGenerated;
        

        // Lines are queued with their delay values; tutorial2 to tutorial7 have matching cues in
        // OnSpeakComplete_SoundGenerated, while tutorial1 and tutorial8 have none.
        Accesibility.AddText("tutorial1", true, true, 0f, true);
        Accesibility.AddText("tutorial2", false, false, 3.7f, true);
        Accesibility.AddText("tutorial3", false, false, 2.7f, true);
        Accesibility.AddText("tutorial4", false, false, 4f, true);
        Accesibility.AddText("tutorial5", false, false, 3.5f, true);
        Accesibility.AddText("tutorial6", false, false, 2.5f, true);
        Accesibility.AddText("tutorial7", false, false, 4.5f, true);
        Accesibility.AddText("tutorial8", false, false, 0f, true);

        // The flag stays set only for one second after the lines are queued, so PlayTutorial sees
        // a running tutorial only in that window.
        SDH.isTutorialPlaying = true;

        yield return new WaitForSeconds(1f);

        SDH.isTutorialPlaying = false;
    }

    /// <summary>
    /// Forwards the text spoken by RTVoice to the shared handler.
    /// </summary>
    void OnSpeakComplete_Sound(Wrapper wrapper)
    {
        OnSpeakComplete_SoundGenerated(wrapper.Text);
    }

    void OnSpeakComplete_SoundGenerated(string localizationId)
    {
        print ("FINISHED " + localizationId);
        // Speech reports the spoken text, so the translated line matches as well as its id.
        Func<string, bool> Is = id => localizationId == id || localizationId == LOC.Get(id);
        // Plays the cue for the line that just finished; any other text plays nothing.
        if (Is("tutorial2")) SFX.PlayUI(SFX.Feedback_RaceWin);
        else if (Is("tutorial3")) SFX.PlayUI(SFX.RandomLaneChange);
       else if (Is("tutorial4")) SFX.PlayUI(SFX.Tutorial_321_go);
        else if (Is("tutorial5")) SFX.PlayUI(SFX.Tutorial_Warning_lanes);
       else if (Is("tutorial6")) SFX.PlayUI(SFX.GP_EnemyApproach);
       else if (Is("tutorial7")) SFX.PlayUI(SFX.Tutorial_Lock);

    }

    IEnumerator PlayChampionshipIntro() {
        yield return new WaitForSeconds(.5f);
        Accesibility.AddText("championship_intro1", false, false, 0f, true);
    }

    void StopTutorial()
    {
        // Stops the tutorial sound and clears the flag, so PlayTutorial can start a fresh run.
        SFX.Stop(SFX.Tutorial_Tutorial, true);
        SDH.isTutorialPlaying = false;
    }

    #region UI


    protected virtual void InitUI()
    {
        // Throws at once if any label reference was left unset, because every paint method uses
        // all three.
        if (selectedText == null) throw new Exception("Missing selected Text object reference");
        if (textsAtLeft == null) throw new Exception("Missing Left Text object collection reference");
        if (textsAtRight == null) throw new Exception("Missing Right Text object collection reference");

        menuLocalizationIds = Controller.ActualMenu.Items.Select(i => i.Text).ToArray();
        currentElementIndex = -1;
    }

    protected virtual void ReInitGFXLogic(IMenuNode next = null)
    {
        // With no argument the controller's current menu is used.
        next = next==null ? Controller.ActualMenu : next;
        menuLocalizationIds = next.Items.Select(i => i.Text).ToArray();
        currentElementIndex = -1;
        ClearAllTexts();
    }

    void ClearAllTexts()
    {
        foreach (var textAtLeft in textsAtLeft)
        {
            textAtLeft.text = string.Empty;
        }
        foreach (var textAtRight in textsAtRight)
        {
            textAtRight.text = string.Empty;
        }
    }

    /// <summary>
    /// Uses the circular layout only when there are enough items to fill every slot without
    /// repeats; with 2 left and 2 right slots that means 5 or more items, fewer gives the ping-pong
    /// layout, and no highlight (-1) paints nothing.
    /// </summary>
    protected virtual void PaintUI()
    {
        if (Controller.ActualItemIndex > -1 && menuLocalizationIds.Length>=(textsAtLeft.Length + textsAtRight.Length + 1)) CircleBehaviour_Menu();
        else if (Controller.ActualItemIndex > -1) PingPong_SubMenu();
    }

    /// <summary>
    /// Example with 2 slots per side and items A, B, C, D, D highlighted: before is A, B, C,
    /// remains is 1, left shows B then C, A wraps to the right panel's last slot and right slot 0
    /// is hidden.
    /// </summary>
    void PingPong_SubMenu()
    {
        PaintSelectedItem();

        var arrayBeforeSel = GetElementsBeforeSelected();

        string[] arrayLeft;
        string[] arrayRight;

        // remains is negative when fewer items precede the selection than there are left slots;
        // Skip and Take treat a negative count as zero, so then nothing wraps.
        var remains = arrayBeforeSel.Length - textsAtLeft.Length;
        arrayLeft = arrayBeforeSel.Skip(remains).ToArray();

        var afterElements = GetElementsAfterSelected().ToList();
        afterElements.Reverse();
        afterElements.AddRange(arrayBeforeSel.Take(remains));
        
        arrayRight = afterElements.ToArray();

        EnableAllTextInCollection(textsAtLeft);
        EnableAllTextInCollection(textsAtRight);

        // These counts go negative when the items outnumber the slots, and
        // DisableUnusedElementsInPanel then does nothing.
        DisableUnusedElementsInPanel(textsAtLeft, textsAtLeft.Length - arrayBeforeSel.Length, false);
        DisableUnusedElementsInPanel(textsAtRight, textsAtRight.Length - arrayRight.Length, true);

        FillElementsInPanel(textsAtLeft, arrayLeft, true);
        FillElementsInPanel(textsAtRight, arrayRight, false);
    }

    /// <summary>
    /// Clears every slot, then fills from slot 0 forward when the flag is true or from the last
    /// slot backward when it is false; strings beyond the slot count are dropped.
    /// </summary>
    void FillElementsInPanel(Text[] textsCollection, string[] textToAdd, bool occidentalReadingSense)
    {
        foreach (var text in textsCollection)
        {
            text.text = string.Empty;
        }
        if (occidentalReadingSense)
        {
            for (int i = 0; i < Math.Min(textsCollection.Length, textToAdd.Length); i++)
            {
                textsCollection[i].text = LOC.Get(textToAdd[i]);
            }
        }
        else
        {
            for (int i = textsCollection.Length -1, j = 0; j < textToAdd.Length && i>=0; i--, j++)
            {
                textsCollection[i].text = LOC.Get(textToAdd[j]);
            }
        }
    }

    void EnableAllTextInCollection(Text[] textCollection)
    {
        foreach (var text in textCollection)
        {
            text.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Hides that many slots from the front when the flag is true or from the back when it is
    /// false; zero or a negative count hides none.
    /// </summary>
    void DisableUnusedElementsInPanel(Text[] textsCollection, int numberElementsToDisable, bool occidentalReadingSense)
    {
        int index;
        if (occidentalReadingSense)
        {
            index = 0;
            while (numberElementsToDisable > 0)
            {
                var text = textsCollection[index];
                text.gameObject.SetActive(false);
                
                numberElementsToDisable--;
                index++;
            }
            return;
        }
        index = textsCollection.Length -1;
        while (numberElementsToDisable > 0)
        {
            var text = textsCollection[index];
            text.gameObject.SetActive(false);

            numberElementsToDisable--;
            index--;
        }
    }

    /// <summary>
    /// Returns the ids after the selection, farthest first, read straight from
    /// Controller.ActualMenu; PingPong_SubMenu reverses it to nearest first.
    /// </summary>
    string[] GetElementsAfterSelected()
    {
        List<string> elementsAfterSelected = new List<string>();
        for (int i = Controller.ActualMenu.Items.Count-1 ; i > Controller.ActualItemIndex; i--)
        {
            elementsAfterSelected.Add(Controller.ActualMenu.Items[i].Text);

        }
        return elementsAfterSelected.ToArray();
    }


    /// <summary>
    /// Returns the ids before the selection in menu order, so the nearest one is last.
    /// </summary>
    string[] GetElementsBeforeSelected()
    {
        List<string> elementsBeforeSelected = new List<string>();
        for (int i = 0; i < Controller.ActualItemIndex; i++)
        {
            elementsBeforeSelected.Add(Controller.ActualMenu.Items[i].Text);
        }
        return elementsBeforeSelected.ToArray();
    }

    void CircleBehaviour_Menu()
    {
        // Re-enables slots that the ping-pong layout may have hidden.
        EnableAllTextInCollection(textsAtLeft);
        EnableAllTextInCollection(textsAtRight);

        PaintSelectedItem();
        CircleBehaviour_MainMenu_PaintPanel(textsAtLeft, false);
        CircleBehaviour_MainMenu_PaintPanel(textsAtRight, true);
    }


    /// <summary>
    /// Fills slots from the last toward 0 at offsets 1, 2, and so on; with 6 items, item 0
    /// highlighted and 2 left slots, left slot 1 gets item 5 and slot 0 gets item 4.
    /// </summary>
    void CircleBehaviour_MainMenu_PaintPanel(Text[] panelCollection, bool sum)
    {
        var entryIndex = 0;
        var countIndex = panelCollection.Length - 1;
        int offset = 1;
        while (countIndex >= 0)
        {
            entryIndex = GetLoopIndex(menuLocalizationIds, (sum) ? Controller.ActualItemIndex + offset : Controller.ActualItemIndex - offset);
            panelCollection[countIndex].text = LOC.Get(menuLocalizationIds[entryIndex]);

            countIndex--;
            offset++;
        }
    }

    /// <summary>
    /// Wraps one lap only, which covers every call because the circular layout needs at least one
    /// more item than both panels hold, keeping each offset within one lap.
    /// </summary>
    int GetLoopIndex(string[] menuLocalizationIds, int v)
    {
        if (v < 0)
        {
            return menuLocalizationIds.Length - Mathf.Abs(v);
        }
        if (v >= menuLocalizationIds.Length)
        {
            return v - menuLocalizationIds.Length;
        }
        return v;
    }

    void PaintSelectedItem()
    {
        // Does nothing when no item is highlighted.
        if (Controller.ActualItemIndex >= 0) selectedText.text = LOC.Get(menuLocalizationIds[Controller.ActualItemIndex]);
    }

    #endregion
}
