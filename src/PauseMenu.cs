/*
 * Pause menu that builds three localized items whose actions call GameManager, runs them through a
 * VelteNix input menu controller, and shows the selected item with the items before and after it
 * in a wrapping vertical carousel. Start builds the model, and InitMenu then creates the
 * controller, wires its events and paints the texts. OnDisable unwires and disposes the
 * controller, and OnEnable later rewires it or builds a new one. Each item change repaints, plays
 * a select sound and sends the item's text to Accesibility, and select and back play their
 * feedback sounds.
 */
using VelteNix;
using VelteNix.Menu.Controller;
using VelteNix.Menu.Model;
using VelteNix.Menu.View;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MenuView
{
    [Header("New UI")]
    public TMP_Text selectedText;
    public TMP_Text textAtTop;
    public TMP_Text textAtBottom;

    private string[] menuLocalizationIds;
    private int currentElementIndex;

    private MenuNode mainmenu;

    void Start()
    {
        CreateMenuModel();
        InitMenu();

        // Calls the change handler by hand with the current item, so the first item is painted,
        // sounded and announced before any input.
        Controller_OnItemChanged(null, new VelteNix.Menu.Controller.MenuItemEventArgs { Next = Controller.ActualItem });

        // Forced to the front without clearing, so it is spoken before the item.
        Accesibility.AddText("ui_paused", true);
    }

    void OnEnable()
    {
        // An existing controller is rewired; otherwise a new one is built, which also wires the
        // events. On the first opening Start builds it, once the menu model exists.
        if (Controller != null)
        {
            WireEvents();
        }
        else if (mainmenu != null)
        {
            InitMenu();
        }
    }

    void OnDisable()
    {
        UnWireEvents();
        ControllerDisposer();
    }

    /// <summary>
    /// Needs Controller to be set; OnDisable calls this before the controller is disposed and
    /// nulled.
    /// </summary>
    void UnWireEvents()
    {
        Controller.OnMenuItemChanged -= Controller_OnItemChanged;
        Controller.OnMenuSelect -= Controller_OnMenuSelect;
        Controller.OnMenuBack -= Controller_OnMenuBack;
    }

    private void WireEvents()
    {
        Controller.OnMenuItemChanged += Controller_OnItemChanged;
        Controller.OnMenuSelect += Controller_OnMenuSelect;
        Controller.OnMenuBack += Controller_OnMenuBack;
    }

    void CreateMenuModel()
    {
        mainmenu = new MenuNode { Name = "Pause Menu" };

        // The order of these AddItem calls sets the indices 0, 1 and 2 that the carousel wraps
        // over.
        mainmenu.AddItem("ui_menupause_returnGame", null, () =>
        {
            GameManager.Instance.Pause();
        });

        mainmenu.AddItem("ui_menupause_returnMenu", null, () =>
        {
            GameManager.Instance.GoToMenu();
        });

        mainmenu.AddItem("ui_menupause_restartGame", null, () =>
        {
            GameManager.Instance.RestartCurrentLevel();
        });
    }

    /// <summary>
    /// Disposes any existing controller, then builds one on the current input of the first
    /// InputManagerBehaviour found in the scene, with mainmenu as its root. InitUI must run before
    /// PaintUI, because painting reads the ids that InitUI caches.
    /// </summary>
    protected override void InitMenu()
    {
        if (Controller != null)
        {
            ControllerDisposer();
        }

        Controller = new BaseInputMenuController(UnityEngine.Object.FindObjectOfType<VelteNix.Controls.InputManagerBehaviour>().CurrentInput, mainmenu, true);
        WireEvents();

        InitUI();
        PaintUI();
    }

    /// <summary>
    /// A second call does nothing, because Controller is already null by then.
    /// </summary>
    public void ControllerDisposer()
    {
        if (Controller != null)
        {
            ((BaseInputMenuController)Controller).Dispose();
            Controller = null;
        }
    }

    public void Restart()
    {
        InitMenu();
    }

    void Controller_OnItemChanged(object sender, VelteNix.Menu.Controller.MenuItemEventArgs e)
    {
        PaintUI();
        SFX.EmitAudioOnPosition(Camera.main.transform.position, SFX.UI_Select, 0.8f);
        Accesibility.AddText(e.Next.Text, true, true);
    }

    /// <summary>
    /// An item with neither an action nor a submenu plays the failure sound; every other item plays
    /// the accept sound.
    /// </summary>
    private void Controller_OnMenuSelect(object sender, EventArgs e)
    {
        if (Controller.ActualItem.SelectedAction == null && Controller.ActualItem.SubMenu == null)
        {
            SFX.PlayUI(SFX.UI_KO);
        }
        else
        {
            SFX.PlayUI(SFX.UI_Accept);
        }
    }

    void Controller_OnMenuBack(object sender, EventArgs e)
    {
        SFX.PlayUI(SFX.UI_Back);
    }

    /// <summary>
    /// Stops with an exception if any text reference is missing, then caches the current menu's
    /// item ids in order for the painters.
    /// </summary>
    private void InitUI()
    {
        if (selectedText == null)
        {
            throw new Exception("Missing selected Text object reference");
        }

        if (textAtTop == null)
        {
            throw new Exception("Missing Left Text object collection reference");
        }

        if (textAtBottom == null)
        {
            throw new Exception("Missing Right Text object collection reference");
        }

        menuLocalizationIds = Controller.ActualMenu.Items.Select(i => i.Text).ToArray();
        currentElementIndex = -1;
    }

    private void PaintUI()
    {
        CircleVerticalBehaviour();
    }

    void CircleVerticalBehaviour()
    {
        PaintSelectedItem();
        PaintPanel(textAtTop, GetTopIndex());
        PaintPanel(textAtBottom, GetNextIndex());
    }

    /// <summary>
    /// Wraps past the last item back to 0; with three items, index 2 gives 0.
    /// </summary>
    private int GetNextIndex()
    {
        int next = Controller.ActualItemIndex + 1;

        if (next >= menuLocalizationIds.Length)
        {
            next = 0;
        }

        return next;
    }

    /// <summary>
    /// Wraps below 0 to the last item; with three items, index 0 gives 2.
    /// </summary>
    private int GetTopIndex()
    {
        int prev = Controller.ActualItemIndex - 1;

        if (prev < 0)
        {
            prev = menuLocalizationIds.Length - 1;
        }

        return prev;
    }

    private void PaintPanel(TMP_Text panel, int index)
    {
        panel.text = LOC.Get(menuLocalizationIds[index]);
    }

    private void PaintSelectedItem()
    {
        // A negative index means no item is selected, and the selected text is left as it was.
        if (Controller.ActualItemIndex >= 0)
        {
            selectedText.text = LOC.Get(menuLocalizationIds[Controller.ActualItemIndex]);
        }
    }
}
