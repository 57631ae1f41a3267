/*
 * Defines the data objects exchanged with the PvP game server: a player profile, a position
 * snapshot, and a family of NetMessage subclasses with one class per protocol message. Every
 * subclass except SkillOutputMessageBase sets its own ProtocolType in its constructor, so the
 * inherited type field identifies the concrete class. Instances are filled through the per-class
 * _Set methods rather than constructors. Skill replies need two calls: SkillOutputMessageBase_Set
 * for the shared fields and the subclass's own setter for the rest. UpdatePositionMessage is the
 * only class that overrides Free, so it is the only pooled message.
 */
namespace PvP
{
    /// <summary>
    /// Holds the stats and loadout a player sends in GameLoadedMessage and UpdateProfileMessage.
    /// Those messages keep a reference to the instance, so changing its fields after a message is
    /// set also changes what the message holds.
    /// </summary>
    public class PlayerProfile
    {
        //UserData四个核心属性:name,cardid,level,advancedlevel
        public string name;
        public int cardid;
        public int advancedlevel;
        public int level;
        public float speedbuffmax;

        //全局装备
        public string equip;

        //主动技能列表
        public string initiativeskills;
        /// <summary>
        /// Kept as a separate string alongside initiativeskills; the setter stores both as given,
        /// with no check that they line up with each other.
        /// </summary>
        public string initiativeskilllevels;

        //被动技能列表
        public string passiveskills;
        public string passiveskilllevels;

        /// <summary>
        /// Copies all ten arguments onto the fields in one call. There is no constructor taking
        /// them, so a new PlayerProfile has null strings and zero numbers until this runs.
        /// </summary>
        public void PlayerProfile_Set(string name, int cardid, int advancedlevel, int level, float speedbuffmax
            , string equip
            , string initiativeskills, string initiativeskilllevels
            , string passiveskills, string passiveskilllevels)
        {
            this.name = name;
            this.cardid = cardid;
            this.advancedlevel = advancedlevel;
            this.level = level;
            this.speedbuffmax = speedbuffmax;

            this.equip = equip;

            this.initiativeskills = initiativeskills;
            this.initiativeskilllevels = initiativeskilllevels;
            this.passiveskills = passiveskills;
            this.passiveskilllevels = passiveskilllevels;
        }
    }

    /// <summary>
    /// One player's position, velocity components and hp at a single moment, carried by
    /// UpdatePositionMessage.
    /// </summary>
    public class PlayerPosition
    {
        public int id;

        public float x, y, xspeed, yspeed;

        //血量
        public float hp;

        /// <summary>
        /// Overwrites all six fields together, so one call records a complete snapshot and leaves
        /// no values from an earlier use.
        /// </summary>
        public void PlayerPosition_Set(int id, float x, float y, float xspeed, float yspeed, float hp)
        {
            this.id = id;
            this.x = x;
            this.y = y;
            this.xspeed = xspeed;
            this.yspeed = yspeed;

            this.hp = hp;
        }
    }


    /// <summary>
    /// Base for every protocol message. type is set only by subclass constructors and never by
    /// NetMessage_Set, and no method here sets client_msg_id, so callers assign it directly.
    /// </summary>
    public class NetMessage
    {
        public int id;
        public ProtocolType type;
        public float gamePast;
        public int client_msg_id;  

        /// <summary>
        /// Does nothing by default. UpdatePositionMessage overrides it to hand itself to its pool,
        /// so calling Free on any other message has no effect.
        /// </summary>
        public virtual void Free() { }

        /// <summary>
        /// Sets only id and gamePast; type and client_msg_id keep whatever values they had.
        /// </summary>
        public void NetMessage_Set(int id, float gamePast)
        {
            this.id = id;
            this.gamePast = gamePast;
        }
    }

    //玩家进入副本，加载完成，发送该消息
    public class GameLoadedMessage : NetMessage
    {
        public PlayerProfile profile;
        public int gameId;
        public int index;
        
        public GameLoadedMessage() : base()
        {
            type = ProtocolType.GameLoaded;
        }

        /// <summary>
        /// Stores the profile reference, not a copy, so the message follows later edits to that
        /// PlayerProfile.
        /// </summary>
        public void GameLoadedMessage_Set(PlayerProfile profile, int gameId, int index)
        {
            this.profile = profile;
            this.gameId = gameId;
            this.index = index;
        }  
    }

    //当玩家激活技能，UserData里的profile信息和本地的profile不同时，会发送该信息
    public class UpdateProfileMessage : NetMessage
    {
        public PlayerProfile profile;       

        public UpdateProfileMessage() : base()
        {
            type = ProtocolType.UpdateProfile;
        }

        public void UpdateProfileMessage_Set(PlayerProfile profile)
        {
            this.profile = profile;
        }
    }

    //游戏服务器在所有人都加载完成之后，会发送该信息
    public class StartGameMessage : NetMessage
    {
        public float maxDistance;
        public string unique_id;

        public StartGameMessage() : base()
        {
            type = ProtocolType.StartGame;
        }

        public void StartGameMessage_Set(float maxDistance, string unique_id)
        {
            this.maxDistance = maxDistance;
            this.unique_id = unique_id;
        }


    }

    //接收游戏结算信息
    public class FinishGameMessage : NetMessage
    {
        public int[] result;

        public FinishGameMessage() : base()
        {
            type = ProtocolType.FinishGame;
        }

        public void FinishGameMessage_Set(int[] result)
        {
            this.result = result;
        }

    }

    //先发出这条消息，让玩家手动触摸结束界面，再发送finishGameMessage
    public class GameWillFinishMessage : NetMessage
    {
        public GameWillFinishMessage() : base()
        {
            type = ProtocolType.GameWillFinish;
        }
    }

    public class TouchEndMessage : NetMessage
    {
        public int player;
        public int rank;    //在所有玩家中的排名

        public TouchEndMessage() : base()
        {
            type = ProtocolType.TouchEnd;
        }

        public void TouchEndMessage_Set(int player, int rank)
        {
            this.player = player;
            this.rank = rank;
        }
    }

    //玩家位置信息
    public class UpdatePositionMessage : NetMessage
    {
        /// <summary>
        /// Static, so a single pool is shared by every UpdatePositionMessage in the process.
        /// </summary>
        public static ObjectPool<UpdatePositionMessage> pool = new ObjectPool<UpdatePositionMessage>();

        public float time; //相对于Game开始时间的相对时间
        public PlayerPosition player;

        public UpdatePositionMessage()
            : base()
        {
            type = ProtocolType.UpdatePosition;
        }

        /// <summary>
        /// Hands this instance to pool.Free without clearing time or player first.
        /// </summary>
        public override void Free()
        {
            pool.Free(this);
        }

        /// <summary>
        /// Stores the PlayerPosition by reference, so changing that object afterwards also changes
        /// this message.
        /// </summary>
        public void UpdatePositionMessage_Set(float time, PlayerPosition player)
        {
            this.time = time;
            this.player = player;
        }
    }

    //释放技能请求
    public class SkillCastInMessage : NetMessage
    {        
        //技能索引
        public int index;
        //技能是否快速释放
        public int quick;
        //技能损失来源id号
        public string logid;

        public SkillCastInMessage()
        {
            type = ProtocolType.SkillCastIn;
        }

        /// <summary>
        /// Sets index and logid but not quick, which keeps its previous value (zero on a new
        /// instance).
        /// </summary>
        public void SkillCastInMessage_Set(int index, string logid)
        {
            this.index = index;
            this.logid = logid;
        }
    }

    //发送控制技能调用请求
    public class SkillHackUseInMessage : NetMessage
    {        
        public int skill;
        public float param1;
        public float param2;
        public float param3;

        public SkillHackUseInMessage() : base()
        {
            type = ProtocolType.SkillHackUseIn;
        }

        public void SkillHackUseInMessage_Set(int skill, float param1, float param2, float param3)
        {
            this.skill = skill;
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
        }
    }

    //沉默，发送给被沉默者
    public class SkillSilenceInMessage : NetMessage
    {
        public float delay;

        public SkillSilenceInMessage()
            : base()
        {
            type = ProtocolType.SkillSilenceIn;
        }

        public void SkillSilenceInMessage_Set(float delay)
        {
            this.delay = delay;
        }
    }

    //无敌，发送给被无敌者
    public class SkillImmuneInMessage : NetMessage
    {
        public float delay;

        public SkillImmuneInMessage()
            : base()
        {
            type = ProtocolType.SkillImmuneIn;
        }

        public void SkillImmuneInMessage_Set(float delay)
        {
            this.delay = delay;
        }
    }

    //停止闪烁死亡
    public class PlayerDeadInMessage : NetMessage
    {
        public float delay;

        public PlayerDeadInMessage()
            : base()
        {
            type = ProtocolType.PlayerDeadIn;
        }

        public void PlayerDeadInMessage_Set(float delay)
        {
            this.delay = delay;
        }
    }

    //恢复正常状态
    public class HackOutputSyncStateMessage : NetMessage
    {
        public int state;
        public float delay;

        public HackOutputSyncStateMessage()
            : base()
        {
            type = ProtocolType.HackOutputSyncState;
        }

        public void HackOutputSyncStateMessage_Set(int state, float delay)
        {
            this.state = state;
            this.delay = delay;
        }
    }

    //技能回复消息的基类
    public class SkillOutputMessageBase : NetMessage
    {
        //释放者
        public int caster;
        //使用的技能
        public int index;
        //技能目标
        public int[] targets;
        //技能受到的损失来源
        public string reason;
        //技能受到的损失来源id
        public string logid;

        /// <summary>
        /// Fills the fields shared by all skill replies, and stores targets by reference. This
        /// class has no constructor of its own, so a bare instance keeps type at the enum's
        /// default; only its subclasses set it.
        /// </summary>
        public void SkillOutputMessageBase_Set(int caster, int index, int[] targets, string reason, string logid)
        {
            this.caster = caster;
            this.index = index;
            this.targets = targets;
            this.reason = reason;
            this.logid = logid;
        }
    }

    //技能准备消息 
    public class SkillPrepareOutputMessage : SkillOutputMessageBase
    {
        //是否完成
        public int successful;
        //受到追踪的玩家
        public int[] traceTargets;

        public SkillPrepareOutputMessage()
        {
            type = ProtocolType.SkillPrepareOutput;
        }

        /// <summary>
        /// Sets only successful and traceTargets; caster, index, targets, reason and logid must
        /// come from a separate SkillOutputMessageBase_Set call.
        /// </summary>
        public void SkillPrepareOutputMessage_Set(int successful, int[] traceTargets)
        {
            this.successful = successful;
            this.traceTargets = traceTargets;
        }
    }

    //技能取消消息
    public class SkillCancelOutputMessage : SkillOutputMessageBase
    {
        public SkillCancelOutputMessage()
        {
            type = ProtocolType.SkillCancelOutput;
        }
    }

    //技能生效消息
    public class SkillUseOutputMessage : SkillOutputMessageBase
    {
        //技能生效的结果
        public int[] hits;  //成功或失败
        public float[] values;  //数值

        //受到追踪的玩家
        public int[] traceTargets;

        public SkillUseOutputMessage()
        {
            type = ProtocolType.SkillUseOutput;
        }


        /// <summary>
        /// Assigns the three arrays as given, with no check that hits and values have the same
        /// length as targets.
        /// </summary>
        public void SkillUseOutputMessage_Set(int[] hits, float[] values, int[] traceTargets)
        {
            this.hits = hits;
            this.values = values;
            this.traceTargets = traceTargets;
        }
    }

    //技能目标发生改变
    public class SkillTargetChangeOutputMessage : SkillOutputMessageBase
    {
        //玩家的标记情况
        public int[] traceTargets;

        public SkillTargetChangeOutputMessage()
        {
            type = ProtocolType.SkillTargetChangeOutput;
        }

        public void SkillTargetChangeOutputMessage_Set(int[] traceTargets)
        {
            this.traceTargets = traceTargets;
        }
    }

    
    //被动技能回复消息
    public class PassiveSkillOutputMessage : SkillOutputMessageBase
    {
        public int[] skills;

        public PassiveSkillOutputMessage()
        {
            type = ProtocolType.PassiveSkillOutput;
        }

        public void PassiveSkillOutputMessage_Set(int[] skills)
        {
            this.skills = skills;
        }

        
    }

    //server回应client的变身请求
    public class TransformRespondMessage : NetMessage
    {
        public TransformRespondMessage()
        {
            type = ProtocolType.TransformRespond;
        }
    }

    //客户端每隔2秒发送一次该消息
    public class PingMessage : NetMessage
    {
        public float timestamp;

        public PingMessage()
        {
            type = ProtocolType.Ping;
        }

        /// <summary>
        /// Records only the timestamp; id and gamePast still need NetMessage_Set.
        /// </summary>
        public void PingMessage_Set(float timestamp)
        {
            this.timestamp = timestamp;
        }
    }

    //通知客户端进程要关闭的消息
    public class NotifyDisconnectMessage : NetMessage
    {
        public NotifyDisconnectMessage()
        {
            type = ProtocolType.NotifyDisconnect;
        }
    }
}
