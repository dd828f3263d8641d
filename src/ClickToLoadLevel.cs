/*
 * On any mouse click or touch, loads levelName, either at once or after an added FadeOut covers
 * the screen and calls onFadedOut.
 */
using UnityEngine;

public class ClickToLoadLevel : MonoBehaviour {
    public string levelName;
    public Texture2D fadeTexture;

    void Update() {
        if( Input.GetMouseButtonDown( 0 ) || Input.touchCount > 0 ) {
            if( fadeTexture ) {
                FadeOut fadeOut = gameObject.AddComponent<FadeOut>();
                fadeOut.onFadeOutDelegate = gameObject;
                fadeOut.fadeTexture = fadeTexture;
            }
            else {
                Application.LoadLevel( levelName );
            }
        }
    }

    /// <summary>
    /// Reached by name through FadeOut's SendMessage.
    /// </summary>
    void onFadedOut() {
        Application.LoadLevel( levelName );
    }
}
