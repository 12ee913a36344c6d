/*
 * Spaceship selection screen built on MenuSystem, with one item per SpaceshipData named by its
 * spaceshipName plus a go-back item that loads the main menu. Moving between items spawns that
 * ship's prefab under spaceshipSpawn, fills three stat bars and their texts, and announces the
 * name, adding the stats when voice-over or blind mode is on. Choosing a ship stores it in the
 * shared data, turns the controller off, announces the choice and loads Gameplay 6.5 seconds
 * later. Ships are found by matching the item text against ship names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelteNix.Menu.Controller;
using VelteNix.Menu.Model;
using VelteNix.Menu.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpaceshipSelectionMenu : MenuSystem
{
    public SpaceshipData[] spaceshipData;
    public GameObject spaceshipSpawn;

    [Header("Stats")]
    public GameObject MaxSpeed;
    public GameObject Acceleration;
    public GameObject MovementSpeed;

    private MenuNode mainmenu;

    void Start()
    {
        MainMenu();
        InitMenu();
        SFX.PlayMusic(SFX.Music_Menu, 0.8f);
        AccesibilityManager.Instance.ClearAll();
        Invoke("Instructions", 0.2f);
        // Paints, previews and announces the first item before any input arrives.
        Controller_OnItemChanged(null, new VelteNix.Menu.Controller.MenuItemEventArgs { Next = Controller.ActualItem });
        Controller.Active = true;
    }

    void Instructions()
    {
        Accesibility.AddText("menu_choose_spaceship", true);
    }

    /// <summary>
    /// Disposes any earlier controller, then builds a new one on the shared input instance. Only
    /// the change, first-item and select events are wired.
    /// </summary>
    protected override void InitMenu()
    {
        if (Controller != null)
        {
            ControllerDisposer();
        }

        Controller = new BaseInputMenuController(VelteNix.Controls.InputManagerBehaviour.Instance.CurrentInput, mainmenu, true);
        Controller.OnMenuItemChanged += Controller_OnItemChanged;
        ((VelteNix.Menu.Controller.MenuController)Controller).OnFirstMenuItemSelected += MenuSystem_OnFirstMenuItemSelected;
        Controller.OnMenuSelect += Controller_OnMenuSelect;
        Controller.Active = true;

        InitUI();
        PaintUI();
    }

    /// <summary>
    /// Calls the base class ReInitGFXLogic, then repaints.
    /// </summary>
    void MenuSystem_OnFirstMenuItemSelected(object sender, VelteNix.Menu.Controller.MenuItemEventArgs e)
    {
        ReInitGFXLogic();
        PaintUI();
    }

    private void Controller_OnMenuSelect(object sender, EventArgs e)
    {
        if (Controller.ActualItem.SelectedAction == null && Controller.ActualItem.SubMenu == null)
        {
            SFX.PlayUI(SFX.UI_KO);
        }
        else
        {
            SFX.PlayUI(SFX.UI_Select);
        }
    }

    public override void MainMenu()
    {
        mainmenu = new MenuNode { Name = "Main Menu" };

        foreach (SpaceshipData ship in spaceshipData)
        {
            // Since C# 5 the foreach variable is fresh on each pass, so each lambda selects its
            // own ship.
            mainmenu.AddItem(ship.spaceshipName, null, () =>
            {
                SelectSpaceship(ship);
            });
        }

        mainmenu.AddItem("menu_go_back", null, () =>
        {
            LevelChanger.Instance.LoadScene("MainMenu");
        });
    }

    /// <summary>
    /// Turns the controller off for the 6.5 s wait, after which Invoke finds StartGame by name.
    /// </summary>
    void SelectSpaceship(SpaceshipData spaceship)
    {
        SFX.EmitAudioOnPosition(Camera.main.transform.position, SFX.UI_Accept, 1);
        SFX.EmitAudioOnPosition(Camera.main.transform.position, SFX.GP_PowerUp, 0.4f);

        print("SelectSpaceship");
        Controller.Active = false;
        SDH.Data.selectedSpaceship = spaceship;
        Accesibility.AddText("menu_haschosen_spaceship_prefix", true, true);
        Accesibility.AddText(spaceship.spaceshipName);
        Invoke("StartGame", 6.5f);
    }

    void StartGame()
    {
        LVLC.LoadScene("Gameplay");
    }

    /// <summary>
    /// PaintSpaceship runs before the coroutine starts, so the stat texts that SpeakText reads
    /// already show the new ship.
    /// </summary>
    protected override void Controller_OnItemChanged(object sender, VelteNix.Menu.Controller.MenuItemEventArgs e)
    {
        Accesibility.AddText(e.Next.Text);
        PaintUI();
        PaintSpaceship(e.Next.Text);
        SFX.EmitAudioOnPosition(Camera.main.transform.position, SFX.UI_Select, 0.8f);

        StartCoroutine("SpeakText", e.Next.Text);
    }

    /// <summary>
    /// Runs 0.1 s after the item change. For the go-back item no ship name matches, so only the
    /// item text is spoken.
    /// </summary>
    IEnumerator SpeakText(string text)
    {
        yield return new WaitForSeconds(0.1f);
        Accesibility.AddText(text, true, true);

        if (SDH.Data.VoiceOver || SDH.Data.BlindMode)
        {
            foreach(SpaceshipData ship in spaceshipData)
            {
                if(ship.spaceshipName == text)
                {
                    Accesibility.AddText("stats_maxsp");
                    Accesibility.AddText(GetText(MaxSpeed).text);
                    Accesibility.AddText("stats_accel");
                    Accesibility.AddText(GetText(Acceleration).text);
                    Accesibility.AddText("stats_movs");
                    Accesibility.AddText(GetText(MovementSpeed).text);
                }
            }
        }
    }

    private void PaintSpaceship(string shipName)
    {
        // Null when the name is not a ship's, as with the go-back item; the old preview is still
        // cleared.
        SpaceshipData spaceship = spaceshipData.FirstOrDefault(s => s.spaceshipName == shipName);

        // Destroy takes effect at the end of the frame, so the loop over children is not
        // disturbed.
        if(spaceshipSpawn.transform.childCount > 0)
        {
            foreach (Transform child in spaceshipSpawn.transform)
            {
                Destroy(child.gameObject);
            }
        }

        if (spaceship != null)
        {
            Instantiate(spaceship.spaceshipPrefab, spaceshipSpawn.transform);
            UpdateStats(spaceship);
        }
    }

    /// <summary>
    /// Each stat is divided by a fixed maximum: 10 for max speed and 2 for the other two.
    /// </summary>
    private void UpdateStats(SpaceshipData selected)
    {
        PaintStat(MaxSpeed, selected.maxSpeed, 10);
        PaintStat(Acceleration, selected.acceleration, 2);
        PaintStat(MovementSpeed, selected.movementSpeed, 2);
    }

    private void PaintStat(GameObject stat, float statCurrentValue, float statMaxValue)
    {
        Image bar = GetBar(stat);
        // The ratio is clamped to 0..1. A movementSpeed of 4 over 2 gives 2, which clamps to 1 and
        // shows 100%; a maxSpeed of 5 over 10 shows 50%.
        bar.fillAmount = Mathf.Clamp(statCurrentValue / statMaxValue, 0.0f, 1.0f);
        GetText(stat).text = $"{ bar.fillAmount * 100}%";
    }

    /// <summary>
    /// Expects the first child of the stat object to hold the value text.
    /// </summary>
    TMP_Text GetText(GameObject stat)
    {
        return stat.transform.GetChild(0).gameObject.GetComponent<TMP_Text>();
    }

    /// <summary>
    /// The bar image is the first child of the stat object's last child.
    /// </summary>
    Image GetBar(GameObject stat)
    {
        return stat.transform.GetChild(stat.transform.childCount -1).GetChild(0).gameObject.GetComponent<Image>();
    }
}
