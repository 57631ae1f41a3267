/*
 * A reusable prompt with a label and one text field. SetInfo sets the label, input type and
 * callback and clears the field. OK hides the box and passes the typed text to the callback, while
 * Close only hides it.
 */
using System;
using UnityEngine;

public class InputMessageBox : MonoBehaviour {
	void Start () {
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "CloseButton")).onClick = OnClickCloseButton;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "OKButton")).onClick = OnClickOKButton;
    }

	void Update () {
	}
    
    /// <summary>
    /// Replaced on every SetInfo call and invoked only from OK.
    /// </summary>
    private Action<string> confirmcallback;
    public void SetInfo(string label, UIInput.InputType inputtype, Action<string> callback)
    {        
        GameObjectVisitor.FindChild(gameObject, "Label").GetComponent<UILabel>().text = label;
        UIInput input = GameObjectVisitor.FindChild(gameObject, "InputBox").GetComponent<UIInput>();
        input.inputType = inputtype;
        input.value = string.Empty;
        
        confirmcallback = callback;
    }
    
    void OnClickCloseButton(GameObject button) {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.InputMessageBox, false);
    }
    
	/// <summary>
	/// The box is hidden first and the input text is read afterwards, then passed to the callback
	/// if one is set.
	/// </summary>
	void OnClickOKButton(GameObject button) {
        MainUIManager.instance.ShowPanel(MainUIManager.PanelName.InputMessageBox, false);
        if (confirmcallback != null)
        {
            string inputValue = GameObjectVisitor.FindChild(gameObject, "InputBox").GetComponent<UIInput>().value;
            confirmcallback.Invoke(inputValue);
        }
    }
}
