/*
 * Names the skill kinds, the hit kinds and the skill ids, and builds a skill object from an id by
 * reflection. Create looks up a class named "Skill" followed by the id's enum name. Type.GetType
 * with a bare name searches only the calling assembly and mscorlib in the global namespace, so a
 * class outside those is not found and Create returns null. Ids 101 to 116 carry the Passive
 * prefix in their names.
 */
using System;

public class SkillFactory
{
    /// <summary>
    /// SkillType starts at 1, so a default SkillType value of 0 has no name.
    /// </summary>
    public enum SkillType
    {
        Active = 1,
        Passive = 2,
    }

    public enum HitType
    {
        None,
        Stun,
        Disturb,
        Transform,
        Distance,
    }

    public enum SkillID
    {
        ShieldDefense = 1,
        Fly = 2,
        ChangeAnimal = 3,
        Heal = 4,
        LockChain = 5,
        ForbiddenFly = 6,
        StoneWall = 7,
        Immune = 8,
        FireBomb = 9,
        IceBlade = 10,
        Thunder = 11,
        HPDebuff = 12,
        SlowDown = 13,
        Magnet = 14,
        Clean = 15,
        CollisionShield = 16,
        Meteorite = 17,
        Teleport = 18,
        DenseFog = 19,
        ParalyzeLightChain = 20,
        TransformPosition = 21,
        SummonCrow = 22,
        Race = 23,
        Track = 24,
        DivideToTwo = 25,
        Trap = 26,
        Silence = 27,
        SummonDragon = 28,
        FireBarrier = 29,
        ThunderBarrier = 30,
        BombTrap = 31,
        GravityTrap = 32,
        ImFirst = 33,
        /// <summary>
        /// The numbers have gaps: 34, 42 to 57, 64, 70 and 81 to 100 have no name. Such a value
        /// cast to SkillID turns into digits, so Create would look up a name like "Skill34".
        /// </summary>
        LightChain = 35,
        StoneRain = 36,
        HitBack = 37,
        SpeedUp = 38,
        Hook = 39,
        Mark = 40,
        Invisible = 41,
        WarCrush = 58,
        MagicBomb = 59,
        SeeStun = 60,
        StoneChange = 61,
        SpaceChange = 62,
        Transmit = 63,
        Fox = 65,
        FrogChange = 66,
        Rhinoceros = 67,
        FlyBomb = 68,
        FlyStone = 69,
        GetSoul = 71,
        EnergyPress = 72,
        SongOfTheSiren = 73,
        /// <summary>
        /// SongOfSiren is an alias with the same value, 73. Enum.ToString may give either name for
        /// a value that has two, so Create handles 73 directly instead of building the class name.
        /// </summary>
        SongOfSiren = SongOfTheSiren,
        GravityMagneticField = 74,
        ChangeSheep = 75,
        MagicArrow = 76,
        ArcaneBomb = 77,
        ChampionCurse = 78,
        DriftBomb = 79,
        TrackBomb = 80,

        PassiveBloodRush = 101,
        PassiveDeadTouch = 102,
        PassiveDoubleGold = 103,
        PassiveElectrostaticField = 104,
        PassiveIncreaseDefence = 105,
        PassiveIncreaseHitRatio = 106,
        PassiveIncreaseOriginSpeed = 107,
        PassiveIncreaseSpeed = 108,
        PassiveIncreaseSpeedLevel = 109,
        PassiveLincoln = 110,
        PassiveRecoverEnergy = 111,
        PassiveRecoverFlyBuff = 112,
        PassiveRecoverHP = 113,
        PassiveRecoverSpeedBuff = 114,
        PassiveReduceHPDamage = 115,
        PassiveReviveRush = 116,
    }

    // class name is "Skill" + id, except where the id has two names
    public static SkillBase Create(SkillID id)
    {
        if (id == SkillID.SongOfTheSiren)
        {
            return new SkillSongOfTheSiren();
        }
        // For example, FireBomb gives "SkillFireBomb" and PassiveBloodRush gives
        // "SkillPassiveBloodRush".
        Type type = Type.GetType("Skill" + id);
        // A class that cannot be found gives null, not an exception, so callers must check. The
        // cast throws if the class does not derive from SkillBase, and CreateInstance needs a
        // public parameterless constructor.
        return type != null ? (SkillBase)Activator.CreateInstance(type) : null;
    }
}
