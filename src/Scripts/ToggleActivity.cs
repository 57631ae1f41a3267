/*
 * Exposes SetSelected, which checks the assigned UIToggle; Start and Update are empty.
 */
using UnityEngine;
public class ToggleActivity : MonoBehaviour
{
    public UIToggle toggledBtn;
    void Start()
    {
     
    }

    void Update()
    {

    }
    public void SetSelected()
    {
        toggledBtn.value = true;
    }
}
