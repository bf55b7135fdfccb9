/// <summary>
/// A game-state enum with no named members, and a parameterless state-change delegate.
/// </summary>
public enum GameState { }

public delegate void OnStateChangeHandler();
