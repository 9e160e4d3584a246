/*
 * Holds a number and its string value, both set by the constructor.
 */
using UnityEngine;

public class dto
{
    public int num;
    public string value;

    public dto(int num, string value)
    {
        this.num = num;
        this.value = value;
    }
}
