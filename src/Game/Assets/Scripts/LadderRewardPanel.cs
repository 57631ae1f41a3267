/*
 * Drives a ladder panel used under two GameObject names. Named LadderRewardPanel, it shows the
 * reward query text and closes the reward panel; under any other name, it shows the player's
 * current rank and closes the rule panel. Start wires the close button and the two scroll buttons,
 * and UpdateLable fills the labels from a PELVELIALadderReward.
 */
using UnityEngine;

public class LadderRewardPanel : MonoBehaviour
{
    private GameObject scrollView;
    // Use this for initialization
    void Start ()
    {
        scrollView = GameObjectVisitor.FindChild(gameObject, "Scroll View");

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject,"CloseButton")).onClick = OnClickCloseButton;

        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_shang").gameObject).onClick = scrollviewShang;
        UIEventListener.Get(GameObjectVisitor.FindChild(gameObject, "Btn_xia").gameObject).onClick = scrollviewXia;
    }

    void scrollviewShang(GameObject go)
    {
        // Springs the scroll view to offset (-42, 0) with strength 5; the other button targets y
        // 513.
        SpringPanel.Begin(scrollView.gameObject, new Vector3(-42, 0, 0), 5);
    }

    void scrollviewXia(GameObject go)
    {
        SpringPanel.Begin(scrollView.gameObject, new Vector3(-42, 513, 0), 5);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void UpdateLable(PELVELIALadderReward reward)
    {

        GameObjectVisitor.FindChild(gameObject, "GemLabel").GetComponent<UILabel>().text = reward.gem.ToString();

        GameObjectVisitor.FindChild(gameObject, "CoinLabel").GetComponent<UILabel>().text = reward.coin.ToString();
        GameObjectVisitor.FindChild(gameObject, "SkillPointLabel").GetComponent<UILabel>().text = reward.skillpoint.ToString();
        // The reputation label displays the warriorcoin value.
        GameObjectVisitor.FindChild(gameObject, "ReputationLabel").GetComponent<UILabel>().text = reward.warriorcoin.ToString();

        // The GameObject name selects which text this instance fills.
        if (name == "LadderRewardPanel")
        {
            string labelText = ConfigManager.instance.GetMessageByKey("LADDER_REWARD_QUERY");
            // ladderrank is zero-based, so rank 0 is shown as 1 in the formatted message.
            GameObjectVisitor.FindChild(gameObject, "Description").GetComponent<UILabel>().text = string.Format(labelText, UserData.instance.ladderrank + 1);
        }
        else
        {
            UserData userdata = UserData.instance;
            // A value of -1 marks no rank and shows the NORANK message instead of a number.
            if (userdata.ladderrank == -1)
            {
                GameObjectVisitor.FindChild(gameObject, "CurrentRank").GetComponent<UILabel>().text = ConfigManager.instance.GetMessageByKey("NORANK");
            }
            else
            {
                GameObjectVisitor.FindChild(gameObject, "CurrentRank").GetComponent<UILabel>().text = (userdata.ladderrank + 1).ToString();
            }
        }
    }

    private void OnClickCloseButton(GameObject button)
    {
        // Hides whichever panel this instance is serving, chosen by the same name check as
        // UpdateLable.
        if (name == "LadderRewardPanel")
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LadderRewardPanel, false);
        }
        else
        {
            MainUIManager.instance.ShowPanel(MainUIManager.PanelName.LadderRulePanel, false);
        }
    }
}
