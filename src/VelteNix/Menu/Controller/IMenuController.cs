using System;
using VelteNix.Menu.Model;

namespace VelteNix.Menu.Controller
{
    public interface IMenuController
    {
        bool Active { get; set; }
        IMenuNode ActualMenu { get; }
        IMenuItem ActualItem { get; }
        int ActualItemIndex { get; }

        event EventHandler<MenuItemEventArgs> OnMenuItemChanged;
        event EventHandler<MenuEventArgs> OnMenuChanged;
        event EventHandler OnMenuSelect;
        event EventHandler OnMenuBack;

        void Select();
        void NextItem();
    }
}
