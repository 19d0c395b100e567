/*
 * Builds the match stadium when its scene wakes: it reads the stadium id left on the persistent
 * NetworkManager, copies overs and wickets from the selected game when an id exists, and
 * instantiates the matching prefab.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    public GameObject[] _stadiumPrefabs;

    private void Awake()
    {
        string stadiumId = GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>()._stadiumId;
        GameObject stadiumPrefab = null;
        GameManager gameController = GameObject.FindWithTag("GameController").GetComponent<GameManager>();

        // A null or empty id means no match type was chosen, so the selected game's settings are
        // not read.
        if (!string.IsNullOrEmpty(stadiumId))
        {
            //For match types
            gameController._totalOvers = SessionManager._selectedGame._totalOvers;
            gameController._totalWickets = SessionManager._selectedGame._totalWickets;
        }

        switch (stadiumId)
        {
            case "1":
                stadiumPrefab = _stadiumPrefabs[0];
                break;
            case "2":
                stadiumPrefab = _stadiumPrefabs[1];
                break;
            case "3":
                stadiumPrefab = _stadiumPrefabs[2];
                break;
            case "4":
                stadiumPrefab = _stadiumPrefabs[3];
                break;
            case "5":
                stadiumPrefab = _stadiumPrefabs[4];
                break;
            case "6":
                stadiumPrefab = _stadiumPrefabs[5];
                break;
            // Id 7 reuses the first prefab.
            case "7":
                stadiumPrefab = _stadiumPrefabs[0];
                break;
            // Any other id, null and empty included, becomes a practice game on the fourth prefab
            // with 25 overs and 100 wickets.
            default:
                stadiumPrefab = _stadiumPrefabs[3];
                gameController._isPractice = true;
                gameController._totalOvers = 25;
                gameController._totalWickets = 100;
                break;
        }

        Instantiate(stadiumPrefab);
    }
}
