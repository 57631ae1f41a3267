/*
 * Turns keyboard, joystick and UICamera key events into actions on the player, the UI and NPC
 * units, through one shared instance created on first access. UpdateInputMessage reads the Unity
 * Input state and calls into UIHandler and PlayerLogic. The private helpers look up units through
 * GameManager and act only on NPCLogic ones, or spawn and replay a named effect under the player.
 */
using UnityEngine;

public class ShortcutsHelper
{
    private static ShortcutsHelper _inst;

    public static ShortcutsHelper instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ShortcutsHelper();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Input.GetKeyUp and GetKeyDown are true only on the frame the key changes, so this has to run
    /// every frame to catch them. The branches form one else-if chain, so at most one action fires
    /// per call and earlier keys win: if 1 and Up are released on the same frame, only UserSkill(0)
    /// runs.
    /// </summary>
    public void UpdateInputMessage() 
    {
        if (Input.GetKeyUp(KeyCode.Alpha1)) 
        {
            UIHandler.instance.UserSkill(0);
        }
        else if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            UIHandler.instance.UserSkill(1);
        }
        else if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            UIHandler.instance.UserSkill(2);
        }
        else if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            UIHandler.instance.UserSkill(3);
        }
        else if (Input.GetKeyUp(KeyCode.Alpha5))
        {
            UIHandler.instance.UserSkill(4);
        }
        else if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl))
        {
            PlayerLogic.instance.SpeedUp();
        }
        else if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(UICamera.DPAD_CENTER) || Input.GetKeyDown(UICamera.LormeRo_OK) || Input.GetKeyDown(UICamera.IxdaZa_OK) || Input.GetKeyDown(UICamera.IxdaZa_OK_66))
        {
            UIHandler.instance.AutoUseRush();
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            PlayerLogic.instance.Jump();
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            UIHandler.instance.shouDongShiFa(1);
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            UIHandler.instance.shouDongShiFa(2);
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            UIHandler.instance.shouDongShiFa(3);
        }
        else if (Input.GetKeyUp(KeyCode.Menu) || Input.GetKeyUp(UICamera.LormeRo_CaiDan) || Input.GetKeyUp(UICamera.IxdaZa_CaiDan))
        {
            UIHandler.instance.setBAute();
        }
        else if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            PlayerLogic.instance.FlyFinish();
        }
        else if (Input.GetKeyUp(KeyCode.Alpha6))
        {
            NPCUseSkill(1, 0);
        }
        else if (Input.GetKeyUp(KeyCode.Alpha7))
        {
            PlayerLogic.instance.speedbuff = PlayerLogic.instance.speedbuffmax;
        }
        else if (Input.GetKeyUp(KeyCode.Alpha8))
        {
            PlayerLogic.instance.Dead(true);
        }
        else if (Input.GetKeyUp(KeyCode.Alpha9))
        {
            // Cycles speedlevel through 0..5: at 5 a press makes it 6, which wraps to 0, and then
            // speed and trail are recomputed from the new level.
            PlayerLogic.instance.speedlevel++;
            if (PlayerLogic.instance.speedlevel > 5)
            {
                PlayerLogic.instance.speedlevel = 0;
            }
            PlayerLogic.instance.CalSpeedX();
            PlayerLogic.instance.ChangeSpeedLevelTrail(true);
        }
    }

    /// <summary>
    /// Reuses the player's child named pname if one exists; otherwise it loads "Objects/"+pname,
    /// attaches it under the player at local position pos and names it pname so the next call finds
    /// it. pos is applied only when the object is created. Every ParticleSystem and Animator
    /// beneath it is then played again.
    /// </summary>
    void DoParticlePlay(string pname,Vector3 pos)
    {
        PlayerLogic p = PlayerLogic.instance;
        GameObject go = GameObjectVisitor.FindChild(p.gameObject, pname);
        if (go == null) 
        {
            go = GameObject.Instantiate(AssetManager.instance.LoadAsset("Objects/" + pname));
            GameObject_Hierarchy.ChangeParent(go, p.gameObject, false);
            go.transform.localPosition = pos;
            go.transform.localScale = Vector3.one;
            go.name = pname;
        }
        ParticleSystem[] listps = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in listps)
        {
            ps.Play();
        }
        Animator[] listanim = go.GetComponentsInChildren<Animator>();
        foreach (Animator anim in listanim)
        {
            anim.Play(0);
        }
    }

    /// <summary>
    /// Looks up the unit at position rank and has it use skill index only if it is an NPCLogic; for
    /// any other unit type nothing happens.
    /// </summary>
    void NPCUseSkill(int rank,int index)
    {
        UnitLogic p = GameManager.instance.GetPlayerByIndex(rank);
        if (p is NPCLogic)
        {
            p.UseSkill(index);
        }
    }
    void NPCJump(int rank)
    {
        UnitLogic p = GameManager.instance.GetPlayerByIndex(rank);
        if (p is NPCLogic)
        {
            (p as NPCLogic).Jump();
        }
    }
    /// <summary>
    /// Makes every NPCLogic among all players jump and skips other units.
    /// </summary>
    void NPCJump()
    {
        var players = GameManager.instance.GetAllPlayers();
        foreach (UnitLogic p in players)
        {
            if (p is NPCLogic)
            {
                (p as NPCLogic).Jump();
            }
        }
    }
}
