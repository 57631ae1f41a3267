/*
 * Carries the login exchange. SerializeOut writes, after the base fields: server id, core id,
 * nickname, icon, user and VIP level, PvP score and group, and version. SerializeIn reads the
 * reply in that same order, plus a trailing result code.
 */
using UnityEngine;
using PvP;
namespace Lobby
{
	public class LoginFunc : RoomFunc
	{
		public string serverId;
		public string coreId;
		public string nickName;
		public int icon;
		public int userLevel;
		public int vipLevel;
		
		public int pvpscore;
		public int pvpgroup;

        public string version;
		
		public LoginFunc() : base (ProtocolType.RPO_LOGIN)
		{
		}
		
		public override void SerializeIn (RakNet.BitStream bs)
		{
			base.SerializeIn (bs);

			string str0 = string.Empty;
			string str1 = string.Empty;
			string str2 = string.Empty;

            int int0 = 0;

			bs.Read (out str0);
			bs.Read (out str1);
			bs.Read (out str2);
			bs.Read (out icon);
			bs.Read (out userLevel);
			bs.Read (out vipLevel);
			
			bs.Read (out pvpscore);
			bs.Read (out pvpgroup);

            bs.Read(out version);

			// The result code appears only in the reply and comes last, after the version string,
			// so it cannot be read earlier.
			bs.Read (out int0);

			serverId = str0;
			coreId = str1;
			nickName = str2;
			resultCode = (LobbyErrorCode)int0;
		}
		
		public override void SerializeOut (RakNet.BitStream bs)
		{
			base.SerializeOut (bs);
			bs.Write (serverId);
			bs.Write (coreId);
			bs.Write (nickName);
			bs.Write (icon);
			bs.Write (userLevel);
			bs.Write (vipLevel);
			
			bs.Write (pvpscore);
			bs.Write (pvpgroup);

            bs.Write(version);
		}
	}
}
