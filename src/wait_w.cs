using UnityEngine;

public class wait_w
{
    //the pause (seconds) before the answer shows
    public const float TIME_MIN_A = 1f;
    public const float TIME_MAX_A = 2f;
}
