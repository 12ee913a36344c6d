/*
 * Carries the InputPhase an input event refers to; the parameterless constructor leaves it at the
 * enum default.
 */
using System;

namespace VelteNix.Controls.Model
{
    public class InputEventArgs : EventArgs
    {
        public InputPhase IPPhase;

        public InputEventArgs()
        {
        }
        public InputEventArgs(InputPhase iPPhase)
        {
            IPPhase = iPPhase;
        }
    }
}
