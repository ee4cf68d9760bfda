/// <summary>
/// Handle to one slow-down added through TimeManager.AddScale.
/// </summary>
public class TimeScale {
	public float scale;

	public TimeScale(float scale) {
		this.scale = scale;
	}
}
