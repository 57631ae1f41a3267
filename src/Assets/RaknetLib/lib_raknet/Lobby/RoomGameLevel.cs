/*
 * Three lobby room levels, numbered from 1 (RGL_EASY) to 3 (RGL_HARD).
 */
namespace Lobby
{
	public enum RoomGameLevel
	{
		RGL_EASY = 1,
		RGL_NORMAL = 2,
		RGL_HARD = 3,
	}
}
