/*
 * Base panel with an empty UpdateData for subclasses to override, plus two shared key prefixes.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour
{
    protected const string EQUIP_DEFENSE_TYPE = "EQUIP_DEFENSE_TYPE_";
    protected const string EQUIP_EFFECT_TYPE = "EQUIP_EFFECT_TYPE_";

    public virtual void UpdateData()
    {
    }
}
