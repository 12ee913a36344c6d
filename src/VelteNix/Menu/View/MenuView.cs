/*
 * Base MonoBehaviour for a menu screen bound to an IMenuController. Each frame it initializes once
 * a Controller is set, then turns Tab and Return releases into NextItem and Select. Activating the
 * view also subscribes its change handlers, which subclasses override to react to menu and item
 * changes. The short properties give subclasses access to shared manager singletons.
 */
using UnityEngine;
using VelteNix.Menu.Controller;

namespace VelteNix.Menu.View
{
    public class MenuView : MonoBehaviour
    {
        protected IMenuController Controller { get; set; }
        /// <summary>
        /// Each set to true adds another subscription, so true must alternate with false or the
        /// handlers run more than once per event; reading or writing with no Controller throws.
        /// </summary>
        public bool Active
        {
            get => Controller.Active;
            set
            {
                Controller.Active = value;
                if (value)
                {
                    Controller.OnMenuChanged += CurrentMenu_OnMenuChange;
                    Controller.OnMenuItemChanged += CurrentMenu_OnItemChange;
                }
                else
                {
                    Controller.OnMenuChanged -= CurrentMenu_OnMenuChange;
                    Controller.OnMenuItemChanged -= CurrentMenu_OnItemChange;
                }
            }
        }
        public bool Initialized { get; protected set; }

        /// <summary>
        /// Each access reads the manager's static Instance again rather than caching it.
        /// </summary>
        protected SFXManager SFX { get => SFXManager.Instance; }
        protected AccesibilityManager ACM { get => AccesibilityManager.Instance; }
        protected SharedDataHandler SDH { get => SharedDataHandler.Instance; }
        protected LevelChanger LVLC { get => LevelChanger.Instance; }
        protected SubtitleManager SUBM { get => SubtitleManager.Instance; }
        protected SpeakManager SPKM { get => SpeakManager.Instance; }
        protected GameManager GM { get => GameManager.Instance; }
        protected Localization LOC { get => Localization.Instance; }

        protected virtual void Update()
        {
            // Retried every frame while Controller is still null.
            if (!Initialized)
                Init();
            if (Initialized)
            {
                if (Input.GetKeyUp(KeyCode.Tab))
                {
                    Controller.NextItem();
                }
                if (Input.GetKeyUp(KeyCode.Return))
                {
                    Controller.Select();
                }
            }
        }

        protected void Init()
        {
            if (Controller != null)
            {
                Initialized = true;
                Active = true;
            }
        }

        protected virtual void InitMenu()
        {

        }
        protected virtual void CurrentMenu_OnItemChange(object sender, MenuItemEventArgs e)
        {
            if (sender == null)
            {
                Debug.LogWarning("sender: null");
            }
        }
        protected virtual void CurrentMenu_OnMenuChange(object sender, MenuEventArgs e)
        {
        }


        protected virtual void DrawUI()
        {

        }

    }
}
