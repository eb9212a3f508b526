using UnityEngine;
using UnityEngine.UI;

public class orderArrowsScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Init(string orderText)
    {
        //split string into order .
        int loc = orderText.IndexOf('/');
        string head = orderText.Substring(0,loc);
        string tail = orderText.Substring(loc+1, orderText.Length-loc-1);

        Transform child = transform.Find("TopText");
        child.GetComponent<Text>().text = head;

        child = transform.Find("BottomText");
        child.GetComponent<Text>().text = tail;
    }
}
