/// <summary>
/// Scoring event kinds, numbered zero to four in declaration order.
/// </summary>
public enum ScoreType{
	HIT_OBJECT=0,
	HIT_COWORKER,
	KILL_COWORKER,
	DESTROY_OBJECT,
	THROW_OBJECT
}
