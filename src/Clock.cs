/*
 * Counts down 30 seconds from the last Reset and shows the remainder on a label. The label turns
 * red at 10 seconds, and Image.status is set to 2 once when the count reaches zero.
 */
using UnityEngine;

public class Clock : MonoBehaviour {

    public UILabel label;
    public Image image;
    private int current;
    private float start;
    private bool first;
    public bool stop;
    private int seconds = 30;

   

    // Use this for initialization
    void Start () {
        Reset();
    }

    public void Reset()
    {
        start = Time.timeSinceLevelLoad;
        first = false;
        stop = false;
        label.color = Color.white;
    }
	
	// Update is called once per frame
	void Update () {
        // Whole seconds left; for example, 12.7 s after Reset gives 30 - 12 = 18.
        current = seconds - (int)(Time.timeSinceLevelLoad - start);
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("menu");
        }
        if (stop)
        {
            return;
        }
        if (current <= 10)
        {
            label.color = Color.red;
        }
        // The first flag keeps the timeout from firing again every frame until Reset clears it.
        if (current <= 0 && !first)
        {
            image.status = 2;
            first = true;
        }
        if (current <= 0)
        {
            current = 0;
        }
        label.text = current +" \'";
	}
}
