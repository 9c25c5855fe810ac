/// <summary>
/// Pairs a float progress value with a text label for one mission.
/// </summary>
public class MissionProgress
{
	public float		progressBar;
	public string		progressLabel;

	public MissionProgress(float progressBar, string progressLabel)
	{
		this.progressBar	= progressBar;
		this.progressLabel	= progressLabel;
	}
}
