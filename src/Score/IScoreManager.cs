namespace CyneRen.Score
{
	public interface IScoreManager
	{
		int CurrentScore { get; }
		int CumulativeScore { get; }
		void RewardViolationCatch();
		void RewardLandmarkView(string landmarkName);
		bool SpendCumulativeScore(int spendingAmount);
		void SaveCumulativeScore();
		void ResetCumulativeScore();
	}
}
