/*
 * Base tutorial step with no-op hooks; IsFinished returns false unless a subclass overrides it.
 */
using UnityEngine;

public class FTUEEvent
{
    virtual public void Update(float time)
    {
    }
    virtual public void Start()
    {

    }
    virtual public bool IsFinished()
    {
        return false;
    }
    virtual public void UIMessage(FTUEUI.UIMessageInfo msg)
    {
    }
}
