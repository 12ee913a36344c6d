/*
 * Drives a MenuController from an InputHandler by subscribing to the handler's exit events on
 * construction and turning each released phase into a navigation call. Interact selects, Up and
 * Left go to the previous item, Down and Right go to the next, and Cancel_Menu goes back. Any
 * other phase, such as TriggerMenu, is ignored.
 */
using VelteNix.Controls;
using VelteNix.Controls.Model;
using VelteNix.Menu.Model;
using System;

namespace VelteNix.Menu.Controller
{
    public class BaseInputMenuController :
        MenuController,
        IDisposable
    {
        public InputHandler Input
        {
            get;
            protected set;
        }

        /// <summary>
        /// A null currentInput throws on the subscription line, after the base constructor has
        /// already run.
        /// </summary>
        public BaseInputMenuController(InputHandler currentInput, IMenuNode mainMenu, bool autoSelectFirstItem = false) : base(mainMenu, autoSelectFirstItem)
        {
            Input = currentInput;
            Input.OnInputExit += Input_OnInputExit;
        }


        #region Subscribe

        protected void Input_OnInputExit(object sender, InputEventArgs e)
        {

            switch (e.IPPhase)
            {
                case InputPhase.Interact:
                    Select();
                    break;
                case InputPhase.Up:
                    PrevItem();
                    break;
                case InputPhase.Down:
                    NextItem();
                    break;
                case InputPhase.Left:
                    PrevItem();
                    break;
                case InputPhase.Right:
                    NextItem();
                    break;
                case InputPhase.Cancel_Menu:
                    Back();
                    break;

                default:
                    break;
            }
        }
        public void Dispose()
        {
            // Input is cleared after unsubscribing, so a second Dispose does nothing.
            if(Input!=null)
            {
                Input.OnInputExit -=  Input_OnInputExit;
                Input = null;
            }
        }
        #endregion
    }
}
