using System.Collections;

/// <summary>
/// Context for a PerformTapReaction.
/// A delegate can only be an IEnumerator or a void function.
/// To provide both, this class can be used as a wrapper.
/// </summary>
public class TapReactionContext {
	public delegate void ImmediateTapReactionDelegate();
	/// <summary>
	/// Returns an IEnumerator so the reaction can run step by step instead of at once.
	/// </summary>
	public delegate IEnumerator RoutineDelegate();
	
	public readonly ImmediateTapReactionDelegate ImmediateTapReaction;
	public readonly RoutineDelegate Routine;
	
	/// <summary>
	/// Constructors are private, so the factories set exactly one delegate and leave the other
	/// null; callers must check which is non-null before invoking.
	/// </summary>
	TapReactionContext(ImmediateTapReactionDelegate immediate)
	{
		ImmediateTapReaction = immediate;
	}

	TapReactionContext(RoutineDelegate routine)
	{
		Routine = routine;
	}

	public static TapReactionContext CreateImmediate( ImmediateTapReactionDelegate immediate )
	{
		return new TapReactionContext( immediate );
	}
	
	public static TapReactionContext CreateRoutine( RoutineDelegate routine )
	{
		return new TapReactionContext( routine );
	}
}
