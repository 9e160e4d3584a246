using UnityEngine;

public class MoreGame : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Opens the store page in the platform's browser or store app.
    /// </summary>
    public void OnClick()
    {
        Debug.Log("open");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moregames");
    }
}
