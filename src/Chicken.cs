using UnityEngine;

/// <summary>
/// Uses the AnimalAction behaviour unchanged, with clips named "chicken_…".
/// </summary>
public class Chicken : AnimalAction
{
}
