/*
 * Each LateUpdate sets every renderer below this object to the reference widget's draw call render
 * queue plus offset, so particles draw just above that widget. It does nothing while there is no
 * reference or the widget has no draw call yet.
 */
using UnityEngine;

// 让粒子等渲染器画在参考 UI 控件之上
public class RenderQueueManipulator : MonoBehaviour
{
    public UIWidget reference;
    public int offset = 1;

    void LateUpdate()
    {
        if (reference == null || reference.drawCall == null)
        {
            return;
        }
        int queue = reference.drawCall.renderQueue + offset;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            // Renderer.material creates a per-renderer material copy on first access, so shared
            // materials are left unchanged.
            r.material.renderQueue = queue;
        }
    }
}
