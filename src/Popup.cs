using UnityEngine;

public class Popup : MonoBehaviour
{
    public SpringPosition spring;
    public UILabel answer;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    /// <summary>
    /// Slides the confirmation panel in and shows the picked name; UnloadPopup moves it below the
    /// screen.
    /// </summary>
    public void LoadPopup(string pokename)
    {
        spring.target = new Vector3(0, 20, 0);
        spring.enabled = true;
        this.answer.text = pokename;
    }

    public void UnloadPopup()
    {
        spring.target = new Vector3(0, -150, 0);
        spring.enabled = true;
    }
}
