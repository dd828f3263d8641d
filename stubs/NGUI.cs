// Stand-in for the NGUI widgets the HUD uses: a label's text, a sprite's alpha and SetActive.
// Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISprite : MonoBehaviour
{
    public float alpha = 1f;
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}
