/*
 * Numbers the PvP message kinds. GameLoaded is 1 and each later name counts up by one, so
 * inserting or reordering names shifts every value after it.
 */
namespace PvP
{
    public enum ProtocolType
    {
        /// <summary>
        /// The implicit values run on from here, for example Ping is 20 and NotifyDisconnect is 21.
        /// </summary>
        GameLoaded = 1,
        UpdateProfile,
        StartGame,
        FinishGame,
        GameWillFinish,
        TouchEnd,
        UpdatePosition,
        SkillCastIn,
        SkillHackUseIn,
        SkillSilenceIn,
        SkillImmuneIn,
        PlayerDeadIn,
        HackOutputSyncState,
        SkillPrepareOutput,
        SkillCancelOutput,
        SkillUseOutput,
        SkillTargetChangeOutput,
        PassiveSkillOutput,
        TransformRespond,
        Ping,
        NotifyDisconnect,
    }
}
