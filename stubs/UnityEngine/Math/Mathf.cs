// Stand-in for the engine's Mathf (UnityEngine): float maths helpers with the engine's names.
using S = System.Math;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159265f;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float f) { return S.Abs(f); }
        public static int Abs(int i) { return S.Abs(i); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Sqrt(float f) { return (float)S.Sqrt(f); }
        public static float Sin(float f) { return (float)S.Sin(f); }
        public static float Cos(float f) { return (float)S.Cos(f); }
        public static float Tan(float f) { return (float)S.Tan(f); }
        public static float Asin(float f) { return (float)S.Asin(f); }
        public static float Acos(float f) { return (float)S.Acos(f); }
        public static float Atan(float f) { return (float)S.Atan(f); }
        public static float Atan2(float y, float x) { return (float)S.Atan2(y, x); }
        public static float Pow(float f, float p) { return (float)S.Pow(f, p); }
        public static float Floor(float f) { return (float)S.Floor(f); }
        public static float Round(float f) { return (float)S.Round(f, System.MidpointRounding.ToEven); }
        public static int FloorToInt(float f) { return (int)S.Floor(f); }
        public static int CeilToInt(float f) { return (int)S.Ceiling(f); }
        public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
        public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
        public static float DeltaAngle(float a, float b) { float d = Repeat(b - a, 360f); return d > 180f ? d - 360f : d; }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
        }

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
        }

        // Critically damped spring (the usual closed-form approximation of exp(-omega*dt)).
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * deltaTime;
            float e = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float maxChange = maxSpeed * smoothTime;
            float change = Clamp(current - target, -maxChange, maxChange);
            float goal = target;
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * e;
            float result = target + (change + temp) * e;
            if ((goal - current > 0f) == (result > goal))
            {
                result = goal;
                // With deltaTime 0 and current equal to target this branch is taken, and the stub
                // then sets the velocity to 0, where Unity divides 0 by 0 and leaves NaN in
                // currentVelocity.
                currentVelocity = deltaTime > 0f ? (result - goal) / deltaTime : 0f;
            }
            return result;
        }
    }
}
