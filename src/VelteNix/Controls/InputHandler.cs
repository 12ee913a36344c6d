/*
 * Relays input phases to subscribers through three events. Enter and press share one time gate:
 * each fires only when more than cooldown milliseconds have passed since offSet, and firing resets
 * offSet. Exit is never gated, and nothing fires or resets without subscribers.
 */
using System;
using VelteNix.Controls.Model;
using UnityEngine.EventSystems;
using UnityEngine;

namespace VelteNix.Controls
{
    public class InputHandler
    {
        /// <summary>
        /// Milliseconds. The parameterless constructor passes zero, so any gap above zero passes.
        /// </summary>
        private int cooldown;

        public DateTime offSet;

        public event EventHandler<InputEventArgs> OnInputEnter;
        public event EventHandler<InputEventArgs> OnInputPressed;
        public event EventHandler<InputEventArgs> OnInputExit;

        public InputHandler()
            : this(0)
        {

        }

        public InputHandler(int cooldown_)
        {
            cooldown = cooldown_;
            // Starting the clock at construction drops early input. With cooldown 200, a press 150
            // ms after creation is ignored.
            offSet = DateTime.Now; 
        }
        public void InputEnter(InputPhase iPPhase)
        {
            if (OnInputEnter != null)
            {
                // The comparison is strict, and enter and press share offSet. With cooldown 200,
                // an enter at 0 ms blocks a press at 100 ms and also one at exactly 200 ms.
                if (DateTime.Now.Subtract(offSet).TotalMilliseconds > cooldown)
                {
                    offSet = DateTime.Now;
                    this.OnInputEnter(this, new InputEventArgs(iPPhase));
                }
            }
        }
        public void InputPressed(InputPhase iPPhase)
        {
            if (OnInputPressed != null)
            {
                if (DateTime.Now.Subtract(offSet).TotalMilliseconds > cooldown)
                {
                    offSet = DateTime.Now;
                    this.OnInputPressed(this, new InputEventArgs(iPPhase));
                }
            }
        }
        public void InputExit(InputPhase iPPhase)
        {
            if (OnInputExit != null)
            {
                // Exit skips the cooldown, so a release always reaches its subscribers.
                this.OnInputExit(this, new InputEventArgs(iPPhase));
            }
        }
    }
}
