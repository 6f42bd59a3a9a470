// Stand-in for the Prime31 Game Center plug-in's data types: plain records of what the service reports.
namespace Prime31
{
	public class GameCenterAchievement
	{
		public string identifier;
		public bool completed;
		public float percentComplete;
	}
}
