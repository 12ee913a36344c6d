/*
 * Menu level that owns an ordered item list and links each item's submenu back to itself as
 * Parent, building the tree a controller walks. AddItem rejects null. The string overload wraps
 * its arguments in a plain MenuItem and goes through the same virtual method, so subclass
 * overrides apply to it as well.
 */
using System;
using System.Collections.Generic;
namespace VelteNix.Menu.Model
{
    public class MenuNode : IMenuNode
    {
        #region IMenuContent Members

        public string Name { get; set; }

        public string Text { get; set; }

        #endregion
        #region IMenuNode

        public IMenuNode Parent { get; set; }
        public List<IMenuItem> Items { get; protected set; }

        #endregion
        #region Constructors

        public MenuNode()
        {
            Items = new List<IMenuItem>();
        }

        #endregion
        #region Methods

        public virtual void AddItem(IMenuItem Item)
        {
            if (Item == null)
                throw new Exception(
                    "Impossible to add a NULL Item to Menu Items List");
            // Overwrites any Parent the submenu already had, so a node attached under two items
            // points at the last one.
            if (Item.SubMenu != null)
            {
                Item.SubMenu.Parent = this;
            }
            Items.Add(Item);
        }
        public virtual void AddItem(string text,
            IMenuNode subMenu = null,
            Action selectedAction = null,
            bool GoBackAfterSelect = false)
        {
            AddItem(new MenuItem
            {
                Text = text,
                SubMenu = subMenu,
                SelectedAction = selectedAction,
                GoBackAfterSelect = GoBackAfterSelect
            });
        }

        #endregion
    }
}
