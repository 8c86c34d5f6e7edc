/// <summary>
/// Six states of an enemy; Look prints "dead" beside an enemy whose State is Dead.
/// </summary>
public enum EnemyState { Warmup, Idle, Aim, Attack, Recover, Dead }
