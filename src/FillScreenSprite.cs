/*
 * Scales this sprite uniformly so it covers the main camera's view, and centres it at local x and
 * y zero. The larger of the width and height ratios is used, so one axis may overflow. Example: a
 * 10×5 view over a 2×2 sprite gives a scale of 5.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class FillScreenSprite : MonoBehaviour {
    void Awake() {
        Camera mainCamera = Camera.main;
        Vector3 bottomLeftCorner = mainCamera.ScreenToWorldPoint(Vector3.zero);
        Vector3 upperRightCorner = mainCamera.ScreenToWorldPoint(new Vector3(mainCamera.pixelWidth,mainCamera.pixelHeight,0));
        float screenHeight = upperRightCorner.y - bottomLeftCorner.y;
        float screenWidth = upperRightCorner.x - bottomLeftCorner.x;

        Renderer spriteR = this.renderer;
        float spriteWidth = spriteR.bounds.extents.x*2;
        float spriteHeight = spriteR.bounds.extents.y*2;

        float newScale = Mathf.Max(screenWidth/spriteWidth, screenHeight/spriteHeight);

        transform.localScale = new Vector3(newScale,newScale,1);
        transform.localPosition = new Vector3(0,0,transform.localPosition.z);
    }
}
