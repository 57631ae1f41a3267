/*
 * Adds a ZoomIn state with a fixed zoom of 1.5 and lasttime of 5 to one unit, either to the
 * attached unit through Hit or to any unit through RunZoomIn.
 */
using UnityEngine;

// 镇图腾: 变大, 加速且免疫
public class BenefitZoomIn : MonoBehaviour
{
    private const float ZOOM = 1.5f;
    private const float LASTTIME = 5.0f;

    [HideInInspector]
    public UnitLogic unit;

    public void Hit()
    {
        RunZoomIn(unit);
    }

    public static void RunZoomIn(UnitLogic logic)
    {
        UnitStateZoomIn state = (UnitStateZoomIn)UnitStateBase.CreateState(UnitStateFactory.UnitStateID.ZoomIn);
        state.zoom = ZOOM;
        state.lasttime = LASTTIME;
        logic.AddState(state);
    }
}
