// Stand-in for the engine's Mathf, Random, Bounds (a box: center and extents) and LayerMask.
namespace UnityEngine;

public static class Mathf
{
    public const float PI = 3.14159265f, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;

    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0f, 1f);
    public static int FloorToInt(float f) => (int)System.Math.Floor(f);
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Min(float a, float b) => a < b ? a : b;
    public static float Abs(float f) => System.Math.Abs(f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Sqrt(float f) => System.MathF.Sqrt(f);
    public static float Repeat(float t, float length) => t - FloorToInt(t / length) * length;
}

public static class Random
{
    static System.Random random = new System.Random();

    /// <summary>
    /// Never reaches 1, since NextDouble stays below it, unlike Unity, whose value and float Range
    /// include their upper bound.
    /// </summary>
    public static float value => (float)random.NextDouble();
    public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    public static float Range(float min, float max) => min + value * (max - min);
}

public struct Bounds
{
    public Vector3 center, extents;

    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}
