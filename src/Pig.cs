using UnityEngine;

/// <summary>
/// Uses the AnimalAction behaviour unchanged, with clips named "pig_…".
/// </summary>
public class Pig : AnimalAction
{
}
