using UnityEngine;

/// <summary>
/// Daze status effect, completely paralyze target
/// </summary>
public class Daze : Buff {
}
