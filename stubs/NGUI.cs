// Stand-in for NGUI, the game's user interface: only the widgets and fields the game's scripts use.
// Nothing is drawn; the host prints them. A SpringPosition only holds where its panel is headed.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}

public class UIButton : MonoBehaviour
{
    public string normalSprite = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}

public class UIAtlas : MonoBehaviour
{
}

public class SpringPosition : MonoBehaviour
{
    public Vector3 target;
}
