using UnityEngine;

namespace VelteNix.Menu.Model
{
    /// <summary>
    /// Menu content that carries its own audio clips.
    /// </summary>
    public interface IAGMenuContent
    {
        AudioClip[] AudioClips { get; set; }
    }
}
