using UnityEngine;
using UnityEngine.SceneManagement;

public class script_menu_JoinRandomGame : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
		photonManager.Instance.JoinRandom(JoinedRoom);
    }

    // Update is called once per frame
    void Update()
    {

    }

	/// <summary>
	/// The result is ignored; the multiplayer menu loads whether or not joining worked.
	/// </summary>
	void JoinedRoom( int result )
	{
		SceneManager.LoadScene("Menu_Multiplayer");
	}
}
