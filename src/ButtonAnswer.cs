/*
 * Forwards UI button events to the linked Image: the four answer buttons pass option indices 0 to
 * 3, and the popup yes and no buttons play a sound before confirming or cancelling the pick.
 */
using UnityEngine;

public class ButtonAnswer : MonoBehaviour
{



    public Image image;


	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    public void OnClickA()
    {
        image.OnclickABCD(0);
    }

    public void OnClickB()
    {
        image.OnclickABCD(1);

    }

    public void OnClickC()
    {
        image.OnclickABCD(2);

    }

    public void OnClickD()
    {
        image.OnclickABCD(3);

    }

    public void OnPopupYes()
    {
        SoundManager.playOneShot(SoundManager.Instance.Yes);

        image.OnclickYes();
    }

    public void OnPopupNo()
    {
        SoundManager.playOneShot(SoundManager.Instance.No);

        image.OnclickNo();
    }
}
