/*
 * Menu item that also carries audio clips through IAGMenuContent.
 */
using UnityEngine;


namespace VelteNix.Menu.Model
{
    public class AGMenuItem : MenuItem,
        IAGMenuContent
    {
        public AudioClip[] AudioClips { get; set; }
    }
}
