using System;

public class SkillFactory
{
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
        None = 0,
        FireBomb, IceBlade, Hook, ArcaneBomb, DriftBomb, TrackBomb, FlyBomb, MagicArrow, Teleport, TransformPosition,
        ForbiddenFly, Immune, Fly, Heal, Meteorite, Thunder, StoneWall, SpeedUp, ChangeAnimal, ChangeSheep,
        HPDebuff, StoneChange, Fox, FrogChange, Rhinoceros, SummonDragon, ShieldDefense, Transmit, LockChain, FireBarrier,
        Mark, SlowDown, ChampionCurse, Trap, BombTrap, GravityTrap, ThunderBarrier, Silence, MagicBomb, SpaceChange,
        SeeStun, Invisible, Clean, WarCrush, Track, GravityMagneticField, DivideToTwo, HitBack, LightChain, GetSoul,
        EnergyPress, StoneRain, SummonCrow, Magnet, SongOfTheSiren, DenseFog, CollisionShield, FlyStone,
        SongOfSiren = SongOfTheSiren,
        PassiveDeadTouch = 101, PassiveLincoln,
    }

    public static SkillBase Create(SkillID id)
    {
        Type type = Type.GetType("Skill" + id);
        return type != null ? (SkillBase)Activator.CreateInstance(type) : null;
    }
}
