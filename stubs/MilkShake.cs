// Stand-in for the MilkShake camera-shake library: Shaker.ShakeAll starts a shake that lives through
// its fade-in and fade-out and then ends. Nothing draws it.
using System.Collections.Generic;
using UnityEngine;

namespace MilkShake
{
    public enum ShakeType { OneShot, Sustained }

    public class ShakeParameters
    {
        public ShakeType ShakeType;
        public float Strength, Roughness, FadeIn, FadeOut;
        public Vector3 PositionInfluence, RotationInfluence;
    }

    public class ShakeInstance
    {
        internal readonly ShakeParameters parameters;
        float age;

        internal ShakeInstance(ShakeParameters p)
        {
            // Copied, as the caller goes on changing its parameters for the next shake.
            parameters = new ShakeParameters
            {
                ShakeType = p.ShakeType, Strength = p.Strength, Roughness = p.Roughness, FadeIn = p.FadeIn,
                FadeOut = p.FadeOut, PositionInfluence = p.PositionInfluence, RotationInfluence = p.RotationInfluence
            };
        }

        public bool IsFinished => parameters.ShakeType == ShakeType.OneShot && age >= parameters.FadeIn + parameters.FadeOut;

        internal void Advance(float dt) => age += dt;
    }

    public class Shaker
    {
        static readonly List<ShakeInstance> shakes = new List<ShakeInstance>();

        /// <summary>The shakes that have not yet ended.</summary>
        public static IReadOnlyList<ShakeInstance> Active => shakes;

        public static ShakeInstance ShakeAll(ShakeParameters shakeData, int seed = -1)
        {
            var s = new ShakeInstance(shakeData);
            shakes.Add(s);
            return s;
        }

        internal static void UpdateAll()
        {
            foreach (var s in shakes) s.Advance(Time.deltaTime);
            shakes.RemoveAll(s => s.IsFinished);
        }

        internal static void Reset() => shakes.Clear();
    }
}
