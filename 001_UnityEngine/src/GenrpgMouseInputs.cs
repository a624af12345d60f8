using Domain;
using UnityEngine;

/// <summary>
/// Project-specific mouse input; it is swapped in for RpgMouseInputs during client setup.
/// </summary>
public class GenrpgMouseInputs : RpgMouseInputs
{
}
