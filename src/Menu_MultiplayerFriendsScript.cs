/*
 * Fills the multiplayer friends screen with one button per friend returned by the friends service
 * for the current game, or switches to the no-friends view when the list is empty. The social
 * manager is initialised first, then the friend list is fetched, and the panels are only toggled
 * and the button grid built inside the fetch callback. The two public methods are button handlers:
 * one opens the friends overlay page and one returns to the online multiplayer scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using FrameworkOverlay;
using CoreFramework;

public class Menu_MultiplayerFriendsScript : MonoBehaviour {

    public GameObject friendButtonPrefab;

    List<Menu_MultiplayerFriendsButton> friendButtons;

    private FriendsService m_friendsService;


    // Use this for initialization  
    void Start () {
        socialManager.Instance.Init();

        m_friendsService = GlobalDirector.Service<FriendsService>();
        m_friendsService.RetrieveFriendsProfileForCurrentGame((List<ProfileData> friends) => {
            
            if (friends.Count == 0){
                //No Friends
                transform.Find("FriendsPanel").transform.Find("FriendsPlaying").gameObject.SetActive(false);
            } else {
                //Show Friends
                transform.Find("FriendsPanel").transform.Find("NoFriendButton").gameObject.SetActive(false);
                friendButtons = new List<Menu_MultiplayerFriendsButton>();

                int gridIndex = 0;
                int rowIndex = 0;

                foreach (ProfileData f in friends) {

                    GameObject grid = this.transform.GetChild(0).gameObject;

                    //Create Buttons
                    GameObject friendGO = Instantiate(friendButtonPrefab) as GameObject;
                    // Passing false keeps the prefab's local position, rotation and scale relative
                    // to the grid instead of preserving its world placement.
                    friendGO.transform.SetParent(grid.transform, false);
                    Menu_MultiplayerFriendsButton friendButton = friendGO.GetComponent<Menu_MultiplayerFriendsButton>();

                    friendButton.Init(f, gridIndex, rowIndex);
                    friendButtons.Add(friendButton);

                    // Positions wrap after three columns, so five friends get (0,0), (1,0), (2,0),
                    // (0,1) and (1,1).
                    gridIndex  = gridIndex + 1;
                    if(gridIndex > 2){
                        gridIndex = 0;
                        rowIndex = rowIndex + 1;
                    }
                }
            }

        }, false);
    }
	
    // Update is called once per frame
    void Update () {
		
	}

    public void InviteFriends(){
        OverlayLocalDirector.ShowOverlay(PageType.Friends);
    }

    public void ExitClicked(){
        SceneManager.LoadScene("Menu_MultiplayerOnline");

    }

}
