using UnityEngine;

public class Quit : MonoBehaviour
{

    public SpringPosition popup;

    public StartButton start;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Load and Unload only set the spring target, and the spring animates the panel.
    /// </summary>
    public void Load()
    {
        popup.target = new Vector3(0, 80, 0);
        popup.enabled = true;
    }

    public void Unload()
    {
        popup.target = new Vector3(0, -150, 0);
        popup.enabled = true;
    }
}
