/*
 * The device's performance level, which sets the quality of what scripts build (CharacterHandler
 * sizes its face texture by it).
 */
public class PerformanceDetector : SingletonMonoBehaviour<PerformanceDetector>
{
	public PerformanceDetector.PerformanceLevel performanceLevel = PerformanceDetector.PerformanceLevel.UNKNOWN;

	public enum PerformanceLevel
	{
		UNKNOWN,
		LOW,
		MEDIUM,
		HIGH
	}
}
