using System;
using VelteNix.Menu.Model;

namespace VelteNix.Menu.Controller
{
    /// <summary>
    /// Walks a MenuNode tree: one selected item in the actual menu, submenus entered on select
    /// and left with Back. Nothing happens while Active is false.
    /// </summary>
    public class MenuController : IMenuController
    {
        public bool Active { get; set; }
        public IMenuNode ActualMenu { get; protected set; }
        public IMenuItem ActualItem { get; protected set; }
        public int ActualItemIndex
        {
            get { return ActualMenu == null || ActualItem == null ? -1 : ActualMenu.Items.IndexOf(ActualItem); }
        }

        public event EventHandler<MenuItemEventArgs> OnMenuItemChanged;
        public event EventHandler<MenuEventArgs> OnMenuChanged;
        public event EventHandler OnMenuSelect;
        public event EventHandler OnMenuBack;
        /// <summary>
        /// Raised after a menu switch has selected the new menu's first item, before OnMenuItemChanged.
        /// </summary>
        public event EventHandler<MenuItemEventArgs> OnFirstMenuItemSelected;

        public MenuController(IMenuNode mainMenu, bool autoSelectFirstItem = false)
        {
            ActualMenu = mainMenu;
            Active = true;
            // No event here: nobody listens yet.
            if (autoSelectFirstItem && mainMenu != null && mainMenu.Items.Count > 0)
                SetItem(mainMenu.Items[0]);
        }

        /// <summary>
        /// Returns true when the selection changed.
        /// </summary>
        protected virtual bool SetItem(IMenuItem Item)
        {
            bool changed = ActualItem != Item;
            ActualItem = Item;
            return changed;
        }

        public void NextItem()
        {
            MoveItem(1);
        }

        public void PrevItem()
        {
            MoveItem(-1);
        }

        /// <summary>
        /// Moves one item and wraps around the ends. A handler that sets Cancel puts the old item
        /// back.
        /// </summary>
        void MoveItem(int step)
        {
            if (!Active || ActualMenu == null || ActualMenu.Items.Count == 0)
                return;
            int count = ActualMenu.Items.Count;
            int index = ActualItemIndex < 0 ? (step > 0 ? 0 : count - 1) : (ActualItemIndex + step + count) % count;
            IMenuItem previous = ActualItem;
            SetItem(ActualMenu.Items[index]);
            var args = new MenuItemEventArgs { Previous = previous, Next = ActualItem };
            OnMenuItemChanged?.Invoke(this, args);
            if (args.Cancel)
                SetItem(previous);
        }

        public void Select()
        {
            if (!Active || ActualItem == null)
                return;
            IMenuItem item = ActualItem;
            OnMenuSelect?.Invoke(this, EventArgs.Empty);
            if (item.SubMenu != null)
                ChangeMenu(item.SubMenu);
            if (item.SelectedAction != null)
                item.SelectedAction();
            if (item.GoBackAfterSelect)
                Back();
        }

        public void Back()
        {
            if (!Active || ActualMenu == null || ActualMenu.Parent == null)
                return;
            OnMenuBack?.Invoke(this, EventArgs.Empty);
            ChangeMenu(ActualMenu.Parent);
        }

        void ChangeMenu(IMenuNode next)
        {
            var menuArgs = new MenuEventArgs { Previous = ActualMenu, Next = next };
            OnMenuChanged?.Invoke(this, menuArgs);
            if (menuArgs.Cancel)
                return;
            IMenuItem previous = ActualItem;
            ActualMenu = next;
            SetItem(next.Items.Count > 0 ? next.Items[0] : null);
            var itemArgs = new MenuItemEventArgs { Previous = previous, Next = ActualItem };
            OnFirstMenuItemSelected?.Invoke(this, itemArgs);
            OnMenuItemChanged?.Invoke(this, itemArgs);
        }
    }
}
