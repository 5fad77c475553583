using UnityEngine;

/// <summary>
/// Uses the AnimalAction behaviour unchanged, with clips named "cow_…".
/// </summary>
public class Cow : AnimalAction
{
}
