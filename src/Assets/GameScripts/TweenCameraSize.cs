/*
 * Moves the camera's orthographicSize from from to to over time seconds, then destroys only this
 * component; Lerp clamps its factor, so the last frame lands exactly on to.
 */
using UnityEngine;

// 摄像机 orthographicSize 渐变, 结束后移除自己
public class TweenCameraSize : MonoBehaviour
{
    public float from;
    public float to;
    public float time;
    private float curtime;

    void Update()
    {
        curtime += Time.deltaTime;
        gameObject.camera.orthographicSize = Mathf.Lerp(from, to, curtime / time);
        if (curtime >= time)
        {
            Destroy(this);
        }
    }
}
