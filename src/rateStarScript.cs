using UnityEngine;

/// <summary>
/// starIndex is not read by the code shown.
/// </summary>
public class rateStarScript : MonoBehaviour
{
    public int starIndex;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Activate()
    {
        // Requires a child named RateStarOn; Find returns null otherwise and this throws.
        transform.Find("RateStarOn").gameObject.SetActive(true);
    }
}
