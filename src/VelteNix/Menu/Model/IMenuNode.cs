/*
 * Contract for a menu tree node with display text, a parent link and a list of child items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelteNix.Menu.Model
{
    public interface IMenuNode
    {
        string Name { get; set; }

        string Text { get; set; }

        IMenuNode Parent { get; set; }

        List<IMenuItem> Items { get; }

        void AddItem(IMenuItem Item);
    }
}
