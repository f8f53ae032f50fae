namespace CyneRen.Player
{
	public interface IPlayerDataProvider
	{
		PlayerInfo PlayerInfo { get; set; }
		void Save();
	}
}
