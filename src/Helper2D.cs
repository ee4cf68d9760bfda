public static class Helper2D {

	/// <summary>
	/// Maps value linearly from one range onto another.
	/// </summary>
	public static float Map(float value, float fromMin, float fromMax, float toMin, float toMax) {
		return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
	}
}
