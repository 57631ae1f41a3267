/*
 * Moves its object by a fixed velocity once bStart is set, and pauses while the game is not
 * playing. Disabling the object clears bStart, so it stays still until something sets the flag
 * again.
 */
using UnityEngine;

// 关卡中会移动的物体, 触发后按速度移动
public class MovementObject : MonoBehaviour
{
    public Vector3 speed;
    public bool bStart;
    private Vector3 originpos;

    void Awake()
    {
        // The local position is recorded once in Awake, before any movement, and is only handed
        // out through GetOriginPos.
        originpos = gameObject.transform.localPosition;
    }

    void OnDisable()
    {
        bStart = false;
    }

    void Update()
    {
        if (bStart && GameManager.instance.IsPlaying())
        {
            // speed is in units per second and moves the world position, while the stored origin
            // is a local position.
            gameObject.transform.position += speed * Time.deltaTime;
        }
    }

    public Vector3 GetOriginPos()
    {
        return originpos;
    }
}
