/// <summary>
/// Tween curves: ElasticOut overshoots and settles; any other value eases by cosine.
/// </summary>
public enum EaseType {
	ElasticOut,
	SineInOut
}
