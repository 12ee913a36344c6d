/*
 * Sets up the ending scene. It places the selected ship, or the default prefab, under
 * "ShipWrapper", enlarges it and plays its engine particles. It then shows the completed league
 * name. Pressing Space resets the shared data and returns to the main menu.
 */
using UnityEngine;
using TMPro;

public class EndingShip : MonoBehaviour
{
	public GameObject defaultPrefab;
	public LeagueData defaultLeague;

	protected SharedDataHandler SDH
	{
		get { return SharedDataHandler.Instance; }
	}
	protected LevelChanger LVLC
	{
		get { return LevelChanger.Instance; }
	}

	// Start is called before the first frame update
	void Start()
	{

		GameObject shipToInstantiate;

		if (SDH.Data.selectedSpaceship)
		{
			shipToInstantiate = SDH.Data.selectedSpaceship.spaceshipPrefab;
		}
		else
		{
			shipToInstantiate = defaultPrefab;
		}

		LeagueData league;
		if (SDH.Data.league)
		{
			league = SDH.Data.league;
		}
		else
		{
			league = defaultLeague;
		}

		GameObject tempShip = Instantiate(shipToInstantiate, new Vector3(0, 0, 0), Quaternion.identity);
		GameObject shipWrapper = GameObject.Find("ShipWrapper");
		tempShip.transform.parent = shipWrapper.transform;
		// Local position is set after parenting, so the ship sits at the wrapper's origin.
		tempShip.transform.localPosition = new Vector3(0, 0, 0);
		tempShip.transform.rotation = Quaternion.Euler(-100, 0, 0);
		tempShip.transform.localScale = new Vector3(2700f, 2700f, 2700f);

		// Needs a child named "Engine Particles" whose direct children each carry a
		// ParticleSystem. Otherwise Find or GetComponent returns null and this line throws.
		foreach (Transform child in tempShip.transform.Find("Engine Particles").gameObject.transform)
		{
			child.localScale = new Vector3(40, 40, 40);
			child.gameObject.GetComponent<ParticleSystem>().Play();
		}

		// The league name is appended directly, so any space must be part of the localized text.
		GameObject.Find("LeagueText").GetComponent<TextMeshProUGUI>().text = Localization.Instance.Get("you_completed_the") + league.displayName;
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			// NewGame runs before the scene change, so the main menu loads with the reset data.
			SDH.NewGame();
			LVLC.LoadScene("MainMenu");
		}
	}
}
