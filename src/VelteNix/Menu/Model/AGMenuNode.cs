/*
 * Menu node with its own audio clips that accepts only AGMenuItem children; any other item, null
 * included, makes AddItem throw before the base checks run.
 */
using System;
using UnityEngine;

namespace VelteNix.Menu.Model
{
    public class AGMenuNode : MenuNode,
        IAGMenuContent
    {
        public AudioClip[] AudioClips { get; set; }

        public override void AddItem(IMenuItem Item)
        {
            if (!(Item is AGMenuItem))
                throw new Exception(
                    "Tried to add to a AudioGameMenuNode a not valid menu item");
            base.AddItem(Item);
        }

    }
}
