using VelteNix.Menu.Model;
using System;

namespace VelteNix.Menu.Controller
{
    /// <summary>
    /// Se usa el objeto NULL como argument para indicar el not-item (Padre nulo o no hay mas hijos)
    /// </summary>
    public class MenuItemEventArgs : EventArgs
    {
        /// <summary>
        /// Item pair for a selection change. Either side may be null, meaning no item.
        /// </summary>
        public IMenuItem Previous { get; set; }
        public IMenuItem Next { get; set; }

        /// <summary>
        /// Si alguien lo asigna a true, se cancelará el evento
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Every new args object starts uncancelled. Reusing one across raises would carry an
        /// earlier Cancel over.
        /// </summary>
        public MenuItemEventArgs()
        {
            Cancel = false;
        }
    }
}
