public class BaseAchievement
{
	public string Id;
	public string Name;
	public int Reward;
	public AchievementType AchievementType;
	public int Value; // the combo, chain length, number of blocks left or level it needs

	public BaseAchievement(string id, string name, int reward, AchievementType achievementType, int value)
	{
		Id = id;
		Name = name;
		Reward = reward;
		AchievementType = achievementType;
		Value = value;
	}
}
