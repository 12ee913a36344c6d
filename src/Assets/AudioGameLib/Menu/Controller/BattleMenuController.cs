/*
 * Menu controller that hands its input handler and root node to the base class with false as the
 * third argument, and leaves item selection to the base. Both speech-complete handlers detach the
 * RTVoice completion handler, and the RTVoice one also clears RTVoicePlaying.
 */
using VelteNix;
using UnityEngine;
using VelteNix.Menu.Model;
using VelteNix.Menu.Controller;
using VelteNix.Controls;

namespace Assets.AudioGameLib.Menu.Controller
{
    class BattleMenuController : BaseInputMenuController
    {
        public bool RTVoicePlaying;

        public BattleMenuController(InputHandler currentInput, IMenuNode mainMenu)
            : base(currentInput, mainMenu, false)
        {
            
        }

        protected override bool SetItem(IMenuItem Item)
        {
            return base.SetItem(Item);
        }

        private void FMOD_OnSpeakComplete()
        {
            unwireEvents();
        }

        private void RTVoice_OnSpeakComplete(Crosstales.RTVoice.Model.Wrapper wrapper)
        {
            RTVoicePlaying = false;
            unwireEvents();
        }

        /// <summary>
        /// Removing a handler that is not attached leaves the event unchanged, so calling this more
        /// than once does no harm.
        /// </summary>
        private void unwireEvents()
        {
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= RTVoice_OnSpeakComplete; 
        }
    }
}
