/*
 * Finds a Photon room for the selected game, filtered by its "id" property, creating one after
 * repeated failures. Both entry points load the Waiting scene, reset the trial count to 1, set the
 * capacity to 2 or 4 and call JoinRandom; each failed join lands in OnPhotonRandomJoinFailed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;

public class MatchMaking : MonoBehaviour
{
    int _joinLobbyTrial = 0;
    public int _numberOfTry = 2;
    public int levelGroup;

    [SerializeField]
    private byte _maxPlayers = 2;

    public void StartMatchmaking()
    {
        Debug.Log("Matchmaking started");
        _joinLobbyTrial = 1;
        SceneManager.LoadScene("Waiting");
        _maxPlayers = 2;
        JoinRandom();
    }

    private void OnPhotonRandomJoinFailed()
    {
        // With _numberOfTry 2, failures on trials 1 and 2 retry after three seconds and the third
        // failure creates a room, so three joins are attempted in all.
        if (_joinLobbyTrial <= _numberOfTry)
        {
            Debug.Log("Trying to join again");
            _joinLobbyTrial++;
            Invoke("JoinRandom", 3.0f);
        }
        else
        {
            Debug.Log("Join failed. Creating room....");
            RoomOptions roomOptions = new RoomOptions()
            {
                IsVisible = true,
                MaxPlayers = _maxPlayers,
                CustomRoomProperties = new Hashtable()
                {
                    {"scene", SessionManager._selectedGame.StadiumName},
                    {"entryFees", SessionManager._selectedGame.EntryFees},
                    {"id", SessionManager._selectedGame.Id}
                }
            };
            // Listing "id" for the lobby lets the "id" filter in JoinRandom match this room.
            roomOptions.CustomRoomPropertiesForLobby = new string[1] { "id" };
            PhotonNetwork.CreateRoom(string.Empty, roomOptions, TypedLobby.Default);
        }
    }

    private void JoinRandom()
    {
        Hashtable roomProps = new Hashtable()
        {
            {"id", SessionManager._selectedGame.Id},
        };
        PhotonNetwork.JoinRandomRoom(roomProps, _maxPlayers);
    }

    public void StartFourPlayerMatchmaking()
    {
        Debug.Log("Matchmaking Four Player started");
        _joinLobbyTrial = 1;
        SceneManager.LoadScene("Waiting");
        _maxPlayers = 4;
        JoinRandom();
    }
}
