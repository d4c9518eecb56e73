/*
 * Declares the enemy and resource kinds as shared enumerations.
 */
using UnityEngine;

public enum EnemyTypes { Mole, Fungus, Corruption };
public enum ResourceTypes { Water, Protect, BreakRock, Persistent };
