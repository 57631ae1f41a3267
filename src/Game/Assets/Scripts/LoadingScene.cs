/*
 * Runs the loading screen before a battle. Start picks a background picture and message, starts a
 * looping pig tween, and after a 0.1 second delay begins loading the battle scene additively. When
 * the load finishes in a non-RTPVP battle, the continue button appears and the tween switches to a
 * short ping-pong. Clicking continue destroys this screen and turns on the simulated mouse panel;
 * in RTPVP battles the button stays hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LoadingScene : MonoBehaviour 
{
    public GameObject loadingpage;
    public UILabel msg;
    public GameObject continuebtn;
    /// <summary>
    /// Row type for the Data/loadingpage table, which pairs a page name with its message.
    /// </summary>
    private class PELVELIALoadingPageConfig
    {
        public string page = string.Empty;
        public string msginfo = string.Empty;
    }

    void Start()
    {
        string levelname = UserData.instance.GetCurrentLevelName();
        // The level config is loaded even on the warrior road branch, which does not use it.
        PELVELIALevelConfig levelconfig = ReadFileTool.AddressToClass<PELVELIALevelConfig>("Data/Level/" + levelname);
        string levelpage = "LoadingPage/loadingpage0";
        // Warrior road takes its picture and message from the message table. Other battles use the
        // level's own loading page when one is set; otherwise they use loadingpage0 and leave msg
        // unchanged.
        if (UserData.instance.battletype == UserData.BattleType.WarriorRoad)
        {
            levelpage = "LoadingPage/"+ ConfigManager.instance.GetMessageByKey("WARRIORROAD_LOADINGPAGE");
            msg.text = ConfigManager.instance.GetMessageByKey("WARRIORROAD_MESSAGE");
        }
        else if(levelconfig.loadingpage != null && levelconfig.loadingpage.Length > 0)
        {
            levelpage = "LoadingPage/" + levelconfig.loadingpage;
            PELVELIALoadingPageConfig[] array = ReadFileTool.AddressToClasses<PELVELIALoadingPageConfig>("Data/loadingpage");
            foreach(PELVELIALoadingPageConfig item in array)
            {
                // The first row with the same page name supplies the message; if none matches, msg
                // stays as it was.
                if(item.page == levelconfig.loadingpage)
                {
                    msg.text = item.msginfo;
                    break;
                }
            }
        }

		UIHelper.LoadTextureFromBytes(levelpage, loadingpage);

		// The scene load starts from this delayed callback, after Start has set up the button and
		// the tween.
		DelayExecute.Perform(0.1f, delegate(){
			string scenename = string.Empty;
			// The FTUE check comes first, so an FTUE level loads the FTUE scene whatever its
			// battle type.
			if(UserData.instance.IsFTUELevel())
				scenename = "FTUE";
			else if (UserData.instance.battletype == UserData.BattleType.RTPVP)
				scenename = "RTRunning";
            else
                scenename = "Running";
			StartCoroutine(LoadingGameScene(scenename));
		});
        UIEventListener.Get(continuebtn).onClick = OnClickContinue;
        // Hidden until LoadingGameScene finishes loading the scene.
        continuebtn.SetActive(false);
        GameObjectVisitor.FindChild(gameObject, "pig").gameObject.SetActive(true);
        TweenPosition zhu = GameObjectVisitor.FindChild(gameObject, "pig").GetComponent<TweenPosition>();
        zhu.duration = 1.5f;
        zhu.from = new Vector3(-806f, -503f, 0f);
        zhu.to = new Vector3(-223f, -503f, 0f);
        zhu.style = UITweener.Style.Loop;
        GameObjectVisitor.FindChild(gameObject, "loadinglabel").GetComponent<UILabel>().text = "资源加载中……";
    }

    void Update()
    {
    }

    IEnumerator LoadingGameScene(string scenename)
    {
        // The additive load keeps this loading screen in place alongside the new scene.
        AsyncOperation async = Application.LoadLevelAdditiveAsync(scenename);
        yield return async;
        // RTPVP skips the continue step, so its button and its loop tween stay as Start left them.
        if (UserData.instance.battletype != UserData.BattleType.RTPVP)
        {
            continuebtn.SetActive(true);
            GameObjectVisitor.FindChild(gameObject, "pig").gameObject.SetActive(true);
            TweenPosition zhu = GameObjectVisitor.FindChild(gameObject, "pig").GetComponent<TweenPosition>();
            zhu.duration = 0.3f;
            zhu.from = new Vector3(-565f, -503f, 0f);
            zhu.to = new Vector3(-565f, -466f, 0f);
            zhu.style = UITweener.Style.PingPong;
            GameObjectVisitor.FindChild(gameObject, "loadinglabel").GetComponent<UILabel>().text = "已加载完成，快快开始游戏吧！";
        }
    }

    void OnClickContinue(GameObject button)
    {
        // Destroys the whole loading screen object, including this component.
        Destroy(gameObject);
        UIManager.instance.SimulatedMousePanel.SetActive(true);
    }
}
