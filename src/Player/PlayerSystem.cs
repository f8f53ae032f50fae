/*
 * Keeps one PlayerInfo in memory, loaded at construction from the unprotected store under a fixed
 * key or created empty, and writes it back only when Save is called. Callers edit PlayerInfo in
 * place and then call Save.
 */
using CyneRen.PersistentData;

namespace CyneRen.Player
{
	public class PlayerSystem : IPlayerDataProvider
	{
		public PlayerInfo PlayerInfo { get; set; }

		const string PlayerInfoKey = "PlayerInfo";
		private readonly IPersistentDataSystem persistentDataSystem;

		public PlayerSystem(IPersistentDataSystem persistentDataSystem)
		{
			this.persistentDataSystem = persistentDataSystem;

			PlayerInfo = persistentDataSystem.DataExists(PlayerInfoKey)
				? persistentDataSystem.Load<PlayerInfo>(PlayerInfoKey)
				: new PlayerInfo();
		}

		public void Save()
		{
			// PlayerInfo is not int, float or string, so it is stored as JSON.
			persistentDataSystem.Save(PlayerInfoKey, PlayerInfo);
		}
	}
}
