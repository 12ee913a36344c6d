/*
 * Keeps one canvas across scene loads: the first instance persists, and any later instance
 * destroys its GameObject.
 */
using UnityEngine;

public class CanvasInstance : MonoBehaviour
{
	public static CanvasInstance Instance;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
