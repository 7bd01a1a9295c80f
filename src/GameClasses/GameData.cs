using UnityEngine;

namespace GameClasses
{
	/// <summary>
	/// _ game data class_.
	/// </summary>
	public static class GameData
	{
		/// <summary>
		/// Shared constant set to 3; nothing shown reads it.
		/// </summary>
		public const int CountItemPiece = 3;
	}

}
