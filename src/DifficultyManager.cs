/*
 * A singleton that maps the difficulty setting in the shared data to one of five Difficulty values
 * set in the Inspector.
 */
using UnityEngine;

public class DifficultyManager : MonoBehaviour
{
	private static DifficultyManager _instance;

	[SerializeField] Difficulty veryEasy;
	[SerializeField] Difficulty easy;
	[SerializeField] Difficulty medium;
	[SerializeField] Difficulty hard;
	[SerializeField] Difficulty veryHard;

    public static DifficultyManager Instance
    {
        get {
            return _instance;
        }
    }

    private void Awake()
    {
        // A later instance destroys its whole GameObject. Unlike CanvasInstance, this one isn't
        // kept across scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Reads the shared setting on every call, so a changed setting takes effect on the next call.
    /// </summary>
    public Difficulty GetDifficulty(){
		switch (SharedDataHandler.Instance.Data.dificulty)
		{
			case Dificulty.VERYEASY:
				return veryEasy;
			case Dificulty.EASY:
				return easy;
			case Dificulty.MEDIUM:
				return medium;
			case Dificulty.HARD:
				return hard;
			case Dificulty.VERYHARD:
				return veryHard;
		}
        // Any value outside the five cases falls back to medium.
        return medium;
    }
}
