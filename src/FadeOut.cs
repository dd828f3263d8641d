/*
 * Draws a full-screen texture whose alpha rises from 0 to 1 at fadeSpeed per second. When it
 * reaches full opacity, it sends "onFadedOut" to the target object and then stays fully opaque.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {
    public GameObject onFadeOutDelegate;
    public Texture2D fadeTexture;
    public float fadeSpeed = 0.5f;
    public int drawDepth = -1000;
    private bool completed;
    private float alpha;

    void OnGUI() {
        if( fadeTexture == null )
            return;

        if( !completed ) {
            alpha += fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01( alpha );
        }
        else {
            alpha = 1.0f;
        }

        GUI.color = new Color( GUI.color.r, GUI.color.g, GUI.color.b, alpha );
        GUI.depth = drawDepth;
        GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), fadeTexture );

        // completed ensures the message is sent only once, though OnGUI runs many times.
        if( alpha == 1 && onFadeOutDelegate && !completed ) {
            completed = true;
            onFadeOutDelegate.SendMessage( "onFadedOut" );
        }
    }
}
