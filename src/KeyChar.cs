/*
 * On-screen key that edits a label used as a text field ending in an underscore cursor. Letter
 * keys append, back deletes the last character, and enter changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;
public class KeyChar : MonoBehaviour
{

    public string key;
    public UILabel label;

    // Use this for initialization
    void Start()
    {

        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Onclick()
    {
        Debug.Log(key);
        string text = label.text;
        // The cursor is stripped first so Remove cuts a real character; for example, "ASH_" plus
        // back gives "AS_".
        text = text.Replace("_", string.Empty);
        switch (key)
        {
            case "enter":
                break;
            case "back":
                if (text.Length > 0)
                {
                    text = text.Remove(text.Length - 1)+"_";
                }
                break;
            default:
                text = text + key + "_"; 
                break;

        }
        label.text = text;
        
    }
}
