/*
 * Shows the old and new level numbers in two labels and hides the panel when the OK button is
 * clicked. Child objects are found by name.
 */
using UnityEngine;

public class LevelUpPanel : MonoBehaviour
{
    void Awake()
    {
        // Wired in Awake so the button works before SetData is first called.
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OKBtn")).onClick = OnClickOK;
    }

    public void SetData(int oldlevel, int newlevel)
    {
        GameObjectVisitor.FindChild(gameObject, "OldLevel").GetComponent<UILabel>().text = oldlevel.ToString();
        GameObjectVisitor.FindChild(gameObject, "NewLevel").GetComponent<UILabel>().text = newlevel.ToString();
    }

    void OnClickOK(GameObject button)
    {
        gameObject.SetActive(false);
    }
}
