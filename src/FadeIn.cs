/*
 * Draws a full-screen texture whose alpha falls from 1 to 0 at fadeSpeed per second, then removes
 * this component. With the default speed of 0.5 the fade lasts two seconds.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {
    public Texture2D fadeTexture;
    public float fadeSpeed = 0.5f;
    public int drawDepth = -1000;
    private float alpha = 1.0f;

    void OnGUI() {
        if( fadeTexture == null )
            return;

        alpha -= fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp01( alpha );

        // Keeps the current GUI colour; only the last component sets fade alpha.
        GUI.color = new Color( GUI.color.r, GUI.color.g, GUI.color.b, alpha );
        GUI.depth = drawDepth;
        GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), fadeTexture );

        if( alpha == 0 )
            Destroy( this );
    }
}
