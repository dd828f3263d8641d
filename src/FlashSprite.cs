/*
 * Blinks a UISprite by driving its alpha from a sine of time. Once Duration has passed and the
 * sprite is nearly transparent, it raises OnFlashSpriteEnded and removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class FlashSprite : MonoBehaviour {
    private float m_startTime;
    private UISprite m_sprite;
    private float m_speed = 8f;
    private float m_duration = 2f;

    public float Speed {
        set { m_speed = value; }
    }
    public float Duration {
        set { m_duration = value; }
    }

    void Start () {
        m_startTime = Time.time;
        m_sprite = GetComponent<UISprite>();
    }

    void Update () {
        float t = Mathf.Sin(Time.time * m_speed);
        // Lerp clamps t, so the negative half of the sine holds alpha at 1. At speed 8 one cycle
        // lasts about 0.79 seconds.
        m_sprite.alpha = Mathf.Lerp(1.0f,0.0f,t);

        if(m_sprite.alpha < 0.2f && Time.time > m_startTime + m_duration) {
            Stop();
        }
    }

    private void Stop() {
        if(OnFlashSpriteEnded != null) {
            OnFlashSpriteEnded(gameObject);
        }

        DestroyImmediate(this);
    }

    public delegate void FlashSpriteEndedHandler(GameObject go);
    public event FlashSpriteEndedHandler OnFlashSpriteEnded;
}
