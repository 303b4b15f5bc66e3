/*
 * Serializable description of an obstacle type: its graphics, health and shield, cell footprint
 * with mask, rotation, and the effect and damage on destruction.
 */
using UnityEngine;

[System.Serializable]
public class ObstacleData
{
    public string ObstacleName;
    public string Graphics;
    public int Health;
    public int Shield;
    public Vector2 Cells;
    public bool[] CellsMask;
    public float RotationSpeed;
    public string DestroyEffect;
    public int DestroyDamage;
    public float DestroyRadius = 0.92f;
    public Vector3[] DamagePoints;
}
