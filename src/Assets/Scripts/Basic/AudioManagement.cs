/*
 * Three sound holders for game, UI and FTUE clips. Each has a static instance whose PlayFX methods
 * pass a fixed clip name to a private Play, which records it in lastplayed. SoundManager can also
 * clear the record through StopAllSounds and builds a hit clip name from a card. UIAudioManagement
 * ignores calls while it is switched off. SimulatedMouse is a separate, lazily created object that
 * persists across scenes and whose position is set directly.
 */
using UnityEngine;

public class SoundManager
{
    /// <summary>
    /// Created by the static field initializer when the class is first used.
    /// </summary>
    public static SoundManager Instance = new SoundManager();
    public static bool isInGame = false;
    /// <summary>
    /// Holds the clip name last passed to Play. It is null before any play and after StopAllSounds.
    /// </summary>
    public string lastplayed;

    /// <summary>
    /// Every PlayFX method goes through here, so changing what playing means needs edits only in
    /// this method.
    /// </summary>
    void Play(string clip) { lastplayed = clip; }
    /// <summary>
    /// Sets lastplayed to null rather than an empty string, so callers can test for null.
    /// </summary>
    public void StopAllSounds() { lastplayed = null; }
    /// <summary>
    /// Each PlayFX_ method plays the clip named after its prefix; for example, PlayFX_bomb plays
    /// bomb.
    /// </summary>
    public void PlayFX_alarm() { Play("alarm"); }
    public void PlayFX_amethyste() { Play("amethyste"); }
    public void PlayFX_bomb() { Play("bomb"); }
    public void PlayFX_bounce() { Play("bounce"); }
    public void PlayFX_brokendesert_hit() { Play("brokendesert_hit"); }
    public void PlayFX_coin() { Play("coin"); }
    public void PlayFX_corpseflower_hit() { Play("corpseflower_hit"); }
    public void PlayFX_countdown_3() { Play("countdown_3"); }
    public void PlayFX_countdown_go() { Play("countdown_go"); }
    public void PlayFX_cube() { Play("cube"); }
    public void PlayFX_elasticity_forward() { Play("elasticity_forward"); }
    public void PlayFX_elasticity_up() { Play("elasticity_up"); }
    public void PlayFX_emerald() { Play("emerald"); }
    public void PlayFX_end_fail() { Play("end_fail"); }
    public void PlayFX_end_flower() { Play("end_flower"); }
    public void PlayFX_fly() { Play("fly"); }
    public void PlayFX_flymagicbook() { Play("flymagicbook"); }
    public void PlayFX_fountain_stamp() { Play("fountain_stamp"); }
    /// <summary>
    /// The clip name is hit_ plus the card's sound field; a sound of sword gives hit_sword. A null
    /// card throws here.
    /// </summary>
    public void PlayFX_hit(PELVELIACardConfig card) { Play("hit_" + card.sound); }
    public void PlayFX_jump1() { Play("jump1"); }
    public void PlayFX_jump2() { Play("jump2"); }
    public void PlayFX_missile() { Play("missile"); }
    public void PlayFX_monsterSkeleton_stamp() { Play("monsterSkeleton_stamp"); }
    public void PlayFX_monsterpig_stamp() { Play("monsterpig_stamp"); }
    public void PlayFX_monsterpigegg_hit() { Play("monsterpigegg_hit"); }
    public void PlayFX_monsterpigegg_stamp() { Play("monsterpigegg_stamp"); }
    public void PlayFX_pause() { Play("pause"); }
    public void PlayFX_phoenix_hit() { Play("phoenix_hit"); }
    public void PlayFX_portal() { Play("portal"); }
    public void PlayFX_preattack() { Play("preattack"); }
    public void PlayFX_preattack_sing() { Play("preattack_sing"); }
    public void PlayFX_revive() { Play("revive"); }
    public void PlayFX_ruby() { Play("ruby"); }
    public void PlayFX_seal_stamp() { Play("seal_stamp"); }
    public void PlayFX_skill_changeanimal() { Play("skill_changeanimal"); }
    public void PlayFX_skill_fireball() { Play("skill_fireball"); }
    public void PlayFX_skill_fox() { Play("skill_fox"); }
    public void PlayFX_skill_frog() { Play("skill_frog"); }
    public void PlayFX_skill_heal() { Play("skill_heal"); }
    public void PlayFX_skill_hook() { Play("skill_hook"); }
    public void PlayFX_skill_iceblade() { Play("skill_iceblade"); }
    public void PlayFX_skill_rhino() { Play("skill_rhino"); }
    public void PlayFX_speedup() { Play("speedup"); }
}

public class UIAudioManagement
{
    public static UIAudioManagement Instance = new UIAudioManagement();
    /// <summary>
    /// While bOff is true, Play leaves lastplayed unchanged, so the previous clip name remains.
    /// </summary>
    public bool bOff = false;
    public string lastplayed;

    void Play(string clip) { if (!bOff) lastplayed = clip; }
    /// <summary>
    /// Passing true silences every UI clip until the method is called again with false.
    /// </summary>
    public void TurnOFF(bool off) { bOff = off; }
    public void PlayFX_close() { Play("close"); }
    public void PlayFX_getcoin() { Play("getcoin"); }
    public void PlayFX_getnormal() { Play("getnormal"); }
    public void PlayFX_getrare() { Play("getrare"); }
    public void PlayFX_mainbutton() { Play("mainbutton"); }
    public void PlayFX_opentreasurebox() { Play("opentreasurebox"); }
    public void PlayFX_setting() { Play("setting"); }
    public void PlayFX_weaponup() { Play("weaponup"); }
}

public class FTUEAudioManagement
{
    /// <summary>
    /// Shared instance created eagerly, like the other two holders.
    /// </summary>
    public static FTUEAudioManagement Instance = new FTUEAudioManagement();
    public string lastplayed;

    /// <summary>
    /// Unlike UIAudioManagement there is no off switch, so every call records its clip.
    /// </summary>
    void Play(string clip) { lastplayed = clip; }
    public void PlayFX_Welcome() { Play("Welcome"); }
    public void PlayFX_Jump() { Play("Jump"); }
    public void PlayFX_Jump2nd_1() { Play("Jump2nd_1"); }
    public void PlayFX_Jump2nd_2() { Play("Jump2nd_2"); }
    public void PlayFX_Fly_1() { Play("Fly_1"); }
    public void PlayFX_Fly_2() { Play("Fly_2"); }
    public void PlayFX_Fly_3() { Play("Fly_3"); }
    public void PlayFX_FlyFinish() { Play("FlyFinish"); }
    public void PlayFX_Prepare() { Play("Prepare"); }
    public void PlayFX_SpeedUp() { Play("SpeedUp"); }
    public void PlayFX_Skill1Prepare() { Play("Skill1Prepare"); }
    public void PlayFX_Skill1() { Play("Skill1"); }
    public void PlayFX_Skill1Finish() { Play("Skill1Finish"); }
    public void PlayFX_Skill2Prepare() { Play("Skill2Prepare"); }
    public void PlayFX_Skill2() { Play("Skill2"); }
    public void PlayFX_Skill2Finish() { Play("Skill2Finish"); }
    public void PlayFX_Finish() { Play("Finish"); }
    public void PlayFX_sing() { Play("sing"); }
}

/// <summary>
/// Created on first access to instance and kept across scene loads by DontDestroyOnLoad.
/// </summary>
public class SimulatedMouse : MonoBehaviour
{
    private static SimulatedMouse _instance = null;

    public static SimulatedMouse instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("SimulatedMouse");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<SimulatedMouse>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Moves this object's transform straight to pos in world space, with no smoothing.
    /// </summary>
    public void setZuoBiao(Vector3 pos)
    {
        transform.position = pos;
    }
}
