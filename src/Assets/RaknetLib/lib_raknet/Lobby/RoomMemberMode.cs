/*
 * Lobby room member modes: RMM_MEMBER is 0 and RMM_MODERATOR is 1.
 */
namespace Lobby
{
	public enum RoomMemberMode
	{
		RMM_MEMBER = 0,
		RMM_MODERATOR = 1,
	}
}
